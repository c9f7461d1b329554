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
        Engine.Out = TextWriter.Null;
        Program.Start();
        foreach (string c in commands) Program.Command(c);
        return Engine.Lines;
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands) Program.Command(c);
    }

    public static GameObject Find(string path) { return Engine.Find(path); }

    public static void NoErrors() { Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("error")); }
}
