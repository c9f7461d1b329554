using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the start, as a player would, and reads what it prints.
public static class Play
{
    public static List<string> Start(params string[] commands)
    {
        // This silences the echo. The printed lines are still collected in Engine.Lines.
        Engine.Out = TextWriter.Null;
        Program.Start();
        foreach (string c in commands) Program.Command(c);
        return Engine.Lines;
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands) Program.Command(c);
    }

    // a game opened under Canvas, as the passenger game's chooser and the museum open them
    public static GameObject Open(string prefab)
    {
        GameObject go = Object.Instantiate(Resources.Load(prefab) as GameObject);
        // SetParent keeps the world transform, so the offsets, scale and position are reset below
        // to fill the canvas.
        go.transform.SetParent(GameObject.Find("Canvas").transform);
        go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        return go;
    }

    public static GameObject Find(string path) { return Engine.Find(path); }

    // what the host's show command prints of an object
    public static string Show(string path)
    {
        Do("show " + path);
        return Engine.Lines.Last(l => l.StartsWith("show "));
    }

    public static void NoErrors() { Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("error")); }
}
