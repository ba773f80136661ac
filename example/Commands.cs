/*
 * Turns one typed line into an action on the built scene and returns a text reply. Run splits the
 * line on spaces and picks a command by its first word. Targets are resolved through Find, which
 * matches the object paths that PathOf builds or the numbers that the last Show printed. Each
 * acting command changes the scene directly by invoking a button's listeners, setting a slider,
 * sending pointer calls, moving the player or dealing damage, and then runs one Engine frame. Show
 * and Find share shownButtons, so a number means only what the most recent Show printed. The
 * ArgumentExceptions that Find throws come back as the reply instead of escaping Run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Invector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's part: the typed commands of the start (show, tap, slide, press, release, go, hit,
/// wait, inspect). Each command that acts runs one frame, as the engine would.
/// </summary>
public class Commands
{
    readonly GameScene scene;
    /// <summary>
    /// Buttons in the order the last Show numbered them, so "tap 3" picks the element at index 2;
    /// each Show replaces the whole list.
    /// </summary>
    List<GameObject> shownButtons = new List<GameObject>();

    public Commands(GameScene scene) { this.scene = scene; }

    public string Run(string line)
    {
        // RemoveEmptyEntries lets repeated spaces pass, so "slide  SoundVolume 0.5" still gives
        // the three words slide, SoundVolume and 0.5.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return string.Empty;
        // The remaining words are rejoined with single spaces, so a target that holds a space,
        // such as the "ATTACK SPEED" ability, reaches Find whole.
        string arg = words.Length > 1 ? string.Join(" ", words.Skip(1)) : string.Empty;
        try
        {
            switch (words[0])
            {
                case "show": return Show();
                case "tap": return Tap(arg);
                // For slide and hit, the last word is the number and every word between the
                // command and that number is the target: "hit Goblin 12.5" hits "Goblin" for 12.5.
                case "slide": return Slide(words.Skip(1).Take(words.Length - 2), Number(words.Last()));
                case "press": return Pointer(arg, true);
                case "release": return Pointer(arg, false);
                case "go": return Go(arg);
                case "hit": return Hit(string.Join(" ", words.Skip(1).Take(words.Length - 2)), Number(words.Last()));
                case "wait":
                    Engine.Wait(Number(arg));
                    return "time " + Time.time.ToString("0.##", CultureInfo.InvariantCulture);
                case "inspect": return Inspect(Find(arg));
                default: return "commands: show, tap T, slide T V, press T, release T, go T, hit T D, wait S, inspect T, quit";
            }
        }
        catch (ArgumentException e)
        {
            return e.Message;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same way under any machine locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>A name's path from its root; a name that a sibling shares before it gets #2, #3...</summary>
    public static string PathOf(GameObject go)
    {
        string name = go.name;
        Transform parent = go.transform.parent;
        IEnumerable<GameObject> siblings = parent != null ? parent.Cast<Transform>().Select(t => t.gameObject) : Engine.Roots;
        // Counts the earlier siblings that share this name, so three siblings named "Buy" become
        // "Buy", "Buy#2" and "Buy#3"; the first copy keeps the bare name. Objects without a parent
        // are counted among Engine.Roots.
        int index = siblings.TakeWhile(g => g != go).Count(g => g.name == go.name);
        if (index > 0) name += "#" + (index + 1);
        // Recursion puts the root first, giving paths such as "Scene/Canvas/Game/Attack".
        return parent != null ? PathOf(parent.gameObject) + "/" + name : name;
    }

    /// <summary>A target: the number that show gave a button, a path, or the end of one path.</summary>
    public GameObject Find(string target)
    {
        int number;
        // A number counts only in the range 1 to the count of the last Show; "0" or a larger
        // number falls through to the path search.
        if (int.TryParse(target, out number) && number >= 1 && number <= shownButtons.Count) return shownButtons[number - 1];
        // A target matches a whole path or its ending after a slash, so "Game/Attack" matches
        // "Scene/Canvas/Game/Attack" but "ame/Attack" does not.
        List<GameObject> found = Engine.AllObjects(false).Where(g => { string p = PathOf(g); return p == target || p.EndsWith("/" + target); }).ToList();
        List<GameObject> controls = found.Where(g => g.GetComponent<Button>() || g.GetComponent<Slider>()).ToList();
        // When some matches are buttons or sliders, the other matches are dropped, so an object
        // that only shares a control's name does not make that control ambiguous.
        if (controls.Count > 0) found = controls;
        if (found.Count == 0) throw new ArgumentException("no active object " + target);
        // For example, "Shop" matches the Shop buttons on both FirstScreen and Game when both are
        // searched, so the reply lists both paths and a longer path or a number is needed.
        if (found.Count > 1) throw new ArgumentException(target + " is ambiguous: " + string.Join(", ", found.Select(PathOf)));
        return found[0];
    }

    public string Show()
    {
        StringBuilder sb = new StringBuilder();
        // Numbering starts afresh here, so numbers from an earlier Show stop applying.
        shownButtons = new List<GameObject>();
        foreach (GameObject go in Engine.AllObjects(false))
        {
            // Direct canvas children without Text are the screens and print as headers; the "Gold"
            // label also sits on the canvas but has Text, so it prints as a text line instead.
            if (go.transform.parent == scene.canvas.transform && go.GetComponent<Text>() == null)
                sb.AppendLine("== " + go.name);
            Text text = go.GetComponent<Text>();
            // Text inside a button is skipped here because it prints as that button's label.
            if (text && text.text.Length > 0 && go.GetComponentInParent<Button>() == null)
                sb.AppendLine("  " + Short(go) + ": " + text.text.Replace("\n", " "));
            Button button = go.GetComponent<Button>();
            if (button)
            {
                shownButtons.Add(go);
                Text label = go.GetComponentInChildren<Text>();
                // The label is taken from the first non-empty child text, otherwise from the
                // sprite name, otherwise left out. The Resurrect button has no label of its own,
                // but GetComponentInChildren finds its Price text, so the price prints as its
                // label.
                sb.AppendLine("  [" + shownButtons.Count + "] " + Short(go) + (label && label.text.Length > 0 ? " \"" + label.text + "\"" : button.image && button.image.sprite ? " (" + button.image.sprite.name + ")" : string.Empty) + (button.interactable ? string.Empty : " (not interactable)"));
            }
            if (go.GetComponent<IPointerDownHandler>() != null) sb.AppendLine("  (press) " + Short(go));
            Slider slider = go.GetComponent<Slider>();
            if (slider) sb.AppendLine("  <" + Short(go) + "> " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            Image image = go.GetComponent<Image>();
            // Only images filled below 1 are listed, so full bars add no lines.
            if (image && image.fillAmount < 1f) sb.AppendLine("  " + Short(go) + " fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
        }
        // TrimEnd drops the final newline that AppendLine leaves.
        return sb.ToString().TrimEnd();
    }

    // The path below the scene's canvas or world, which Find takes too.
    static string Short(GameObject go)
    {
        string path = PathOf(go);
        // Cuts "Scene/" and the segment after it. In "Scene/Canvas/Game/Attack" the slash searched
        // from index 6 sits at 12, so the result is "Game/Attack". "Scene/Canvas" has no later
        // slash, so IndexOf gives -1, Substring(0) is taken and the path stays whole.
        return path.StartsWith("Scene/") ? path.Substring(path.IndexOf('/', 6) + 1) : path;
    }

    public string Tap(string target)
    {
        GameObject go = Find(target);
        Button button = go.GetComponent<Button>();
        // A button must exist, be interactable and be enabled; otherwise nothing is invoked and no
        // frame runs.
        if (!button || !button.interactable || !button.enabled) return "nothing happens";
        // Calls the listeners that GameScene's Btn registered directly, with no pointer events.
        button.onClick.Invoke();
        Engine.Frame();
        return "tapped " + PathOf(go);
    }

    string Slide(IEnumerable<string> target, float value)
    {
        Slider slider = Find(string.Join(" ", target)).GetComponent<Slider>();
        if (!slider) return "not a slider";
        slider.value = value;
        Engine.Frame();
        // The value is read back after the frame, so the reply shows what the slider holds at that
        // point rather than the number that was typed.
        return "slider at " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    string Pointer(string target, bool down)
    {
        GameObject go = Find(target);
        PointerEventData data = new PointerEventData();
        // Every component on the object receives the calls in component order. Press sends enter
        // before down and release sends up before exit, and each command builds one fresh
        // PointerEventData.
        foreach (Component c in go.GetComponents<Component>())
        {
            if (down)
            {
                if (c is IPointerEnterHandler) ((IPointerEnterHandler)c).OnPointerEnter(data);
                if (c is IPointerDownHandler) ((IPointerDownHandler)c).OnPointerDown(data);
            }
            else
            {
                if (c is IPointerUpHandler) ((IPointerUpHandler)c).OnPointerUp(data);
                if (c is IPointerExitHandler) ((IPointerExitHandler)c).OnPointerExit(data);
            }
        }
        Engine.Frame();
        return (down ? "pressed " : "released ") + PathOf(go);
    }

    string Go(string target)
    {
        GameObject go = Find(target);
        // Moves the player to the target's world position: "go WallSpot" puts it at (50, 0, 0).
        scene.player.transform.position = go.transform.position;
        Engine.Frame();
        return "player at " + scene.player.transform.position;
    }

    string Hit(string target, float damage)
    {
        GameObject go = Find(target);
        vIDamageReceiver receiver = go.GetComponent<vIDamageReceiver>();
        // An object without a damage receiver gets a reply and no frame runs.
        if (receiver == null) return "nothing to hit";
        receiver.TakeDamage(new vDamage(damage));
        Engine.Frame();
        return "hit " + PathOf(go) + " for " + damage.ToString(CultureInfo.InvariantCulture);
    }

    public static string Inspect(GameObject go)
    {
        // The inactive mark reflects activeSelf only, not the state of the parents.
        StringBuilder sb = new StringBuilder(PathOf(go) + " at " + go.transform.position + (go.activeSelf ? string.Empty : " (inactive)"));
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Transform) continue;
            sb.Append("\n  " + c.GetType().Name + ":");
            // Public instance fields are listed, including the inherited ones.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                sb.Append(" " + f.Name + "=" + Describe(f.GetValue(c)));
            // DeclaredOnly keeps to properties declared on the component's own type. Indexers are
            // skipped because GetValue is called with no index, and write-only properties are
            // skipped because they cannot be read.
            foreach (PropertyInfo p in c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                if (p.GetIndexParameters().Length == 0 && p.CanRead) sb.Append(" " + p.Name + "=" + Describe(p.GetValue(c)));
        }
        return sb.ToString();
    }

    static string Describe(object value)
    {
        if (value == null) return "null";
        // Unity objects use their own bool test, so a destroyed object prints "null" just like a
        // missing one.
        if (value is UnityEngine.Object) return (UnityEngine.Object)value ? ((UnityEngine.Object)value).name : "null";
        // Strings are checked before IEnumerable; otherwise they would print as lists of
        // characters.
        if (value is string) return "\"" + value + "\"";
        if (value is float) return ((float)value).ToString("0.##", CultureInfo.InvariantCulture);
        // Delegates, UnityEngine.Events types and event types nested in Button or Slider all print
        // as "(event)".
        if (value is Delegate || value.GetType().Namespace == "UnityEngine.Events" || value.GetType().DeclaringType == typeof(Button) || value.GetType().DeclaringType == typeof(Slider)) return "(event)";
        // Dictionaries are checked before IEnumerable, so they print only their entry count.
        if (value is IDictionary) return "{" + ((IDictionary)value).Count + " entries}";
        // Elements go through Describe again, so a list of Images prints the image names.
        if (value is IEnumerable) return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Describe)) + "]";
        return value.ToString();
    }
}
