/*
 * Checks each feature the player can reach, one test per feature, by feeding the host's text
 * commands into a freshly launched scene. Each test reads the result from the scene's objects, the
 * saved PlayerPrefs, or the lines the run printed. A printed line such as "sound: ballBounce" or
 * "advert: banner shown" stands for a sound, haptic or advert event. Commands within one Run act
 * in order on the same scene. State carries over between Run calls until Launch starts the program
 * again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test for each job the game offers.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Launch_ShowsStartScreenLevelAdvertsAndStore()
    {
        // Launch returns the printed start-up output, so the banner advert must be shown while the
        // scene is activated.
        Assert.Contains("advert: banner shown", Launch());
        // Before "play", the game-over panel and the instructions panel are both open.
        Assert.True(game.panelGameOver.activeSelf && game.panelInstructions.activeSelf);
        Assert.Equal("0", game.txtScore.text);
        Assert.Equal("1", game.txtLevelCur.text);
        // Level 1 is blue: 87 cubes, the gaps left out.
        Assert.Equal(87, game.goCentre.transform.childCount);
        // Nearest picks the platform closest to the ball, so any platform of level 1 is expected
        // to carry the blue sprite.
        Assert.Equal("SolidBlue", Nearest("CubePlatform").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("CentreBlue", game.goCentre.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(game.btnIAP.interactable);
        // The button text is the store title, cut short, followed by currency and price;
        // RemoveAdvertText_CutsTitleToFifteenCharacters traces the cut.
        Assert.Equal("Remove Adverts USD 0.99", game.txtRemoveAdverts.text);
    }

    [Fact]
    public void Play_StartsGameAndFirstTouchHidesExtraInstructions()
    {
        // "play" closes the game-over panel, shows the restart button and resets the score.
        Run("play");
        Assert.Equal(0, game.score);
        Assert.False(game.panelGameOver.activeSelf);
        Assert.True(game.btnRestart.gameObject.activeSelf);
        // The extra instructions stay up until the first tap of the game.
        Assert.True(game.panelExtraInsructions.activeSelf);
        Run("tap");
        Assert.False(game.panelExtraInsructions.activeSelf);
    }

    [Fact]
    public void Drag_TurnsMazeSpinsBallAndDrawsTrail()
    {
        // The ball first falls and lands on a platform, so the drag acts on a grounded ball at a
        // known distance from the centre.
        Run("play", "fall 34.5", "hit CubePlatform", "drag 50");
        // 5 units at the ball, 34.5 from the centre, to the right: the maze turns clockwise.
        Assert.Equal(-8.3f, MazeAngle, 1);
        // Besides turning the maze, the drag rotates the ball's image and adds points to its
        // trail.
        Assert.NotEqual(0f, scene.Ball.goBallImage.transform.eulerAngles.z);
        Assert.True(scene.Ball.trails.positionCount > 0);
    }

    [Fact]
    public void Tap_JumpsOnceUntilLandingAndNotAfterLeaving()
    {
        Run("play", "hit CubePlatform");
        // Only the first of two quick taps bounces, because the ball is already in the air for the
        // second.
        Assert.Equal(1, Count(Run("tap", "tap"), "sound: ballBounce"));
        Assert.True(scene.Ball.isJumping);
        // Landing again, then falling 30 off the platform, leaves the ball ungrounded, so a tap
        // makes no bounce.
        Run("hit CubePlatform", "fall 30");
        Assert.DoesNotContain("ballBounce", Run("tap"));
    }

    [Fact]
    public void HardLanding_PlaysDropSoundHapticAndDust()
    {
        Run("play");
        // A landing at 20 is soft: no drop sound.
        Assert.DoesNotContain("ballDrop", Run("hit CubePlatform 20"));
        // After falling 34.5, a landing at 25 is hard and plays the drop sound, one light haptic
        // tap and the dust particles.
        string output = Run("fall 34.5", "hit CubePlatform 25");
        Assert.Contains("sound: ballDrop", output);
        Assert.Contains("haptic: ImpactLight", output);
        Assert.True(scene.Ball.ballLandParticles.isPlaying && scene.Ball.isGrounded);
    }

    [Fact]
    public void Hazard_KillsBallKeepsBestAndReturnsToStart()
    {
        // The star adds 20 before the spike floor kills the ball, so the best score that is saved
        // is 20.
        Run("play", "hit CubeYellowStar", "hit CubeSpikeFloor");
        Assert.True(scene.Ball.isKilled && game.gameOver);
        Assert.Equal(20, GlobalStateManager.Instance.GetHighScore());
        Assert.Equal(1, PlayerPrefs.GetInt("gamesPlayed", 0));
        // The game-over panel comes back 2 seconds after death: it is still hidden at 1.9 s and
        // shown at 2.0 s.
        Run("wait 1.9");
        Assert.False(game.panelGameOver.activeSelf);
        Run("wait 0.1");
        Assert.True(game.panelGameOver.activeSelf);
        Assert.Equal("20", game.txtScore.text);
    }

    [Fact]
    public void Shield_ProtectsForThreeSecondsOncePerCube()
    {
        // Shields first appear on level 4, and the level command works only while the debug panel
        // is open.
        Run("debug", "level 4", "play", "hit CubeShield", "hit CubeSpikeFloor");
        Assert.False(scene.Ball.isKilled);
        // The shield lasts 3 seconds and ends with a single shieldsDown sound.
        Assert.Equal(1, Count(Run("wait 3"), "sound: shieldsDown"));
        Assert.False(scene.Ball.isShielded);
        // A second hit on CubeShield after the shield ends does not raise it again.
        Run("hit CubeShield");
        Assert.False(scene.Ball.isShielded);
    }

    [Fact]
    public void Key_OpensEveryUnlockBlock()
    {
        Run("debug", "level 4", "play");
        // Level 4 has three KeyBlock objects, and one key removes all of them.
        Assert.Equal(3, Engine.FindActive<KeyBlock>().Count());
        Assert.Contains("sound: keyClaimed", Run("hit Key"));
        Assert.Empty(Engine.FindActive<KeyBlock>());
    }

    [Fact]
    public void Star_GivesTwentyOnceFadesAndGoes()
    {
        Run("play");
        // The star is captured before it is hit so that its own fade and removal can be followed.
        GameObject star = Nearest("CubeYellowStar");
        // The second hit adds nothing, so the score stays 20, and 0.3 s is enough for the sprite
        // to fade to alpha 0.
        Run("hit CubeYellowStar", "hit CubeYellowStar", "wait 0.3");
        Assert.Equal("20", game.txtScore.text);
        Assert.Equal(0f, star.GetComponent<SpriteRenderer>().color.a, 2);
        // The star stays active but transparent until 3 seconds in all have passed.
        Assert.True(star.activeSelf);
        Run("wait 2.7");
        Assert.False(star.activeSelf);
    }

    [Fact]
    public void CollapsingFloor_VanishesAfterLandingButNotWhileRising()
    {
        // The tap puts the ball into a jump, so the first hit on the collapsing floor comes while
        // the ball is rising.
        Run("debug", "level 2", "play", "hit CubePlatform", "tap");
        GameObject floor = Nearest("CubeCollapse");
        // A hit while rising starts nothing: after 1 s the floor is whole, at y scale 1.
        Run("hit CubeCollapse", "wait 1");
        Assert.True(floor.activeSelf);
        Assert.Equal(1f, floor.transform.localScale.y);
        // The next hit counts as a landing: the floor shrinks within 0.5 s and is gone 1 s after
        // that.
        Run("hit CubeCollapse", "wait 0.5");
        Assert.True(floor.activeSelf && floor.transform.localScale.y < 1f);
        Run("wait 1");
        Assert.False(floor.activeSelf);
    }

    [Fact]
    public void MovingHazards_FlameStomperAndSpikesMove()
    {
        // Level 3 has a flame, a stomper and moving spikes.
        Run("debug", "level 3", "play");
        GameObject flame = Nearest("CubeFlame").GetComponent<Flame>().goFlame;
        Transform jaw = Nearest("CubeStomper").GetComponent<Cutter>().goTop.transform;
        Transform spikes = Nearest("CubeMovingSpikes").transform;
        float spikesAngle = spikes.localRotation.eulerAngles.z;
        // The stomper's jaw starts 4.5 up, is closed at 0 after 2.3 s, and the spikes have turned
        // by then.
        Assert.Equal(4.5f, jaw.localPosition.y);
        Run("wait 2.3");
        Assert.Equal(0f, jaw.localPosition.y);
        Assert.NotEqual(spikesAngle, spikes.localRotation.eulerAngles.z);
        // The flame is off at 2.3 s and on, with positive height, 1.5 s later.
        Assert.False(flame.activeSelf);
        Run("wait 1.5");
        Assert.True(flame.activeSelf && flame.transform.localScale.y > 0f);
    }

    [Fact]
    public void Portal_SendsBallToTheOtherPortal()
    {
        Run("debug", "level 5", "play", "hit CubePortal");
        // The other portal is cube 2 of ring 2 (radius 20, 23 cubes): the maze turns it under the ball.
        Assert.Equal(-360f * 2 / 23, MazeAngle, 1);
        // The ball ends straight above the centre (x 0) at height 17.
        Assert.Equal(17f, scene.Ball.transform.position.y, 1);
        Assert.Equal(0f, scene.Ball.transform.position.x, 1);
    }

    [Fact]
    public void ProgressBar_GrowsAsBallGoesDown()
    {
        // At 32 the bar is still empty, at width 0; after a further 20 it is 145 wide.
        Run("play", "fall 32");
        Assert.Equal(0f, game.rectProgress.sizeDelta.x);
        Run("fall 20");
        Assert.Equal(145f, game.rectProgress.sizeDelta.x);
    }

    [Fact]
    public void LevelComplete_ShowsUnlockTextSavesAndLoadsNextThenWraps()
    {
        // Reaching the centre completes level 1, shows the text for what level 2 adds, and saves 2
        // as the current level before the 3-second wait.
        Run("play", "hit Centre");
        Assert.Equal("Level Complete!\nWalls, side spikes and collapsing floors", game.tmpLevelCompleted.text);
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel", 0));
        Run("wait 3");
        Assert.Equal("2", game.txtLevelCur.text);
        Assert.True(game.goBall.activeSelf);
        // "restart" starts play on the level just loaded.
        Run("debug", "level 5", "restart", "hit Centre");
        // Completing level 5 shows only the heading, and after 3 s play wraps back to level 1.
        Assert.Equal("Level Complete!", game.tmpLevelCompleted.text);
        Run("wait 3");
        Assert.Equal("1", game.txtLevelCur.text);
    }

    [Fact]
    public void TimedLevel_RunsOutAndRestartsSameLevel()
    {
        // Only a timed level shows the time-left text; the star gives the ball a score to lose.
        Run("debug", "level 3", "play", "hit CubeYellowStar");
        Assert.True(game.txtTimeLeft.gameObject.activeSelf);
        // The timer has run out by 59 s and shows "Out of Time!".
        Run("wait 59");
        Assert.Equal("Out of Time!", game.tmpLevelCompleted.text);
        Assert.True(game.tmpLevelCompleted.gameObject.activeSelf);
        // After 3 more seconds the same level reloads, with score 0, the out-of-time flag cleared
        // and the ball shown.
        Run("wait 3");
        Assert.Equal("3", game.txtLevelCur.text);
        Assert.Equal(0, game.score);
        Assert.False(game.gameOutOfTime);
        Assert.True(game.goBall.activeSelf);
    }

    [Fact]
    public void Restart_RebuildsLevelAndResetsBall()
    {
        Run("play", "drag 50");
        // The star is held from before the restart; the rebuilt level replaces it, so the old
        // object is no longer active in the hierarchy.
        GameObject star = Nearest("CubeYellowStar");
        Run("hit CubeYellowStar", "restart");
        Assert.False(star.activeInHierarchy);
        Assert.Equal(0f, MazeAngle);
        // Restart puts the maze back to angle 0, puts the ball back at height 37, and brings back
        // all six stars of level 1.
        Assert.Equal(37f, scene.Ball.transform.position.y);
        Assert.True(game.goBall.activeSelf);
        Assert.Equal(6, Engine.FindActive<CollectStar>().Count());
    }

    [Fact]
    public void Interstitial_EveryThirdEndThenControlsReturn()
    {
        // Two deaths in a row show no interstitial.
        Assert.DoesNotContain("interstitial", Run("play", "hit CubeSpikeFloor", "wait 2", "play", "hit CubeSpikeFloor", "wait 2"));
        // The third end of a game, here a completed level, shows one 3 seconds after the end, as
        // the wait 2 plus wait 1 shows.
        Run("play", "hit Centre", "wait 2");
        Assert.Contains("advert: interstitial shown", Run("wait 1"));
        // Once the advert is done, the game is unpaused, the maze takes input again and the ball
        // is shown.
        Assert.False(game.gamePaused || game.goCentre.GetComponent<MazeMovement>().freezeControls);
        Assert.True(game.goBall.activeSelf);
    }

    [Fact]
    public void Sound_SwitchesOffAndOnChangesIconAndIsSaved()
    {
        // "sound" switches off and saves 0 under playSound.
        Run("sound");
        Assert.Equal("playSoundOffButton", game.settingSoundButton.GetComponent<Image>().sprite.name);
        Assert.Equal(0, PlayerPrefs.GetInt("playSound", 1));
        // While the sound is off, play prints no sound line.
        Assert.DoesNotContain("sound:", Run("play"));
        Run("sound");
        // Switching back on sets the listener volume to 1.
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("playSoundOnButton", game.settingSoundButton.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void Instructions_OpenAndCloseWhenAnimationEnds()
    {
        // The opening animation reaches full scale within 1 s.
        Run("instructions", "wait 1");
        Assert.True(game.panelCubeInsructions.activeSelf);
        Assert.Equal(1f, game.panelCubeInsructions.transform.localScale.x, 2);
        // Closing plays an animation, and the panel turns inactive only when it ends, between 0.4
        // s and 0.6 s.
        Run("close", "wait 0.4");
        Assert.True(game.panelCubeInsructions.activeSelf);
        Run("wait 0.2");
        Assert.False(game.panelCubeInsructions.activeSelf);
    }

    [Fact]
    public void Debug_PanelTogglesAndLoadsTypedLevel()
    {
        // Without the debug panel open, "level" prints a notice and changes nothing.
        Assert.Contains("the level button is not on screen", Run("level 3"));
        Run("debug", "level 3");
        Assert.Equal("3", game.txtLevelCur.text);
        // A level chosen by debug is also saved as the current level.
        Assert.Equal(3, PlayerPrefs.GetInt("currentLevel", 0));
        Run("debug");
        Assert.False(game.panelDebug.activeSelf);
    }

    [Fact]
    public void Exit_Quits()
    {
        bool quit = false;
        // "exit" quits, which the host reports through Application.quitting.
        Application.quitting += () => quit = true;
        Run("exit");
        Assert.True(quit);
    }

    [Fact]
    public void RemoveAdverts_RefusedUnpaidThenRemovedForGood()
    {
        // Neither an unpaid purchase nor a restore removes the adverts, and the purchase reports a
        // failure.
        Assert.Contains("OnPurchaseFailed", Run("removeads", "restore"));
        Assert.DoesNotContain("RestorePurchases", Run("restore"));
        Assert.False(GlobalStateManager.Instance.IsAdvertsRemoved());
        UnityPurchasing.SetStorePaysForTest(true);
        // A paid purchase destroys the banner at once and hides the purchase and restore buttons.
        Assert.Contains("advert: banner destroyed", Run("removeads"));
        Assert.False(game.btnIAP.gameObject.activeSelf || game.btnRestore.gameObject.activeSelf);
        // The removal is saved: the next launch shows no banner and still hides the purchase
        // button.
        Assert.DoesNotContain("banner shown", Launch());
        Assert.False(game.btnIAP.gameObject.activeSelf);
    }

    [Fact]
    public void RewardedVideo_ShowsAndReportsWatched()
    {
        bool? watched = null;
        // The event's argument tells whether the whole video was watched.
        game.adverts.OnRewardVideoDoneEvent += all => watched = all;
        Assert.True(game.adverts.IsRewardAvailable());
        game.adverts.ShowReward();
        Assert.True(watched);
    }

    [Fact]
    public void Settings_SurviveARestart()
    {
        // One game worth 20, sound off and level 2 are all set before the relaunch, which reads
        // them back from the saved file.
        Run("play", "hit CubeYellowStar", "hit CubeSpikeFloor", "wait 2", "sound", "debug", "level 2");
        Launch();
        Assert.Equal("20", game.txtScore.text);
        Assert.Equal("2", game.txtLevelCur.text);
        Assert.Equal("playSoundOffButton", game.settingSoundButton.GetComponent<Image>().sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("gamesPlayed", 0));
        // After one game, extraInstrucDr holds 4.
        Assert.Equal(4, PlayerPrefs.GetInt("extraInstrucDr", 0));
    }
}
