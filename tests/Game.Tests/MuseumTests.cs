/*
 * Enters the museum from the map and checks its train buttons, games panel, lock panel and moving
 * props through the lines the host prints. EnterMuseum is the usual start. The theory that needs
 * every train unlocked sends PluginManager an OnPurchaseSuccess for product 3 right after
 * Play.Start, before entering. The lock panel's buy button spawns the ParentalGate prefab, which
 * TypeYear feeds one digit per click. The gate tests cover its age range, its four-digit limit,
 * delete and quit. A passing year prints "iap purchase 3" while PlayerPrefs "3" stays 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The museum (from the map's level_6) and the grown-up gate in front of its purchase.
public class MuseumTests
{
    /// <summary>
    /// M is the museum's root under Canvas, and Gate is the spawned gate's clone name.
    /// </summary>
    const string M = "Canvas/museum/";
    const string Gate = "Canvas/ParentalGate(Clone)";

    static void EnterMuseum()
    {
        // Waits 0.1 s after the click, then checks the scene line and the museum music.
        var lines = Play.Start("click Canvas/map/bg/level_6/btn_museum", "wait 0.1");
        Assert.Contains("scene Museum", lines);
        Assert.Contains("play Music Audio/Sound/museum_interface_music", lines);
    }

    static void TypeYear(string year)
    {
        // Each character becomes a click on btn_<character>, so only digit strings reach existing
        // buttons.
        foreach (char d in year) Play.Do("click " + Gate + "/number/btn_" + d);
    }

    [Fact]
    public void AFreeTrainOpensItsGamesPanel()
    {
        EnterMuseum();
        // tram's lock shows, while maglevtrain opens its games with no purchase at all.
        Assert.True(Play.Find(M + "bg/alllocks/tram").activeSelf);
        Play.Do("click " + M + "bg/allbuttons/btn_maglevtrain");
        Assert.True(Play.Find(M + "games").activeSelf);
        Assert.True(Play.Find(M + "games/bg/btn_drivegame").activeSelf);
        // Opening the games switches the music, and that switch is the last line printed.
        Assert.Equal("play Music Audio/Sound/game_interface_music", Engine.Lines[^1]);

        Play.Do("click " + M + "games/bg/btn_quit");
        Assert.False(Play.Find(M + "games").activeSelf);
        // Closing the games panel shows the homepage interstitial and brings back the museum
        // music.
        Assert.Contains("ad interstitial homepage", Engine.Lines);
        Assert.Equal("play Music Audio/Sound/museum_interface_music", Engine.Lines[^1]);

        Play.Do("click " + M + "btn_return");
        // FindLast takes the latest scene line, because Main was already printed at start.
        Assert.Equal("scene Main", Engine.Lines.FindLast(l => l.StartsWith("scene ")));
        Play.NoErrors();
    }

    // With all trains bought, each train's games open under Canvas after the detailpage interstitial.
    [Theory]
    [InlineData("maglevtrain", "maglevtrain")]
    [InlineData("subway", "subway")]
    [InlineData("highspeedrail", "highspeedtrain")]
    [InlineData("monorailtrain", "monorailtrain")]
    [InlineData("tram", "tram")]
    [InlineData("underseatrain", "underseatrain")]
    [InlineData("bullet", "bullet")]
    [InlineData("cablecar", "cablecar")]
    public void ATrainOpensItsTrackDriveAndAssemblyGames(string train, string assembly)
    {
        Play.Start();
        // Reports product 3 (all trains) as paid, straight to PluginManager, before the museum is
        // entered.
        GameObject.Find("[PluginManager]").SendMessage("OnPurchaseSuccess", "{\"product_id\":\"3\"}");
        Play.Do("click Canvas/map/bg/level_6/btn_museum", "wait 0.1", "click " + M + "bg/allbuttons/btn_" + train);
        Assert.True(Play.Find(M + "games").activeSelf);
        // cablecar has no drive game, so its drive button is hidden.
        Assert.Equal(train != "cablecar", Play.Find(M + "games/bg/btn_drivegame").activeSelf);
        // from records the log's length, so lines holds only what the three game clicks print.
        int from = Engine.Lines.Count;
        Play.Do("click " + M + "games/bg/btn_trackgame", "click " + M + "games/bg/btn_drivegame", "click " + M + "games/bg/btn_puzzlegame");
        var lines = Engine.Lines.GetRange(from, Engine.Lines.Count - from);
        Assert.Contains("spawn TrackGame/GamePrefab/PuzzleGame", lines);
        Assert.Contains("spawn TrainAssembly/GamePrefab/" + assembly, lines);
        Assert.Equal(train != "cablecar", lines.Contains("spawn DriveGame/GamePrefab/" + train));
        Assert.Equal(train != "cablecar", Play.Find("Canvas/" + train) != null);
        // One detailpage interstitial per game that opened: 3, or 2 for cablecar, whose drive
        // click spawns nothing.
        Assert.Equal(train == "cablecar" ? 2 : 3, lines.FindAll(l => l == "ad interstitial detailpage").Count);
        Play.NoErrors();
    }

    [Fact]
    public void ALockedTrainShowsTheLockPanelWithItsPreviewAndBuyButtons()
    {
        EnterMuseum();
        Play.Do("click " + M + "bg/allbuttons/btn_cablecar");
        Assert.True(Play.Find(M + "lock").activeSelf);
        Assert.False(Play.Find(M + "games").activeSelf);
        Assert.Equal("Free Preview", Play.Find(M + "lock/btn_preview/txt_preview").GetComponent<Text>().text);
        // Opening a locked train's panel makes alltrain the current shop type.
        Assert.Equal(GameData.shopType.alltrain, GameData.instance.GetCurrentshopType());

        Play.Do("click " + M + "lock/btn_preview");
        // Preview shows an interstitial without a placement name.
        Assert.Equal("ad interstitial", Engine.Lines[^1]);

        Play.Do("click " + M + "lock/btn_buy");
        Assert.Contains("spawn UIPrefab/ParentalGate", Engine.Lines);
        TypeYear((DateTime.Now.Year - 30).ToString());
        Play.Do("click " + Gate + "/number/btn_check");
        Assert.Contains("iap purchase 3", Engine.Lines);
        Assert.Null(Play.Find(Gate));
        // The purchase is only requested; billing does not answer paid, so PlayerPrefs "3" stays
        // 0.
        Assert.Equal(0, PlayerPrefs.GetInt("3"));

        Play.Do("click " + M + "lock/btn_quit");
        Assert.False(Play.Find(M + "lock").activeSelf);
        // Quitting the panel leaves cablecar's lock shown.
        Assert.True(Play.Find(M + "bg/alllocks/cablecar").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void ThePropsMoveAndSound()
    {
        EnterMuseum();
        Image mask = Play.Find(M + "bg/secondlevel/gamezone/mask").GetComponent<Image>();
        Play.Do("click " + M + "bg/allbuttons/btn_gamezone");
        Assert.Equal("play Sound Audio/Sound/click_bridge_sound", Engine.Lines[^1]);
        // A second click while the first motion runs is ignored; after 1.1 s the mask is fully
        // opaque.
        Play.Do("click " + M + "bg/allbuttons/btn_gamezone", "wait 1.1");
        Assert.Contains("ignored click " + M + "bg/allbuttons/btn_gamezone", Engine.Lines);
        Assert.Equal(1f, mask.color.a);
        // A third click reverses the motion and clears the mask to alpha 0.
        Play.Do("click " + M + "bg/allbuttons/btn_gamezone", "wait 1.1");
        Assert.Equal(0f, mask.color.a);

        Image light = Play.Find(M + "bg/thirdlevel/carpole_substrate_right/light_red").GetComponent<Image>();
        Transform left = Play.Find(M + "bg/thirdlevel/carpole_substrate_left/carpole").transform;
        Play.Do("click " + M + "bg/allbuttons/btn_bridge", "wait 1.1");
        Assert.Equal(1f, light.color.a);
        // (z + 360) % 360 keeps the reading within 0 to 360, so 345 means the left pole is 15
        // degrees below its zero; precision 1 allows a difference under a tenth of a degree.
        Assert.Equal(345f, (left.eulerAngles.z + 360) % 360, 1);
        Play.Do("click " + M + "bg/allbuttons/btn_bridge", "wait 1.1");
        Assert.Equal(0f, light.color.a);
        // The second bridge click turns the light off and raises the pole to 30 degrees.
        Assert.Equal(30f, (left.eulerAngles.z + 360) % 360, 1);

        Play.Do("click " + M + "bg/allbuttons/btn_transportTrain");
        Assert.Equal("play Sound Audio/Sound/track_train_sound", Engine.Lines[^1]);
        Play.NoErrors();
    }

    // The gate lets on a parent born 16 to 100 years ago; any other year clears the field and plays "wrong".
    [Theory]
    [InlineData(16, true)]
    [InlineData(100, true)]
    [InlineData(15, false)]
    [InlineData(101, false)]
    public void TheGateChecksTheYearOfBirth(int yearsBack, bool passes)
    {
        EnterMuseum();
        // bullet is locked before any purchase, so its buy button spawns the gate.
        Play.Do("click " + M + "bg/allbuttons/btn_bullet", "click " + M + "lock/btn_buy");
        TypeYear((DateTime.Now.Year - yearsBack).ToString());
        Play.Do("click " + Gate + "/number/btn_check");
        // The entered year alone decides both the purchase request and whether the gate closes.
        Assert.Equal(passes, Engine.Lines.Contains("iap purchase 3"));
        Assert.Equal(passes, Play.Find(Gate) == null);
        if (!passes)
        {
            Assert.Equal("play Sound Audio/Sound/wrong", Engine.Lines[^1]);
            // A rejected year clears the typed digits.
            Assert.Equal("", Play.Find(Gate + "/number/txt_date").GetComponent<Text>().text);
        }
        Play.NoErrors();
    }

    [Fact]
    public void TheGateKeepsFourDigitsDeletesAndQuits()
    {
        EnterMuseum();
        Play.Do("click " + M + "bg/allbuttons/btn_tram", "click " + M + "lock/btn_buy");
        Text date = Play.Find(Gate + "/number/txt_date").GetComponent<Text>();
        Assert.Equal("Are you a grown-up?", Play.Find(Gate + "/number/txt_msg1").GetComponent<Text>().text);
        // The fifth digit is dropped: txt_date keeps only the first four, 1980.
        TypeYear("19800");
        Assert.Equal("1980", date.text);
        // Two deletes remove the last two digits, leaving 19.
        Play.Do("click " + Gate + "/number/btn_delete", "click " + Gate + "/number/btn_delete");
        Assert.Equal("19", date.text);
        // Checking a two-digit entry fails and clears the field too.
        Play.Do("click " + Gate + "/number/btn_check");
        Assert.Equal("", date.text);
        Play.Do("click " + Gate + "/number/btn_quit");
        Assert.Null(Play.Find(Gate));
        // Quit closes the gate without requesting a purchase.
        Assert.DoesNotContain("iap purchase 3", Engine.Lines);
        Play.NoErrors();
    }
}
