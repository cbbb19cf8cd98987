/*
 * Checks, one rule per test, the level data parsing, score keeping, advert and store branches, and
 * maze input limits that the features rest on. Some tests call RingData, GlobalStateManager, the
 * adverts or IAPManager directly. The others drive the scene by command as JobTests does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void RingLayout_ParsesStarPatternAndRejectsWrongCounts()
    {
        // Each ring string is read as count|code pairs: 2 of code 1, then 3 from the star pattern
        // (0, 19, 0), then 1 of code 3, six cubes in all.
        var rings = new RingData();
        Assert.Equal(new[] { 1, 1, 0, 19, 0, 3 }, rings.GetLevelRingData(6, "2|1|3|*|1|3"));
        // Pairs that cover fewer cubes than the ring holds throw an Exception.
        Assert.Throws<Exception>(() => rings.GetLevelRingData(6, "2|1"));
        // Pairs that cover more cubes than the ring holds overrun the array and throw
        // IndexOutOfRangeException.
        Assert.Throws<IndexOutOfRangeException>(() => rings.GetLevelRingData(2, "3|1"));
    }

    [Fact]
    public void ShippedLevels_LoadWithGapsEveryCubeColourAndATimer()
    {
        var rings = new RingData();
        var codes = new HashSet<int>();
        // Every shipped level is loaded: each of its rings has at least one gap (code 0), and
        // every level has unlock text.
        foreach (LevelDefinition level in rings.LevelLayout)
        {
            CubeRingLevelData data = rings.GetLevelData(level.Level);
            Assert.All(data.RingCubes, cubes => Assert.Contains(0, cubes));
            codes.UnionWith(data.RingCubes.SelectMany(cubes => cubes));
            Assert.NotEmpty(level.UnlockText);
        }
        // Taken together, the levels use each cube code from 0 to 19, at least one ring uses the
        // star pattern, the five colours 0 to 4 each appear, and at least one level is timed.
        Assert.Equal(Enumerable.Range(0, 20), codes.OrderBy(c => c));
        Assert.Contains(rings.LevelLayout, level => level.RingLayouts.Any(ring => ring.Contains('*')));
        Assert.Equal(Enumerable.Range(0, 5), rings.LevelLayout.Select(level => rings.GetLevelColour(level.Colour)).OrderBy(c => c));
        Assert.Contains(rings.LevelLayout, level => level.TimeToComplete > 0);
        Assert.Null(rings.GetLevelData(rings.LevelLayout.Count + 1));
    }

    [Fact]
    public void Colours_UnknownNameFallsBackToBlueAndRedBar()
    {
        var rings = new RingData();
        // An unknown colour name maps to 0 and gets a red progress bar.
        Assert.Equal(0, rings.GetLevelColour("Purple"));
        Color32 bar = rings.GetProgressColour("Purple");
        Assert.Equal((255, 0, 0), (bar.r, bar.g, bar.b));
    }

    [Fact]
    public void Scores_OnlyANewBestIsKeptAndEveryGameCounts()
    {
        GlobalStateManager state = GlobalStateManager.Instance;
        // GameOverScored is true only for a strictly higher score; a tie or a lower score returns
        // false, yet all three calls count as games played.
        Assert.True(state.GameOverScored(30));
        Assert.False(state.GameOverScored(30));
        Assert.False(state.GameOverScored(10));
        Assert.Equal(30, state.GetHighScore());
        Assert.Equal(3, PlayerPrefs.GetInt("gamesPlayed", 0));
    }

    [Fact]
    public void ExtraInstructions_ShowOnTheFirstFiveGamesOnly()
    {
        for (int count = 1; count <= 6; count++)
        {
            Run("play");
            // Five showings are counted down across games, so the sixth game starts without them.
            Assert.Equal(count <= 5, game.panelExtraInsructions.activeSelf);
            Run("tap", "hit CubeSpikeFloor", "wait 2");
        }
    }

    [Fact]
    public void Interstitial_NoneAfterPurchase()
    {
        UnityPurchasing.SetStorePaysForTest(true);
        Run("removeads");
        // After the purchase, none of three calls shows an interstitial, although a third call is
        // where one would fall due.
        Assert.DoesNotContain(true, Enumerable.Range(0, 3).Select(_ => game.ShowInterstitial()));
    }

    [Fact]
    public void Interstitial_NoneLoadedStillReportsDone()
    {
        // The removed flag is saved before the launch, so no interstitial is loaded.
        PlayerPrefs.SetInt("removedAdverts", 1);
        PlayerPrefs.Save();
        Launch();
        bool done = false;
        game.adverts.OnInterstitialDoneEvent += () => done = true;
        // Nothing is shown, but the done event still fires, so a caller waiting for it can
        // continue.
        Assert.DoesNotContain("interstitial shown", Capture(game.adverts.ShowInterstitial));
        Assert.True(done);
    }

    [Fact]
    public void RemoveAdvertText_CutsTitleToFifteenCharacters()
    {
        // The title "Remove Adverts Now" is cut to its first 15 characters, "Remove Adverts ", and
        // then "USD 1.99" is added.
        UnityPurchasing.SetListing("Remove Adverts Now", "", "USD", 1.99m);
        Capture(IAPManager.Instance.InitializeIAP);
        Assert.Equal("Remove Adverts USD 1.99", game.txtRemoveAdverts.text);
    }

    [Fact]
    public void Maze_WallRefusesTurnsTowardsItOnly()
    {
        // On level 2, after falling 40.5 and landing, the ball sits next to a wall.
        Run("debug", "level 2", "play", "fall 40.5", "hit CubePlatform", "drag 200");
        // The wall, one cube to the left of the ball, stops the maze after a few degrees.
        float stopped = MazeAngle;
        Assert.InRange(stopped, -4f, -1f);
        // A drag the other way is not blocked and turns the maze more than 10 degrees away from
        // where it stopped.
        Run("drag -100");
        Assert.True(MazeAngle > stopped + 10f);
    }

    [Fact]
    public void Maze_IgnoresTouchesWhileOverOrFrozenAndADragIsNoTap()
    {
        // Before play, neither a tap nor a drag turns the maze.
        Run("tap", "drag 50");
        Assert.Equal(0f, MazeAngle);
        // A drag is not taken as a tap, so it makes no bounce.
        Assert.DoesNotContain("ballBounce", Run("play", "hit CubePlatform", "drag 50"));
        float angle = MazeAngle;
        // Once the level is complete, the maze ignores drags.
        Run("hit Centre", "drag 50");
        Assert.Equal(angle, MazeAngle);
    }

    [Fact]
    public void Portal_WithNoOtherPortalDoesNothing()
    {
        Run("debug", "level 5", "play");
        GameObject near = Nearest("CubePortal");
        // Every portal but the nearest is switched off, so the hit finds no destination.
        Engine.FindActive<Portal>().Single(p => p.gameObject != near).gameObject.SetActive(false);
        Run("hit CubePortal");
        // With no other portal, neither the maze nor the ball moves.
        Assert.Equal(0f, MazeAngle);
        Assert.Equal(37f, scene.Ball.transform.position.y);
    }
}
