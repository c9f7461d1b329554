/*
 * Plays the Christmas delivery game through Play and judges it by object state, road positions,
 * animator states and Engine.Lines. DriveToHouse taps the road forward, checking each step against
 * the animation lists GenerateRoadM built, and the full run then drops the matching gift at each
 * of the five houses. Other tests cover rejected gifts, the return button, and the road layout
 * over 40 seeds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChristmasTests
{
    /// <summary>
    /// The three arrays run in parallel: the house at index h shows person h and wants gift h.
    /// </summary>
    const string Game = "Canvas/christmasgame/";
    static readonly string[] Houses = { "whiteboyroad", "whitegirlroad", "browngirlroad", "blackboyroad", "kolaroad" };
    static readonly string[] People = { "whiteboy", "whitegirl", "browngirl", "blackboy", "kola_boy" };
    static readonly string[] Gifts = { "gift_yellow", "gift_blue", "gift_orange", "gift_green", "gift_purple" };

    static List<string> Open()
    {
        var lines = Play.Start("click Canvas/map/btn_christmas", "wait 1");
        Assert.Contains("scene ChristmasGame", lines);
        return lines;
    }

    static int Count(string line) { return Engine.Lines.Count(l => l == line); }

    static float X(string path) { return Play.Find(path).transform.position.x; }

    static float Alpha(string path) { return Play.Find(path).GetComponent<Image>().color.a; }

    // taps until the next house asks for its gift; returns the taps it took
    static int DriveToHouse(ref int taps)
    {
        // The loop stops once the home sound count rises, or after 12 taps so a house that never
        // asks cannot hang the test.
        int asked = Count("play Sound Audio/Sound/christmas_train_home"), start = taps;
        List<string> car = Play.Find(Game + "roads").GetComponent<GenerateRoadM>().GetcarAnimationStr();
        List<string> gift = Play.Find(Game + "roads").GetComponent<GenerateRoadM>().GetCarGiftAnimationStr();
        while (Count("play Sound Audio/Sound/christmas_train_home") == asked && taps - start < 12)
        {
            float x = X(Game + "roads");
            // Each tap moves the roads 568 left, half of a 1136-wide piece, so two taps cross a
            // piece, matching its two animation entries.
            Play.Do("press 960 900", "release", "wait 2");
            taps++;
            Assert.Equal(x - 568, X(Game + "roads"), 1);
            // taps counts across houses; from the fourth tap on, tap n shows entry n - 4, e.g. tap
            // 5 shows entry 1.
            if (taps > 3)
            {
                Assert.Equal(car[taps - 4], Play.Find(Game + "car").GetComponent<Animator>().state);
                Assert.Equal(gift[taps - 4], Play.Find(Game + "car_gift").GetComponent<Animator>().state);
                if (car[taps - 4] == "cave") Assert.True(Play.Find(Game + "cave").activeSelf);
            }
        }
        return taps - start;
    }

    [Fact]
    public void TheGiftCarDeliversTheAskedForGiftAtEachOfTheFiveHousesThenTheMapComesBack()
    {
        var lines = Open();
        Assert.Contains("play Music Audio/Sound/christmas_train_bgm", lines);
        Assert.Contains("play Sound Audio/Sound/track_train_sound", lines);
        int taps = 0;
        for (int h = 0; h < 5; h++)
        {
            int took = DriveToHouse(ref taps);
            // At two taps per piece, two or three pieces per house give a spread of 2; the first
            // house's range sits 2 above the others'.
            Assert.Contains(took, h == 0 ? new[] { 8, 10 } : new[] { 6, 8 });
            string house = Game + "roads/" + Houses[h] + "(Clone)/";
            Assert.Equal(0, X(house + "demand"), 1);
            // The tap at the house shows the demand and plays no truck sound, so the truck count
            // still equals the counted taps.
            Play.Do("press 960 900", "release", "wait 2");
            Assert.Equal(1, Alpha(house + "demand"));
            Assert.Equal(taps, Count("play Sound Audio/Sound/truck_sound2"));

            Play.Do("press " + Game + Gifts[h]);
            Assert.False(Play.Find(Game + Gifts[h]).activeSelf);
            Assert.True(Play.Find(Game + "target").activeSelf);
            Play.Do("move 900 500", "move " + Game + "targetPos", "release");
            Assert.Equal(h + 1, Count("play Sound Audio/Sound/correct_prompt"));
            Assert.False(Play.Find(Game + "target").activeSelf);
            Assert.True(Play.Find(Game + "star").activeSelf);
            Play.Do("wait 1.5");
            Assert.False(Play.Find(Game + "star").activeSelf);
            Assert.Equal(0, Alpha(house + "demand"));
            Assert.Equal(0, Alpha(house + People[h]));
        }
        // After the fifth gift come the level-up ad, the kola animation, no snow and the
        // completion sound; three seconds later Main is the last scene.
        Assert.Contains("ad native levelup", lines);
        Assert.True(Play.Find(Game + "kolaAnimation").activeSelf);
        Assert.False(Play.Find(Game + "snow").activeSelf);
        Assert.Contains("play Sound Audio/Sound/game_completion_sound", lines);
        Play.Do("wait 3");
        Assert.Equal("scene Main", lines.FindAll(l => l.StartsWith("scene ")).Last());
        Assert.True(lines.IndexOf("ad native levelup") < lines.IndexOf("ad hidenative"));
        Assert.True(lines.IndexOf("ad hidenative") < lines.LastIndexOf("scene Main"));
        Play.NoErrors();
    }

    [Fact]
    public void AWrongGiftOrOneDroppedAwayGoesBackAndTheCarWaitsForTheRightOne()
    {
        Open();
        int taps = 0;
        DriveToHouse(ref taps);
        Play.Do("press 960 900", "release");
        Assert.False(Play.Find(Game + "target").activeSelf);
        // The first house wants the yellow gift, so blue dropped on the target goes back; yellow
        // dropped at 960, 300 goes back too.
        Play.Do("press " + Game + "gift_blue", "move " + Game + "targetPos", "release");
        Assert.True(Play.Find(Game + "gift_blue").activeSelf);
        Play.Do("press " + Game + "gift_yellow", "move 960 300", "release");
        Assert.True(Play.Find(Game + "gift_yellow").activeSelf);
        Assert.False(Play.Find(Game + "target").activeSelf);
        // No correct sound, no new truck sound and a demand still shown mean the car is still
        // waiting.
        Play.Do("wait 2");
        Assert.Equal(0, Count("play Sound Audio/Sound/correct_prompt"));
        Assert.Equal(taps, Count("play Sound Audio/Sound/truck_sound2"));
        Assert.Equal(1, Alpha(Game + "roads/whiteboyroad(Clone)/demand"));
        Play.NoErrors();
    }

    [Fact]
    public void TheReturnButtonShowsTheHomepageAdAndGoesBackToTheMap()
    {
        var lines = Open();
        Play.Do("press 960 900", "release", "click " + Game + "btn_return", "wait 2");
        int at = lines.IndexOf("ad interstitial homepage");
        Assert.Equal("play Sound Audio/Sound/click_game", lines[at - 1]);
        Assert.Equal("scene Main", lines[at + 1]);
        Assert.True(Play.Find("Canvas/map").activeSelf);
        Play.NoErrors();
    }

    // the road: two or three different pieces before each of the five houses, in order, each piece 1136 on,
    // and the car's and the gift's animations two a piece, the gift's low3 after each dip
    [Fact]
    public void TheRoadHasTheFiveHousesInOrderWithTheAnimationsThatMatchIt()
    {
        Play.Start();
        var shapes = new HashSet<string>();
        // Indexed by the digit after "road" in a piece's name: road0 gives low1 then low2, road1
        // normal twice, road2 cave twice.
        string[][] anims = { new[] { "low1", "low2" }, new[] { "normal", "normal" }, new[] { "cave", "cave" } };
        string[] persons = { "whiteboy", "whitegirl", "browngirl", "blackboy", "kolaboy" };
        for (int seed = 0; seed < 40; seed++)
        {
            Random.InitState(seed);
            Play.Do("load ChristmasGame");
            Transform roads = Play.Find(Game + "roads").transform;
            List<string> car = roads.GetComponent<GenerateRoadM>().GetcarAnimationStr();
            List<string> gift = roads.GetComponent<GenerateRoadM>().GetCarGiftAnimationStr();
            // Children 0 and 1 are left out and each later piece has two entries, e.g. 12 children
            // give 20 entries.
            Assert.Equal(2 * (roads.childCount - 2), car.Count);
            Assert.Equal(car.Count, gift.Count);
            var run = new List<int>();
            int house = 0;
            for (int i = 2; i < roads.childCount; i++)
            {
                Transform piece = roads.GetChild(i);
                Assert.Equal(new Vector2(i * 1136, 0), ((RectTransform)piece).anchoredPosition);
                string[] expected;
                if (piece.name.StartsWith("road"))
                {
                    // The fifth character as a number, e.g. "road2" gives 2.
                    int type = piece.name[4] - '0';
                    run.Add(type);
                    expected = anims[type];
                }
                else
                {
                    Assert.Equal(Houses[house] + "(Clone)", piece.name);
                    // Two or three pieces come before each house, with no type repeated; their
                    // digits form the shape, e.g. "021".
                    Assert.Contains(run.Count, new[] { 2, 3 });
                    Assert.Equal(run.Count, run.Distinct().Count());
                    shapes.Add(string.Join("", run));
                    run.Clear();
                    expected = new[] { persons[house++], "normal" };
                }
                Assert.Equal(expected, car.GetRange(2 * (i - 2), 2));
            }
            Assert.Equal(5, house);
            Assert.Empty(run);
            for (int i = 0; i < car.Count; i++)
                Assert.Equal(i > 0 && car[i - 1] == "low2" ? "low3" : car[i], gift[i]);
        }
        // The 40 seeds together must yield exactly these nine shapes, so a layout such as 10, 20
        // or 120 fails the test.
        Assert.Equal(new[] { "01", "02", "12", "21", "012", "021", "102", "201", "210" }.OrderBy(x => x), shapes.OrderBy(x => x));
        Play.NoErrors();
    }
}
