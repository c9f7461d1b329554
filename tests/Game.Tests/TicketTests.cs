/*
 * Opens a ticket-game station for a chosen train and drives its passenger, ticket machine, ticket
 * office and security machine with press, move and release commands at world positions read from
 * the scene. Station sets the demand type on GameData before loading TicketGame, so the station
 * spawns as "<type>_scene" and every path starts from that name. Drag moves in steps of at most 40
 * units. P writes numbers in the invariant culture. Most tests first wait about 4 s for the train;
 * until then the machines ignore clicks and the passenger stays put.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The ticket games: a station for each train the map asks for, with its ticket machine, ticket gate and security check.
public class TicketTests
{
    // the station of a train, set the way the map's bubble sets it
    static string Station(GameData.TrainDemandType type)
    {
        // Each call starts a new game, so Station is a test's first step.
        Play.Start();
        GameData.instance.SetTrainDemandType(type);
        // The demand type must be set before TicketGame loads; the station is looked up after a
        // 0.1 s wait.
        Play.Do("load TicketGame", "wait 0.1");
        return "Canvas/" + type + "_scene";
    }

    // a finger drag in small steps, as a hand moves, so the ray keeps hitting what it drags
    static void Drag(float x, float y, float toX, float toY)
    {
        Play.Do(P("press", x, y));
        // Steps are the distance divided by 40, rounded up: (0,0) to (100,0) gives 3 moves, at x
        // 33.3, 66.7 and 100, so the last move lands on the target. A zero-length drag makes no
        // move, only press and release.
        int steps = (int)Math.Ceiling(Vector2.Distance(new Vector2(x, y), new Vector2(toX, toY)) / 40);
        for (int i = 1; i <= steps; i++) Play.Do(P("move", x + (toX - x) * i / steps, y + (toY - y) * i / steps));
        Play.Do("release");
    }

    /// <summary>
    /// The invariant culture always writes a point as the decimal sign, so 33.5 never comes out as
    /// 33,5 under a comma-decimal locale.
    /// </summary>
    static string P(string command, float x, float y) { return FormattableString.Invariant($"{command} {x} {y}"); }

    static Vector3 At(string path) { return Play.Find(path).transform.position; }

    static bool Active(string path) { return Play.Find(path).activeInHierarchy; }

    static void Type(string machine, string digits)
    {
        // Clicks each digit on the machine's keypad, then submits with btn_check.
        foreach (char d in digits) Play.Do("click " + machine + "/digital/btn_" + d);
        Play.Do("click " + machine + "/digital/btn_check");
    }

    [Theory]
    [InlineData(GameData.TrainDemandType.subway, "subwaytrain")]
    [InlineData(GameData.TrainDemandType.highspeedrailATB, "highspeedpassengertrain")]
    [InlineData(GameData.TrainDemandType.highspeedrailBTA, "highspeedpassengertrain")]
    [InlineData(GameData.TrainDemandType.maglevtrain, "maglevtrain")]
    [InlineData(GameData.TrainDemandType.monorailtrain, "monorailtrain")]
    [InlineData(GameData.TrainDemandType.bullet, "highspeedbullettrain")]
    [InlineData(GameData.TrainDemandType.cablecar, "mountaincablecar")]
    [InlineData(GameData.TrainDemandType.underseatrain, "highspeedsubmarinetrain")]
    [InlineData(GameData.TrainDemandType.tram, "streetcar")]
    public void ThePassengerDraggedToTheTrainBoardsAndTheTrainLeavesForTheTrainGame(GameData.TrainDemandType type, string voice)
    {
        string s = Station(type);
        Assert.Contains("spawn TicketGame/sceneprefab/" + type + "_scene", Engine.Lines);
        Assert.Contains("play Sound Audio/Sound/train_arrival_sound", Engine.Lines);
        // Only the prefix and suffix are matched, leaving the folder between them open.
        Assert.Contains(Engine.Lines, l => l.StartsWith("play Voice Audio/") && l.EndsWith("/" + voice));
        Vector3 start = At(s + "/target");
        Vector3 door = At(s + "/train_door");
        Play.Do("wait 4.1");
        // After 4.1 s the door is fully shown, alpha 1 to two decimal places, and the passenger
        // can be dragged.
        Assert.Equal(1f, Play.Find(s + "/train_door").GetComponent<Image>().color.a, 2);

        // A drop halfway to the door sends the passenger back to the start with a wave and no
        // success sound.
        Drag(start.x, start.y, (start.x + door.x) / 2, (start.y + door.y) / 2);
        Assert.Equal("wave", Play.Find(s + "/target").GetComponent<Animator>().state);
        Assert.Equal(start, At(s + "/target"));
        Assert.DoesNotContain("play Sound Audio/Sound/correct_prompt", Engine.Lines);

        // A drop on the door boards the passenger: it hides and a star shows.
        Drag(start.x, start.y, door.x, door.y);
        Assert.Contains("play Sound Audio/Sound/correct_prompt", Engine.Lines);
        Assert.False(Active(s + "/target"));
        Assert.True(Active(s + "/star"));
        // The departure sound plays within 1 s, but TrainGame loads only after about 4 s in all.
        Play.Do("wait 1");
        Assert.Contains("play Sound Audio/Sound/track_train_sound", Engine.Lines);
        Assert.DoesNotContain("scene TrainGame", Engine.Lines);
        Play.Do("wait 3.1");
        Assert.Contains("scene TrainGame", Engine.Lines);
        Play.NoErrors();
    }

    [Fact]
    public void FromTheMapTheStationShowsItsHintsTheFirstTimeAndReturnGoesBackToTheMap()
    {
        // The bread bubble on level_1 opens highspeedrailATB_scene, and on this first visit its
        // tips show.
        Play.Start("wait 2", "click Canvas/map/bg/level_1/demand_person/bread", "wait 0.5");
        string s = "Canvas/highspeedrailATB_scene";
        Assert.True(Active(s + "/tips"));
        Play.Do("wait 4", "click " + s + "/btn_ticketmachine", "wait 1.1");
        string m = "Canvas/ticketmachine(Clone)";
        Assert.True(Active(m + "/tip"));
        Assert.Equal("5", Play.Find(m + "/digital/txt_price").GetComponent<Text>().text);
        // Opening the ticket machine hides that machine's hint on the station.
        Assert.False(Active(s + "/tips/tip_ticketmachine"));
        Play.Do("click " + m + "/btn_return", "click " + s + "/btn_ticketoffice");
        // Returning from a machine shows the homepage interstitial.
        Assert.Contains("ad interstitial homepage", Engine.Lines);
        Assert.True(Active("Canvas/ticketoffice(Clone)/tip"));
        Play.Do("click Canvas/ticketoffice(Clone)/btn_return", "click " + s + "/btn_securitymachine");
        Assert.True(Active("Canvas/securitymachine(Clone)/prompt"));
        Play.Do("click Canvas/securitymachine(Clone)/btn_return");
        Assert.True(Active(s + "/tip_person"));

        // Clearing the log leaves only what the return click prints for the check below.
        Engine.Lines.Clear();
        Play.Do("click " + s + "/btn_return", "wait 2");
        // The order is fixed: click sound, then the interstitial, then the scene switch.
        Assert.Equal(new[] { "play Sound Audio/Sound/click_game", "ad interstitial homepage", "scene Main" },
            Engine.Lines.FindAll(l => l.StartsWith("play Sound") || l.StartsWith("ad interstitial") || l.StartsWith("scene")));
        // the bubble now asks for the subway, whose station shares the first level's hints: they are not shown again
        Play.Do("click Canvas/map/bg/level_1/demand_person/zoom", "wait 4.1", "click Canvas/subway_scene/btn_ticketmachine", "wait 1.1");
        Assert.Contains("spawn TicketGame/sceneprefab/subway_scene", Engine.Lines);
        Assert.False(Active("Canvas/subway_scene/tips"));
        Assert.False(Active(m + "/tip"));
        Play.NoErrors();
    }

    [Fact]
    public void TheTicketMachineTakesTheCardAndPrintsTheTicketForThePriceShown()
    {
        string s = Station(GameData.TrainDemandType.cablecar), m = "Canvas/ticketmachine(Clone)";
        Play.Do("wait 4.1", "click " + s + "/btn_ticketmachine");
        Assert.Contains("spawn TicketGame/GamePrefab/ticketmachine", Engine.Lines);
        // The mask covers the keypad as soon as the machine opens.
        Assert.True(Active(m + "/digital/mask"));
        Play.Do("wait 1.1");
        int price = int.Parse(Play.Find(m + "/digital/txt_price").GetComponent<Text>().text);
        // Prices run from 1 to 19 inclusive.
        Assert.InRange(price, 1, 19);
        // the mask over the keys catches the taps until the card is in
        Type(m, price.ToString());
        Assert.Contains("ignored click " + m + "/digital/btn_check", Engine.Lines);
        // The taps reached no key, so the input stays empty and nothing completes.
        Assert.Equal("", Play.Find(m + "/digital/txt_input").GetComponent<Text>().text);
        Play.Do("wait 1.1");
        Assert.DoesNotContain("play Sound Audio/Sound/game_completion_sound", Engine.Lines);

        Vector3 slot = At(m + "/card_slot");
        // Dragging the card onto the slot hides the card and lifts the mask.
        Drag(At(m + "/card").x, At(m + "/card").y, slot.x, slot.y);
        Assert.False(Active(m + "/card"));
        Assert.False(Active(m + "/digital/mask"));
        Assert.Contains("play Sound Audio/Sound/correct_prompt", Engine.Lines);

        // price % 19 + 1 is always another price within 1 to 19: 19 gives 1 and 7 gives 8.
        Type(m, (price % 19 + 1).ToString());
        Assert.Contains("play Sound Audio/Sound/wrong", Engine.Lines);
        // A wrong price plays wrong and clears the input.
        Assert.Equal("", Play.Find(m + "/digital/txt_input").GetComponent<Text>().text);
        Type(m, price.ToString());
        Assert.Equal(price.ToString(), Play.Find(m + "/digital/txt_input").GetComponent<Text>().text);
        // After the right price the mask returns, blocking further input while the ticket prints.
        Assert.True(Active(m + "/digital/mask"));
        Play.Do("wait 1.1");
        Assert.Contains("play Sound Audio/Sound/game_completion_sound", Engine.Lines);
        Assert.True(Active(m + "/ticket_slot/ticketcomplete"));
        Assert.True(Active(m + "/star_blue"));
        Play.Do("wait 3");
        // The machine closes itself 3 s after finishing.
        Assert.Null(Play.Find(m));
        Play.NoErrors();
    }

    [Theory]
    [InlineData(GameData.TrainDemandType.subway)]
    [InlineData(GameData.TrainDemandType.highspeedrailATB)]
    [InlineData(GameData.TrainDemandType.highspeedrailBTA)]
    [InlineData(GameData.TrainDemandType.maglevtrain)]
    [InlineData(GameData.TrainDemandType.monorailtrain)]
    [InlineData(GameData.TrainDemandType.bullet)]
    [InlineData(GameData.TrainDemandType.cablecar)]
    [InlineData(GameData.TrainDemandType.underseatrain)]
    public void TheTicketOpensTheGateAndThePassengerStandsPastIt(GameData.TrainDemandType type)
    {
        string s = Station(type), o = "Canvas/ticketoffice(Clone)";
        Play.Do("wait 4.1", "click " + s + "/btn_ticketoffice");
        Vector3 ticket = At(o + "/ticket"), check = At(o + "/ticket_check");
        // A drop 200 units up, halfway across, leaves the ticket in place and the gate closed.
        Drag(ticket.x, ticket.y, (ticket.x + check.x) / 2, ticket.y + 200);
        Assert.True(Active(o + "/ticket"));
        Assert.True(Active(s + "/entrance_close"));
        Assert.DoesNotContain("play Sound Audio/Sound/correct_prompt", Engine.Lines);

        // A drag from there onto ticket_check takes the ticket; 1.1 s later the gate opens and the
        // passenger stands at secondplace.
        Drag((ticket.x + check.x) / 2, ticket.y + 200, check.x, check.y);
        Assert.Contains("play Sound Audio/Sound/correct_prompt", Engine.Lines);
        Assert.False(Active(o + "/ticket"));
        Play.Do("wait 1.1");
        Assert.False(Active(s + "/entrance_close"));
        Assert.True(Active(s + "/entrance_open"));
        Vector3 past = At(s + "/secondplace"), door = At(s + "/train_door");
        Assert.Equal(past, At(s + "/target"));
        Play.Do("wait 2");
        // The office closes on its own within 2 more seconds.
        Assert.Null(Play.Find(o));
        // dropped short of the door, the passenger goes back past the gate, not to the start
        Drag(past.x, past.y, past.x, past.y + 150);
        Assert.Equal(past, At(s + "/target"));
        Drag(past.x, past.y, door.x, door.y);
        // Two success sounds: one for the ticket and one for boarding.
        Assert.Equal(2, Engine.Lines.FindAll(l => l == "play Sound Audio/Sound/correct_prompt").Count);
        Play.NoErrors();
    }

    [Fact]
    public void TheSecurityCheckTakesTheThreeDangerousThingsOutOfTheBag()
    {
        string s = Station(GameData.TrainDemandType.maglevtrain), c = "Canvas/securitymachine(Clone)";
        string bag = c + "/security_inspection_machine/screen/bag/";
        // Waits another 4.1 s after opening the machine before the bag is touched.
        Play.Do("wait 4.1", "click " + s + "/btn_securitymachine", "wait 4.1");
        Assert.Contains("play Sound Audio/Sound/conveyor_belt_sound", Engine.Lines);
        // the first time the machine opens with its help page, which holds the bag back until it is closed
        Play.Do("press " + bag + "normal/normal2");
        Assert.True(Active(bag + "normal/normal2"));
        Play.Do("release", "click " + c + "/prompt/btn_quit");

        // While held, a harmless item is hidden.
        Play.Do("press " + bag + "normal/normal2");
        Assert.False(Active(bag + "normal/normal2"));
        // move 0 100 is a screen point: a harmless item released there goes back into the bag,
        // while the same point takes a dangerous one below.
        Play.Do("move 0 100", "release");
        Assert.True(Active(bag + "normal/normal2"));
        Vector3 d1 = At(bag + "danger/danger1");
        // danger1 dragged 200 units down stays in the bag, with no sound.
        Drag(d1.x, d1.y, d1.x, d1.y - 200);
        Assert.True(Active(bag + "danger/danger1"));
        Assert.DoesNotContain("play Sound Audio/Sound/correct_prompt", Engine.Lines);

        foreach (string d in new[] { "danger1", "danger2", "danger3" })
        {
            // Each dangerous item dropped at (0, 100) leaves the bag and shows in succeedobj after
            // 1.1 s.
            Vector3 p = At(bag + "danger/" + d);
            Drag(p.x, p.y, 0, 100);
            Assert.False(Active(bag + "danger/" + d));
            Play.Do("wait 1.1");
            Assert.True(Active(c + "/targetPos/succeedobj/" + d));
        }
        // One success sound per item, three in all, then the completion sound.
        Assert.Equal(3, Engine.Lines.FindAll(l => l == "play Sound Audio/Sound/correct_prompt").Count);
        Assert.Contains("play Sound Audio/Sound/game_completion_sound", Engine.Lines);
        Assert.True(Active(c + "/star_blue"));
        Play.Do("wait 2");
        Assert.Null(Play.Find(c));
        Play.NoErrors();
    }

    [Fact]
    public void BeforeTheTrainHasArrivedTheMachinesAreOffAndThePassengerStays()
    {
        string s = Station(GameData.TrainDemandType.subway);
        Vector3 start = At(s + "/target"), door = At(s + "/train_door");
        // At 3 s the train has not arrived, so all three machine buttons are ignored.
        Play.Do("wait 3", "click " + s + "/btn_ticketmachine", "click " + s + "/btn_securitymachine", "click " + s + "/btn_ticketoffice");
        Assert.Equal(3, Engine.Lines.FindAll(l => l.StartsWith("ignored click " + s + "/btn_")).Count);
        // A drag to the door before arrival leaves the passenger at the start.
        Drag(start.x, start.y, door.x, door.y);
        Assert.Equal(start, At(s + "/target"));
        Assert.DoesNotContain("play Sound Audio/Sound/correct_prompt", Engine.Lines);
        Play.NoErrors();
    }

    [Fact]
    public void TheTicketMachineKeypadTakesTwoDigitsOnceTheCardIsIn()
    {
        string s = Station(GameData.TrainDemandType.cablecar), m = "Canvas/ticketmachine(Clone)";
        Play.Do("wait 4.1", "click " + s + "/btn_ticketmachine", "wait 1.1");
        Vector3 card = At(m + "/card");
        // A drag that misses the slot keeps both the card and the mask.
        Drag(card.x, card.y, card.x, card.y - 100);
        Assert.True(Active(m + "/card"));
        Assert.True(Active(m + "/digital/mask"));
        // A bare press and release on the slot also lifts the mask.
        Play.Do("press " + m + "/card_slot", "release");
        Assert.False(Active(m + "/digital/mask"));

        Engine.Lines.Clear();
        // With no digits typed, check only plays the key sound.
        Play.Do("click " + m + "/digital/btn_check");
        Assert.Equal(new[] { "play Sound Audio/Sound/keyboard_button_sound" }, Engine.Lines);
        // The third digit is refused, so the input keeps 12.
        Play.Do("click " + m + "/digital/btn_1", "click " + m + "/digital/btn_2", "click " + m + "/digital/btn_3");
        Assert.Equal("12", Play.Find(m + "/digital/txt_input").GetComponent<Text>().text);
        // delete removes the 2, then 0 makes 10.
        Play.Do("click " + m + "/digital/btn_delete", "click " + m + "/digital/btn_0");
        Assert.Equal("10", Play.Find(m + "/digital/txt_input").GetComponent<Text>().text);
        Play.NoErrors();
    }

    [Fact]
    public void TheMachinesCloseWithTheirReturnButtonsAndTheHintMovesOnToThePassenger()
    {
        Play.Start("wait 2", "click Canvas/map/bg/level_1/demand_person/bread", "wait 4.2");
        string s = "Canvas/highspeedrailATB_scene", c = "Canvas/securitymachine(Clone)";
        // Visiting each machine and the office in turn moves the hint from the station's tips to
        // tip_person.
        Play.Do("click " + s + "/btn_ticketmachine", "click Canvas/ticketmachine(Clone)/btn_return");
        Play.Do("click " + s + "/btn_securitymachine", "click " + c + "/prompt/btn_quit");
        Assert.False(Active(c + "/prompt"));
        Play.Do("click " + c + "/btn_question");
        Assert.True(Active(c + "/prompt"));
        Play.Do("click " + c + "/btn_return", "click " + s + "/btn_ticketoffice");
        Assert.Null(Play.Find("Canvas/ticketmachine(Clone)"));
        Assert.Null(Play.Find(c));
        // The returns from the ticket machine and the security machine each show one homepage
        // interstitial.
        Assert.Equal(2, Engine.Lines.FindAll(l => l == "ad interstitial homepage").Count);
        Play.Do("click Canvas/ticketoffice(Clone)/btn_return", "wait 1");
        Assert.Null(Play.Find("Canvas/ticketoffice(Clone)"));
        Assert.True(Active(s + "/tip_person"));
        // tip_person lies strictly between the passenger and the door on x, at least 1 unit from
        // each.
        Assert.InRange(At(s + "/tip_person").x, At(s + "/target").x + 1, At(s + "/train_door").x - 1);
        Assert.False(Active(s + "/tips"));
        Play.NoErrors();
    }
}
