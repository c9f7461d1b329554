using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChristmasTests
{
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
        int asked = Count("play Sound Audio/Sound/christmas_train_home"), start = taps;
        List<string> car = Play.Find(Game + "roads").GetComponent<GenerateRoadM>().GetcarAnimationStr();
        List<string> gift = Play.Find(Game + "roads").GetComponent<GenerateRoadM>().GetCarGiftAnimationStr();
        while (Count("play Sound Audio/Sound/christmas_train_home") == asked && taps - start < 12)
        {
            float x = X(Game + "roads");
            Play.Do("press 960 900", "release", "wait 2");
            taps++;
            Assert.Equal(x - 568, X(Game + "roads"), 1);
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
            Assert.Contains(took, h == 0 ? new[] { 8, 10 } : new[] { 6, 8 });
            string house = Game + "roads/" + Houses[h] + "(Clone)/";
            Assert.Equal(0, X(house + "demand"), 1);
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
}
