/*
 * Reads commands from standard input and drives the game with them. Main loops over lines until
 * input ends or the application quits. Execute turns each line into a button click, a pointer
 * gesture, a run of frames or a faked physics contact, then runs one more frame and prints the
 * state. Touch feeds the pointer that MazeMovement reads, and Hit and Fall send the messages
 * physics would. Scene.StandingOn carries the last contact from a hit to the next fall, so that
 * fall can report the exit.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the game from typed commands, one a line, doing the Unity player's part. It
/// turns them into button clicks, touches and the contacts that physics would report, runs the
/// frames, and prints the screen after each.
/// </summary>
public static class Program
{
    public const string Help = "commands: play, restart, sound, instructions, close, debug, level N, exit, removeads, restore, "
        + "drag DX, tap, wait S, hit NAME [SPEED], fall Y";

    private static readonly Vector3 touchStart = new Vector3(500f, 500f, 0f);
    private static bool quit;

    public static void Main()
    {
        // Set by the quitting event, so a quit from the exit button ends the read loop after the
        // current command.
        Application.quitting += () => quit = true;
        var scene = new Scene();
        scene.Activate();
        Print(scene);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Execute(scene, line);
            }
        }
    }

    public static void Execute(Scene scene, string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words[0];
        float number = 0f, speed = 10f;
        // Numbers are parsed with the invariant culture, so "1.5" is read the same whatever the
        // machine's locale.
        bool hasNumber = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        // With no third word the speed stays at its default of 10 and counts as valid. A third
        // word that is not a number makes a hit command fall through to the help text.
        bool hasSpeed = words.Length < 3 || float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out speed);
        GameObject ball = scene.Game.goBall;
        // The level command needs a whole number: "level 3" clicks the button, while "level 2.5"
        // or a bare "level" fails here and, matching no later branch, prints the help.
        if (scene.Buttons.TryGetValue(command, out var button) && (command != "level" || (hasNumber && number == (int)number)))
        {
            if (!button.button.gameObject.activeInHierarchy || !button.button.interactable)
            {
                Console.WriteLine("the " + command + " button is not on screen");
                return;
            }
            if (command == "level")
            {
                // The number goes into the debug level field before the click, so the click
                // handler finds it there.
                scene.Game.txtLevel.text = words[1];
            }
            button.click();
        }
        else if (command == "tap")
        {
            Touch(scene, touchStart, touchStart);
        }
        else if (command == "drag" && hasNumber)
        {
            Touch(scene, touchStart, touchStart + new Vector3(number, 0f, 0f));
        }
        else if (command == "wait" && hasNumber)
        {
            // Seconds become frames of Scene.Step: "wait 1" runs 1 / 0.02 = 50 frames.
            scene.Frames((int)Math.Round(number / Scene.Step));
        }
        else if ((command == "hit" && words.Length > 1 && hasSpeed) || (command == "fall" && hasNumber))
        {
            if (!ball.activeInHierarchy)
            {
                Console.WriteLine("the ball is not in play");
                return;
            }
            if (command == "fall")
            {
                Fall(scene, number);
            }
            else if (!Hit(scene, words[1], speed))
            {
                Console.WriteLine("nothing named " + words[1] + " is in play");
                return;
            }
        }
        else
        {
            Console.WriteLine(Help);
            return;
        }
        // Only commands that acted reach here; rejected ones returned without running a frame or
        // printing.
        scene.Frames(1);
        Print(scene);
    }

    /// <summary>Press at from, move to to over a few frames, at most 10 pixels a frame, and release.</summary>
    private static void Touch(Scene scene, Vector3 from, Vector3 to)
    {
        // A drag of 25 pixels makes ceil(25 / 10) = 3 moves of about 8.3 pixels each. A tap makes
        // none, so it is a press and a release with no movement, which MazeMovement reads as a
        // jump.
        int moves = (int)Math.Ceiling(Math.Abs(to.x - from.x) / 10f);
        Input.SetPointer(true, from);
        scene.Frames(1);
        for (int i = 1; from.x != to.x && i <= moves; i++)
        {
            Input.SetPointer(true, from + (to - from) * ((float)i / moves));
            scene.Frames(1);
        }
        // The frame that sees the release is run by Execute afterwards.
        Input.SetPointer(false, to);
    }

    /// <summary>The nearest active object to the ball, not on it, whose name starts with name.</summary>
    public static Transform Nearest(GameObject ball, string name) => Engine.FindActive<Transform>()
        .Where(t => t.name.StartsWith(name, StringComparison.Ordinal) && t.gameObject != ball && t.parent != ball.transform)
        .OrderBy(t => new Vector2(t.position.x - ball.transform.position.x, t.position.y - ball.transform.position.y).magnitude)
        .FirstOrDefault();

    /// <summary>The ball touches the nearest object whose name starts with name, while falling at speed.</summary>
    private static bool Hit(Scene scene, string name, float speed)
    {
        GameObject ball = scene.Game.goBall;
        Transform target = Nearest(ball, name);
        if (target == null)
        {
            return false;
        }
        // A trigger target gets enter messages both ways and no contact is recorded, since the
        // ball passes through it.
        Collider2D collider = target.GetComponent<Collider2D>();
        if (collider != null && collider.isTrigger)
        {
            target.gameObject.SendMessage("OnTriggerEnter2D", ball.GetComponent<Collider2D>());
            ball.SendMessage("OnTriggerEnter2D", collider);
            return true;
        }
        // The two relative velocities have opposite signs, each side seeing the other approach.
        ball.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = target.gameObject, relativeVelocity = new Vector2(0f, speed) });
        target.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = ball, relativeVelocity = new Vector2(0f, -speed) });
        // The contact stops the fall.
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
        // Remembered so the next fall can send the matching exit messages.
        scene.StandingOn = target.gameObject;
        return true;
    }

    /// <summary>The ball drops to height y, leaving what it stood on.</summary>
    private static void Fall(Scene scene, float y)
    {
        GameObject ball = scene.Game.goBall;
        Vector3 p = ball.transform.position;
        ball.transform.position = new Vector3(p.x, y, p.z);
        if (scene.StandingOn != null)
        {
            // Exit messages go both ways, then the contact is forgotten, so a second fall sends
            // none.
            ball.SendMessage("OnCollisionExit2D", new Collision2D { gameObject = scene.StandingOn });
            scene.StandingOn.SendMessage("OnCollisionExit2D", new Collision2D { gameObject = ball });
            scene.StandingOn = null;
        }
    }

    public static void Print(Scene scene)
    {
        var objects = Engine.FindActive<Transform>();
        Console.WriteLine("panels: " + string.Join(", ", objects.Where(t => t.name.StartsWith("Panel")).Select(t => t.name)));
        Console.WriteLine("texts: " + string.Join(" | ", Engine.FindActive<Text>().Select(t => t.name + " \"" + t.text + "\"")
            .Concat(Engine.FindActive<TextMeshProUGUI>().Select(t => t.name + " \"" + t.text.Replace("\n", " / ") + "\""))));
        BallMovement ball = scene.Ball;
        // The set flags are joined with commas; with none set and the ball shown, the state reads
        // "in the air".
        string state = !ball.gameObject.activeInHierarchy ? "hidden"
            : string.Join(", ", new[] { (ball.isGrounded, "grounded"), (ball.isJumping, "jumping"), (ball.isShielded, "shielded"), (ball.isKilled, "dead") }
                .Where(s => s.Item1).Select(s => s.Item2).DefaultIfEmpty("in the air"));
        // DeltaAngle maps the maze's z angle into the range -180 to 180, so 350 degrees prints as
        // -10.0.
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "maze {0:0.0} degrees, ball at height {1:0.0}: {2}",
            Mathf.DeltaAngle(0f, scene.Game.goCentre.transform.eulerAngles.z), ball.transform.position.y, state));
    }
}
