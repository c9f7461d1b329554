/*
 * Starts with no commands and checks the game passes from Launch into Main with its music, banner
 * and native-icon ads, GameData set and no error lines.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameStartsIntoTheCityMap()
    {
        var lines = Play.Start();
        Assert.Equal(new[] { "scene Launch", "scene Main" }, lines.FindAll(l => l.StartsWith("scene ")));
        Assert.Contains("play Music Audio/Sound/main_interface_music", lines);
        Assert.Contains("ad banner", lines);
        Assert.Contains("ad nativeicon", lines);
        Assert.NotNull(GameData.instance);
        Play.NoErrors();
    }
}
