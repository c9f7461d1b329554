/*
 * Tests the Main scene's scrolling city map through the Play harness: bubble fading by scroll
 * position, which scene or shop each demand bubble opens, demand rotation, ads, place locks, the
 * grown-up gate, settings and the rest page. The helpers build on one another. Go scrolls by the
 * difference between an area's centre and the map's current x, Click goes there and then clicks,
 * and Back reloads Main. Buy sends a purchase answer to the plugin object, and Unlock and
 * UnlockAll combine it with the rating badge to lift locks. Each test starts the harness, sets up
 * any locks, and ends with Play.NoErrors.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The city map (scene Main): demand bubbles, locked areas, shops, rating, settings and the eye-care rest page.
public class MapTests
{
    /// <summary>
    /// Path prefix shared by every bubble and badge under the map's background.
    /// </summary>
    const string Map = "Canvas/map/bg/";
    /// <summary>
    /// Map x at each area's centre, indexed by level number minus one. The map starts at 2900,
    /// level 1's centre, as the first test checks.
    /// </summary>
    static readonly float[] Centre = { 2900, 1910, 980, -350, -1745 };

    // scrolls the map to an area's centre (level_1..level_5) and waits out the bubbles' fade
    static void Go(string bubble)
    {
        // bubble[6] is the digit in "level_N/...". For "level_3/demand_other/milk" it is '3',
        // giving index 2 and x = 980. Only levels 1 to 5 fit the array.
        float x = Centre[bubble[6] - '1'];
        // Scrolling is relative, so the helper works out the distance from the current anchored x.
        // From the start at 2900, going to level 3 gives dx = -1920.
        float dx = x - Play.Find("Canvas/map/bg").GetComponent<RectTransform>().anchoredPosition.x;
        // No scroll step is sent when the map is already centred. InvariantCulture keeps the
        // decimal point a dot in the command whatever the machine's locale.
        if (dx != 0) Play.Do("scroll Canvas/map " + dx.ToString(CultureInfo.InvariantCulture));
        // 1.1 s waits out the bubble fade-in, the same pause the other tests use after scrolling.
        Play.Do("wait 1.1");
    }

    static void Click(string bubble)
    {
        Go(bubble);
        Play.Do("click " + Map + bubble);
    }

    // back to the map from a game
    static void Back()
    {
        // Reloading Main is how a test returns from a game. The short wait lets the reloaded map
        // start up.
        Play.Do("load Main", "wait 0.1");
    }

    /// <summary>
    /// A bubble counts as shown only when it is active in the hierarchy, its alpha is above 0.9 and
    /// its Button is enabled. A faded-out bubble fails on alpha or on the disabled button.
    /// </summary>
    static bool Shown(string bubble)
    {
        GameObject go = Play.Find(Map + bubble);
        return go.activeInHierarchy && go.GetComponent<Image>().color.a > 0.9f && go.GetComponent<Button>().enabled;
    }

    /// <summary>
    /// Takes the last scene line, so scene loads from Start or from earlier Back calls don't count.
    /// </summary>
    static string LastScene() { return Engine.Lines.Last(l => l.StartsWith("scene ")); }

    // the billing SDK's answer to a paid purchase: 1 seaside, 2 snow, 3 all trains
    static void Buy(string id)
    {
        // Sends the success message straight to the [PluginManager] object, with a JSON body that
        // holds only the product id.
        GameObject.Find("[PluginManager]").SendMessage("OnPurchaseSuccess", "{\"product_id\":\"" + id + "\"}");
    }

    static void Unlock(string what)
    {
        // "rate" clicks the rating badge, an empty string unlocks nothing, and any other value is
        // bought as a product id.
        if (what == "rate") Play.Do("click Canvas/map/bg/LockCon/btn_evalute");
        else if (what != "") Buy(what);
    }

    static void UnlockAll()
    {
        // Both paid places and the rating unlock are applied. Product 3 is not bought here.
        Buy("1");
        Buy("2");
        Unlock("rate");
    }

    [Fact]
    public void TheMapCentresOnTheCurrentAreaAndItsBubbleFadesIn()
    {
        // The click comes straight after start, before the bubble has faded in, so the log records
        // it as ignored.
        Play.Start("click " + Map + "level_1/demand_person/bread");
        Assert.Contains("ignored click " + Map + "level_1/demand_person/bread", Engine.Lines);
        Assert.Equal(2900, Play.Find("Canvas/map/bg").transform.position.x);
        Assert.True(Play.Find("Canvas/map/tip").activeSelf);
        // level_2/light is read before and after the 1.1 s wait. The test expects it to have
        // changed state.
        bool light = Play.Find(Map + "level_2/light").activeSelf;
        Play.Do("wait 1.1");
        Assert.True(Shown("level_1/demand_person/bread"));
        Assert.NotEqual(light, Play.Find(Map + "level_2/light").activeSelf);
        // A press anywhere on the map hides the tip.
        Play.Do("press 10 10", "release");
        Assert.False(Play.Find("Canvas/map/tip").activeSelf);
        Play.NoErrors();
    }

    // the windows of UI_mapscene.Update, bounds excluded
    [Theory]
    [InlineData(2400, "level_1/demand_other/horse level_2/demand_person/zoom level_2/demand_other/car", "level_1/demand_person/bread")]
    [InlineData(2600, "level_1/demand_person/bread level_2/demand_other/car", "level_2/demand_person/zoom")]
    [InlineData(1300, "level_2/demand_other/car level_3/demand_person/juice level_3/demand_other/milk", "level_2/demand_person/zoom")]
    [InlineData(300, "level_3/demand_other/milk level_4/demand_person/juice", "level_3/demand_person/juice level_4/demand_other/fruit")]
    [InlineData(-1200, "level_5/demand_other/coal", "level_4/demand_other/fruit level_5/demand_person/toy")]
    [InlineData(-2400, "level_5/demand_other/coal", "level_5/demand_person/toy")]
    [InlineData(-2600, "", "level_5/demand_other/coal level_5/demand_person/toy")]
    public void ScrollingShowsEachAreasBubblesInTheirWindows(float x, string shown, string hidden)
    {
        Play.Start();
        UnlockAll();
        // x - 2900 turns the absolute target into a scroll from the starting centre. For example,
        // x = 300 scrolls by -2600.
        Play.Do("scroll Canvas/map " + (x - 2900).ToString(CultureInfo.InvariantCulture), "wait 1.1");
        Assert.Equal(x, Play.Find("Canvas/map/bg").transform.position.x);
        // shown can be empty, so empty entries are dropped. hidden is never empty in this data, so
        // it is split plainly.
        foreach (string b in shown.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Assert.True(Shown(b), b);
        foreach (string b in hidden.Split(' '))
        {
            // Hidden means exactly transparent with its Button disabled, not just a faded state.
            Assert.Equal(0, Play.Find(Map + b).GetComponent<Image>().color.a);
            Assert.False(Play.Find(Map + b).GetComponent<Button>().enabled);
        }
        Play.NoErrors();
    }

    // before: the bubbles clicked first (and the map loaded again) to bring the demand round
    [Theory]
    [InlineData("", "level_1/demand_other/horse", "TransportGame", 0, "horse")]
    [InlineData("level_1/demand_other/horse", "level_1/demand_other/lion", "TransportGame", 0, "lion")]
    [InlineData("level_1/demand_other/horse level_1/demand_other/lion", "level_1/demand_other/panda", "TransportGame", 0, "panda")]
    [InlineData("", "level_1/demand_person/bread", "TicketGame", 0, "highspeedrailATB")]
    [InlineData("level_1/demand_person/bread", "level_1/demand_person/zoom", "TicketGame", 0, "subway")]
    [InlineData("", "level_2/demand_other/car", "TransportGame", 1, "car")]
    [InlineData("level_2/demand_other/car", "level_2/demand_other/food", "TransportGame", 1, "food")]
    [InlineData("", "level_2/demand_person/zoom", "TicketGame", 1, "highspeedrailBTA")]
    [InlineData("level_2/demand_person/zoom", "level_2/demand_person/bread", "TicketGame", 1, "maglevtrain")]
    [InlineData("", "level_3/demand_other/milk", "TransportGame", 2, "milk")]
    [InlineData("level_3/demand_other/milk", "level_3/demand_other/wood", "TransportGame", 2, "wood")]
    [InlineData("", "level_3/demand_person/juice", "TicketGame", 2, "bullet")]
    [InlineData("level_3/demand_person/juice", "level_3/demand_person/icecream", "TicketGame", 2, "monorailtrain")]
    [InlineData("", "level_4/demand_other/fruit", "TransportGame", 3, "fruit")]
    [InlineData("level_4/demand_other/fruit", "level_4/demand_other/oil", "TransportGame", 3, "oil")]
    [InlineData("", "level_4/demand_person/juice", "TicketGame", 3, "cablecar")]
    [InlineData("level_4/demand_person/juice", "level_4/demand_person/toy", "TicketGame", 3, "underseatrain")]
    [InlineData("", "level_5/demand_other/coal", "TransportGame", 4, "coal")]
    [InlineData("level_5/demand_other/coal", "level_5/demand_other/wood", "TransportGame", 4, "wood")]
    [InlineData("", "level_5/demand_person/toy", "TicketGame", 4, "tram")]
    public void EachDemandBubbleOpensItsGame(string before, string bubble, string scene, int level, string demand)
    {
        Play.Start();
        UnlockAll();
        // Clicking the earlier bubbles and coming back rotates the area's demand, so that the
        // bubble under test is the one on show.
        foreach (string b in before.Split(' ', StringSplitOptions.RemoveEmptyEntries)) { Click(b); Back(); }
        Click(bubble);
        Assert.Equal("scene " + scene, LastScene());
        // The last Sound line must be the demand click, so nothing else played after it.
        Assert.Equal("play Sound Audio/Sound/click_demand", Engine.Lines.Last(l => l.StartsWith("play Sound")));
        // The level is zero-based: a level_1 bubble gives 0 and a level_5 bubble gives 4.
        Assert.Equal(level, GameData.instance.GetcurrentLevel());
        // Ticket games are checked against the train demand and transport games against the
        // transport demand, using the enum's name.
        Assert.Equal(demand, scene == "TicketGame" ? GameData.instance.GetTrainDemandType().ToString() : GameData.instance.GetTransportDemandType().ToString());
        Play.NoErrors();
    }

    [Fact]
    public void TheMuseumAndTheChristmasGameOpenFromTheMap()
    {
        // Scrolling by -6000 reaches the museum button in level_6, which sets the zero-based level
        // 5.
        Play.Start("scroll Canvas/map -6000", "click " + Map + "level_6/btn_museum");
        Assert.Equal("scene Museum", LastScene());
        Assert.Contains("play Sound Audio/Sound/click_demand", Engine.Lines);
        Assert.Equal(5, GameData.instance.GetcurrentLevel());
        // Opening the museum shows no category interstitial. The Christmas game opened after it
        // does.
        Assert.DoesNotContain("ad interstitial categorypage", Engine.Lines);
        Back();
        Play.Do("click Canvas/map/btn_christmas");
        Assert.Equal("scene ChristmasGame", LastScene());
        Assert.Contains("ad interstitial categorypage", Engine.Lines);
        Play.NoErrors();
    }

    // GameData rotates an area's demand on each click, round to where it started
    [Theory]
    [InlineData("level_1/demand_other/", "horse lion panda horse")]
    [InlineData("level_1/demand_person/", "bread zoom bread")]
    [InlineData("level_2/demand_other/", "car food car")]
    [InlineData("level_2/demand_person/", "zoom bread zoom")]
    [InlineData("level_3/demand_other/", "milk wood milk")]
    [InlineData("level_3/demand_person/", "juice icecream juice")]
    [InlineData("level_4/demand_other/", "fruit oil fruit")]
    [InlineData("level_4/demand_person/", "juice toy juice")]
    [InlineData("level_5/demand_other/", "coal wood coal")]
    [InlineData("level_5/demand_person/", "toy toy")]
    public void EachClickBringsTheAreasNextDemand(string group, string cycle)
    {
        Play.Start();
        UnlockAll();
        string[] names = cycle.Split(' ');
        // The loop walks consecutive pairs. After clicking names[i] and returning, names[i + 1]
        // must be active.
        for (int i = 0; i + 1 < names.Length; i++)
        {
            Click(group + names[i]);
            Back();
            Assert.True(Play.Find(Map + group + names[i + 1]).activeSelf);
            // When an area cycles to the same demand, as level 5's "toy toy" does, the hidden
            // check is skipped because it is the same object.
            if (names[i] != names[i + 1]) Assert.False(Play.Find(Map + group + names[i]).activeSelf);
        }
        Play.NoErrors();
    }

    [Fact]
    public void EverySecondDemandClickShowsAnAd()
    {
        Play.Start();
        int[] ads = new int[4];
        for (int i = 0; i < 4; i++)
        {
            // Bread and zoom alternate because level 1's person demand rotates between them on
            // each click.
            Click(i % 2 == 0 ? "level_1/demand_person/bread" : "level_1/demand_person/zoom");
            // Ads are counted before leaving the game scene. The expected 0, 1, 1, 2 means an ad
            // on the second and fourth clicks.
            ads[i] = Engine.Lines.Count(l => l == "ad interstitial categorypage");
            Back();
        }
        Assert.Equal(new[] { 0, 1, 1, 2 }, ads);
        Play.NoErrors();
    }

    // goods of a place not bought open that place's shop and load nothing
    [Theory]
    [InlineData("", "", "level_3/demand_person/juice", "UI_shopsnow")]
    [InlineData("rate", "level_3/demand_other/milk", "level_3/demand_other/wood", "UI_shopsnow")]
    [InlineData("1", "", "level_5/demand_other/coal", "UI_shopsnow")]
    [InlineData("2", "level_4/demand_other/fruit", "level_4/demand_other/oil", "UI_shopseaside")]
    [InlineData("", "level_4/demand_person/juice", "level_4/demand_person/toy", "UI_shopseaside")]
    public void LockedGoodsOpenTheirShop(string unlock, string before, string bubble, string shop)
    {
        Play.Start();
        // Partial unlocks leave the other place closed. For example, rating opens the farm, but
        // wood in level 3 still needs the snow place.
        Unlock(unlock);
        foreach (string b in before.Split(' ', StringSplitOptions.RemoveEmptyEntries)) { Click(b); Back(); }
        Click(bubble);
        // A short wait lets the shop spawn. The scene stays Main, so no game is loaded.
        Play.Do("wait 0.1");
        Assert.Contains("spawn UIPrefab/" + shop, Engine.Lines);
        Assert.True(Play.Find("Canvas/" + shop + "(Clone)").activeInHierarchy);
        Assert.Equal("scene Main", LastScene());
        Play.NoErrors();
    }

    // the level 3, 4 and 5 transport bubbles wait for LevelManager's place lock
    [Theory]
    [InlineData("rate", "level_3/demand_other/milk")]
    [InlineData("2", "level_4/demand_other/fruit")]
    [InlineData("1", "level_5/demand_other/coal")]
    public void TransportBubblesShowOnlyInUnlockedPlaces(string unlock, string bubble)
    {
        Play.Start();
        // Even after centring and waiting, the bubble must stay hidden while its place is locked.
        Go(bubble);
        Play.Do("wait 1");
        Assert.False(Shown(bubble));
        // Once the place is unlocked, the same bubble fades in within 1.1 s without any scroll.
        Unlock(unlock);
        Play.Do("wait 1.1");
        Assert.True(Shown(bubble));
        Play.NoErrors();
    }

    // food without the farm shows the farm lock; rating the game (on the lock or on the badge) unlocks it
    [Theory]
    [InlineData("Canvas/map/lock_farm/btn_evalute")]
    [InlineData("Canvas/map/bg/LockCon/btn_evalute")]
    public void RatingTheGameUnlocksTheFarm(string rate)
    {
        Play.Start();
        // Clicking car first rotates level 2's transport demand to food, which needs the farm.
        Click("level_2/demand_other/car");
        Back();
        Click("level_2/demand_other/food");
        Assert.True(Play.Find("Canvas/map/lock_farm").activeSelf);
        // While the farm lock shows, the map's ScrollRect is disabled and a scroll is logged as
        // ignored.
        Assert.False(Play.Find("Canvas/map").GetComponent<ScrollRect>().enabled);
        Play.Do("scroll Canvas/map 100");
        Assert.Contains("ignored scroll Canvas/map", Engine.Lines);
        Assert.Equal("scene Main", LastScene());
        Play.Do("click " + rate);
        // Rating logs a url line for the store page, stores Evalute = 1 in PlayerPrefs and hides
        // the badge.
        Assert.Contains("url market://details?id=com.example.railtransit", Engine.Lines);
        Assert.Equal(1, PlayerPrefs.GetInt("Evalute"));
        Assert.False(Play.Find("Canvas/map/bg/LockCon/btn_evalute").activeSelf);
        // The map has not moved, so food is clicked directly and now opens its game.
        Play.Do("click " + Map + "level_2/demand_other/food");
        Assert.Equal("scene TransportGame", LastScene());
        Back();
        // The badge stays hidden after Main reloads, so the rating persists.
        Assert.False(Play.Find("Canvas/map/bg/LockCon/btn_evalute").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void LockBadgesOpenTheShopsAndHideOnceBought()
    {
        // The three badges are clicked at start, before any purchase. Each one spawns its own
        // shop, in click order.
        Play.Start("click Canvas/map/bg/LockCon/btn_seaside", "click Canvas/map/bg/LockCon/btn_snow", "click Canvas/map/bg/level_6/lock_train");
        Assert.Equal(new[] { "spawn UIPrefab/UI_shopseaside", "spawn UIPrefab/UI_shopsnow", "spawn UIPrefab/UI_trainshop" },
            Engine.Lines.Where(l => l.StartsWith("spawn UIPrefab/")));
        Buy("1");
        Buy("2");
        Buy("3");
        Back();
        Assert.False(Play.Find("Canvas/map/bg/LockCon/btn_seaside").activeSelf);
        Assert.False(Play.Find("Canvas/map/bg/LockCon/btn_snow").activeSelf);
        // Buying all three products leaves the rating badge showing, since rating is a separate
        // unlock.
        Assert.True(Play.Find("Canvas/map/bg/LockCon/btn_evalute").activeSelf);
        Assert.False(Play.Find("Canvas/map/bg/level_6/lock_train").activeSelf);
        // Product 3 unlocks the trains, tram included.
        Assert.True(LevelManager.instance.isTrainunLock("tram"));
        Play.NoErrors();
    }

    static void ShowGateAndType(string year)
    {
        // The gate is activated directly. Each character is then typed as a click on its digit
        // button, and "" types nothing.
        Play.Find("Canvas/confirmBox").SetActive(true);
        foreach (char d in year) Play.Do("click Canvas/confirmBox/number/btn_" + d);
    }

    [Fact]
    public void TheShopButtonAndTheGrownUpGateOpenTheShop()
    {
        Play.Start("click Canvas/map/btn_shop");
        Assert.True(Play.Find("Canvas/shop").activeSelf);
        Play.Find("Canvas/shop").SetActive(false);
        Assert.False(Play.Find("Canvas/confirmBox").activeSelf);
        // Five digits typed leave "1980", so the field keeps at most four.
        ShowGateAndType("19801");
        Assert.Equal("1980", Play.Find("Canvas/confirmBox/number/txt_date").GetComponent<Text>().text);
        Assert.Equal("Are you a grown-up?", Play.Find("Canvas/confirmBox/number/txt_msg1").GetComponent<Text>().text);
        // Delete removes the last digit, leaving "198", and 0 makes "1980" again, which the check
        // accepts.
        Play.Do("click Canvas/confirmBox/number/btn_delete", "click Canvas/confirmBox/number/btn_0");
        Play.Do("click Canvas/confirmBox/number/btn_check");
        Assert.False(Play.Find("Canvas/confirmBox").activeSelf);
        Assert.True(Play.Find("Canvas/shop").activeSelf);
        ShowGateAndType("19");
        Assert.Equal("19", Play.Find("Canvas/confirmBox/number/txt_date").GetComponent<Text>().text);
        // Quit closes the gate and clears the field, which is why it reads "" when the gate is
        // shown again.
        Play.Do("click Canvas/confirmBox/number/btn_quit");
        Assert.False(Play.Find("Canvas/confirmBox").activeSelf);
        Play.Find("Canvas/confirmBox").SetActive(true);
        Assert.Equal("", Play.Find("Canvas/confirmBox/number/txt_date").GetComponent<Text>().text);
        Play.NoErrors();
    }

    // a birth year 16 to 100 years back passes; anything else clears the field and plays "wrong"
    [Theory]
    [InlineData(16, true)]
    [InlineData(100, true)]
    [InlineData(15, false)]
    [InlineData(101, false)]
    [InlineData(-1, false)]
    public void TheGateTakesBirthYearsSixteenToAHundredYearsBack(int age, bool passes)
    {
        Play.Start();
        // Age -1 types nothing. Otherwise the year is the current year minus age, so 16 and 100
        // are the inclusive bounds and 15 and 101 fail.
        ShowGateAndType(age < 0 ? "" : (DateTime.Now.Year - age).ToString());
        Play.Do("click Canvas/confirmBox/number/btn_check");
        Assert.Equal(passes, Play.Find("Canvas/shop").activeSelf);
        Assert.Equal(!passes, Play.Find("Canvas/confirmBox").activeSelf);
        Assert.Equal(!passes, Engine.Lines.Contains("play Sound Audio/Sound/wrong"));
        // A failed check leaves the gate open and the field empty.
        if (!passes) Assert.Equal("", Play.Find("Canvas/confirmBox/number/txt_date").GetComponent<Text>().text);
        Play.NoErrors();
    }

    [Fact]
    public void TheSettingsSwitchMusicSoundAndVoice()
    {
        Play.Start("click Canvas/map/btn_setting");
        Assert.True(Play.Find("Canvas/GameSetting/normal").activeInHierarchy);
        Assert.False(Play.Find("Canvas/GameSetting/keepeye").activeSelf);
        // With music, sound and voice switched off, both AudioSources are disabled and the sound
        // switch's "on" mark is hidden.
        Play.Do("click Canvas/GameSetting/normal/btn_music", "click Canvas/GameSetting/normal/btn_sound", "click Canvas/GameSetting/normal/btn_voice");
        Assert.False(Play.Find("GameManager/Music").GetComponent<AudioSource>().enabled);
        Assert.False(Play.Find("GameManager/Voice").GetComponent<AudioSource>().enabled);
        Assert.False(Play.Find("Canvas/GameSetting/normal/btn_sound/on").activeSelf);
        // With sound off, opening the shop must add no play lines.
        int plays = Engine.Lines.Count(l => l.StartsWith("play"));
        Play.Do("click Canvas/map/btn_shop");
        Assert.Equal(plays, Engine.Lines.Count(l => l.StartsWith("play")));
        // Switching everything back on restarts the main interface music. It is searched for only
        // after the earlier count.
        Play.Do("click Canvas/GameSetting/normal/btn_sound", "click Canvas/GameSetting/normal/btn_music", "click Canvas/GameSetting/normal/btn_voice");
        Assert.True(Play.Find("GameManager/Voice").GetComponent<AudioSource>().enabled);
        Assert.Contains("play Music Audio/Sound/main_interface_music", Engine.Lines.Skip(plays));
        Play.Do("click Canvas/GameSetting/btn_close");
        // After closing, the settings object is gone from Canvas and the one under GameManager is
        // inactive.
        Assert.False(Play.Find("GameManager/GameSetting").activeSelf);
        Assert.Null(Play.Find("Canvas/GameSetting"));
        Play.NoErrors();
    }

    [Fact]
    public void TheRestPageCountsDownTheRestTimeAndGoes()
    {
        Play.Start();
        // With the game time set to 2, the rest page has spawned within 2.5 s.
        GameManager.instance.SetGameTime(2);
        Play.Do("wait 2.5");
        Assert.Contains("spawn UIPrefab/RelaxPage", Engine.Lines);
        Assert.Equal("Close Now", Play.Find("Canvas/RelaxPage/btn_setting/txt_setting").GetComponent<Text>().text);
        // The countdown starts at 1:59, reads 0:59 a minute later, and the page is gone after a
        // second minute.
        Assert.Equal("1:59", Play.Find("Canvas/RelaxPage/bg_time/txt_time").GetComponent<Text>().text);
        Play.Do("wait 60");
        Assert.Equal("0:59", Play.Find("Canvas/RelaxPage/bg_time/txt_time").GetComponent<Text>().text);
        Play.Do("wait 60");
        Assert.Null(Play.Find("Canvas/RelaxPage"));
        Play.NoErrors();
    }

    [Fact]
    public void CloseNowOpensTheEyeCareSwitchThatEndsTheRest()
    {
        Play.Start();
        GameManager.instance.SetGameTime(2);
        // "Close Now" opens the settings on the eye-care panel instead of the normal one.
        Play.Do("wait 2.5", "click Canvas/RelaxPage/btn_setting");
        Assert.True(Play.Find("Canvas/GameSetting/keepeye").activeInHierarchy);
        Assert.False(Play.Find("Canvas/GameSetting/normal").activeSelf);
        // Switching eye care off ends the rest: the mode is off, the page is gone and the switch's
        // "on" mark is hidden.
        Play.Do("click Canvas/GameSetting/keepeye/btn_keepeye", "wait 5");
        Assert.False(GameManager.instance.GetisOpenKeepEyeMode());
        Assert.Null(Play.Find("Canvas/RelaxPage"));
        Assert.False(Play.Find("Canvas/GameSetting/keepeye/btn_keepeye/on").activeSelf);
        Play.NoErrors();
    }
}
