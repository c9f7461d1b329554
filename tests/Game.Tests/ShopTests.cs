/*
 * Calls IapManager's buy methods and sends PluginManager the JSON callbacks of the native billing
 * side. It checks the iap lines printed and the 0 or 1 kept in PlayerPrefs under each product id.
 * Ids map as Buy shows: 1 seaside, 2 snow, 3 all trains, 4 no ads. BuyAllTrainsInTheMuseum reaches
 * the purchase through the museum's lock panel and the gate, so later checks run on that screen. A
 * last group opens each UIManager popup under Canvas and checks the spawned prefab and the
 * object's name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Purchases (IapManager, PluginManager, IAPScript on the billing stand-in, which answers unpaid), what a
// purchase the native side reports unlocks, and the popups UIManager opens.
public class ShopTests
{
    const string M = "Canvas/museum/";

    /// <summary>
    /// Unity's SendMessage calls the named method on the object's components with the JSON string,
    /// as the native callback does.
    /// </summary>
    static void Native(string callback, string json)
    {
        GameObject.Find("[PluginManager]").SendMessage(callback, json);
    }

    static void BuyAllTrainsInTheMuseum()
    {
        // Opens tram's lock panel and presses buy, which spawns the gate.
        Play.Start("click Canvas/map/bg/level_6/btn_museum", "wait 0.1", "click " + M + "bg/allbuttons/btn_tram", "click " + M + "lock/btn_buy");
        // A birth year 35 years back is inside the gate's accepted range, so btn_check requests
        // product 3.
        foreach (char d in (DateTime.Now.Year - 35).ToString()) Play.Do("click Canvas/ParentalGate(Clone)/number/btn_" + d);
        Play.Do("click Canvas/ParentalGate(Clone)/number/btn_check");
    }

    static void Buy(string product)
    {
        // Maps an id to its IapManager buy method; any other id buys nothing.
        switch (product)
        {
            case "1": IapManager.instance.BuySeaside(); break;
            case "2": IapManager.instance.BuySnow(); break;
            case "3": IapManager.instance.BuyAllTrain(); break;
            case "4": IapManager.instance.BuyNoads(); break;
        }
    }

    // Each product goes to billing under its id and stays unbought when billing answers unpaid; once the
    // native side reports it paid, it is remembered and not sold again.
    [Theory]
    [InlineData("1")]
    [InlineData("2")]
    [InlineData("3")]
    [InlineData("4")]
    public void EachProductReachesBillingUnderItsIdAndIsSoldOnce(string product)
    {
        Play.Start();
        Buy(product);
        Assert.Equal("iap purchase " + product, Engine.Lines[^1]);
        // Billing does not pay, so the product stays 0 until a callback says otherwise.
        Assert.Equal(0, PlayerPrefs.GetInt(product));
        // A success callback carrying the product_id sets that id to 1.
        Native("OnPurchaseSuccess", "{\"product_id\":\"" + product + "\"}");
        Assert.Equal(1, PlayerPrefs.GetInt(product));
        // Only lines printed after count are searched, so the first purchase line is not matched.
        int count = Engine.Lines.Count;
        Buy(product);
        Assert.DoesNotContain(Engine.Lines.GetRange(count, Engine.Lines.Count - count), l => l.StartsWith("iap "));
        Play.NoErrors();
    }

    [Fact]
    public void APaidPurchaseOfAllTrainsUnlocksTheMuseumTrains()
    {
        BuyAllTrainsInTheMuseum();
        Assert.Contains("iap purchase 3", Engine.Lines);
        Assert.True(Play.Find(M + "bg/alllocks/tram").activeSelf);
        // The callback arrives while the lock panel is still open; the locks are checked after
        // quitting it.
        Native("OnPurchaseSuccess", "{\"product_id\":\"3\"}");
        Play.Do("click " + M + "lock/btn_quit");
        // Each of these five lock images is hidden after the callback; the train's name is the
        // assertion message.
        foreach (string train in new[] { "monorailtrain", "cablecar", "tram", "bullet", "underseatrain" })
            Assert.False(Play.Find(M + "bg/alllocks/" + train).activeSelf, train);
        Play.Do("click " + M + "bg/allbuttons/btn_tram");
        Assert.True(Play.Find(M + "games").activeSelf);
        Assert.False(Play.Find(M + "lock").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void ARestoreBringsBackTheSeasideAndSnowAreas()
    {
        Play.Start();
        // Restore only prints "iap restore"; nothing unlocks until OnRestoreQuerySuccess arrives.
        IapManager.instance.Restore();
        Assert.Equal("iap restore", Engine.Lines[^1]);
        // Scrolls the map by -4900 to reach level_5, whose coal demand ignores clicks before the
        // restore answer.
        Play.Do("scroll Canvas/map -4900", "wait 1.1", "click Canvas/map/bg/level_5/demand_other/coal");
        Assert.Contains("ignored click Canvas/map/bg/level_5/demand_other/coal", Engine.Lines);

        // The answer lists ids 1 and 2; only those become 1, while 3 stays 0.
        Native("OnRestoreQuerySuccess", "{\"product_ids\":[\"1\",\"2\"]}");
        Assert.Equal(new[] { 1, 1, 0 }, new[] { PlayerPrefs.GetInt("1"), PlayerPrefs.GetInt("2"), PlayerPrefs.GetInt("3") });
        // After the 1.1 s wait the same click now loads TransportGame.
        Play.Do("wait 1.1", "click Canvas/map/bg/level_5/demand_other/coal");
        Assert.Equal("scene TransportGame", Engine.Lines.FindLast(l => l.StartsWith("scene ")));
        Play.NoErrors();
    }

    [Fact]
    public void APriceFromBillingShowsOnTheLockPanel()
    {
        Play.Start("click Canvas/map/bg/level_6/btn_museum", "wait 0.1");
        // The price for product 3 is stored, and IAPID_ALLTRAIN reads it back.
        Native("OnIAPInfoGeted", "{\"product_id\":\"3\",\"product_price\":\"$2.99\"}");
        Assert.Equal("$2.99", IapManager.instance.GetIAPPrice(IapManager.IAPID_ALLTRAIN));
        // After leaving and re-entering the museum, the lock panel's price text shows the stored
        // price.
        Play.Do("click " + M + "btn_return", "wait 0.1", "click Canvas/map/bg/level_6/btn_museum", "wait 0.1");
        Assert.Equal("$2.99", Play.Find(M + "lock/btn_buy/txt_price").GetComponent<Text>().text);
        Play.NoErrors();
    }

    // The callbacks' JSON: an unpaid answer, an empty restore and an empty product list change nothing.
    [Fact]
    public void UnpaidOrEmptyAnswersBuyNothing()
    {
        BuyAllTrainsInTheMuseum();
        Native("OnPurchaseFailed", "{\"product_id\":\"3\"}");
        Native("OnPurchaseCancelled", "{\"product_id\":\"3\"}");
        // Neither an empty string nor an empty product_ids array unlocks anything or prints an
        // error line.
        Native("OnRestoreQuerySuccess", "");
        Native("OnRestoreQuerySuccess", "{\"product_ids\":[]}");
        Native("OnNoRestore", "");
        foreach (string id in new[] { "1", "2", "3", "4" }) Assert.Equal(0, PlayerPrefs.GetInt(id));
        Play.Do("click " + M + "lock/btn_quit");
        // After quitting, tram's lock still shows.
        Assert.True(Play.Find(M + "bg/alllocks/tram").activeSelf);
        Play.NoErrors();
    }

    [Theory]
    [InlineData("Evalute", "UIPrefab/UI_EvalutePage")]
    [InlineData("UI_Exchange", "UIPrefab/UI_Exchange")]
    [InlineData("AboutUs", "UIPrefab/UI_AboutUs")]
    [InlineData("ADTip", "UIPrefab/UI_ADtip")]
    [InlineData("evaluteUnlock", "UIPrefab/evaluteUnlock")]
    [InlineData("GameSetting(Clone)", "Prefabs/GameSetting/GameSetting")]
    [InlineData("Releax(Clone)", "Prefabs/Releax/Releax")]
    public void APopupAppearsUnderTheCanvas(string name, string prefab)
    {
        Play.Start();
        Transform canvas = GameObject.Find("Canvas").transform;
        switch (name)
        {
            case "Evalute": UIManager.instance.ShowEvalute(canvas); break;
            case "UI_Exchange": UIManager.instance.ShowExchangePage(canvas); break;
            case "AboutUs": UIManager.instance.ShowAboutPage(canvas); break;
            case "ADTip": UIManager.instance.ShowADPage(canvas); break;
            case "evaluteUnlock": UIManager.instance.ShowUnlockPage(canvas); break;
            case "GameSetting(Clone)": UIManager.instance.ShowGameSetting(canvas); break;
            case "Releax(Clone)": UIManager.instance.ShowReleax(canvas); break;
        }
        // The spawn line is the last one printed.
        Assert.Equal("spawn " + prefab, Engine.Lines[^1]);
        // Five popups are found under names without the "(Clone)" suffix Unity gives instantiated
        // copies, while GameSetting and Releax keep it.
        Assert.True(Play.Find("Canvas/" + name).activeInHierarchy);
        Play.NoErrors();
    }

    [Fact]
    public void TheAdNoticeShowsItsMessageAndCloses()
    {
        Play.Start();
        UIManager.instance.ShowADPage(GameObject.Find("Canvas").transform);
        // The message is read after a 0.1 s wait.
        Play.Do("wait 0.1");
        Assert.StartsWith("This game shows ads", Play.Find("Canvas/ADTip/txt_message").GetComponent<Text>().text);
        Play.Do("click Canvas/ADTip/btn_quit");
        // Closing plays click_game last and removes the notice.
        Assert.Equal("play Sound Audio/Sound/click_game", Engine.Lines[^1]);
        Assert.Null(Play.Find("Canvas/ADTip"));
        Play.NoErrors();
    }
}
