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
/// The typed commands of the start, one line each: click, show, key, stick, wait, quit.
/// </summary>
public static class Commands
{
    const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    public const string Help = "commands: click OBJECT METHOD [ARG] | show | key KEYCODE | stick X Y | stick | wait SECONDS | quit";

    /// <summary>
    /// Runs one command, then one frame. Returns what the command printed (also sent to
    /// Host.Output), or null for quit.
    /// </summary>
    public static string Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        StringBuilder said = new StringBuilder();
        void Say(string text)
        {
            said.AppendLine(text);
            Host.Output?.Invoke(text);
        }
        switch (w[0])
        {
            case "quit":
                return null;
            case "click" when w.Length >= 3:
                Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null, Say);
                break;
            case "show":
                Show(Say);
                break;
            case "key" when w.Length == 2 && Enum.TryParse(w[1], true, out KeyCode key):
                Host.PressKey(key);
                break;
            case "stick" when w.Length == 1 || w.Length == 3:
                Stick(w, Say);
                break;
            case "wait" when w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Host.Run(seconds);
                break;
            default:
                Say("? " + line.Trim() + "  (" + Help + ")");
                break;
        }
        Host.Frame();
        return said.ToString();
    }

    public static string PathOf(GameObject g)
    {
        string path = g.name;
        for (Transform t = g.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    /// <summary>
    /// Active objects named name, or whose path ends with it; "name#2" picks the third of several.
    /// </summary>
    static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        int index = parts.Length > 1 && int.TryParse(parts[1], out int i) ? i : 0;
        string n = parts[0];
        return Host.SceneObjects().Where(g => g.activeInHierarchy && (g.name == n || PathOf(g).EndsWith("/" + n))).Skip(index).FirstOrDefault();
    }

    /// <summary>
    /// The scripts an object's click reaches: its own, and a button's target.
    /// </summary>
    static IEnumerable<MonoBehaviour> Targets(GameObject g)
    {
        foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>())
        {
            yield return b is Scene.Button button ? button.target : b;
        }
    }

    static IEnumerable<MethodInfo> Clickable(MonoBehaviour b)
    {
        for (Type t = b.GetType(); t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(Methods))
            {
                if (!m.IsSpecialName && m.GetParameters().Length <= 1 && !m.Name.StartsWith("<")) yield return m;
            }
        }
    }

    static void Click(string name, string method, string arg, Action<string> say)
    {
        GameObject g = Find(name);
        if (g == null)
        {
            say("no active object " + name);
            return;
        }
        Collider collider = g.GetComponent<Collider>();
        if (collider != null && !collider.enabled)
        {
            say(name + " does not take clicks now");
            return;
        }
        foreach (MonoBehaviour b in Targets(g))
        {
            MethodInfo m = Clickable(b).Where(x => x.Name == method).OrderBy(x => x.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
            if (m == null) continue;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            try
            {
                if (ps.Length == 1)
                {
                    args = new[] { arg == null ? ps[0].HasDefaultValue ? ps[0].DefaultValue : null : Convert(arg, ps[0].ParameterType) };
                }
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                say("error in " + b.GetType().Name + "." + method + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException)
            {
                say("bad argument " + arg + " for " + b.GetType().Name + "." + method);
            }
            return;
        }
        say(name + " has no method " + method + "; it has: " + string.Join(", ", Targets(g).SelectMany(Clickable).Select(x => x.Name).Distinct()));
    }

    static object Convert(string arg, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, arg, true);
        if (type == typeof(object)) return int.TryParse(arg, out int i) ? i : float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : arg;
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    static void Show(Action<string> say)
    {
        say("coins: " + PersistenData.Coin);
        List<GameObject> active = Host.SceneObjects().Where(g => g.transform.parent == null).SelectMany(Tree).Where(g => g.activeInHierarchy).ToList();
        foreach (GameObject g in active)
        {
            UILabel label = g.GetComponent<UILabel>();
            if (g.transform.lossyScale.x == 0) continue;
            if (label != null && label.enabled && label.text != "") say(PathOf(g) + ": " + label.text.Replace("\n", " / "));
            UISprite bar = g.GetComponent<UISprite>();
            if (bar != null && bar.fillAmount < 1) say(PathOf(g) + ": " + Mathf.RoundToInt(bar.fillAmount * 100) + "%");
        }
        IEnumerable<string> names = active.Where(g => !InFight(g) && Targets(g).Any(b => b != null && Clickable(b).Any(m => m.IsPublic))).GroupBy(g => g.name)
            .Select(x => x.Count() > 1 ? x.Key + " x" + x.Count() : x.Key);
        say("clickable: " + string.Join(", ", names));
    }

    static IEnumerable<GameObject> Tree(GameObject g)
    {
        yield return g;
        for (int i = 0; i < g.transform.childCount; i++)
        {
            foreach (GameObject c in Tree(g.transform.GetChild(i).gameObject)) yield return c;
        }
    }

    static bool InFight(GameObject g)
    {
        GameObject root = g.transform.root.gameObject;
        return root.GetComponent<CharacterInformation>() || root.GetComponent<Map>() || root.GetComponent<Weapon>() || root.GetComponent<Bullet>() || root.GetComponent<BombCrate>() || root.GetComponent<Camera>();
    }

    /// <summary>
    /// Presses the move joystick at its base and drags it to X,Y of its radius; alone, lets go.
    /// </summary>
    static void Stick(string[] w, Action<string> say)
    {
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
        float x = float.Parse(w[1], CultureInfo.InvariantCulture), y = float.Parse(w[2], CultureInfo.InvariantCulture);
        stick.OnPointerDown(new PointerEventData { position = at });
        stick.OnDrag(new PointerEventData { position = at + new Vector2(x, y) * stick.radius });
    }
}
