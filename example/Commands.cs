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

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // Runs one command and returns what it prints; null for quit.
    public static string Run(string line)
    {
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        try
        {
            switch (w[0].ToLowerInvariant())
            {
                case "quit": return null;
                case "help": return Help;
                case "wait": Engine.Run(F(w[1])); return "";
                case "axis": Input.SetAxis(w[1], F(w[2])); return "";
                case "press":
                    Input.SetAxis(w[1], 1f); Engine.Run(0.1f); Input.SetAxis(w[1], 0f); Engine.Step();
                    return "";
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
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
        Engine.Step();
        return hit ? done + " " + go.name : "nothing to press on " + go.name;
    }

    // An object by name or path, the active one first.
    public static GameObject FindActive(string name)
    {
        GameObject found = GameObject.Find(name);
        if (found != null) return found;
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
        if (slider != null) parts.Add("value " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
        else if (image != null && image.enabled && image.type == Image.Type.Filled) parts.Add("fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
        if (t.GetComponent<Toggle>() != null) parts.Add(t.GetComponent<Toggle>().isOn ? "on" : "off");
        if (image != null && image.enabled && image.sprite != null) parts.Add("icon " + image.sprite.name);
        if (t.GetComponent<MinimapItemOnMap>() != null) parts.Add("at " + ((RectTransform)t).anchoredPosition);
        MinimapPathCalculator route = t.GetComponent<MinimapPathCalculator>();
        if (route != null) parts.Add("route " + string.Join(" ", route.lstImagens.Where(i => i.sizeDelta.y > 0).Select(i => i.anchoredPosition)));
        if (button && (image == null || image.enabled)) parts.Add("[button]");   // a button whose image the game switched off is not seen
        bool shown = parts.Count > 0;
        if (shown || t.childCount > 0 && (image != null || t.GetComponent<Canvas>() != null))
            sb.Append(indent).Append(t.name).Append(shown ? ": " + string.Join(" ", parts) : "").Append('\n');
        foreach (Transform child in t) Describe(child, shown || image != null ? indent + "  " : indent, sb);
    }

    // Does what the Unity editor does for a designer: calls the [ContextMenu] method of that name on the object.
    static string Menu(string objectName, string menu)
    {
        GameObject go = FindActive(objectName);
        if (go == null) return "no object named " + objectName;
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                foreach (ContextMenu cm in m.GetCustomAttributes<ContextMenu>())
                    if (cm.menuItem == menu)
                    {
                        int drawn = Engine.DrawnLines.Count;   // what the call draws in the scene view is printed under it
                        EditorCall(mb, m);
                        return "ran " + menu + " on " + go.name + string.Concat(Engine.DrawnLines.Skip(drawn).Select(l => "\n  line " + l.start + " -> " + l.end + " " + l.color));
                    }
        return "no menu " + menu + " on " + objectName;
    }

    // Does what the Unity editor does in edit mode for an [ExecuteInEditMode] component: ticks the bool field in the
    // inspector and calls the component's Update once.
    static string Tick(string objectName, string field)
    {
        GameObject go = FindActive(objectName);
        if (go == null) return "no object named " + objectName;
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            FieldInfo f = mb.GetType().GetField(field);
            if (f == null || f.FieldType != typeof(bool) || !mb.GetType().IsDefined(typeof(ExecuteInEditMode), true)) continue;
            f.SetValue(mb, true);
            Engine.EditMode(() => EditorCall(mb, mb.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)));
            return "ticked " + field + " on " + go.name;
        }
        return "no [ExecuteInEditMode] field " + field + " on " + objectName;
    }

    // The editor logs what its call throws.
    static void EditorCall(MonoBehaviour mb, MethodInfo m)
    {
        try { m.Invoke(mb, null); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }
}
