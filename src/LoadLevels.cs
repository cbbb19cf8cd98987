using System.Collections.Generic;

/// <summary>
/// The game's levels as data. Ring layouts go innermost ring first, in RingData.GetLevelRingData's
/// "count|code|..." form, and add up to that ring's cube count in RingData.Rings (17, 23, 29, 34,
/// 42, ...). Codes: 0 gap, 1 platform, 2 double spikes, 3 spikes, 4 and 5 side spikes, 6 collapsing
/// floor, 7 solid block, 8 portal, 9 spike ball, 10 spike edge, 11 moving spikes, 12 shield,
/// 13 locked block, 14 key, 15 stomper, 16 flame, 17 and 18 back spikes, 19 star, "*" gaps and
/// stars in turn. Cube 0 of the outermost ring is under the ball at the start.
/// </summary>
public class LoadLevels
{
    public void LoadLevelData(List<LevelDefinition> levels)
    {
        levels.Add(new LevelDefinition { Level = 1, Colour = "Blue", TimeToComplete = 0, UnlockText = "Stars and spikes" });
        levels.Add(new LevelDefinition { Level = 2, Colour = "Brown", TimeToComplete = 0, UnlockText = "Walls, side spikes and collapsing floors" });
        levels.Add(new LevelDefinition { Level = 3, Colour = "Gray", TimeToComplete = 60, UnlockText = "Beat the clock: spike balls, stompers, flames and moving spikes" });
        levels.Add(new LevelDefinition { Level = 4, Colour = "Green", TimeToComplete = 0, UnlockText = "Shields, keys and locked blocks" });
        levels.Add(new LevelDefinition { Level = 5, Colour = "Red", TimeToComplete = 0, UnlockText = "Portals" });
    }

    public void LoadLevelLayouts(List<LevelDefinition> levels)
    {
        levels[0].RingLayouts = new string[]
        {
            "3|0|12|1|2|3",
            "2|0|18|1|3|2",
            "3|0|20|1|6|*",
            "4|1|6|*|20|1|2|3|2|0",
        };
        levels[1].RingLayouts = new string[]
        {
            "2|0|11|1|4|10",
            "2|0|15|1|3|4|3|5",
            "3|0|20|1|3|17|3|18",
            "3|0|25|1|6|6",
            "1|1|1|7|32|1|4|6|4|0",
        };
        levels[2].RingLayouts = new string[]
        {
            "3|0|10|1|2|9|2|1",
            "2|0|17|1|2|16|2|1",
            "3|0|20|1|3|15|3|1",
            "4|0|26|1|2|11|2|1",
            "36|1|2|9|4|0",
        };
        levels[3].RingLayouts = new string[]
        {
            "2|0|3|13|10|1|2|3",
            "2|0|17|1|4|3",
            "3|0|22|1|2|12|2|3",
            "1|1|1|14|1|12|27|1|2|3|2|0",
        };
        levels[4].RingLayouts = new string[]
        {
            "3|0|14|1",
            "2|0|1|8|20|1",
            "3|0|26|1",
            "2|1|1|8|28|1|3|0",
        };
    }
}
