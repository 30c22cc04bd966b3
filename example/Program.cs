// The start: does the engine's part on the engine stand-in (stubs/). It builds the scene the way the scene file
// would, runs frames (60 a second) and reads the commands that README lists from standard input until its end.
// Nothing is drawn: `show` prints what the screen would show, read from the scene's objects.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using DalriNor;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Masks below are built as 1 &lt;&lt; layer, so Game's raycasts see only the cells and HitMe's
    /// see only the walls.
    /// </summary>
    const int CellLayer = 8, WallLayer = 9;
    /// <summary>
    /// The cell's own y scale; Blinking counts a cell as pulsing once its height is more than 1%
    /// above this.
    /// </summary>
    const float CellHeight = 0.2f;
    static Text levelInfo;
    /// <summary>
    /// BuildScene sets these and Show reads them, reporting each one after the board and panels.
    /// </summary>
    static Transform[] movers;

    static void Main() {
        BuildScene();
        // One second of frames runs before any input is read, so every Awake and Start has run and
        // the scene has settled when the first command arrives.
        Run("wait 1");
        for (string line; (line = Console.ReadLine()) != null;) {
            try {
                Run(line);
            } catch (Exception e) {
                // A method that send calls through reflection throws a TargetInvocationException
                // wrapping the script's own error, so the inner message is printed. A failing line
                // is reported and reading goes on.
                Console.WriteLine((e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>Builds the scene as the scene file would: a 5 by 5 well seen from above, prefabs under an inactive object.</summary>
    public static void BuildScene() {
        Engine.Clear();
        // The templates hang under an inactive parent, so FindObjectsOfType, Find and the frame
        // loop skip them. Copies are made at the root with the template's own active flag, so they
        // come out active.
        var prefabs = Make("Prefabs", Vector3.zero, Vector3.one);
        prefabs.SetActive(false);

        var cell = Make("Cell", Vector3.zero, new Vector3(0.9f, CellHeight, 0.9f), prefabs, "Light", CellLayer);
        cell.AddComponent<LightCell>();
        cell.AddComponent<BoxCollider>();

        var particle = Make("Particle", Vector3.zero, Vector3.one, prefabs);
        particle.AddComponent<ParticleSystem>();

        var rock = Make("Rock", Vector3.zero, Vector3.one * 0.2f, prefabs).AddComponent<Rock>();
        rock.gameObject.AddComponent<Rigidbody>();
        rock.gameObject.AddComponent<BoxCollider>();
        rock.gameObject.AddComponent<AudioSource>();
        rock.lightSound = new AudioClip { name = "light" };
        rock.wallSound = new AudioClip { name = "wall" };
        rock.groundSound = new AudioClip { name = "ground" };
        rock.particlePrefab = particle.transform;

        // The camera looks straight down: cell i lies at pixel (100 x + 50, 100 y + 50) of 500 by 500.
        var camera = Make("Camera", new Vector3(0, 2.6f, 0), Vector3.one, null, "MainCamera");
        camera.transform.eulerAngles = new Vector3(90, 0, 0);
        // With a 90-degree view, ScreenPointToRay steps 2/500 = 0.004 per pixel at unit depth. At
        // 2.5 below the camera that is 0.01, so 100 pixels span one unit there.
        camera.AddComponent<Camera>().fieldOfView = 90;
        camera.AddComponent<MouseLook>();
        camera.AddComponent<CameraSwitch>();
        var hitMe = camera.AddComponent<HitMe>();
        hitMe.layerMask = 1 << WallLayer;

        var names = new[] { "North", "East", "South", "West" };
        hitMe.panels = names.Select((name, i) => {
            // Yaw 90 i turns forward into north (0,0,2.5), east (2.5,0,0), south (0,0,-2.5) and
            // west (-2.5,0,0), each raised 9. Even sides are wide in x, odd ones in z, and all are
            // 20 high.
            var side = Quaternion.Euler(0, 90 * i, 0) * Vector3.forward * 2.5f + Vector3.up * 9;
            Make(name, side, i % 2 == 0 ? new Vector3(5, 20, 0.1f) : new Vector3(0.1f, 20, 5), null, "Wall", WallLayer).AddComponent<BoxCollider>();
            // Each panel shares its wall's name and place. It starts inactive, so Show lists it
            // only once it is shown.
            var panel = Make(name, side, Vector3.one);
            panel.SetActive(false);
            panel.AddComponent<Panel>().text = panel.AddComponent<Text>();
            return panel.transform;
        }).ToArray();
        // Its top lies at -0.25, from a centre of -1.25 and a height of 2.
        Make("Ground", new Vector3(0, -1.25f, 0), new Vector3(10, 2, 10), null, "Ground").AddComponent<BoxCollider>();

        levelInfo = Make("LevelInfo", Vector3.zero, Vector3.one).AddComponent<Text>();
        var game = Make("Game", Vector3.zero, Vector3.one).AddComponent<Game>();
        game.LevelInfo = levelInfo;
        game.layerMask = 1 << CellLayer;
        Make("Board", Vector3.zero, Vector3.one).AddComponent<GameBoard>().cellPrefab = cell.transform;
        // Rocks copies the prefab at its own position, so every rock starts from here, 15 up.
        Make("Rocks", new Vector3(0, 15, 0), Vector3.one).AddComponent<Rocks>().rockPrefab = rock;

        var walker = Make("Walker", new Vector3(-4, 1, 4), Vector3.one).AddComponent<RandomWalker>();
        walker.stepDuration = new Vector2(0.5f, 1);
        walker.cancelDuration = 0.5f;
        walker.range = 2;
        var demos = Make("Demos", Vector3.zero, Vector3.one);
        var basics = demos.AddComponent<Basics>();
        basics.cubeA = Make("cubeA", new Vector3(-6, 0, 0), Vector3.one).transform;
        basics.cubeB = Make("cubeB", new Vector3(-6, 0, 3), Vector3.one).transform;
        var target = demos.AddComponent<Sequences>().target = Make("target", new Vector3(6, 0, 0), Vector3.one).transform;
        movers = new[] { walker.transform, basics.cubeA, basics.cubeB, target };
    }

    /// <summary>
    /// The position is set after SetParent, so it is a world position whatever the parent is.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Vector3 scale, GameObject parent = null, string tag = "Untagged", int layer = 0) {
        var o = new GameObject(name) { tag = tag, layer = layer };
        o.transform.SetParent(parent?.transform);
        o.transform.position = position;
        o.transform.localScale = scale;
        return o;
    }

    /// <summary>Runs one command: click X Y, send OBJECT METHOD [ARG], aim PITCH YAW, axis V, wait SECONDS, show.</summary>
    public static void Run(string line) {
        // Extra spaces are dropped; an empty or blank line gives no words and does nothing.
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (a.FirstOrDefault()) {
            case null:
                break;
            case "click":
                // The press lasts one frame: Frame clears mouseDown at its end, so one click is
                // seen once.
                Engine.mousePosition = new Vector3(Number(a[1]), Number(a[2]), 0);
                Engine.mouseDown = true;
                Engine.Frame(1 / 60f);
                break;
            case "send":
                // Find takes the first active object with that name. Every behaviour on it that
                // has a public method of that name is called, with the optional word converted to
                // the first parameter's type in the invariant culture. An unknown object throws,
                // and Main reports it.
                foreach (var c in GameObject.Find(a[1]).GetComponents<MonoBehaviour>()) {
                    var m = c.GetType().GetMethod(a[2]);
                    m?.Invoke(c, a.Length > 3 ? new[] { Convert.ChangeType(a[3], m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) } : null);
                }
                break;
            case "aim":
                // aim and axis run no frame, so their effect shows at the next click or wait.
                Camera.main.transform.eulerAngles = new Vector3(Number(a[1]), Number(a[2]), 0);
                break;
            case "axis":
                Engine.horizontal = Number(a[1]);
                break;
            case "wait":
                // Seconds become whole frames: wait 0.5 runs 30 frames, and zero or less runs
                // none.
                for (var i = Math.Round(Number(a[1]) * 60); i > 0; i--) Engine.Frame(1 / 60f);
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>What the screen shows: the score text, the board (top row first), the shown panels, the moving objects.</summary>
    public static string Show() {
        var s = new StringBuilder($"score {levelInfo.text}\n");
        var cells = Cells();
        // The board is drawn only when exactly 25 cells are active. y counts down so the top row
        // comes first, and cell x + 5 y goes in column x; for example, index 7 lands in the fourth
        // line, third column.
        for (var y = 4; y >= 0 && cells.Length == 25; y--) {
            for (var x = 0; x < 5; x++) s.Append(Lit(cells[x + 5 * y]) ? '#' : '.').Append(Blinking(cells[x + 5 * y]) ? '!' : ' ');
            s.Append('\n');
        }
        // Inactive panels are not found, so only the shown ones are listed.
        foreach (var panel in Object.FindObjectsOfType<Panel>()) s.Append($"panel {panel.name} at {panel.transform.position}: {panel.text.text}\n");
        // Live rocks are listed after the fixed movers.
        foreach (var t in movers.Concat(Object.FindObjectsOfType<Rock>().Select(r => r.transform))) {
            s.Append($"{t.name} at {t.position}, scale {t.localScale}, turned {t.eulerAngles}\n");
        }
        return s.ToString();
    }

    /// <summary>
    /// Cells are ordered by their name read as an integer, so each active cell's name must be its
    /// index; any other name makes int.Parse throw.
    /// </summary>
    public static Transform[] Cells() => Object.FindObjectsOfType<LightCell>().OrderBy(c => int.Parse(c.name)).Select(c => c.transform).ToArray();
    /// <summary>
    /// A cell counts as lit once its up side points down, that is, more than halfway through a
    /// 180-degree turn about x.
    /// </summary>
    public static bool Lit(Transform cell) => (cell.rotation * Vector3.up).y < 0;
    /// <summary>
    /// Blink jumps to 1.5 times the height at once, so a blinking cell counts straight away; the 1%
    /// margin makes the threshold 0.202.
    /// </summary>
    public static bool Blinking(Transform cell) => cell.localScale.y > CellHeight * 1.01f;
}
