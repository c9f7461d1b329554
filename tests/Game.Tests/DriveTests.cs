/*
 * Exercises the train-driving prefabs and the DriveGame scene through the Play harness. Each test
 * opens a drive, feeds it press, release, click, move and wait steps, and checks objects, texts
 * and the sound, spawn and scene lines gathered in Engine.Lines. Open has to come first in the
 * prefab tests, because it starts the harness and returns the canvas path that DriveToStation,
 * Drag and the assertions build on. Later sounds are tied to a phase by comparing their log index
 * with the index of the boarding game's spawn line. Each test ends with Play.NoErrors.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The drive games: the throttle, the two legs, the boarding games between them, the throttle zones, DriveGame.
public class DriveTests
{
    /// <summary>
    /// Prefix of the log line for a clip played on the Sound channel. Tests append a clip name and
    /// look for the whole line in Engine.Lines.
    /// </summary>
    const string Sound = "play Sound Audio/Sound/";

    // opens the drive as the passenger game's choosegame/drivegame button does (tramGameM and its copies)
    static string Open(string train)
    {
        // The harness is started before anything is opened, so each test that uses Open relies on
        // this being its first step.
        Play.Start();
        // Unity names an instantiated copy with a "(Clone)" suffix. Renaming it to the bare train
        // name lets paths such as Canvas/tram resolve, unlike the boarding games, which keep the
        // suffix.
        Play.Open("DriveGame/GamePrefab/" + train).name = train;
        // Half a second lets the prefab settle before the first press. The returned path assumes
        // the drive sits under Canvas, which the DriveGame test checks.
        Play.Do("wait 0.5");
        return "Canvas/" + train;
    }

    // drives a leg from a tap on the throttle panel to the second station
    static void DriveToStation(string drive)
    {
        // 24 seconds is the 6 s run-up plus the 18 s more that the main drive test waits before
        // the station mask shows.
        Play.Do("press " + drive + "/cabelement/bg_controller", "release", "wait 24");
        // An active bg_mask marks arrival at a station. It holds the button that opens the
        // boarding game.
        Assert.True(Play.Find(drive + "/bg_mask").activeSelf);
    }

    // drags the waiting passenger in small steps to a point, and lets go
    static void Drag(string game, Vector3 to)
    {
        // The passenger is pressed first so that the moves that follow drag it.
        Play.Do("press " + game + "/target");
        Vector3 from = Play.Find(game + "/target").transform.position;
        // Twenty steps run from i/20 = 0.05 up to exactly 1, so the pointer passes through
        // intermediate points and the last move lands on the target point.
        for (int i = 1; i <= 20; i++)
        {
            Vector3 p = Vector3.Lerp(from, to, i / 20f);
            // Coordinates are cut to whole numbers for the move command, so the drop can fall up
            // to one unit short of the given point.
            Play.Do("move " + (int)p.x + " " + (int)p.y);
        }
        Play.Do("release");
    }

    /// <summary>
    /// Reads the UI Text on the object at the path. It throws if the object or its Text component
    /// is missing.
    /// </summary>
    static string Text(string path) { return Play.Find(path).GetComponent<Text>().text; }

    /// <summary>
    /// Each of the seven trains is paired with the name of its own boarding prefab.
    /// </summary>
    [Theory]
    [InlineData("tram", "trammiddlegame")]
    [InlineData("subway", "subwaymiddlegame")]
    [InlineData("bullet", "bulletmiddlegame")]
    [InlineData("highspeedrail", "highspeedrailmiddlegame")]
    [InlineData("maglevtrain", "maglevtrainmiddlegame")]
    [InlineData("monorailtrain", "monorailtrainmiddlegame")]
    [InlineData("underseatrain", "underseatrainmiddlegame")]
    public void TheDriveGoesToTheSecondStationBoardsAndEndsAtTheThird(string train, string boarding)
    {
        string drive = Open(train);
        // The route fill starts at 0, so the progress bar is empty before the first tap.
        Assert.EndsWith(" fill=0", Play.Show(drive + "/cabelement/path/path"));
        // Six seconds after the tap, the engine sound has played and the speed readout shows 38.
        Play.Do("press " + drive + "/cabelement/bg_controller", "release", "wait 6");
        Assert.Contains(Sound + "train_drive_away1", Engine.Lines);
        Assert.Equal("38", Text(drive + "/cabelement/Speed/txt_current"));
        // The train is still under way at this point, so the station mask stays hidden.
        Assert.False(Play.Find(drive + "/bg_mask").activeSelf);
        Play.Do("wait 18");
        Assert.True(Play.Find(drive + "/bg_mask").activeSelf);
        // At 24 s the route fill is between 0.15 and 0.4: part of the route is covered, but the
        // drive has not finished.
        Assert.InRange(Play.Find(drive + "/cabelement/path/path").GetComponent<Image>().fillAmount, 0.15f, 0.4f);

        Play.Do("click " + drive + "/bg_mask/bg/btn_middlegame", "wait 4.5");
        // The spawn line's index is kept as a marker. Sounds counted for the second leg must
        // appear after it, and boarded > 0 shows the spawn was logged at all.
        int boarded = Engine.Lines.IndexOf("spawn DriveMiddlegame/GamePrefab/" + boarding);
        Assert.True(boarded > 0);
        string game = "Canvas/" + boarding + "(Clone)";
        // Dropping the passenger on bg_up boards them. After 4.5 s the boarding game has removed
        // itself.
        Drag(game, Play.Find(game + "/bg_up").transform.position);
        Play.Do("wait 4.5");
        Assert.Null(Play.Find(game));
        // LastIndexOf is used because the start-up sound may also appear earlier. Only a copy
        // after the spawn proves the boarding game played it.
        Assert.True(Engine.Lines.LastIndexOf(Sound + "train_start_up") > boarded);

        // The second leg needs another tap, and 27 s takes it to the third station. There the
        // completion sound plays, the drive object is gone and the main camera is orthographic.
        Play.Do("press " + drive + "/cabelement/bg_controller", "release", "wait 27");
        Assert.True(Engine.Lines.LastIndexOf(Sound + "train_drive_away1") > boarded);
        Assert.Contains(Sound + "game_completion_sound", Engine.Lines);
        Assert.Null(Play.Find(drive));
        Assert.True(Camera.main.orthographic);
        Play.NoErrors();
    }

    [Fact]
    public void ThePassengerDroppedOnTheDoorsBoardsAndDroppedElsewhereGoesBack()
    {
        string drive = Open("tram");
        DriveToStation(drive);
        Play.Do("click " + drive + "/bg_mask/bg/btn_middlegame", "wait 4.5");
        string game = "Canvas/trammiddlegame(Clone)";
        Vector3 start = Play.Find(game + "/target").transform.position;
        Assert.Equal(1f, Play.Find(game + "/train/door").GetComponent<Image>().color.a);

        // (-100, 200) is off the doors. The passenger must return to exactly its start position,
        // and no success sound may play.
        Drag(game, new Vector3(-100, 200, 0));
        Assert.Equal(start, Play.Find(game + "/target").transform.position);
        Assert.DoesNotContain(Sound + "correct_prompt", Engine.Lines);

        // Dropped on bg_up, the passenger boards: the success sound plays, the passenger hides and
        // the star shows.
        Drag(game, Play.Find(game + "/bg_up").transform.position);
        Assert.Contains(Sound + "correct_prompt", Engine.Lines);
        Assert.False(Play.Find(game + "/target").activeSelf);
        Assert.True(Play.Find(game + "/star").activeSelf);
        // 1.5 s later the door image is fully transparent and the track sound has played, but the
        // start-up sound has not played yet.
        Play.Do("wait 1.5");
        Assert.Equal(0f, Play.Find(game + "/train/door").GetComponent<Image>().color.a);
        Assert.Contains(Sound + "track_train_sound", Engine.Lines);
        Assert.DoesNotContain(Sound + "train_start_up", Engine.Lines);
        // 3 s more, 4.5 s after the drop in all, the boarding game is gone and the start-up sound
        // has played.
        Play.Do("wait 3");
        Assert.Null(Play.Find(game));
        Assert.Contains(Sound + "train_start_up", Engine.Lines);
        Play.NoErrors();
    }

    // the lever held in a zone after the 4 s start: a new engine sound and a shorter leg (4 s + 8 s + drive time to the arrival, 5 s more to the station)
    [Theory]
    [InlineData("tram", 100, "131", "tram_sound2", 4)]
    [InlineData("bullet", 170, "165", "train_drive_away3", 2)]
    public void TheLeverInAThrottleZoneChangesTheSoundAndShortensTheLeg(string train, int y, string speed, string sound, int driveTime)
    {
        string drive = Open(train);
        Vector3 panel = Play.Find(drive + "/cabelement/bg_controller").transform.position;
        Play.Do("press " + drive + "/cabelement/bg_controller", "release", "wait 5");
        // The second press lands y units above the panel centre, inside a throttle zone. It comes
        // after the 5 s wait, so it falls past the 4 s start.
        Play.Do("press " + (int)panel.x + " " + (int)(panel.y + y), "release");
        Assert.Contains(Sound + sound, Engine.Lines);
        Assert.Equal(speed, Text(drive + "/cabelement/Speed/txt_current"));
        // The wait is 12 + driveTime - 4. For the tram, driveTime 4 gives a wait of 12, which
        // reaches 17 s after the tap, past the arrival at 4 + 8 + 4 = 16 s. The next 6 s reach 23
        // s, past the station at 21 s.
        Play.Do("wait " + (12 + driveTime - 4));
        Assert.Contains(Sound + "train_arrival_sound", Engine.Lines);
        Play.Do("wait 6");
        Assert.True(Play.Find(drive + "/bg_mask").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void APressOffThePanelDoesNothingTheHornSoundsAndReturnClosesTheDrive()
    {
        string drive = Open("tram");
        Vector3 panel = Play.Find(drive + "/cabelement/bg_controller").transform.position;
        // 300 units above the panel centre is off the panel. The press must start nothing: no
        // engine sound, and the speed stays "0".
        Play.Do("press " + (int)panel.x + " " + (int)(panel.y + 300), "release", "wait 5");
        Assert.DoesNotContain(Sound + "train_drive_away1", Engine.Lines);
        Assert.Equal("0", Text(drive + "/cabelement/Speed/txt_current"));

        Play.Do("click " + drive + "/cabelement/btn_horn");
        // Expects exactly two horn lines in the log once the horn is clicked. FindAll counts exact
        // matches only.
        Assert.Equal(2, Engine.Lines.FindAll(l => l == Sound + "train_horn_sound").Count);

        // Return plays the click sound, asks for the homepage interstitial, removes the drive and
        // leaves the camera orthographic.
        Play.Do("click " + drive + "/btn_return");
        Assert.Contains(Sound + "click_game", Engine.Lines);
        Assert.Contains("ad interstitial homepage", Engine.Lines);
        Assert.Null(Play.Find(drive));
        Assert.True(Camera.main.orthographic);
        Play.NoErrors();
    }

    // DriveGame opens the drive of the train that the city asked for: level 1 asks for the high-speed rail or the subway
    [Fact]
    public void TheDriveGameSceneOpensTheDriveOfTheTrainAskedFor()
    {
        Play.Start("wait 5");
        // Level 1's person bubble shows either bread or zoom. Bread is the high-speed rail demand
        // and zoom is the subway demand, so whichever is active decides the expected train.
        bool rail = Play.Find("Canvas/map/bg/level_1/demand_person/bread").activeInHierarchy;
        string train = rail ? "highspeedrail" : "subway";
        // The bubble click is followed by an explicit load of DriveGame.
        Play.Do("click Canvas/map/bg/level_1/demand_person/" + (rail ? "bread" : "zoom"), "load DriveGame", "wait 1");
        Assert.Contains("scene DriveGame", Engine.Lines);
        Assert.Contains("spawn DriveGame/GamePrefab/" + train, Engine.Lines);
        // The scene spawns the drive directly under Canvas, which matches the path that Open
        // assumes.
        Assert.Equal("Canvas", Play.Find("Canvas/" + train).transform.parent.name);
        Play.Do("press Canvas/" + train + "/cabelement/bg_controller", "release");
        Assert.Contains(Sound + "train_drive_away1", Engine.Lines);
        Play.NoErrors();
    }
}
