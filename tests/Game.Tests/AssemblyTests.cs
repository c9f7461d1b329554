/*
 * Drives the train assembly games through Play and judges them by object state and by the spawn,
 * play and ad lines collected in Engine.Lines. Open puts a game prefab on the canvas and returns
 * its path prefix, which each test extends with child names for Find, press, move and click steps.
 * The tests cover the order in which parts are offered, the voice for each placed part, the ending
 * and its ads, the return button, and the prefab opened for each demanded train type.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The train assembly games: drag the parts from the tray onto the train, one at a time.
public class AssemblyTests
{
    // opens a game as the passenger game's chooser (choosegame/puzzlegame) and the museum do
    static string Open(string train)
    {
        Play.Start();
        Play.Open("TrainAssembly/GamePrefab/" + train);
        Play.Do("wait 1");
        // The prefix ends in a slash so callers can append child names, e.g. Open("tram") +
        // "choose/chair" gives Canvas/tram(Clone)/choose/chair.
        return "Canvas/" + train + "(Clone)/";
    }

    /// <summary>
    /// The tests expect alpha 1 for a part placed on the train and 0 for one that is not.
    /// </summary>
    static float Alpha(string path) { return Play.Find(path).GetComponent<Image>().color.a; }

    /// <summary>
    /// Each row gives the game, its intro voice, the parts in the order the tray offers them, and
    /// the voice for each part at the same index.
    /// </summary>
    [Theory]
    [InlineData("tram", "streetcar", "chair drivering_seat pantograph route_sheet shaft_system", "carseat driverseat pantograph stationdisplayscreen wheelsystem")]
    [InlineData("subway", "subwaytrain", "driving_seat electrical_control_cabinet monitoring sofa route_sheet", "driverseat powersupplyequipment surveillancecamera trainseat stationdisplayscreen")]
    [InlineData("bullet", "highspeedbullettrain", "chair compressor_unit driving_seat wheel pantograph", "trainseat converter driverseat wheelsystem pantograph")]
    [InlineData("cablecar", "mountaincablecar", "pedestal cable_car_seat handrail door_control flagpole", "wheelsystem cabin passengerhandrail passengerrailing onboardequipment")]
    [InlineData("maglevtrain", "maglevtrain", "chair compressor_unit driving_seat liquid_nitrogen tv", "trainseat compressorunit driverseat liquiddevice stationdisplayscreen")]
    [InlineData("monorailtrain", "monorailtrain", "axle driving_seat seat handle route_sheet", "wheelsystem driverseat trainseat passengerhandrail stationdisplayscreen")]
    [InlineData("highspeedtrain", "highspeedpassengertrain", "chair fire_hydrant driving_seat wheel pantograph", "trainseat electricalcontrolcabinet driverseat wheelsystem pantograph")]
    [InlineData("underseatrain", "highspeedsubmarinetrain", "chair yellow_cabinet driving_seat wheel pantograph", "trainseat electricalcontrolcabinet driverseat wheelsystem pantograph")]
    public void EachTrainIsBuiltPartByPartThenDrivesOffAndTheGameCloses(string train, string intro, string partList, string voiceList)
    {
        string g = Open(train);
        string[] parts = partList.Split(' '), voices = voiceList.Split(' ');
        Assert.Contains("spawn TrainAssembly/GamePrefab/" + train, Engine.Lines);
        Assert.Contains("play Voice Audio/English/" + intro, Engine.Lines);
        for (int i = 0; i < parts.Length; i++)
        {
            // At each step only the next part is active in the tray, so the parts must be placed
            // in list order.
            foreach (string p in parts) Assert.Equal(p == parts[i], Play.Find(g + "choose/" + p).activeInHierarchy);
            // Only lines logged after this point are searched for the voice, e.g. with 40 lines
            // before, GetRange(40, Count - 40), so an earlier voice cannot pass the check.
            int before = Engine.Lines.Count;
            Play.Do("press " + g + "choose/" + parts[i], "move " + g + "train/" + parts[i], "release", "wait 1");
            Assert.Equal(1f, Alpha(g + "train/" + parts[i]));
            Assert.Contains("play Voice Audio/English/" + voices[i], Engine.Lines.GetRange(before, Engine.Lines.Count - before));
        }
        // After the last part the tray is hidden; four seconds later the finished train shows, and
        // twelve more close the game.
        Assert.False(Play.Find(g + "choose").activeSelf);
        Play.Do("wait 4");
        Assert.Equal(1f, Alpha(g + "train/complete"));
        Play.Do("wait 12");
        // The track sound must come before the level-up native ad, and that ad before it is
        // hidden.
        int ad = Engine.Lines.IndexOf("ad native levelup");
        Assert.True(Engine.Lines.IndexOf("play Sound Audio/Sound/track_train_sound") < ad);
        Assert.True(ad < Engine.Lines.IndexOf("ad hidenative"));
        Assert.Null(Play.Find(g.TrimEnd('/')));
        Play.NoErrors();
    }

    [Fact]
    public void APartDroppedAwayGoesBackToTheTray()
    {
        string g = Open("tram");
        Assert.True(Play.Find(g + "tip").activeSelf);
        Play.Do("press " + g + "choose/chair");
        Assert.False(Play.Find(g + "tip").activeSelf);
        Assert.False(Play.Find(g + "choose/chair").activeSelf);
        Assert.True(Play.Find(g + "target").activeSelf);
        // Released away from the train, the part goes back, the next part stays hidden, the slot
        // stays transparent and no correct sound plays.
        Play.Do("move 200 -300", "release", "wait 1");
        Assert.True(Play.Find(g + "choose/chair").activeSelf);
        Assert.False(Play.Find(g + "target").activeSelf);
        Assert.False(Play.Find(g + "choose/drivering_seat").activeSelf);
        Assert.Equal(0f, Alpha(g + "train/chair"));
        Assert.DoesNotContain("play Sound Audio/Sound/correct_prompt", Engine.Lines);
        Play.NoErrors();
    }

    [Fact]
    public void TheReturnButtonShowsAnAdAndClosesTheGame()
    {
        string g = Open("subway");
        // The scaler stays in Shrink mode while the game is open and is put back to Expand when it
        // closes.
        CanvasScaler scaler = Play.Find("Canvas").GetComponent<CanvasScaler>();
        Assert.Equal(CanvasScaler.ScreenMatchMode.Shrink, scaler.screenMatchMode);
        Play.Do("click " + g + "btn_return");
        Assert.Contains("play Sound Audio/Sound/click_game", Engine.Lines);
        Assert.Contains("ad interstitial homepage", Engine.Lines);
        Assert.Null(Play.Find(g.TrimEnd('/')));
        Assert.Equal(CanvasScaler.ScreenMatchMode.Expand, scaler.screenMatchMode);
        Play.NoErrors();
    }

    [Theory]
    [InlineData(GameData.TrainDemandType.bullet, "bullet")]
    [InlineData(GameData.TrainDemandType.cablecar, "cablecar")]
    [InlineData(GameData.TrainDemandType.highspeedrailATB, "highspeedtrain")]
    [InlineData(GameData.TrainDemandType.highspeedrailBTA, "highspeedtrain")]
    [InlineData(GameData.TrainDemandType.maglevtrain, "maglevtrain")]
    [InlineData(GameData.TrainDemandType.monorailtrain, "monorailtrain")]
    [InlineData(GameData.TrainDemandType.subway, "subway")]
    [InlineData(GameData.TrainDemandType.tram, "tram")]
    [InlineData(GameData.TrainDemandType.underseatrain, "underseatrain")]
    public void TheAssemblySceneOpensTheGameOfTheDemandedTrain(GameData.TrainDemandType type, string train)
    {
        Play.Start();
        // The demand is set before the scene loads, and the scene spawns the prefab for that
        // demand.
        GameData.instance.SetTrainDemandType(type);
        Play.Do("load TrainAssembly", "wait 1");
        Assert.Contains("spawn TrainAssembly/GamePrefab/" + train, Engine.Lines);
        Assert.True(Play.Find("Canvas/" + train + "(Clone)/choose").activeInHierarchy);
        Play.NoErrors();
    }
}
