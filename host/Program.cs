// The start: stands in for the Unity player. It loads build scene 0, loads Main (what the splash screen would do),
// then plays the player's commands from standard input, one a line, each followed by a frame.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.In.ReadLine()) != null) Command(line);
    }

    public static void Start()
    {
        Engine.Reset();
        SceneManager.LoadScene(Engine.BuildSettings()[0]);
        Engine.Step();
        Engine.Step();
        SceneManager.LoadScene("Main");
        Engine.Run(0.1f);
    }

    public static void Command(string line)
    {
        // Splitting on spaces and tabs and dropping empty pieces lets "click   btn" give ["click",
        // "btn"].
        string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // Only "scroll" needs three words (object and amount); the other listed commands need two,
        // and "release" needs none. "scroll list" gives length 2, which is less than 3, so it is
        // logged as a missing argument and no frame runs.
        if (w.Length < (w[0] == "scroll" ? 3 : 2) && Array.IndexOf(new[] { "click", "press", "move", "scroll", "wait", "load", "show" }, w[0]) >= 0)
        {
            Engine.Log("error missing argument " + line.Trim());
            return;
        }
        // The second word is looked up for every command, but a failed lookup is an error only
        // where it must name an object. "move 10 20" has three words, so its coordinates need no
        // object, and wait and load never use go.
        GameObject go = w.Length > 1 ? Engine.Find(w[1]) : null;
        if (w.Length > 1 && go == null && (w[0] == "click" || w[0] == "scroll" || w[0] == "show" || (w[0] == "press" || w[0] == "move") && w.Length == 2))
        {
            Engine.Log("error no object " + w[1]);
            return;
        }
        switch (w[0])
        {
            case "click":
                Button button = go.GetComponent<Button>();
                // The click fires only when the button is enabled, active in the hierarchy and not
                // covered; otherwise it is only logged, and a frame still runs.
                if (button.enabled && go.activeInHierarchy && !Engine.Covered(go)) button.onClick.Invoke();
                else Engine.Log("ignored click " + w[1]);
                break;
            case "press":
            case "move":
                // A single argument targets the object's world position. Two numbers give x and y,
                // with z set to 0; release keeps the last position and passes false.
                Input.Set(w.Length == 2 ? go.transform.position : new Vector3(F(w[1]), F(w[2]), 0), true);
                break;
            case "release":
                Input.Set(Input.mousePosition, false);
                break;
            case "scroll":
                ScrollRect scroll = go.GetComponent<ScrollRect>();
                // Only horizontal scrolling is applied: "scroll list -50" adds -50 to the
                // content's x.
                if (scroll.enabled && scroll.horizontal && go.activeInHierarchy) scroll.content.anchoredPosition += new Vector2(F(w[2]), 0);
                else Engine.Log("ignored scroll " + w[1]);
                break;
            case "wait":
                // The wait returns here so that no extra Step runs after Run has already advanced
                // time.
                Engine.Run(F(w[1]));
                return;
            case "load":
                SceneManager.LoadScene(w[1]);
                break;
            case "show":
                Engine.Log("show " + w[1] + " " + Engine.Show(go));
                break;
            default:
                Engine.Log("error unknown command " + line.Trim());
                return;
        }
        // Each command that reaches here, including one that was ignored, ends with exactly one
        // frame.
        Engine.Step();
    }

    /// <summary>
    /// Using the invariant culture means "0.5" parses the same on any locale; text that is not a
    /// number throws.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
