/*
 * Static helpers. One sets a GameObject's layer on it and its whole child hierarchy. Two overloads
 * build C# enum declarations as source text from name lists, turning spaces in member names into
 * underscores.
 */
using System.Text;
using UnityEngine;

public static class EditorTools
{
    public static string SaveFile(string file, string title, string directory, string defaultName, string extension)
    {
        return " ";
    }

    /// <summary>
    /// Recurses depth-first, so every descendant is changed, not only the direct children.
    /// </summary>
    public static void SetLayerRecursively(GameObject obj, int layer)
    {
        obj.layer = layer;

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject g = obj.transform.GetChild(i).gameObject;

            SetLayerRecursively(g, layer);
        }
    }

    /// <summary>
    /// For enumName "Fire Mode", names ["Semi Auto"] and values [3], this yields "public enum
    /// Fire_Mode{", then a tab and "Semi_Auto=3,", then "}". values needs at least as many entries
    /// as names.
    /// </summary>
    public static string WriteEnum(string enumName, string[] names, int[] values)
    {
        StringBuilder sb = new StringBuilder();

        sb.Append("public enum ");
        sb.Append(enumName.Replace(' ', '_'));
        sb.AppendLine("{");

        for (int j = 0; j < names.Length; j++)
        {
            sb.AppendLine('\t'.ToString() + names[j].Replace(' ', '_') + '=' + values[j] + ',');
        }

        sb.AppendLine("}");

        return sb.ToString();
    }

    /// <summary>
    /// Unlike the valued overload, this writes enumName as given, so spaces in it stay, and members
    /// take implicit values.
    /// </summary>
    public static string WriteEnum(string enumName, string[] names)
    {
        StringBuilder sb = new StringBuilder();

        sb.Append("public enum ");
        sb.Append(enumName);
        sb.AppendLine("{");

        for (int j = 0; j < names.Length; j++)
        {
            sb.AppendLine('\t'.ToString() + names[j].Replace(' ', '_') + ',');
        }

        sb.AppendLine("}");

        return sb.ToString();
    }
}
