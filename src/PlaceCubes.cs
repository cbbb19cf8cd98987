/*
 * Releases the previous level's cubes, then, ring by ring, gets one cube per non-zero code from
 * CubeFactory. Each cube goes on a circle of the ring's radius, faces outward and is parented to
 * the centre, so it turns with the maze.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays a level out as rings of cubes around the maze centre, each cube facing outwards.
/// </summary>
public class PlaceCubes : MonoBehaviour
{
    public CubeFactory cubeFactory;
    public GameObject goMazeCentre;

    private List<GameObject> placed = new List<GameObject>();

    public void LayoutLevel(RingData ringData, CubeRingLevelData levelData)
    {
        foreach (GameObject go in placed)
        {
            cubeFactory.ReleaseCube(go);
        }
        placed.Clear();
        // Resetting the rotation first puts the cube angles in the maze's own frame.
        goMazeCentre.transform.rotation = Quaternion.identity;

        int colour = ringData.GetLevelColour(levelData.Colour);
        for (int i = 0; i < levelData.RingCubes.Count; i++)
        {
            int[] cubes = levelData.RingCubes[i];
            int radius = ringData.Rings[i].Radius;
            int count = ringData.Rings[i].Cubes;
            for (int j = 0; j < count; j++)
            {
                // Code 0 is an empty place: the ball drops through it.
                if (cubes[j] == 0)
                {
                    continue;
                }
                // Cube 0 sits straight above the centre and angles grow counterclockwise: in a
                // 17-cube ring, cube 1 is at 360 × 1 / 17 ≈ 21.2 degrees.
                float angle = 360f * j / count;
                Quaternion facing = Quaternion.Euler(0f, 0f, angle);
                Vector3 pos = goMazeCentre.transform.position + facing * new Vector3(0f, radius, 0f);
                GameObject go = cubeFactory.GetCube(cubes[j], colour, pos, angle, radius);
                go.transform.rotation = facing;
                go.transform.SetParent(goMazeCentre.transform);
                placed.Add(go);
            }
        }
    }
}
