/*
 * Each test drives the TrainGame scene with scripted Play commands (press, move, release, click,
 * wait, load) and checks the result through found objects, Image alpha and the string log
 * Engine.Lines. Board sets the train demand type on GameData.instance between Play.Start and the
 * load command, and returns the path of the spawned prefab clone. Give drags one item onto the
 * passenger, then waits a given time. Alpha reads a step's filling Image; the tests treat 0 as
 * empty and 1 as full. Tests that check the log take a count first, so only lines logged after an
 * action are searched.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The passenger games (scene TrainGame): drag the passenger's four items onto the passenger.
public class TrainGameTests
{
    // seconds each item's animation runs before its step fills
    static readonly Dictionary<string, float> Takes = new Dictionary<string, float>
    {
        { "book", 3 }, { "hamburger", 3 }, { "drink", 5 }, { "music", 4 }, { "game", 3 },
    };

    // a station's boarding: it sets the train type (as the map's demand does) and loads TrainGame
    static string Board(GameData.TrainDemandType train)
    {
        // The demand type is set after Play.Start and before "load TrainGame", and the path is
        // built from the enum value, so tram gives "Canvas/tram(Clone)".
        Play.Start();
        GameData.instance.SetTrainDemandType(train);
        Play.Do("load TrainGame", "wait 0.5");
        return "Canvas/" + train + "(Clone)";
    }

    /// <summary>
    /// Presses the item under the game path, moves onto the passenger, releases, then waits;
    /// callers pass an item's Takes time plus 0.2 s, so a drink waits 5.2 s before the step is
    /// checked.
    /// </summary>
    static void Give(string game, string item, string person, float wait)
    {
        Play.Do("press " + game + "/" + item, "move " + game + "/" + person, "release", "wait " + wait);
    }

    /// <summary>
    /// Reads only the alpha of the Image on the found object, not whether it is active.
    /// </summary>
    static float Alpha(string path) { return Play.Find(path).GetComponent<UnityEngine.UI.Image>().color.a; }

    /// <summary>
    /// Each row names the passenger and its four items in order, comma separated; every row ends
    /// with "game", which the test gives last.
    /// </summary>
    [Theory]
    [InlineData(GameData.TrainDemandType.tram, "kola", "book,hamburger,drink,game")]
    [InlineData(GameData.TrainDemandType.subway, "whiteboy", "book,drink,music,game")]
    [InlineData(GameData.TrainDemandType.bullet, "browngirl", "book,hamburger,music,game")]
    [InlineData(GameData.TrainDemandType.cablecar, "standboy", "hamburger,drink,music,game")]
    [InlineData(GameData.TrainDemandType.maglevtrain, "whitegirl", "book,drink,music,game")]
    [InlineData(GameData.TrainDemandType.monorailtrain, "browngirl", "book,drink,music,game")]
    [InlineData(GameData.TrainDemandType.highspeedrailATB, "person", "book,hamburger,music,game")]
    [InlineData(GameData.TrainDemandType.highspeedrailBTA, "person", "book,hamburger,music,game")]
    [InlineData(GameData.TrainDemandType.underseatrain, "blackboy", "book,hamburger,music,game")]
    public void EachTrainsPassengerTakesFourItemsAndTheLevelEnds(GameData.TrainDemandType train, string person, string items)
    {
        string g = Board(train);
        Assert.Contains("spawn TrainGame/GamePrefab/" + train, Engine.Lines);
        string[] four = items.Split(',');
        // Only the first three items are checked here; for tram, book, hamburger and drink fill
        // steps 1 to 3 after 3.2, 3.2 and 5.2 s.
        for (int i = 0; i < 3; i++)
        {
            Give(g, four[i], person, Takes[four[i]] + 0.2f);
            Assert.True(Alpha(g + "/steps/step" + (i + 1) + "/filling") > 0, four[i] + " fills its step");
            Assert.True(Play.Find(g + "/star").activeSelf, four[i] + " shows the star");
        }
        Assert.Equal(0, Alpha(g + "/steps/step4/filling"));
        // Giving "game" opens the choosegame panel but leaves step 4 empty; step 4 fills only
        // after the panel's quit button is clicked.
        Give(g, "game", person, Takes["game"] + 0.2f);
        Assert.True(Play.Find(g + "/choosegame").activeSelf);
        Assert.Equal(0, Alpha(g + "/steps/step4/filling"));
        int from = Engine.Lines.Count;
        Play.Do("click " + g + "/choosegame/btn_quit", "wait 0.6");
        Assert.False(Play.Find(g + "/choosegame").activeSelf);
        Assert.Equal(1, Alpha(g + "/steps/step4/filling"));
        Assert.True(Play.Find(g + "/kolaAnimation").activeSelf);
        Play.Do("wait 3");
        List<string> end = Engine.Lines.GetRange(from, Engine.Lines.Count - from);
        // IndexOf gives -1 for a missing line, so native >= 0 with native < hide < main proves all
        // three lines are present and in this order.
        int native = end.IndexOf("ad native levelup"), hide = end.IndexOf("ad hidenative"), main = end.IndexOf("scene Main");
        Assert.True(native >= 0 && native < hide && hide < main);
        Assert.Contains("play Sound Audio/Sound/gamecomplete", end);
        Play.NoErrors();
    }

    [Fact]
    public void AnItemDroppedAwayIsNotTakenAndAnItemGivenTwiceCountsOnce()
    {
        string g = Board(GameData.TrainDemandType.bullet);
        int from = Engine.Lines.Count;
        // "900 900" is a screen point away from the passenger, so the book is released over
        // nothing and no step fills.
        Play.Do("press " + g + "/book", "move 900 900", "release", "wait 3.5");
        Assert.DoesNotContain("play Sound Audio/Sound/correct_prompt", Engine.Lines.GetRange(from, Engine.Lines.Count - from));
        Assert.False(Play.Find(g + "/browngirl/eye").activeSelf);
        Assert.Equal(0, Alpha(g + "/steps/step1/filling"));

        Give(g, "book", "browngirl", 3.6f);
        Assert.Equal(1, Alpha(g + "/steps/step1/filling"));
        // The second give of the book must leave step 2 empty, so one item fills at most one step.
        Give(g, "book", "browngirl", 3.6f);
        Assert.Contains("play Sound Audio/Sound/correct_prompt", Engine.Lines.GetRange(from, Engine.Lines.Count - from));
        Assert.Equal(0, Alpha(g + "/steps/step2/filling"));
        Play.NoErrors();
    }

    [Fact]
    public void AnotherItemCannotBePickedWhileAnAnimationPlays()
    {
        string g = Board(GameData.TrainDemandType.tram);
        // Drink runs 5 s; after only 1 s the hamburger is dragged while the drink still plays, and
        // the 4.6 s wait brings the total to 5.6 s, past the drink's end. The hamburger's eat
        // sound never plays and only step 1 is full.
        Give(g, "drink", "kola", 1);
        Give(g, "hamburger", "kola", 4.6f);
        Assert.DoesNotContain("play Sound Audio/Sound/eat_sound", Engine.Lines);
        Assert.Equal(1, Alpha(g + "/steps/step1/filling"));
        Assert.Equal(0, Alpha(g + "/steps/step2/filling"));
        Play.NoErrors();
    }

    [Theory]
    [InlineData(GameData.TrainDemandType.subway)]
    [InlineData(GameData.TrainDemandType.maglevtrain)]
    [InlineData(GameData.TrainDemandType.highspeedrailATB)]
    [InlineData(GameData.TrainDemandType.highspeedrailBTA)]
    public void TheHintHandShowsTheFirstTimeAndHidesAtATouch(GameData.TrainDemandType train)
    {
        string g = Board(train);
        Assert.True(Play.Find(g + "/tip").activeSelf);
        Play.Do("press 900 900", "release");
        Assert.False(Play.Find(g + "/tip").activeSelf);
        // Reloading the scene must not bring the hint back once it has been shown.
        Play.Do("load TrainGame", "wait 0.5");
        Assert.False(Play.Find(g + "/tip").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void ReturnShowsTheHomepageAdAndGoesBackToTheMap()
    {
        string g = Board(GameData.TrainDemandType.cablecar);
        int from = Engine.Lines.Count;
        Play.Do("click " + g + "/btn_return", "wait 0.1");
        List<string> after = Engine.Lines.GetRange(from, Engine.Lines.Count - from);
        // The interstitial ad line must come before the switch to scene Main; a missing ad line
        // gives -1 and fails the first check.
        Assert.True(after.IndexOf("ad interstitial homepage") >= 0 && after.IndexOf("ad interstitial homepage") < after.IndexOf("scene Main"));
        Play.NoErrors();
    }
}
