// What a designer does in the Unity editor, done in code: make objects, add components, set inspector fields
// (public or [SerializeField] private), and fill references that no job reads with blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Designer
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static GameObject Obj(string name, Transform parent = null, Vector3? position = null, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (position.HasValue) go.transform.position = position.Value;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    public static T Add<T>(this GameObject go) where T : Component { return go.GetComponent<T>() ?? go.AddComponent<T>(); }

    public static GameObject Child(this GameObject go, string name, params Type[] components)
    {
        return go.transform is RectTransform ? Ui(name, go.transform, components) : Obj(name, go.transform, null, components);
    }

    public static GameObject At(this GameObject go, float x, float y, float z) { go.transform.localPosition = new Vector3(x, y, z); return go; }

    public static GameObject Layer(this GameObject go, Layers layer) { go.layer = (int)layer; return go; }

    public static GameObject Tag(this GameObject go, string tag) { go.tag = tag; return go; }

    public static GameObject Off(this GameObject go) { go.SetActive(false); return go; }

    static FieldInfo Field(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new MissingFieldException(type.Name, name);
    }

    // Sets an inspector field by name, as the designer does.
    public static T Set<T>(this T target, string field, object value)
    {
        FieldInfo f = Field(target.GetType(), field);
        if (value != null && f.FieldType.IsArray && value is Array a && !f.FieldType.IsInstanceOfType(value))
        {
            Array typed = Array.CreateInstance(f.FieldType.GetElementType(), a.Length);
            Array.Copy(a, typed, a.Length);
            value = typed;
        }
        f.SetValue(target, value);
        return target;
    }

    // What the editor does when a component is added: its Reset message.
    public static T EditorReset<T>(T component) where T : Component
    {
        MethodInfo reset = component.GetType().GetMethod("Reset", All, null, Type.EmptyTypes, null);
        if (reset != null) reset.Invoke(component, null);
        return component;
    }

    public static object Get(this object target, string field) { return Field(target.GetType(), field).GetValue(target); }

    public static T Get<T>(this object target, string field) { return (T)Get(target, field); }

    // A new instance of a serializable class with its fields set, e.g. an element of an inspector array.
    public static object New(Type type, params object[] fieldValues)
    {
        object o = Activator.CreateInstance(type, true);
        for (int i = 0; i + 1 < fieldValues.Length; i += 2)
            Set(o, (string)fieldValues[i], fieldValues[i + 1]);
        return o;
    }

    public static Type Nested(Type outer, string name) { return outer.GetNestedType(name, All); }

    static readonly Type[] UiTypes = { typeof(Graphic), typeof(Selectable), typeof(Canvas), typeof(TMPro.TMP_Text) };

    // Fills every null reference field of the component with a blank object of its type, a child named after the
    // field (or a new asset), except the fields named and the game's own scripts, which the scene wires itself. Only for
    // references that no job reads for a result.
    public static T Fill<T>(this T c, params string[] except) where T : Component
    {
        for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
            {
                if (f.IsStatic || except.Contains(f.Name) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.FieldType.IsArray) continue;
                if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || (UnityEngine.Object)f.GetValue(c) != null) continue;
                f.SetValue(c, Blank(f.FieldType, f.Name, c.transform));
            }
        return c;
    }

    public static UnityEngine.Object Blank(Type type, string name, Transform parent)
    {
        if (type.IsAbstract && type != typeof(UnityEngine.Object)) return null;
        if (type == typeof(GameObject)) return parent.gameObject.Child(name);
        if (type == typeof(Transform)) return parent.gameObject.Child(name).transform;
        if (typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(MonoBehaviour).Assembly) return null;
        if (typeof(Component).IsAssignableFrom(type))
        {
            bool ui = parent is RectTransform || UiTypes.Any(u => u.IsAssignableFrom(type));
            GameObject go = ui ? Ui(name, parent) : Obj(name, parent);
            return go.AddComponent(type);
        }
        if (type == typeof(UnityEngine.Object)) return null;
        UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
        asset.name = name;
        return asset;
    }

    public static T Asset<T>(string name) where T : UnityEngine.Object
    {
        T asset = (T)Activator.CreateInstance(typeof(T), true);
        asset.name = name;
        return asset;
    }
}
