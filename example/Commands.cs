/*
 * Turns one typed line into an action on the running scene. Run splits the line into words and
 * picks a command by its first word and word count. Output goes through a local Say that both
 * collects text and forwards it to Host.Output. Button commands pass through Buttons, which lists
 * what can be tapped now, then Find, which picks one by name, path suffix or #index, then Call,
 * which invokes the named method on the button's target by reflection. The static held field links
 * successive hold commands. Every non-blank line other than quit ends with one Host.Frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

/// <summary>
/// The typed commands of the start, one line each: click, hold, show, key, stick, wait, quit.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Covers public and private instance methods, so Call can reach handlers a target script does
    /// not expose publicly.
    /// </summary>
    const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    public const string Help = "commands: click BUTTON [ARG] | hold BUTTON | hold | show | key KEYCODE | stick X Y | stick | wait SECONDS | quit";

    /// <summary>
    /// The button pressed by the last hold NAME that found a held button; it survives across Run
    /// calls until a bare hold releases and clears it.
    /// </summary>
    static Scene.Button held;

    /// <summary>
    /// Runs one command, then one frame. Returns what the command printed (also sent to
    /// Host.Output), or null for quit.
    /// </summary>
    public static string Run(string line)
    {
        // RemoveEmptyEntries makes runs of spaces count as one, so "click  Play" still gives two
        // words.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line prints nothing and runs no frame.
        if (w.Length == 0) return "";
        StringBuilder said = new StringBuilder();
        // Say keeps a copy in said, so the caller gets the text even when Host.Output is null.
        void Say(string text)
        {
            said.AppendLine(text);
            Host.Output?.Invoke(text);
        }
        switch (w[0])
        {
            case "quit":
                return null;
            case "click" when w.Length == 2 || w.Length == 3:
                Click(w[1], w.Length == 3 ? w[2] : null, Say);
                break;
            case "hold" when w.Length <= 2:
                Hold(w.Length == 2 ? w[1] : null, Say);
                break;
            case "show":
                Show(Say);
                break;
            // Key names parse case-insensitively, so "key space" matches KeyCode.Space.
            case "key" when w.Length == 2 && Enum.TryParse(w[1], true, out KeyCode key):
                Host.PressKey(key);
                break;
            case "stick" when w.Length == 1 || w.Length == 3:
                Stick(w, Say);
                break;
            // Invariant culture makes "0.5" parse the same whatever the machine's locale.
            case "wait" when w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Host.Run(seconds);
                break;
            // Reached for unknown words and also for known ones whose when guard failed, such as
            // "wait abc" or "click" with no name.
            default:
                Say("? " + line.Trim() + "  (" + Help + ")");
                break;
        }
        // Runs after the command, so a click or key press is processed once before the text is
        // returned.
        Host.Frame();
        return said.ToString();
    }

    /// <summary>
    /// Prepends parent names up to the root. For example, Label under ShopItemUI under UI Root
    /// gives "UI Root/ShopItemUI/Label".
    /// </summary>
    public static string PathOf(GameObject g)
    {
        string path = g.name;
        for (Transform t = g.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    /// <summary>
    /// The active buttons that take a tap now: shown (not scaled to nothing), their collider, if any, on.
    /// </summary>
    static IEnumerable<Scene.Button> Buttons()
    {
        // An active object scaled to zero on x counts as hidden. A button with no collider is
        // still listed.
        return Host.SceneObjects().Where(g => g.activeInHierarchy && g.transform.lossyScale.x != 0).Select(g => g.GetComponent<Scene.Button>())
            .Where(b => b != null && (b.GetComponent<Collider>() == null || b.GetComponent<Collider>().enabled));
    }

    /// <summary>
    /// The button named name, or whose path ends with it; "name#2" picks the third of several.
    /// </summary>
    static Scene.Button Find(string name, Action<string> say)
    {
        string[] parts = name.Split('#');
        // A missing or non-numeric suffix falls back to 0, the first match in SceneObjects order.
        int index = parts.Length > 1 && int.TryParse(parts[1], out int i) ? i : 0;
        string n = parts[0];
        // The "/" prefix keeps suffix matches to whole names: "Close" does not match a path ending
        // in ButtonClose.
        Scene.Button button = Buttons().Where(b => b.name == n || PathOf(b.gameObject).EndsWith("/" + n)).Skip(index).FirstOrDefault();
        if (button == null) say("no button " + name + " to tap now");
        return button;
    }

    static void Click(string name, string arg, Action<string> say)
    {
        Scene.Button b = Find(name, say);
        if (b == null) return;
        // A button with a release method must be pressed and let go through hold, so click refuses
        // it.
        if (!string.IsNullOrEmpty(b.release))
        {
            say(name + " is held: hold " + name + ", then hold alone to let go");
            return;
        }
        if (b.rows == null && arg != null)
        {
            say(name + " takes no argument");
            return;
        }
        // Rows take an index from 0 to childCount-1. With three rows, "click X 3" is refused with
        // a usage message.
        if (b.rows != null && !(int.TryParse(arg, out int row) && row >= 0 && row < b.rows.childCount))
        {
            say(name + " has rows 0 to " + (b.rows.childCount - 1) + ": click " + name + " ROW");
            return;
        }
        Call(b, b.method, arg, say);
    }

    /// <summary>
    /// Presses a held button (attack) and keeps it down; alone, lets go of the one held.
    /// </summary>
    static void Hold(string name, Action<string> say)
    {
        if (name == null)
        {
            // Releasing with nothing held is silent, and held is cleared either way.
            if (held != null) Call(held, held.release, null, say);
            held = null;
            return;
        }
        Scene.Button b = Find(name, say);
        if (b == null) return;
        if (string.IsNullOrEmpty(b.release))
        {
            say(name + " is tapped, not held: click " + name);
            return;
        }
        Call(b, b.method, null, say);
        // Set even when the press handler raised an error, because Call reports and swallows it.
        held = b;
    }

    static void Call(Scene.Button b, string method, string arg, Action<string> say)
    {
        // Picks the overload whose parameter count fits: none without an argument, one with it.
        MethodInfo m = b.target.GetType().GetMethods(Methods).First(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
        try
        {
            // Invoke wraps exceptions from the handler in TargetInvocationException. That
            // exception is caught below and printed instead of ending the run.
            m.Invoke(b.target, arg == null ? null : new object[] { int.Parse(arg) });
        }
        catch (TargetInvocationException e)
        {
            say("error in " + b.target.GetType().Name + "." + method + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
    }

    static void Show(Action<string> say)
    {
        say("coins: " + PersistenData.Coin);
        // Walks each root's subtree depth first, so output follows hierarchy order. Inactive
        // objects are dropped.
        List<GameObject> active = Host.SceneObjects().Where(g => g.transform.parent == null).SelectMany(Tree).Where(g => g.activeInHierarchy).ToList();
        foreach (GameObject g in active)
        {
            UILabel label = g.GetComponent<UILabel>();
            if (g.transform.lossyScale.x == 0) continue;
            // Line breaks become " / " so each label stays on one output line.
            if (label != null && label.enabled && label.text != "") say(PathOf(g) + ": " + label.text.Replace("\n", " / "));
            UISprite bar = g.GetComponent<UISprite>();
            // Only partly filled sprites are listed; a fill of 0.456 prints 46%.
            if (bar != null && bar.fillAmount < 1) say(PathOf(g) + ": " + Mathf.RoundToInt(bar.fillAmount * 100) + "%");
        }
        // Same-named buttons are grouped, so two tappable ButtonClose objects print "ButtonClose
        // x2". " ROW" marks buttons that need a row argument.
        IEnumerable<string> names = Buttons().GroupBy(b => b.name).Select(x => x.Key + (x.First().rows != null ? " ROW" : "") + (x.Count() > 1 ? " x" + x.Count() : ""));
        say("buttons: " + string.Join(", ", names));
    }

    static IEnumerable<GameObject> Tree(GameObject g)
    {
        yield return g;
        for (int i = 0; i < g.transform.childCount; i++)
        {
            foreach (GameObject c in Tree(g.transform.GetChild(i).gameObject)) yield return c;
        }
    }

    /// <summary>
    /// Presses the move joystick at its base and drags it to X,Y of its radius; alone, lets go.
    /// </summary>
    static void Stick(string[] w, Action<string> say)
    {
        // With no joystick found, the command prints a message and does nothing.
        GameJoystick stick = Object.FindObjectOfType<GameJoystick>();
        if (stick == null)
        {
            say("no active joystick");
            return;
        }
        Vector2 at = stick.joyBackground.transform.position;
        if (w.Length == 1)
        {
            stick.OnPointerUp(new PointerEventData { position = at });
            return;
        }
        // X and Y are fractions of the radius. With radius 100, "stick 0.5 -1" drags 50 right and
        // 100 down from the base.
        float x = float.Parse(w[1], CultureInfo.InvariantCulture), y = float.Parse(w[2], CultureInfo.InvariantCulture);
        // Each stick command presses at the base again before dragging, so the drag always starts
        // from the centre.
        stick.OnPointerDown(new PointerEventData { position = at });
        stick.OnDrag(new PointerEventData { position = at + new Vector2(x, y) * stick.radius });
    }
}
