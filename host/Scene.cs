/*
 * Builds the whole object tree the game expects, one GameObject at a time, and wires each
 * component's fields to the objects it would be given in the editor. The constructor makes the
 * managers, the maze centre, the ball with its probe children, the cube factory and the canvas of
 * panels, buttons and texts. BuildPrefabs makes the cube templates that CubeFactory copies.
 * Buttons maps each command word to its button and handler for Program, and Frames advances the
 * engine in fixed steps of Step seconds.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Builds what the game's scene and prefabs would hold, with the inspector fields wired, while it
/// is inactive; Activate then wakes it as a loaded scene would. Art and sounds are blank
/// placeholders named after their fields.
/// </summary>
public class Scene
{
    /// <summary>
    /// Seconds per simulated frame; Program.Execute divides waited seconds by it.
    /// </summary>
    public const float Step = 0.02f;
    public const float CubeWidth = 5f;
    public const float PlatformHeight = 2f;
    /// <summary>
    /// The ball's collider is a square twice this wide, and its ground and wall probes sit this far
    /// from its centre.
    /// </summary>
    public const float BallRadius = 1.5f;

    public readonly GameObject Root = Make("Scene", null);
    public readonly GameSceneManager Game;
    public readonly BallMovement Ball;
    /// <summary>Each command's button and the method its click calls.</summary>
    public readonly Dictionary<string, (Button button, Action click)> Buttons = new Dictionary<string, (Button, Action)>();
    /// <summary>What the ball last came to rest on, which a fall leaves.</summary>
    public GameObject StandingOn;

    public Scene()
    {
        // The root is deactivated before anything is added, so no component's Awake or Start runs
        // while its fields are still empty.
        Root.SetActive(false);
        // The store listing the remove-adverts purchase reads, with its price as a decimal.
        UnityPurchasing.SetListing("Remove Adverts", "Plays with no adverts", "USD", 0.99m);
        Transform root = Root.transform;
        Game = Make("GameSceneManager", root).AddComponent<GameSceneManager>();
        Game.adverts = Make("Adverts", root).AddComponent<AdvertManager>();
        GameObject sounds = Make("Sounds", root);
        // The AudioSource is added before SoundsManager, which looks it up in Awake.
        sounds.AddComponent<AudioSource>();
        Game.soundsObject = Placeholders(sounds.AddComponent<SoundsManager>());

        Game.goCentre = Make("Centre", root);
        Game.goCentre.AddComponent<SpriteRenderer>();
        // The centre's 16 by 16 box is what the ball touches to complete the level.
        Game.goCentre.AddComponent<BoxCollider2D>().size = new Vector2(16f, 16f);
        MazeMovement maze = Placeholders(Game.goCentre.AddComponent<MazeMovement>());
        maze._scene = Game;

        Game.goBall = Make("Ball", root);
        Game.goBall.layer = LayerMask.NameToLayer("Player");
        Ball = maze.ball = Placeholders(Game.goBall.AddComponent<BallMovement>());
        Ball._scene = Game;
        Rigidbody2D body = Game.goBall.AddComponent<Rigidbody2D>();
        // Ten times normal gravity.
        body.gravityScale = 10f;
        Game.goBall.AddComponent<BoxCollider2D>().size = new Vector2(2 * BallRadius, 2 * BallRadius);
        // The probes sit on the ball's edges: the ground check 1.5 below its centre, the wall
        // checks 1.5 to either side.
        Ball.goGroundCheck = Make("GroundCheck", Game.goBall.transform, new Vector3(0f, -BallRadius, 0f));
        Ball.goWallLeftCheck = Make("WallLeftCheck", Game.goBall.transform, new Vector3(-BallRadius, 0f, 0f));
        Ball.goWallRightCheck = Make("WallRightCheck", Game.goBall.transform, new Vector3(BallRadius, 0f, 0f));
        Ball.goBallImage = Make("BallImage", Game.goBall.transform);
        Ball.ballRenderer = Ball.goBallImage.AddComponent<SpriteRenderer>();
        Ball.ballBackRenderer = Make("BallBack", Game.goBall.transform).AddComponent<SpriteRenderer>();
        Ball.ballAnimator = Game.goBall.AddComponent<Animator>();
        Ball.goDeathGoRoot = Make("DeathRoot", Game.goBall.transform);
        // The death objects start hidden.
        Ball.goDeathGoRoot.SetActive(false);
        Ball.ballDeathParticles = Make("DeathParticles", Game.goBall.transform).AddComponent<ParticleSystem>();
        Ball.ballLandParticles = Make("LandParticles", Game.goBall.transform).AddComponent<ParticleSystem>();
        Ball.trails = Game.goBall.AddComponent<TrailRenderer>();

        CubeFactory factory = Placeholders(Make("CubeFactory", root).AddComponent<CubeFactory>());
        factory._scene = Game;
        factory.goBall = Game.goBall;
        factory.goMazeCentre = Game.goCentre;
        factory._maze = maze;
        // PlaceCubes shares the factory and the centre, laying cubes out through one and under the
        // other.
        Game.placeCubes = Make("PlaceCubes", root).AddComponent<PlaceCubes>();
        Game.placeCubes.cubeFactory = factory;
        Game.placeCubes.goMazeCentre = Game.goCentre;

        Transform canvas = Make("Canvas", root).transform;
        Game.panelGameOver = Make("PanelGameOver", canvas);
        Game.panelInstructions = Make("PanelInstructions", canvas);
        Game.panelCubeInsructions = Make("PanelCubeInstructions", canvas);
        Game.panelExtraInsructions = Make("PanelExtraInstructions", canvas);
        Game.panelDebug = Make("PanelDebug", canvas);
        // Only the game-over and instructions panels start visible.
        foreach (GameObject panel in new[] { Game.panelCubeInsructions, Game.panelExtraInsructions, Game.panelDebug })
        {
            panel.SetActive(false);
        }
        Game.btnPlay = AddButton("play", Game.panelGameOver, Game.btnPlayClicked);
        AddButton("instructions", Game.panelInstructions, Game.btnOpenInsructions);
        Game.btnIAP = AddButton("removeads", Game.panelInstructions, Game.RemoveAdvertsClicked);
        Game.txtRemoveAdverts = Text("TxtRemoveAdverts", Game.btnIAP.transform);
        Game.btnRestore = AddButton("restore", Game.panelInstructions, Game.RestoreClicked);
        AddButton("close", Game.panelCubeInsructions, Game.btnCloseInsructions);
        Game.txtLevel = Text("TxtLevel", Game.panelDebug.transform);
        AddButton("level", Game.panelDebug, Game.btnLEVELSELECTClicked);
        // Restart starts hidden, so Program refuses its command until something shows the button.
        Game.btnRestart = AddButton("restart", canvas.gameObject, Game.brnRestartLevel);
        Game.btnRestart.gameObject.SetActive(false);
        Game.btnExit = AddButton("exit", canvas.gameObject, Game.btnExitApp);
        AddButton("debug", canvas.gameObject, Game.btnDebugPanel);
        Game.settingSoundButton = AddButton("sound", canvas.gameObject, Game.btnSettingsSound).gameObject;
        Game.settingSoundButton.AddComponent<Image>();
        // Runs after the buttons and the sound button are set; it fills only fields still null,
        // such as the manager's sprites and clips.
        Placeholders(Game);

        Game.goDragRound = Make("DragRound", Game.panelInstructions.transform).AddComponent<Image>();
        Game.goExDragRound = Make("ExDragRound", Game.panelExtraInsructions.transform).AddComponent<Image>();
        Game.txtTimeLabel = Text("TxtTimeLabel", canvas);
        Game.txtTimeLabel.text = "Time";
        Game.txtTimeLeft = Text("TxtTimeLeft", canvas);
        Game.txtScoreLabel = Text("TxtScoreLabel", canvas);
        Game.txtScore = Text("TxtScore", canvas);
        Game.txtLevelCur = Text("TxtLevelCur", canvas);
        Game.txtLevelNext = Text("TxtLevelNext", canvas);
        Game.imgProgStart = Make("ProgStart", canvas).AddComponent<Image>();
        GameObject progress = Make("Progress", canvas);
        Game.imgProgress = progress.AddComponent<Image>();
        Game.rectProgress = progress.AddComponent<RectTransform>();
        Game.tmpLevelCompleted = Make("TmpLevelCompleted", canvas).AddComponent<TextMeshProUGUI>();
        // The level-completed text starts hidden.
        Game.tmpLevelCompleted.gameObject.SetActive(false);

        // Prefabs are built last, outside the scene root.
        BuildPrefabs();
    }

    /// <summary>The cube prefabs, kept under an inactive root and registered under the names CubeFactory loads.</summary>
    private static void BuildPrefabs()
    {
        // The prefab root has no parent and stays inactive, so templates never wake or show among
        // the active objects Program prints and searches.
        Transform prefabs = Make("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        // Each template gets a sprite and a box collider CubeWidth wide, by default PlatformHeight
        // tall and solid.
        GameObject Prefab(string name, float height = PlatformHeight, bool trigger = false)
        {
            GameObject go = Make(name, prefabs);
            go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(CubeWidth, height);
            box.isTrigger = trigger;
            Resources.Register(name, go);
            return go;
        }
        foreach (string name in new[] { "CubePlatform", "CubeSpikeDouble", "CubeSpikeFloor", "CubeSpikeLeft", "CubeSpikeRight", "CubeSpikeEdge", "CubeKey", "CubeLeftBackBlock", "CubeRightBackBlock" })
        {
            Prefab(name);
        }
        // A solid block fills its ring's corridor, so it stands as a wall beside a ball on that ring.
        Prefab("CubeSolid", 3 * PlatformHeight);
        GameObject collapse = Prefab("CubeCollapse");
        collapse.AddComponent<CubeCollapse>();
        Make("Circuit", collapse.transform).AddComponent<SpriteRenderer>();
        GameObject flame = Prefab("CubeFlame");
        // The flame child sits one platform height above its cube.
        flame.AddComponent<Flame>().goFlame = Make("Flame", flame.transform, new Vector3(0f, PlatformHeight, 0f));
        GameObject stomper = Prefab("CubeStomper");
        Cutter cutter = stomper.AddComponent<Cutter>();
        cutter.goTop = Make("Top", stomper.transform);
        cutter.goBottom = Make("Bottom", stomper.transform);
        Prefab("CubeMovingSpikes").AddComponent<MovingKiller>();
        Prefab("CubeSpikeBall").AddComponent<MovingKiller>();
        // Portals and stars are triggers, so Hit sends them trigger messages rather than a
        // contact. The star's box is a 5 by 5 square.
        Prefab("CubePortal", PlatformHeight, trigger: true).AddComponent<Portal>();
        Prefab("CubeShield").AddComponent<Shield>();
        Prefab("CubeUnlock").AddComponent<KeyBlock>();
        GameObject star = Prefab("CubeYellowStar", CubeWidth, trigger: true);
        star.AddComponent<ParticleSystem>();
        star.AddComponent<CollectStar>();
    }

    /// <summary>Wakes the scene and runs its first frame.</summary>
    public void Activate()
    {
        Root.SetActive(true);
        // One frame right away, so the first Start and Update have run before the first print.
        Frames(1);
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame(Step);
        }
    }

    /// <summary>
    /// A null parent leaves the object at the top level, and the default local position is its
    /// parent's origin.
    /// </summary>
    private static GameObject Make(string name, Transform parent, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    private static Text Text(string name, Transform parent) => Make(name, parent).AddComponent<Text>();

    private Button AddButton(string command, GameObject parent, Action click)
    {
        // The name follows the command, so "play" becomes BtnPlay. A repeated command would
        // replace the earlier dictionary entry.
        Button button = Make("Btn" + char.ToUpper(command[0]) + command.Substring(1), parent.transform).AddComponent<Button>();
        Buttons[command] = (button, click);
        return button;
    }

    /// <summary>Fills each empty Sprite and AudioClip field with a blank one named after the field.</summary>
    private static T Placeholders<T>(T component)
    {
        // Public fields of the declared type T are scanned, and a field already set is kept, so
        // earlier wiring is never overwritten.
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            if (field.GetValue(component) != null) continue;
            if (field.FieldType == typeof(Sprite)) field.SetValue(component, new Sprite { name = field.Name });
            if (field.FieldType == typeof(AudioClip)) field.SetValue(component, new AudioClip { name = field.Name });
        }
        return component;
    }
}
