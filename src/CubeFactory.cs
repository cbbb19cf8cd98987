/*
 * Builds maze cubes from numeric type codes and colour indexes. GetCube loads the prefab named for
 * the type from Resources, places it, sets the physics layer other scripts test against, and wires
 * per-type components: the scene for stars, the ball and maze for portals, and the position and
 * centre for moving killers. SetCubeColor then swaps in one of five colour sprites for the types
 * that have them. Layer indices are resolved in Awake, so GetCube should not run before this
 * component has woken.
 */
using UnityEngine;

public class CubeFactory : MonoBehaviour
{
    /// <summary>
    /// Layer indices looked up by name in Awake; each cube gets one, so BallMovement and other
    /// scripts can react by layer.
    /// </summary>
    private int layerMaze;
    private int layerKill;
    private int layerPortal;
    private int layerShield;
    private int layerBlock;
    private int layerCollect;

    /// <summary>
    /// Handed to star cubes so that collecting them adds score.
    /// </summary>
    public GameSceneManager _scene;

    /// <summary>
    /// goBall and _maze go to portals; goMazeCentre goes to moving killers.
    /// </summary>
    public GameObject goBall;
    public GameObject goMazeCentre;
    public MazeMovement _maze;

    /// <summary>
    /// Each family below has five variants ordered by colour index 0 to 4, as returned by
    /// RingData.GetLevelColour; this family dresses type 1 cubes.
    /// </summary>
    public Sprite SolidBlue;
    public Sprite SolidBrown;
    public Sprite SolidGray;
    public Sprite SolidGreen;
    public Sprite SolidRed;
    /// <summary>
    /// Sprites for type 2 cubes.
    /// </summary>
    public Sprite SpikesDoubleBlue;
    public Sprite SpikesDoubleBrown;
    public Sprite SpikesDoubleGray;
    public Sprite SpikesDoubleGreen;
    public Sprite SpikesDoubleRed;
    /// <summary>
    /// Sprites for type 4 cubes.
    /// </summary>
    public Sprite SpikesLeftBlue;
    public Sprite SpikesLeftBrown;
    public Sprite SpikesLeftGray;
    public Sprite SpikesLeftGreen;
    public Sprite SpikesLeftRed;
    /// <summary>
    /// Sprites for type 5 cubes.
    /// </summary>
    public Sprite SpikesRightBlue;
    public Sprite SpikesRightBrown;
    public Sprite SpikesRightGray;
    public Sprite SpikesRightGreen;
    public Sprite SpikesRightRed;
    /// <summary>
    /// Sprites for type 6 cubes, set on a renderer under the first child rather than on the root.
    /// </summary>
    public Sprite CollapseBlue;
    public Sprite CollapseBrown;
    public Sprite CollapseGray;
    public Sprite CollapseGreen;
    public Sprite CollapseRed;
    /// <summary>
    /// Sprites for type 7 cubes, while the Solid family serves type 1.
    /// </summary>
    public Sprite BlockBlue;
    public Sprite BlockBrown;
    public Sprite BlockGray;
    public Sprite BlockGreen;
    public Sprite BlockRed;
    /// <summary>
    /// Sprites for type 17 cubes.
    /// </summary>
    public Sprite SpikesBackLeftBlue;
    public Sprite SpikesBackLeftBrown;
    public Sprite SpikesBackLeftGray;
    public Sprite SpikesBackLeftGreen;
    public Sprite SpikesBackLeftRed;
    /// <summary>
    /// Sprites for type 18 cubes.
    /// </summary>
    public Sprite SpikesBackRightBlue;
    public Sprite SpikesBackRightBrown;
    public Sprite SpikesBackRightGray;
    public Sprite SpikesBackRightGreen;
    public Sprite SpikesBackRightRed;
    /// <summary>
    /// Sprites for type 13 cubes.
    /// </summary>
    public Sprite UnlockBlue;
    public Sprite UnlockBrown;
    public Sprite UnlockGray;
    public Sprite UnlockGreen;
    public Sprite UnlockRed;

    private void Awake()
    {
        layerMaze = LayerMask.NameToLayer("Maze");
        layerKill = LayerMask.NameToLayer("KillPlayer");
        layerPortal = LayerMask.NameToLayer("Portal");
        // Resolved once here; NameToLayer returns -1 for a name that is missing from the project's
        // layer settings.
        layerShield = LayerMask.NameToLayer("Shield");
        layerBlock = LayerMask.NameToLayer("KeyBlock");
        layerCollect = LayerMask.NameToLayer("Collect");
    }

    /// <summary>
    /// Returns a new instance for the type code; any code without its own case, including 0 and 1,
    /// yields a platform cube. The caller owns the result and can pass it back to ReleaseCube.
    /// </summary>
    public GameObject GetCube(int type, int colour, Vector3 pos, float angle, int radius)
    {
        GameObject go = null;
        // Keeps only pos.z; moving killers are spawned at the origin in x and y and receive the
        // real position through Setup.
        Vector3 posCube = new Vector3(0f, 0f, pos.z);
        // Shared by both moving-killer cases.
        MovingKiller mKiller;

        switch (type)
        {
            case 19: //Yellow Star
                // Each case loads its prefab by name from a Resources folder, instantiates it at
                // pos with no rotation and casts the result to GameObject.
                go = Instantiate(Resources.Load("CubeYellowStar"), pos, Quaternion.identity) as GameObject;
                // Collect layer; CollectStar needs the scene reference to add score.
                go.layer = layerCollect;
                var collectStar = go.GetComponent<CollectStar>();
                collectStar._scene = _scene;
                break;
            case 18: //Right Flip
                go = Instantiate(Resources.Load("CubeRightBackBlock"), pos, Quaternion.identity) as GameObject;
                // Types 15 to 18 and 4 to 7, along with the default platform, sit on the Maze
                // layer, so BallMovement treats them as ground it can land on.
                go.layer = layerMaze;
                break;
            case 17: //Left Flip
                go = Instantiate(Resources.Load("CubeLeftBackBlock"), pos, Quaternion.identity) as GameObject;
                go.layer = layerMaze;
                break;
            case 16: //Flame
                go = Instantiate(Resources.Load("CubeFlame"), pos, Quaternion.identity) as GameObject;
                go.layer = layerMaze;
                break;
            case 15: //Stomper
                go = Instantiate(Resources.Load("CubeStomper"), pos, Quaternion.identity) as GameObject;
                go.layer = layerMaze;
                break;
            case 14: //EMP Block
                go = Instantiate(Resources.Load("CubeKey"), pos, Quaternion.identity) as GameObject;
                // The KeyBlock layer is what RingData.BlockUnlocked looks for among the maze
                // centre's children.
                go.layer = layerBlock;
                // BallMovement recognises the key by this exact name, not by its layer.
                go.name = "Key";
                break;
            case 13: //Powerup Block
                go = Instantiate(Resources.Load("CubeUnlock"), pos, Quaternion.identity) as GameObject;
                // Type 13 shares the KeyBlock layer with the key, so BlockUnlocked's layer test
                // reaches these cubes too and acts on those that carry a KeyBlock component.
                go.layer = layerBlock;
                break;
            case 12: //Shield
                go = Instantiate(Resources.Load("CubeShield"), pos, Quaternion.identity) as GameObject;
                // BallMovement switches its shield on when it touches this layer, subject to
                // Shield.CanShieldBeUsed.
                go.layer = layerShield;
                break;
            case 11: // Moving Spikes
                go = Instantiate(Resources.Load("CubeMovingSpikes"), posCube, Quaternion.identity) as GameObject;
                // Kill layer: types 2, 3, 9, 10 and 11 trigger KillBall and GameOver when an
                // unshielded ball touches them.
                go.layer = layerKill;
                mKiller = go.GetComponent<MovingKiller>();
                // Receives the intended position and the maze centre after spawning.
                mKiller.Setup(pos, goMazeCentre);
                break;
            case 10: //Spike Edge
                go = Instantiate(Resources.Load("CubeSpikeEdge"), pos, Quaternion.identity) as GameObject;
                go.layer = layerKill;
                break;
            case 9: //Spike Ball
                // Same origin spawn and Setup call as type 11.
                go = Instantiate(Resources.Load("CubeSpikeBall"), posCube, Quaternion.identity) as GameObject;
                go.layer = layerKill;
                mKiller = go.GetComponent<MovingKiller>();
                mKiller.Setup(pos, goMazeCentre);
                break;
            case 8: //Portal
                go = Instantiate(Resources.Load("CubePortal"), pos, Quaternion.identity) as GameObject;
                go.layer = layerPortal;
                var portal = go.GetComponent<Portal>();
                // Portal is handed the ball object and the maze movement component.
                portal.SetUpBall(goBall, _maze);
                break;
            case 7: //Solid Block
                go = Instantiate(Resources.Load("CubeSolid"), pos, Quaternion.identity) as GameObject;
                go.layer = layerMaze;
                break;
            case 6:
                go = Instantiate(Resources.Load("CubeCollapse"), pos, Quaternion.identity) as GameObject;
                go.layer = layerMaze;
                break;
            case 5:
                go = Instantiate(Resources.Load("CubeSpikeRight"), pos, Quaternion.identity) as GameObject;
                go.layer = layerMaze;
                break;
            case 4:
                go = Instantiate(Resources.Load("CubeSpikeLeft"), pos, Quaternion.identity) as GameObject;
                go.layer = layerMaze;
                break;
            case 3: //Spikes
                go = Instantiate(Resources.Load("CubeSpikeFloor"), pos, Quaternion.identity) as GameObject;
                go.layer = layerKill;
                break;
            case 2: //Double Spikes
                go = Instantiate(Resources.Load("CubeSpikeDouble"), pos, Quaternion.identity) as GameObject;
                go.layer = layerKill;
                break;
            default: //Block
                // Fallback for any code not listed above.
                go = Instantiate(Resources.Load("CubePlatform"), pos, Quaternion.identity) as GameObject;
                go.layer = layerMaze;
                break;
        }

        // Runs for every type; types without a colour case keep their prefab sprite.
        SetCubeColor(go, type, colour);

        return go;
    }

    /// <summary>
    /// Unity destroys the object after the current frame's update loop, so it still exists for the
    /// rest of this frame.
    /// </summary>
    public void ReleaseCube(GameObject go)
    {
        Destroy(go);
    }

    /// <summary>
    /// Replaces the sprite by type and colour index. A colour outside 0 to 4 reassigns the sprite
    /// already on the renderer, which leaves it unchanged. Types 0, 3, 8 to 12, 14 to 16 and 19
    /// have no case and are left alone. Example: type 5 with colour 3 gets SpikesRightGreen.
    /// </summary>
    private void SetCubeColor(GameObject go, int type, int col)
    {
        // Taken from the root; the collapse case swaps in a child's renderer instead.
        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        Sprite theSprite;
        switch (type)
        {
            // Type 1 cubes are built as platforms by GetCube's default case and are dressed with
            // the Solid family here.
            case 1: //Block
                switch (col)
                {
                    case 0:
                        theSprite = SolidBlue;
                        break;
                    case 1:
                        theSprite = SolidBrown;
                        break;
                    case 2:
                        theSprite = SolidGray;
                        break;
                    case 3:
                        theSprite = SolidGreen;
                        break;
                    case 4:
                        theSprite = SolidRed;
                        break;
                    default:
                        theSprite = sprite.sprite;
                        break;
                }
                // Every colour branch ends with this assignment, so an out-of-range colour has no
                // effect.
                sprite.sprite = theSprite;
                break;
            case 2: //Double Spikes
                switch (col)
                {
                    case 0:
                        theSprite = SpikesDoubleBlue;
                        break;
                    case 1:
                        theSprite = SpikesDoubleBrown;
                        break;
                    case 2:
                        theSprite = SpikesDoubleGray;
                        break;
                    case 3:
                        theSprite = SpikesDoubleGreen;
                        break;
                    case 4:
                        theSprite = SpikesDoubleRed;
                        break;
                    default:
                        theSprite = sprite.sprite;
                        break;
                }
                sprite.sprite = theSprite;
                break;
            case 4: //Spike Left
                switch (col)
                {
                    case 0:
                        theSprite = SpikesLeftBlue;
                        break;
                    case 1:
                        theSprite = SpikesLeftBrown;
                        break;
                    case 2:
                        theSprite = SpikesLeftGray;
                        break;
                    case 3:
                        theSprite = SpikesLeftGreen;
                        break;
                    case 4:
                        theSprite = SpikesLeftRed;
                        break;
                    default:
                        theSprite = sprite.sprite;
                        break;
                }
                sprite.sprite = theSprite;
                break;
            case 5: //Spike Right
                switch (col)
                {
                    case 0:
                        theSprite = SpikesRightBlue;
                        break;
                    case 1:
                        theSprite = SpikesRightBrown;
                        break;
                    case 2:
                        theSprite = SpikesRightGray;
                        break;
                    case 3:
                        theSprite = SpikesRightGreen;
                        break;
                    case 4:
                        theSprite = SpikesRightRed;
                        break;
                    default:
                        theSprite = sprite.sprite;
                        break;
                }
                sprite.sprite = theSprite;
                break;
            case 6:
                //collapse
                GameObject circuit = go.transform.GetChild(0).gameObject;
                // GetComponentInChildren also checks the child itself, so the renderer may sit on
                // the child or deeper.
                sprite = circuit.GetComponentInChildren<SpriteRenderer>();
                switch (col)
                {
                    case 0:
                        theSprite = CollapseBlue;
                        break;
                    case 1:
                        theSprite = CollapseBrown;
                        break;
                    case 2:
                        theSprite = CollapseGray;
                        break;
                    case 3:
                        theSprite = CollapseGreen;
                        break;
                    case 4:
                        theSprite = CollapseRed;
                        break;
                    default:
                        // With no matching colour, the child's current sprite is kept.
                        theSprite = sprite.sprite;
                        break;
                }
                sprite.sprite = theSprite;
                break;
            case 7: //Solid Block
                switch (col)
                {
                    case 0:
                        theSprite = BlockBlue;
                        break;
                    case 1:
                        theSprite = BlockBrown;
                        break;
                    case 2:
                        theSprite = BlockGray;
                        break;
                    case 3:
                        theSprite = BlockGreen;
                        break;
                    case 4:
                        theSprite = BlockRed;
                        break;
                    default:
                        theSprite = sprite.sprite;
                        break;
                }
                sprite.sprite = theSprite;
                break;
            case 13: //Powerup Block
                switch (col)
                {
                    case 0:
                        theSprite = UnlockBlue;
                        break;
                    case 1:
                        theSprite = UnlockBrown;
                        break;
                    case 2:
                        theSprite = UnlockGray;
                        break;
                    case 3:
                        theSprite = UnlockGreen;
                        break;
                    case 4:
                        theSprite = UnlockRed;
                        break;
                    default:
                        theSprite = sprite.sprite;
                        break;
                }
                sprite.sprite = theSprite;
                break;
            case 17: //spikes back left
                switch (col)
                {
                    case 0:
                        theSprite = SpikesBackLeftBlue;
                        break;
                    case 1:
                        theSprite = SpikesBackLeftBrown;
                        break;
                    case 2:
                        theSprite = SpikesBackLeftGray;
                        break;
                    case 3:
                        theSprite = SpikesBackLeftGreen;
                        break;
                    case 4:
                        theSprite = SpikesBackLeftRed;
                        break;
                    default:
                        theSprite = sprite.sprite;
                        break;
                }
                sprite.sprite = theSprite;
                break;
            case 18: //spikes back right
                switch (col)
                {
                    case 0:
                        theSprite = SpikesBackRightBlue;
                        break;
                    case 1:
                        theSprite = SpikesBackRightBrown;
                        break;
                    case 2:
                        theSprite = SpikesBackRightGray;
                        break;
                    case 3:
                        theSprite = SpikesBackRightGreen;
                        break;
                    case 4:
                        theSprite = SpikesBackRightRed;
                        break;
                    default:
                        theSprite = sprite.sprite;
                        break;
                }
                sprite.sprite = theSprite;
                break;                
        }
    }
}
