// The host's command loop: one command a line on standard input; the log, each scene change and
// `show` go to standard output. See README.md for the commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the host: sends Unity's log and every loaded scene's name to standard output, starts the
/// game, loads the scene named by the first argument (default "world") with the second as its
/// variant, then reads one command a line until "quit" or the end of input. Run handles input,
/// scene and inspection commands itself and passes any other word to Commands.Run. Click, Type and
/// Set find a script by type name or object name and reach its members by reflection; Show walks
/// the active objects from the roots down, one line each with its components' values.
/// </summary>
public static class Program
{
    static readonly CultureInfo inv = CultureInfo.InvariantCulture;

    public static int Main(string[] args)
    {
        // Plain log messages print as they are; warnings and errors get their type in front, and
        // exceptions also get their stack.
        Application.logMessageReceived += (message, stack, type) =>
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message + (type == LogType.Exception ? "\n" + stack : ""));
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene: " + scene.name);
        Game.Start(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "gamedata");
        Game.variant = args.Length > 1 ? args[1] : null;
        Game.Load(args.Length > 0 ? args[0] : "world");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with "#" are skipped as comments.
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            if (w[0] == "quit") break;
            // A failing command prints its message and the loop goes on; the inner exception is
            // shown because MethodInfo.Invoke wraps what the called method throws.
            try { Run(w); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
        // The server may already be gone after "offline", which leaves it null.
        Game.server?.Stop();
        return 0;
    }

    static float F(string s) => float.Parse(s, inv);

    public static void Run(string[] w)
    {
        switch (w[0])
        {
            case "wait": PlayerLoop.Run(F(w[1])); break;
            case "tap": Touches.Tap(new Vector2(F(w[1]), F(w[2]))); break;
            case "drag": Touches.Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), F(w[5])); break;
            // pinch passes 0 as the fourth argument to Touches.Pinch, while twist below repeats
            // its third word for both distance arguments and uses its fourth word there.
            case "pinch": Touches.Pinch(new Vector2(F(w[1]), F(w[2])), F(w[3]), F(w[4]), 0, F(w[5])); break;
            case "twist": Touches.Pinch(new Vector2(F(w[1]), F(w[2])), F(w[3]), F(w[3]), F(w[4]), F(w[5])); break;
            case "click": Click(w[1], w.Length > 2 ? string.Join(" ", w.Skip(2)) : null); break;
            case "type": Type(w[1], string.Join(" ", w.Skip(2))); break;
            case "set": Set(w[1], w[2]); break;
            // The key is queued, then Touches.Settle runs before the next command.
            case "key": Input.QueueKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Touches.Settle(); break;
            case "seed": UnityEngine.Random.InitState(int.Parse(w[1])); break;
            // The variant is set before Load so the scene's builder can read it, as in "load album
            // new"; a plain "load album" clears it.
            case "load": Game.variant = w.Length > 2 ? w[2] : null; Game.Load(w[1]); break;
            case "offline": Game.Offline(); break;
            case "show": Console.Write(Show()); break;
            default: Commands.Run(w); break;
        }
    }

    /// <summary>What a UI button or event trigger does: a public method of a script in the scene.</summary>
    public static object Click(string target, string arg)
    {
        string[] parts = target.Split('.');
        Component script = Find(parts[0]);
        // Methods of that name whose parameter count fits the command (none without an argument,
        // one with) sort first, since OrderBy puts false before true; First throws if the script
        // has no method of that name.
        MethodInfo m = script.GetType().GetMethods().Where(x => x.Name == parts[1])
            .OrderBy(x => x.GetParameters().Length != (arg == null ? 0 : 1)).First();
        // A drag handler gets the pointer data an event system would pass.
        object[] args = m.GetParameters().Length == 0 ? null : new[] { arg == null ? new PointerEventData() : Convert(arg, m.GetParameters()[0].ParameterType) };
        object result = m.Invoke(script, args);
        PlayerLoop.Frame();
        return result;
    }

    /// <summary>Text typed into an InputField held by a script's field, or a Slider moved to a value.</summary>
    public static void Type(string target, string text)
    {
        string[] parts = target.Split('.');
        Component script = Find(parts[0]);
        // Only a public instance field is found; its value must be a Slider or an InputField, or
        // the cast throws.
        object field = script.GetType().GetField(parts[1]).GetValue(script);
        if (field is Slider slider) slider.value = F(text);
        else ((InputField)field).text = text;
        PlayerLoop.Frame();
    }

    /// <summary>A value an earlier scene hands on: a public field of a script in the scene.</summary>
    public static void Set(string target, string value)
    {
        string[] parts = target.Split('.');
        Component script = Find(parts[0]);
        FieldInfo field = script.GetType().GetField(parts[1]);
        // Unlike Click and Type, Set runs no frame afterwards.
        field.SetValue(script, Convert(value, field.FieldType));
    }

    static Component Find(string type) =>
        Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == type || c.name == type)
        ?? throw new ArgumentException("no " + type + " in the scene");

    static object Convert(string s, Type t) =>
        t.IsEnum ? Enum.Parse(t, s, true) : t == typeof(string) ? s : System.Convert.ChangeType(s, t, inv);

    /// <summary>The scene's active objects with their texts and values.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
            Show(root.transform, 0, sb);
        return sb.ToString();
    }

    static void Show(Transform t, int depth, StringBuilder sb)
    {
        // activeSelf is checked before recursing, so an inactive object hides its whole subtree.
        if (!t.gameObject.activeSelf) return;
        // Components for which Value returns null are left out; an object with none prints only
        // its name.
        var values = t.GetComponents<Component>().Select(Value).Where(v => v != null);
        // Each level of depth indents by two spaces.
        sb.Append(new string(' ', depth * 2)).Append(t.name);
        string shown = string.Join(", ", values);
        if (shown.Length > 0) sb.Append(": ").Append(shown);
        sb.Append('\n');
        foreach (Transform child in t) Show(child, depth + 1, sb);
    }

    static string Value(Component c)
    {
        switch (c)
        {
            case Text text: return "\"" + text.text + "\"";
            case InputField input: return "input \"" + input.text + "\"";
            case Button button: return button.interactable ? null : "disabled";
            // "0.##" drops trailing zeros: 0.5 shows as "0.5", 1 as "1" and 0.333 as "0.33".
            case Slider slider: return "slider " + slider.value.ToString("0.##", inv);
            case Toggle toggle: return toggle.isOn ? "on" : "off";
            // An image shows only when it has a sprite and is enabled, with "(faded)" when its
            // alpha is below 1.
            case Image image: return image.sprite != null && image.enabled ? "image " + image.sprite.name + (image.color.a < 1 ? " (faded)" : "") : null;
            case SpriteRenderer sprite: return sprite.sprite != null && sprite.enabled ? "sprite " + sprite.sprite.name : null;
            case CanvasGroup group: return group.alpha < 1 ? "alpha " + group.alpha.ToString("0.##", inv) : null;
            case Camera cam: return "camera at " + cam.transform.position;
            // Only the last clip played is shown.
            case AudioSource audio: return audio.played.Count > 0 ? "played " + audio.played[audio.played.Count - 1].name : null;
            case Animator animator: return animator.triggers.Count > 0 ? "triggered " + string.Join(",", animator.triggers) : null;
            case MeshRenderer mesh: return mesh.enabled ? null : "hidden";
            case EnergyBarController bar: return "energy " + bar.value.ToString("0.00", inv);
            case WhackGermHoleController hole: return hole.showing ? (hole.friendly ? "owl" : "germ") : null;
            case WalletController wallet: return "stars " + wallet.stars + ", potions " + wallet.potions;
            case ParticleSystem particles: return particles.isPlaying ? "playing" : null;
            case Rigidbody body: return "at " + body.position;
            default: return null;
        }
    }
}
