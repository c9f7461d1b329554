/*
 * Each test drives the TransportGame scene and the drive scenes that follow it, checking found
 * objects, Image values and the Engine.Lines log. Open sets the transport demand type and loads
 * the scene, returning a path prefix that ends in "/" so callers append child names. The helpers
 * chain one after another: TrainAndWagon places a train and a wagon, Goods loads the cargo, and
 * ToDrive or ToSteamDrive then wait into the drive. Buy sends a purchase-success message for
 * product 3, which unlocks the locked trains. Count counts exact log lines over the whole log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TransportTests
{
    // opens the transport game of the goods as the map's bubble does
    static string Open(GameData.TransportDemandType goods)
    {
        // Unlike the passenger tests, Start here waits 1 s before the demand is set and the scene
        // is loaded.
        Play.Start("wait 1");
        GameData.instance.SetTransportDemandType(goods);
        Play.Do("load TransportGame", "wait 0.5");
        // For coal this returns "Canvas/coalTransport/".
        return "Canvas/" + goods + "Transport/";
    }

    static void Drag(string from, string to)
    {
        Play.Do("press " + from, "move " + to, "release");
    }

    // the train onto the head, then the wagon onto the goods place
    static void TrainAndWagon(string g, string car)
    {
        // Each plus button needs 0.6 s before its chooser can be dragged from. The waits after a
        // placement (1.6 s after the train, 3.5 s after the box) let it finish before the next
        // step. Each accepted placement plays correct_prompt once, so the count is 2 after this
        // helper.
        Play.Do("click " + g + "head/btn_plus", "wait 0.6");
        Drag(g + "choosetrain/content/" + car, g + "head");
        Play.Do("wait 1.6", "click " + g + "goods/btn_plus", "wait 0.6");
        Drag(g + "choosebox/box2", g + "goods");
        Play.Do("wait 3.5");
    }

    // the goods from the trailer into the wagon (the car game: the blue car, then the red car)
    static void Goods(string g)
    {
        // The car game has two trailers and must take the blue car, then after 3.5 s the red car.
        // Every other goods type has a single trailer/good.
        if (g.Contains("carTransport"))
        {
            Drag(g + "trailer_b/bluecar", g + "goods");
            Play.Do("wait 3.5");
            Drag(g + "trailer_r/redcar", g + "goods");
        }
        else Drag(g + "trailer/good", g + "goods");
    }

    /// <summary>
    /// Only lines equal to the whole string are counted, not prefixes.
    /// </summary>
    static int Count(string line) { return Engine.Lines.Count(l => l == line); }

    static void Buy()
    {
        // The JSON names product "3", the same id the lock panel's buy button logs as "iap
        // purchase 3".
        GameObject.Find("[PluginManager]").SendMessage("OnPurchaseSuccess", "{\"product_id\":\"3\"}");
    }

    [Theory]
    [InlineData(GameData.TransportDemandType.car)]
    [InlineData(GameData.TransportDemandType.coal)]
    [InlineData(GameData.TransportDemandType.food)]
    [InlineData(GameData.TransportDemandType.fruit)]
    [InlineData(GameData.TransportDemandType.horse)]
    [InlineData(GameData.TransportDemandType.lion)]
    [InlineData(GameData.TransportDemandType.milk)]
    [InlineData(GameData.TransportDemandType.oil)]
    [InlineData(GameData.TransportDemandType.panda)]
    [InlineData(GameData.TransportDemandType.wood)]
    public void EachGameLoadsItsGoodsOntoTheChosenTrainAndDrivesOff(GameData.TransportDemandType goods)
    {
        string g = Open(goods);
        Assert.Contains("spawn TransportGame/GamePrefabs/" + goods + "Transport", Engine.Lines);
        Assert.Contains("play Music Audio/Sound/game_interface_music", Engine.Lines);

        // car5 leads to the steam animation and spawns DriveGame/GamePrefab/steamtrain.
        TrainAndWagon(g, "car5");
        Assert.Equal(2, Count("play Sound Audio/Sound/correct_prompt"));
        Assert.Contains(Engine.Lines, l => l.StartsWith("play Voice Audio/") && l.EndsWith("/steamtrain"));
        Assert.False(Play.Find(g + "head/btn_plus").activeSelf);
        Assert.False(Play.Find(g + "goods/btn_plus").activeSelf);
        // After placement the train and wagon images are fully opaque, alpha 1, and both plus
        // buttons are hidden.
        Assert.Equal(1f, Play.Find(g + "head/train").GetComponent<Image>().color.a);
        Assert.Equal(1f, Play.Find(g + "goods/goodbox").GetComponent<Image>().color.a);

        Goods(g);
        // 2.5 s after loading, the steam animation plays while the drive prefab is not yet under
        // Canvas.
        Play.Do("wait 2.5");
        Assert.Contains("play Sound Audio/Sound/steam_engine_sound", Engine.Lines);
        Assert.True(Play.Find(g + "trainanimation/steam").activeInHierarchy);
        Assert.Null(Play.Find("Canvas/steamtrain"));

        // 7 s later the animation is gone, the head has moved to x = 1700, and the drive prefab is
        // a direct child of Canvas.
        Play.Do("wait 7");
        Assert.False(Play.Find(g + "trainanimation").activeSelf);
        Assert.Equal(1700f, ((RectTransform)Play.Find(g + "head").transform).anchoredPosition.x);
        Assert.Contains("spawn DriveGame/GamePrefab/steamtrain", Engine.Lines);
        Assert.Same(Play.Find("Canvas").transform, Play.Find("Canvas/steamtrain").transform.parent);
        Play.NoErrors();
    }

    [Fact]
    public void TheMapBubbleOpensTheGameWithItsHintOnceAndReturnGoesHome()
    {
        // The click path goes through the map's level_1 demand_other bubble, so this covers the
        // real entry rather than setting the demand by hand.
        Play.Start("wait 2", "click Canvas/map/bg/level_1/demand_other/horse", "wait 0.5");
        Assert.Contains("scene TransportGame", Engine.Lines);
        Assert.True(Play.Find("Canvas/horseTransport/tip").activeSelf);

        Play.Do("click Canvas/horseTransport/btn_return", "wait 0.5");
        Assert.Contains("ad interstitial homepage", Engine.Lines);
        // Last with a predicate picks the most recent scene line, so an earlier "scene Main"
        // cannot satisfy this.
        Assert.Equal("scene Main", Engine.Lines.Last(l => l.StartsWith("scene ")));

        GameData.instance.SetTransportDemandType(GameData.TransportDemandType.horse);
        Play.Do("load TransportGame", "wait 0.5");
        Assert.False(Play.Find("Canvas/horseTransport/tip").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void APieceDroppedAwayIsNotTaken()
    {
        string g = Open(GameData.TransportDemandType.coal);
        Play.Do("click " + g + "head/btn_plus", "wait 0.6");
        // "0 400" is a screen point away from the head; the plus button stays visible and the
        // train image stays at alpha 0.
        Drag(g + "choosetrain/content/car4", "0 400");
        Assert.True(Play.Find(g + "head/btn_plus").activeSelf);
        Assert.Equal(0f, Play.Find(g + "head/train").GetComponent<Image>().color.a);

        Drag(g + "choosetrain/content/car4", g + "head");
        Play.Do("wait 1.6", "click " + g + "goods/btn_plus", "wait 0.6");
        Drag(g + "choosebox/box1", g + "goods");
        Play.Do("wait 3.5");
        // The dropped-away good stays active on its trailer and adds no third correct_prompt; only
        // the drop onto goods makes it 3.
        Drag(g + "trailer/good", "0 400");
        Assert.True(Play.Find(g + "trailer/good").activeSelf);
        Assert.Equal(2, Count("play Sound Audio/Sound/correct_prompt"));

        Drag(g + "trailer/good", g + "goods");
        Assert.False(Play.Find(g + "trailer/good").activeSelf);
        Assert.Equal(3, Count("play Sound Audio/Sound/correct_prompt"));
        Play.NoErrors();
    }

    [Fact]
    public void TheBlueCarDroppedAwayGoesBackToItsTrailer()
    {
        string g = Open(GameData.TransportDemandType.car);
        TrainAndWagon(g, "car6");
        // A dropped-away blue car stays on trailer_b. Only after the blue car is taken does
        // trailer_b hide and the red car's collider get enabled, so the red car can be picked only
        // second.
        Drag(g + "trailer_b/bluecar", "0 400");
        Assert.True(Play.Find(g + "trailer_b/bluecar").activeSelf);
        Drag(g + "trailer_b/bluecar", g + "goods");
        Play.Do("wait 3.5");
        Assert.False(Play.Find(g + "trailer_b").activeSelf);
        Assert.True(Play.Find(g + "trailer_r/redcar").GetComponent<BoxCollider2D>().enabled);
        Drag(g + "trailer_r/redcar", "0 400");
        Assert.True(Play.Find(g + "trailer_r/redcar").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void LockedTrainsOpenTheLockPanelUntilAllTrainsAreBought()
    {
        string g = Open(GameData.TransportDemandType.milk);
        Assert.True(Play.Find(g + "choosetrain/content/car1/lock").activeSelf);
        // The preview button's text must match the localized "Free Preview" string from
        // LanguageManager.
        Assert.Equal(LanguageManager.instance.GetUILanguage()["Free Preview"].ToString(), Play.Find(g + "lock/btn_preview/txt_preview").GetComponent<Text>().text);
        // A press and release on locked car2 opens the lock panel instead of the drag target, sets
        // the shop type to alltrain and plays the ice voice.
        Play.Do("click " + g + "head/btn_plus", "wait 0.6", "press " + g + "choosetrain/content/car2", "release");
        Assert.True(Play.Find(g + "lock").activeSelf);
        Assert.False(Play.Find(g + "target").activeSelf);
        Assert.Equal(GameData.shopType.alltrain, GameData.instance.GetCurrentshopType());
        Assert.Contains(Engine.Lines, l => l.StartsWith("play Voice Audio/") && l.EndsWith("/ice"));

        // Buy and preview only log the purchase request and an interstitial ad; without a purchase
        // message, car2 stays locked after quitting.
        Play.Do("click " + g + "lock/btn_buy");
        Assert.Contains("iap purchase 3", Engine.Lines);
        Play.Do("click " + g + "lock/btn_preview");
        Assert.Contains("ad interstitial", Engine.Lines);
        Play.Do("click " + g + "lock/btn_quit");
        Assert.False(Play.Find(g + "lock").activeSelf);
        Assert.True(Play.Find(g + "choosetrain/content/car2/lock").activeSelf);

        Play.Do("press " + g + "choosetrain/content/car1", "release");
        // After the simulated purchase, car1 loses its lock and can be dragged onto the head with
        // no lock panel.
        Buy();
        Play.Do("click " + g + "lock/btn_quit");
        Assert.False(Play.Find(g + "choosetrain/content/car1/lock").activeSelf);
        Drag(g + "choosetrain/content/car1", g + "head");
        Assert.False(Play.Find(g + "lock").activeSelf);
        Assert.False(Play.Find(g + "head/btn_plus").activeSelf);
        Play.NoErrors();
    }

    [Theory]
    [InlineData(GameData.TransportDemandType.horse)]
    [InlineData(GameData.TransportDemandType.food)]
    public void AHeldFingerOnALockedTrainAsksOnce(GameData.TransportDemandType goods)
    {
        string g = Open(goods);
        // Holding the finger 0.5 s on a locked train must still play the ice voice exactly once,
        // which Assert.Single checks.
        Play.Do("click " + g + "head/btn_plus", "wait 0.6", "press " + g + "choosetrain/content/car1", "wait 0.5", "release");
        Assert.True(Play.Find(g + "lock").activeSelf);
        Assert.Single(Engine.Lines, l => l.StartsWith("play Voice Audio/") && l.EndsWith("/ice"));
        Play.NoErrors();
    }

    // a bought diesel train, loaded and skipped past its engine animation, up to the drive
    static string ToDrive(string car)
    {
        // Buying first lets any car be chosen. The final 2 s wait stops while the engine animation
        // still plays, so callers can use its quit button.
        string g = Open(GameData.TransportDemandType.wood);
        Buy();
        TrainAndWagon(g, car);
        Goods(g);
        Play.Do("wait 2");
        return g;
    }

    [Fact]
    public void TheQuitButtonSkipsTheEngineAnimationToTheDieselDrive()
    {
        string g = ToDrive("car3");
        Assert.Contains("play Sound Audio/Sound/Internal_combustion_engine_sound", Engine.Lines);
        Assert.True(Play.Find(g + "trainanimation/ICE").activeInHierarchy);
        // Clicking the animation's quit and waiting 4.1 s is enough for the icetrain drive to be
        // spawned.
        Play.Do("click " + g + "trainanimation/quit", "wait 4.1");
        Assert.False(Play.Find(g + "trainanimation").activeSelf);
        Assert.Contains("spawn DriveGame/GamePrefab/icetrain", Engine.Lines);
        Assert.NotNull(Play.Find("Canvas/icetrain"));
        Play.NoErrors();
    }

    /// <summary>
    /// {0} is the drive prefab name, so "icetrain" gives
    /// "Canvas/icetrain/cabelement/bg_controller".
    /// </summary>
    const string Panel = "Canvas/{0}/cabelement/bg_controller";

    [Fact]
    public void TheDieselDriveRefuelsAtTheStationAndEndsOnTheMap()
    {
        // Together with ToDrive's 2 s, the 7 s wait lets the car1 animation end by itself before
        // the drive starts.
        ToDrive("car1");
        Play.Do("wait 7");
        string d = "Canvas/icetrain/", p = string.Format(Panel, "icetrain");
        Assert.Contains("play Sound Audio/Sound/train_horn_sound", Engine.Lines);
        // A press and release without moving starts the default speed; the station mask is still
        // off at 22.5 s and on by 23.1 s.
        Play.Do("press " + p, "release", "wait 22.5");
        Assert.Contains("play Sound Audio/Sound/truck_sound1", Engine.Lines);
        Assert.False(Play.Find(d + "bg_mask").activeSelf);
        Play.Do("wait 0.6");
        Assert.True(Play.Find(d + "bg_mask").activeSelf);
        Assert.Contains("play Sound Audio/Sound/train_arrival_sound", Engine.Lines);

        Play.Do("click " + d + "bg_mask/bg/btn_middlegame", "wait 0.1");
        string f = "Canvas/ICEfuel(Clone)/";
        Assert.Contains("spawn DriveMiddlegame/GamePrefab/ICEfuel", Engine.Lines);
        // The camera is orthographic only while the fuel middle game is shown; it is back to
        // non-orthographic after the middle game closes.
        Assert.True(Camera.main.orthographic);
        Assert.True(Play.Find(f + "tip").activeSelf);
        Drag(f + "gas/refuel_green", "0 400");
        Assert.True(Play.Find(f + "gas/refuel_green").activeSelf);
        Assert.False(Play.Find(f + "target").activeSelf);

        // Play.Show describes the bar and ends with " fill=0" before refuelling; once full, the
        // description has no "fill=" part.
        Assert.EndsWith(" fill=0", Play.Show(f + "progress/bar"));
        // Pressing the red nozzle hides it at once; releasing over the cover is the accepted drop.
        Play.Do("press " + f + "gas/refuel_red");
        Assert.False(Play.Find(f + "gas/refuel_red").activeSelf);
        Play.Do("move " + f + "cover", "release", "wait 1");
        Assert.Contains("play Sound Audio/Sound/correct_prompt", Engine.Lines);
        Assert.Contains("play Sound Audio/Sound/gasoline_sound", Engine.Lines);
        Assert.Equal(1f, Play.Find(f + "cover").GetComponent<Image>().color.a);
        // After 1 s the bar is only partly full, between 0.1 and 0.9, and it completes within the
        // next 5 s.
        Assert.InRange(Play.Find(f + "progress/bar").GetComponent<Image>().fillAmount, 0.1f, 0.9f);
        Play.Do("wait 5");
        Assert.True(Play.Find(f + "star_blue").activeSelf);
        Assert.DoesNotContain("fill=", Play.Show(f + "progress/bar"));
        Play.Do("wait 3");
        Assert.Null(Play.Find("Canvas/ICEfuel(Clone)"));
        Assert.False(Camera.main.orthographic);
        Assert.Contains("play Sound Audio/Sound/train_start_up", Engine.Lines);

        // The second leg from the station takes up to 23.5 s and ends with the completion
        // animation, then returns to Main 3 s later.
        Play.Do("press " + p, "release", "wait 23.5");
        Assert.True(Play.Find(d + "kolaAnimation").activeSelf);
        Assert.Contains("play Sound Audio/Sound/game_completion_sound", Engine.Lines);
        Play.Do("wait 3");
        Assert.Equal("scene Main", Engine.Lines.Last(l => l.StartsWith("scene ")));
        Play.NoErrors();
    }

    // a steam train, loaded, up to the drive
    static void ToSteamDrive()
    {
        string g = Open(GameData.TransportDemandType.oil);
        TrainAndWagon(g, "car4");
        Goods(g);
        // The 9 s wait lets the steam animation finish by itself, without the quit button.
        Play.Do("wait 9");
    }

    [Fact]
    public void TheSteamDriveStokesTheBoilerTwiceAtTheStationAndEndsOnTheMap()
    {
        ToSteamDrive();
        string d = "Canvas/steamtrain/", p = string.Format(Panel, "steamtrain"), f = "Canvas/steamfuel(Clone)/";
        // The lever's hint shows until the first press of the lever.
        Assert.True(Play.Find(d + "cabelement/bg_controller/tip").activeSelf);
        Play.Do("press " + p, "release", "wait 23.1", "click " + d + "bg_mask/bg/btn_middlegame", "wait 0.1");
        Assert.False(Play.Find(d + "cabelement/bg_controller/tip").activeSelf);
        Assert.Contains("spawn DriveMiddlegame/GamePrefab/steamfuel", Engine.Lines);
        Assert.True(Play.Find(f + "tip").activeSelf);

        // Dropping coal on coal_fire1 only shows target/coal; the coal is taken only when it is
        // dropped on the cover.
        Drag(f + "coal", f + "coal_fire1");
        Assert.True(Play.Find(f + "target/coal").activeSelf);
        Drag(f + "coal", f + "cover");
        Assert.Contains("play Sound Audio/Sound/shovel_coal_sound", Engine.Lines);
        Assert.Contains("play Sound Audio/Sound/flame_burning_sound", Engine.Lines);
        Assert.False(Play.Find(f + "target/coal").activeSelf);
        Play.Do("wait 1");
        Assert.Equal(1f, Play.Find(f + "coal_fire1").GetComponent<Image>().color.a);

        // Touching the cover alone adds no flame sound; only a second coal drop makes the count 2,
        // and 2.1 s later the star shows.
        Play.Do("press " + f + "cover", "release");
        Assert.Equal(1, Count("play Sound Audio/Sound/flame_burning_sound"));
        Drag(f + "coal", f + "cover");
        Assert.Equal(2, Count("play Sound Audio/Sound/flame_burning_sound"));
        Play.Do("wait 2.1");
        Assert.Contains("play Sound Audio/Sound/correct_prompt", Engine.Lines);
        Assert.True(Play.Find(f + "star_blue").activeSelf);
        Play.Do("wait 3");
        Assert.Null(Play.Find("Canvas/steamfuel(Clone)"));
        Assert.Contains("play Sound Audio/Sound/train_start_up", Engine.Lines);

        Play.Do("press " + p, "release", "wait 23.5");
        Assert.True(Play.Find(d + "kolaAnimation").activeSelf);
        Play.Do("wait 3");
        Assert.Equal("scene Main", Engine.Lines.Last(l => l.StartsWith("scene ")));
        Play.NoErrors();
    }

    /// <summary>
    /// y is the offset above the lever's position: 80 reaches the middle zone and plays
    /// truck_sound2, and 160 reaches the high zone and plays truck_sound3. The drive then takes 21
    /// s or 19 s, against about 23 s without moving the lever.
    /// </summary>
    [Theory]
    [InlineData("middleSpeed", 80, "truck_sound2", 21)]
    [InlineData("highSpeed", 160, "truck_sound3", 19)]
    public void PushingTheLeverIntoASpeedZoneShortensTheDrive(string zone, int y, string sound, float seconds)
    {
        ToSteamDrive();
        string d = "Canvas/steamtrain/", p = string.Format(Panel, "steamtrain");
        Vector3 at = Play.Find(p).transform.position;
        Play.Do("press " + p, string.Format("move {0} {1}", at.x, at.y + y), "release");
        // For highSpeed the count must be 0, so moving straight past the middle zone does not play
        // the middle zone's sound.
        Assert.Equal(zone == "middleSpeed" ? 1 : 0, Count("play Sound Audio/Sound/truck_sound2"));
        Assert.Contains("play Sound Audio/Sound/" + sound, Engine.Lines);
        // The mask is checked 0.5 s before the expected arrival and again 0.1 s after it.
        Play.Do("wait " + (seconds - 0.5f));
        Assert.False(Play.Find(d + "bg_mask").activeSelf);
        Play.Do("wait 0.6");
        Assert.True(Play.Find(d + "bg_mask").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void TheDriveReturnButtonGoesHome()
    {
        ToSteamDrive();
        // The return button works during the drive itself and still shows the homepage ad before
        // going to Main.
        Play.Do("click Canvas/steamtrain/btn_return", "wait 0.5");
        Assert.Contains("ad interstitial homepage", Engine.Lines);
        Assert.Equal("scene Main", Engine.Lines.Last(l => l.StartsWith("scene ")));
        Play.NoErrors();
    }
}
