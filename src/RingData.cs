/*
 * Holds the fixed ring geometry and the level list, and turns a level's text layouts into per-ring
 * arrays of cube type codes. The constructor fills Rings and has LoadLevels fill LevelLayout.
 * GetLevelData then pairs each layout string with the ring at the same index and decodes it
 * through GetLevelRingData. Colour names map to the sprite index CubeFactory uses and to a
 * progress tint, and BlockUnlocked notifies key blocks under a centre object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable level record; RingLayouts holds one encoded string per ring, innermost first.
/// </summary>
[System.Serializable]
public class LevelDefinition
{
    public int Level;
    public string Colour;
    public int TimeToComplete;
    public string UnlockText;
    public string[] RingLayouts;
}

/// <summary>
/// Decoded level: RingCubes holds one array of type codes per ring, in ring order.
/// </summary>
public class CubeRingLevelData
{
    public int Level;
    public string Colour;
    public int TimeToComplete;
    public List<int[]> RingCubes;
    public CubeRingLevelData()
    {
        RingCubes = new List<int[]>();
    }
}

public class RingData
{
    public List<CubeRing> Rings;
    public List<LevelDefinition> LevelLayout;

    public RingData()
    {
        Rings = new List<CubeRing>();
        // Ring ID, radius and cube slots; the list order matters because GetLevelData indexes it
        // by position, not by ID.
        Rings.Add(new CubeRing(1, 14, 17));
        Rings.Add(new CubeRing(2, 20, 23));
        Rings.Add(new CubeRing(3, 26, 29));
        Rings.Add(new CubeRing(4, 32, 34));
        Rings.Add(new CubeRing(5, 38, 42));
        Rings.Add(new CubeRing(6, 44, 50));
        Rings.Add(new CubeRing(7, 50, 54));
        Rings.Add(new CubeRing(8, 56, 58));
        Rings.Add(new CubeRing(9, 62, 66));
        Rings.Add(new CubeRing(10, 68, 70));
        Rings.Add(new CubeRing(11, 74, 76));
        Rings.Add(new CubeRing(12, 80, 82));
        Rings.Add(new CubeRing(13, 86, 88));
        Rings.Add(new CubeRing(14, 92, 94));

        LevelLayout = new List<LevelDefinition>();
        LoadLevels loader = new LoadLevels();
        // The level list is passed to LoadLevels' two loaders in this order.
        loader.LoadLevelData(LevelLayout);
        loader.LoadLevelLayouts(LevelLayout);
    }

    /// <summary>
    /// Returns the radius of the ring whose ID equals the level's number of ring layouts, or 90 if
    /// none matches; the level must exist in LevelLayout. Example: three layouts select ring 3, so
    /// the result is 26.
    /// </summary>
    public int GetLevelBallStartHeight(int level)
    {
        int ballHeight = 90;

        LevelDefinition _leveldef = null;
        foreach (var l in LevelLayout)
        {
            if (l.Level == level)
            {
                _leveldef = l;
                break;
            }
        }

        int ringCount = _leveldef.RingLayouts.Length;
        foreach (var cr in Rings)
        {
            if (cr.RingID == ringCount)
            {
                ballHeight = cr.Radius;
                break;
            }
        }

        return ballHeight;
    }

    /// <summary>
    /// Returns null for an unknown level. Layout i is decoded with Rings[i].Cubes slots, so a level
    /// can have at most 14 layouts.
    /// </summary>
    public CubeRingLevelData GetLevelData(int level)
    {
        CubeRingLevelData theData = new CubeRingLevelData();
        LevelDefinition _leveldef = GetLevelDefinition(level);
        if (_leveldef == null)
        {
            return null;
        }

        theData.Level = level;
        theData.TimeToComplete = _leveldef.TimeToComplete;
        theData.Colour = _leveldef.Colour;
        int[] ringCube;
        for (int i = 0; i < _leveldef.RingLayouts.Length; i++)
        {
            string layout = _leveldef.RingLayouts[i];
            int cubes = Rings[i].Cubes;

            ringCube = GetLevelRingData(cubes, layout);
            theData.RingCubes.Add(ringCube);
        }

        return theData;
    }

    /// <summary>
    /// Decodes pipe-separated count and type pairs into cubeCount slots; type * alternates 0 and
    /// 19, starting with 0. Example: "3|1|2|*" with 5 slots gives [1,1,1,0,19]. Counts that exceed
    /// the slots fail on the array index, and counts that fall short fail the total check.
    /// </summary>
    public int[] GetLevelRingData(int cubeCount, string data)
    {
        string[] cubeData = data.Split('|');
        int[] ringCube = new int[cubeCount]; 
        int outerCnt = 0;
        int cubeTotal = cubeCount;
        int dataCount = 0;
        int cube;
        for (int i = 0; i < cubeData.Length; i += 2)
        {
            // The parameter is reused as the segment count from here on, while cubeTotal keeps the
            // ring size.
            cubeCount = int.Parse(cubeData[i]);
            string type = cubeData[i + 1];
            if (type == "*")
            {
                for (int j = 0; j < cubeCount; j++)
                {
                    ringCube[outerCnt + j] = j % 2 == 0 ? 0 : 19;
                }
            }
            else
            {
                cube = int.Parse(cubeData[i + 1]);
                for (int j = 0; j < cubeCount; j++)
                {
                    ringCube[outerCnt + j] = cube;
                }
            }
            outerCnt += cubeCount;
            dataCount += cubeCount;
        }

        if (cubeTotal != dataCount)
        {
            throw new System.Exception("Data Invalid cubes, should be: " + cubeTotal + " and its " + dataCount);
        }
        return ringCube;
    }    

    private LevelDefinition GetLevelDefinition(int level)
    {
        foreach (var l in LevelLayout)
        {
            if (l.Level == level)
            {
                return l;
            }
        }
        return null;
    }    

    public int GetLevelColour(string levelColour)
    {
        //0=blue,1=brown,2=gray,3=green,4=red
        if (levelColour == "Blue")
        {
            return 0;
        }
        else if (levelColour == "Brown")
        {
            return 1;
        }
        else if (levelColour == "Gray")
        {
            return 2;
        }
        else if (levelColour == "Green")
        {
            return 3;
        }
        else if (levelColour == "Red")
        {
            return 4;
        }
        // Unknown names fall back to 0, the same as Blue.
        return 0;
    }

    public Color32 GetProgressColour(string levelColour)
    {
        if (levelColour == "Blue")
        {
            return new Color32(0x77, 0xa8, 0xb2, 0xff);
        }
        else if (levelColour == "Brown")
        {
            return new Color32(0xa7, 0x99, 0x7a, 0xff);
        }
        else if (levelColour == "Gray")
        {
            return new Color32(0x7b, 0x7b, 0x7b, 0xff);
        }
        else if (levelColour == "Green")
        {
            return new Color32(0x8c, 0xb3, 0xa4, 0xff);
        }
        else if (levelColour == "Red")
        {
            return new Color32(0xa1, 0x6d, 0x6d, 0xff);
        }
        // An unrecognised name gets a separate fallback colour.
        return new Color32(0xff, 0x00, 0x00, 0xff);
    }

    /// <summary>
    /// Writes cubeType into count slots beginning at start.
    /// </summary>
    private void PopulateCubes(ref int[] ringLayout, int cubeType, int start, int count)
    {
        for (int i = 0; i < count; i++)
        {
            ringLayout[start + i] = cubeType;
        }
    }

    /// <summary>
    /// Returns 0 when no ring has the ID.
    /// </summary>
    private int GetCubesPerRing(int ringID)
    {
        int cubesPerRing = 0;

        foreach(var item in Rings)
        {
            if (item.RingID == ringID)
            {
                cubesPerRing = item.Cubes;
                break;
            }
        }

        return cubesPerRing;
    }

    /// <summary>
    /// Visits only the direct children of goCentre, last to first, and calls BlockUnlocked on each
    /// one on the KeyBlock layer that carries a KeyBlock component.
    /// </summary>
    public void BlockUnlocked(GameObject goCentre)
    {
        int blocklayer = LayerMask.NameToLayer("KeyBlock");
        for (int i = goCentre.transform.childCount - 1; i >=0; i--)
        {
            if (goCentre.transform.GetChild(i).gameObject.layer == blocklayer)
            {
                KeyBlock block = goCentre.transform.GetChild(i).gameObject.GetComponent<KeyBlock>();
                if (block != null)
                {
                    block.BlockUnlocked();
                }
            }
        }
    }
}
