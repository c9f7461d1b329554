/*
 * Drives the track puzzle by dragging part buttons onto board cells, then checks the train, star,
 * ads and refusals that follow. Open starts the game and instantiates the puzzle under Canvas
 * through Play.Open. The tests read the random start row, exit column and obstacles from the game
 * itself, so each laid track fits its run. Cell turns a column and row into the screen point the
 * press, move and release commands take. Lay drags one piece, and LayTrack builds a whole route
 * from such drops.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The track puzzle: lay track from the start on the left of the board to the exit at its bottom.
public class PuzzleTests
{
    const string G = "Canvas/PuzzleGame(Clone)/";

    // opens the puzzle as the passenger game's chooser (choosegame/trickgame) and the museum do
    static PuzzlegameM Open()
    {
        Play.Start();
        GameObject go = Play.Open("TrackGame/GamePrefab/PuzzleGame");
        // Waits 1 s after opening before any position is read.
        Play.Do("wait 1");
        return go.GetComponent<PuzzlegameM>();
    }

    // the screen point of a board cell (column, row from the lower left)
    static string Cell(float c, float r)
    {
        Vector3 board = Play.Find(G + "boardbg").transform.position;
        // Cells are 94 units apart; 49 and 43 place the point inside a cell from boardbg's origin.
        // Column 2, row 0 gives board.x + 237 and board.y + 43.
        return (board.x + 94 * c + 49) + " " + (board.y + 94 * r + 43);
    }

    /// <summary>
    /// press picks up the part button, move drags it to the cell, and release drops it there.
    /// </summary>
    static void Lay(string part, float c, float r) { Play.Do("press " + G + part, "move " + Cell(c, r), "release"); }

    // the track down the first column, along the bottom row and out of the board under column `last`,
    // with `exit` as the last piece
    static void LayTrack(Vector2 startAndEnd, float last, string exit)
    {
        // Route: part_leftdown at the start row, part_updown down to row 1, part_upright at row 0,
        // part_leftright along row 0, then the exit piece. Start row 3, last 5 gives 1 + 2 + 1 + 4
        // + 1 = 9 pieces.
        Lay("part_leftdown", 0, startAndEnd.y);
        for (float r = startAndEnd.y - 1; r > 0; r--) Lay("part_updown", 0, r);
        Lay("part_upright", 0, 0);
        for (float c = 1; c < last; c++) Lay("part_leftright", c, 0);
        Lay(exit, last, 0);
    }

    [Fact]
    public void ATrackFromTheStartToTheExitSendsTheTrainAndClosesThePuzzle()
    {
        PuzzlegameM game = Open();
        Vector2 ends = game.GetRandomStartandEndPos();
        // Start row 2 to 4 and exit column 4 to 8, both inclusive.
        Assert.InRange(ends.y, 2, 4);
        Assert.InRange(ends.x, 4, 8);
        // Markers sit at 94·n + 49 anchored units: point_begin's y follows the start row and
        // point_end's x the exit column.
        Assert.Equal(94 * ends.y + 49, Play.Find(G + "boardbg/point_begin").GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal(94 * ends.x + 49, Play.Find(G + "boardbg/point_end").GetComponent<RectTransform>().anchoredPosition.x);
        List<Vector2> obstacles = game.GetObstaclesNum();
        // Three obstacles, all in columns 1 to 8 and rows 1 to 4, so none lies in column 0 or row
        // 0, where LayTrack lays its track.
        Assert.Equal(3, obstacles.Count);
        foreach (Vector2 o in obstacles) Assert.True(o.x >= 1 && o.x <= 8 && o.y >= 1 && o.y <= 4);
        // Only the first obstacle is compared with the stone object.
        Assert.Equal(new Vector2(94 * obstacles[0].x + 49, 94 * obstacles[0].y + 49), Play.Find(G + "boardbg/stone").GetComponent<RectTransform>().anchoredPosition);

        LayTrack(ends, ends.x, "part_leftdown");
        // One spawn per drop: ends.y + ends.x + 1 pieces, the count LayTrack lays.
        Assert.Equal((int)(ends.y + ends.x + 1), Engine.Lines.FindAll(l => l.StartsWith("spawn TrackGame/partprefab/")).Count);
        Assert.Contains("play Sound Audio/Sound/track_train_sound", Engine.Lines);
        // The wait grows with the route, 0.5 s per piece plus 1.5 s; 9 pieces wait 6 s.
        Play.Do("wait " + (0.5f * (ends.y + ends.x + 1) + 1.5f));
        // The train stops under the exit column, 50 units below row 0's 43, facing down.
        Assert.Equal(new Vector2(94 * ends.x + 49, 43 - 50), Play.Find(G + "boardbg/train").GetComponent<RectTransform>().anchoredPosition);
        Assert.True(Play.Find(G + "boardbg/train/train_down").activeSelf);
        Assert.True(Play.Find(G + "star_blue").activeSelf);
        Assert.Contains("ad native levelup", Engine.Lines);
        // The native ad stays up until the puzzle closes itself 3 s later.
        Assert.DoesNotContain("ad hidenative", Engine.Lines);
        Play.Do("wait 3");
        Assert.Contains("ad hidenative", Engine.Lines);
        Assert.Null(Play.Find("Canvas/PuzzleGame(Clone)"));
        Play.NoErrors();
    }

    [Fact]
    public void ATrackThatMissesTheExitOrTurnsTheWrongWayDoesNotFinish()
    {
        Vector2 ends = Open().GetRandomStartandEndPos();
        // The exit piece is laid one column early, and the two drops after it leave no route to
        // the exit.
        LayTrack(ends, ends.x - 1, "part_leftdown");
        Lay("part_leftright", ends.x - 1, 0);
        Lay("part_updown", ends.x, 0);
        Assert.Equal((int)ends.x + 1, Play.Find(G + "boardbg/first").transform.childCount);
        Play.Do("press " + G + "part_leftright", "release");
        Assert.NotNull(Play.Find(G + "boardbg/first/UTD"));
        Play.Do("wait 5");
        // Even after 5 s no train sound plays, the train still faces right and the puzzle stays
        // open.
        Assert.DoesNotContain("play Sound Audio/Sound/track_train_sound", Engine.Lines);
        Assert.True(Play.Find(G + "boardbg/train/train_right").activeSelf);
        Assert.NotNull(Play.Find("Canvas/PuzzleGame(Clone)"));
        Play.NoErrors();
    }

    [Fact]
    public void APieceOverAnObstacleTurnsGreyAndIsRefusedThereAndOffTheBoard()
    {
        Vector2 stone = Open().GetObstaclesNum()[0];
        Image target = Play.Find(G + "boardbg/target").GetComponent<Image>();
        Play.Do("press " + G + "part_leftright", "move " + Cell(stone.x, stone.y));
        // Over an obstacle the target's red channel falls to 132/255; off the board, at column 12,
        // it returns to 1.
        Assert.Equal(132 / 255f, target.color.r);
        Play.Do("move " + Cell(12, 2));
        Assert.Equal(1f, target.color.r);
        Play.Do("move " + Cell(stone.x, stone.y), "release");
        Assert.Contains("play Sound Audio/Sound/wrong", Engine.Lines);
        Play.Do("press " + G + "part_updown", "move " + Cell(12, 2), "release");
        // A drop on the stone and a drop off the board each play wrong: two wrong sounds and no
        // spawned piece.
        Assert.Equal(2, Engine.Lines.FindAll(l => l == "play Sound Audio/Sound/wrong").Count);
        Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("spawn TrackGame/partprefab/"));
        Assert.False(Play.Find(G + "boardbg/target").activeSelf);
        Play.NoErrors();
    }
}
