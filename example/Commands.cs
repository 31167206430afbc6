// The start's commands: what a player does (and, for `menu`, what the Unity editor does for a designer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    const string Help = "commands: wait <seconds> | axis <name> <value> | press <axis> | key <KeyCode> [down|up] | button <name> [down|up]"
        + " | click <object> | hold <object> | release <object> | drag <object> <dx> <dy> | tilt <x> <y> <z> | mouse <x> <y>"
        + " | screen | vehicles | menu <object> <menu name> | tick <object> <bool field> | quit";

    /// <summary>
    /// Invariant culture, so "0.5" parses the same on every machine.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // Runs one command and returns what it prints; null for quit.
    public static string Run(string line)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps, so
        // "wait   2" gives two words.
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        // A missing argument, a malformed number or an unknown KeyCode becomes "bad command"; any
        // other exception goes to the caller.
        try
        {
            // The command word matches in any case; the KeyCode is also parsed ignoring case.
            switch (w[0].ToLowerInvariant())
            {
                case "quit": return null;
                case "help": return Help;
                case "wait": Engine.Run(F(w[1])); return "";
                case "axis": Input.SetAxis(w[1], F(w[2])); return "";
                case "press":
                    // The axis stays at 1 for 0.1 s of engine time, then one step runs with it
                    // back at 0 so the release is seen.
                    Input.SetAxis(w[1], 1f); Engine.Run(0.1f); Input.SetAxis(w[1], 0f); Engine.Step();
                    return "";
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                    // Only the exact word "down" presses; any other third word releases. Without a
                    // third word the key is down for one step and up for the next.
                    if (w.Length > 2) Input.SetKey(key, w[2] == "down");
                    else { Input.SetKey(key, true); Engine.Step(); Input.SetKey(key, false); Engine.Step(); }
                    return "";
                case "button":
                    if (w.Length > 2) Input.SetButton(w[1], w[2] == "down");
                    else { Input.SetButton(w[1], true); Engine.Step(); Input.SetButton(w[1], false); Engine.Step(); }
                    return "";
                case "tilt": Input.acceleration = new Vector3(F(w[1]), F(w[2]), F(w[3])); return "";
                case "mouse": Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0f); return "";
                case "click": return Ui(w[1], go => UIInput.Click(go, Vector2.zero), "clicked") ;
                case "hold": return Ui(w[1], go => UIInput.Press(go, Vector2.zero), "holding");
                case "release": return Ui(w[1], go => { UIInput.Release(go); return true; }, "released");
                case "drag": return Ui(w[1], go => { UIInput.Press(go, Vector2.zero); UIInput.Drag(go, new Vector2(F(w[2]), F(w[3]))); UIInput.Release(go); return true; }, "dragged");
                case "screen": return Screen();
                case "vehicles": return GameScene.VehiclesState();
                // The words after the object are rejoined with single spaces, so a menu name with
                // double spaces never matches.
                case "menu": return Menu(w[1], string.Join(" ", w.Skip(2)));
                case "tick": return Tick(w[1], w[2]);
                default: return "unknown command: " + w[0] + "\n" + Help;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            return "bad command: " + line + "\n" + Help;
        }
    }

    static string Ui(string name, Func<GameObject, bool> act, string done)
    {
        GameObject go = FindActive(name);
        if (go == null) return "no active object named " + name;
        bool hit = act(go);
        // One step runs before the result is reported so the UI has reacted; act returns false
        // when nothing took the press.
        Engine.Step();
        return hit ? done + " " + go.name : "nothing to press on " + go.name;
    }

    // An object by name or path, the active one first.
    public static GameObject FindActive(string name)
    {
        GameObject found = GameObject.Find(name);
        if (found != null) return found;
        // Matches a name or a path suffix; "/" is prefixed so "Bar" does not match "HealthBar".
        // Active matches come before inactive ones, and OrderBy is stable, so scene order decides
        // among equals.
        return Engine.SceneObjects.Where(g => g.name == name || Path(g).EndsWith("/" + name)).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
    }

    static string Path(GameObject go)
    {
        string p = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
        return p;
    }

    // What the screen shows: the active UI's panels, texts, bars and buttons, then the player's state.
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
        {
            // Nested canvases are skipped here; they are described inside their root canvas, so
            // each appears once.
            if (canvas.transform.parent != null && canvas.transform.parent.GetComponentInParent<Canvas>() != null) continue;
            Describe(canvas.transform, "", sb);
        }
        sb.Append(GameScene.PlayerState()).Append(GameScene.CharactersNear());
        return sb.ToString().TrimEnd();
    }

    static void Describe(Transform t, string indent, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy || Mathf.Abs(t.localScale.x) < 0.05f) return;   // scaled to (almost) nothing: not seen
        string text = t.GetComponent<Text>()?.text ?? t.GetComponent<TMPro.TMP_Text>()?.text;
        Image image = t.GetComponent<Image>();
        Slider slider = t.GetComponent<Slider>();
        bool button = t.GetComponent<Button>() != null || t.GetComponent<IPointerClickHandler>() != null || t.GetComponent<IPointerDownHandler>() != null;
        List<string> parts = new List<string>();
        if (!string.IsNullOrEmpty(text)) parts.Add("\"" + text.Replace("\n", " ") + "\"");
        // A slider's value wins over a filled image on the same object. "0.##" turns 0.756 into
        // 0.76 and 1 into 1.
        if (slider != null) parts.Add("value " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
        else if (image != null && image.enabled && image.type == Image.Type.Filled) parts.Add("fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
        if (t.GetComponent<Toggle>() != null) parts.Add(t.GetComponent<Toggle>().isOn ? "on" : "off");
        if (image != null && image.enabled && image.sprite != null) parts.Add("icon " + image.sprite.name);
        if (t.GetComponent<MinimapItemOnMap>() != null) parts.Add("at " + ((RectTransform)t).anchoredPosition);
        MinimapPathCalculator route = t.GetComponent<MinimapPathCalculator>();
        if (route != null) parts.Add("route " + string.Join(" ", route.lstImagens.Where(i => i.sizeDelta.y > 0).Select(i => i.anchoredPosition)));
        if (button && (image == null || image.enabled)) parts.Add("[button]");   // a button whose image the game switched off is not seen
        bool shown = parts.Count > 0;
        // && binds before ||: a line is written when something is shown, or for an object with
        // children that has an image or a canvas.
        if (shown || t.childCount > 0 && (image != null || t.GetComponent<Canvas>() != null))
            sb.Append(indent).Append(t.name).Append(shown ? ": " + string.Join(" ", parts) : "").Append('\n');
        // Children go one level deeper only under a shown object or an image; plain grouping
        // objects add no indent.
        foreach (Transform child in t) Describe(child, shown || image != null ? indent + "  " : indent, sb);
    }

    // Does what the Unity editor does for a designer: calls the [ContextMenu] method of that name on the object; what it
    // draws and the inspector's values it changes are printed under it.
    static string Menu(string objectName, string menu)
    {
        GameObject go = FindActive(objectName);
        if (go == null) return "no object named " + objectName;
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                foreach (ContextMenu cm in m.GetCustomAttributes<ContextMenu>())
                    if (cm.menuItem == menu)
                    {
                        // Counted before the call so only the lines this call adds are printed.
                        int drawn = Engine.DrawnLines.Count;   // what the call draws in the scene view is printed under it
                        var before = Inspect(go);
                        EditorCall(mb, m);
                        return "ran " + menu + " on " + go.name + string.Concat(Engine.DrawnLines.Skip(drawn).Select(l => "\n  line " + l.start + " -> " + l.end + " " + l.color))
                            + Changes(before, go);
                    }
        return "no menu " + menu + " on " + objectName;
    }

    // Does what the Unity editor does in edit mode for an [ExecuteInEditMode] component: ticks the bool field in the
    // inspector and calls the component's Update once; the inspector's values that changed are printed under it.
    static string Tick(string objectName, string field)
    {
        GameObject go = FindActive(objectName);
        if (go == null) return "no object named " + objectName;
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            FieldInfo f = mb.GetType().GetField(field);
            // Only a public bool field on a component marked [ExecuteInEditMode] (inherited
            // counts); the first such component is ticked and the rest are left.
            if (f == null || f.FieldType != typeof(bool) || !mb.GetType().IsDefined(typeof(ExecuteInEditMode), true)) continue;
            var before = Inspect(go);
            f.SetValue(mb, true);
            Engine.EditMode(() => EditorCall(mb, mb.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)));
            return "ticked " + field + " on " + go.name + Changes(before, go);
        }
        return "no [ExecuteInEditMode] field " + field + " on " + objectName;
    }

    // What the inspector shows of an object and of its children: each one's layer, tag, active state and transform, and
    // its components' serialized fields (public or [SerializeField], the engine stand-ins' properties; inside lists and
    // serializable classes), under the object's path.
    static Dictionary<UnityEngine.Object, (string name, Dictionary<string, string> fields)> Inspect(GameObject root)
    {
        // Keyed by reference rather than by the objects' own equality, so an object the call
        // destroys still finds its earlier entry.
        var all = new Dictionary<UnityEngine.Object, (string, Dictionary<string, string>)>(ReferenceEqualityComparer.Instance);
        if (root == null) return all;
        foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
        {
            string path = t.name;
            // The path runs from root down and includes root's name: child B of A under R gives
            // "R/A/B", and root itself gives "R".
            for (Transform p = t; p != root.transform; ) { p = p.parent; path = p.name + "/" + path; }
            string layer = LayerMask.LayerToName(t.gameObject.layer);
            all[t.gameObject] = (path, new Dictionary<string, string> { ["layer"] = layer != "" ? layer : t.gameObject.layer.ToString(), ["tag"] = t.tag,
                ["active"] = Format(t.gameObject.activeSelf), ["localPosition"] = Format(t.localPosition), ["localEulerAngles"] = Format(t.localEulerAngles),
                ["localScale"] = Format(t.localScale) });
            foreach (Component c in t.GetComponents<Component>())
            {
                if (c is Transform) continue;
                var fields = new Dictionary<string, string>();
                Fields(c, "", fields, 0);
                all[c] = (path + " " + c.GetType().Name, fields);
            }
        }
        return all;
    }

    static void Fields(object o, string prefix, Dictionary<string, string> fields, int depth)
    {
        Assembly engine = typeof(Component).Assembly;
        // Each class in the chain is read with DeclaredOnly, so base classes' private fields are
        // included and no field is read twice.
        for (Type type = o.GetType(); type != null; type = type.BaseType)
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Auto-property backing fields of engine types count as serialized and are shown
                // by property name: "<size>k__BackingField" gives "size".
                bool property = type.Assembly == engine && f.Name.EndsWith(">k__BackingField");
                if (f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)) || property)) continue;
                Value(f.GetValue(o), prefix + (property ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name), fields, depth);
            }
    }

    static void Value(object v, string name, Dictionary<string, string> fields, int depth)
    {
        Type type = v?.GetType();
        // Past depth 4, and for engine types, multi-dimensional arrays and plain values, the value
        // is printed whole rather than opened.
        if (depth > 4 || type == null || v is UnityEngine.Object || v is string || type.IsPrimitive || type.IsEnum || type.Assembly == typeof(Component).Assembly
            || v is Array { Rank: > 1 })
            fields[name] = Format(v);
        else if (v is System.Collections.IList list)
        {
            // A list prints its size, then each element: two entries give "x.size", "x[0]" and
            // "x[1]".
            fields[name + ".size"] = list.Count.ToString();
            for (int i = 0; i < list.Count; i++) Value(list[i], name + "[" + i + "]", fields, depth + 1);
        }
        else if (type.IsDefined(typeof(SerializableAttribute))) Fields(v, name + ".", fields, depth + 1);
    }

    static string Format(object v)
    {
        switch (v)
        {
            case null: return "null";
            // A reference that compares equal to null under the engine's equality prints as
            // "null".
            case UnityEngine.Object o: return o == null ? "null" : o.name;
            case string s: return "\"" + s + "\"";
            // At most three decimals: 1.23456 gives 1.235, 2 gives 2.
            case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
            case bool b: return b ? "true" : "false";
            case IFormattable x: return x.ToString(null, CultureInfo.InvariantCulture);
            default: return v.ToString();
        }
    }

    // The inspector's values that the editor's call changed, old -> new, and the objects and components it added or
    // removed (an added or removed object's components go with it).
    static string Changes(Dictionary<UnityEngine.Object, (string name, Dictionary<string, string> fields)> before, GameObject root)
    {
        var after = Inspect(root);
        StringBuilder sb = new StringBuilder();
        foreach (UnityEngine.Object o in before.Keys.Union(after.Keys, ReferenceEqualityComparer.Instance))
        {
            GameObject owner = o as GameObject ?? ((Component)o).gameObject;
            bool was = before.TryGetValue(o, out var old), now = after.TryGetValue(o, out var current);
            // An added or removed component is listed only if its object is on both sides;
            // otherwise the object's own line covers it.
            if (!now && (o is GameObject || after.ContainsKey(owner))) sb.Append("\n  ").Append(old.name).Append(": removed");
            else if (!was && (o is GameObject || before.ContainsKey(owner))) sb.Append("\n  ").Append(current.name).Append(": added");
            else if (was && now)
                foreach (string field in old.fields.Keys.Union(current.fields.Keys))
                {
                    // A field missing on one side prints "none", kept apart from a field that
                    // holds null.
                    old.fields.TryGetValue(field, out string from);
                    current.fields.TryGetValue(field, out string to);
                    if (from != to) sb.Append("\n  ").Append(current.name).Append('.').Append(field).Append(": ").Append(from ?? "none").Append(" -> ").Append(to ?? "none");
                }
        }
        return sb.ToString();
    }

    // The editor logs what its call throws.
    static void EditorCall(MonoBehaviour mb, MethodInfo m)
    {
        // Reflection wraps what the method throws; the inner exception is logged and the command
        // still reports.
        try { m.Invoke(mb, null); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }
}
