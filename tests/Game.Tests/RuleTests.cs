/*
 * Checks the game's core rules on levels built from text, in both the XML format and the `key:
 * value` line format. Covered here: parsing, win and lose outcomes, records kept in PlayerPrefs,
 * match scoring, gravity steps, the score board's count-up, colour scheme fallbacks, music volume
 * and a missing level group. `Board` is the shared setup. It parses a level, builds frame and icon
 * dictionaries indexed `[x][y]` from `StartingGrid`, and installs the level as the `GameState`
 * singleton's `loadedLevel`, so later calls on that level and on the state see the same grid.
 * `Frames` and `Output` come from the `GameTest` base.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on: level formats, win rules, records, matching, gravity, colours, volume.</summary>
public class RuleTests : GameTest
{
    /// <summary>Builds a level from text and lays its starting grid out as frames and tiles kept off the scene.</summary>
    static GameLevel Board(string text)
    {
        // The second and third arguments become `fileName` and `acheivementGroup`, as the XML
        // test's assertion shows.
        GameLevel level = GameLevel.BuildLevel(text, "rules", "group");
        // Both collections are keyed by column first, then row, so `IconCollection[x][y]` is the
        // tile at column x, row y.
        level.IconCollection = new Dictionary<int, Dictionary<int, IconController>>();
        level.FrameCollection = new Dictionary<int, Dictionary<int, FrameController>>();
        for (int x = 0; x < level.size; x++)
        {
            level.IconCollection[x] = new Dictionary<int, IconController>();
            level.FrameCollection[x] = new Dictionary<int, FrameController>();
            for (int y = 0; y < level.size; y++)
            {
                // A frame is made for every cell, blank or not, so each cell has a target position
                // for tiles moving into it.
                FrameController frame = GameObject.Prefab("Frame").AddComponent<FrameController>();
                frame.gridX = x;
                frame.gridY = y;
                // World position equals grid coordinates, so the gravity test can compare a landed
                // tile's position with `(x, y, 0)`.
                frame.transform.position = new Vector3(x, y, 0);
                level.FrameCollection[x][y] = frame;
                IconController icon = null;
                // -1 marks a blank cell. Such a cell still gets a key, holding null, so indexing
                // any cell inside the grid never throws.
                if (level.StartingGrid[x][y] != -1)
                {
                    GameObject tile = GameObject.Prefab("Tile");
                    tile.AddComponent<SpriteRenderer>();
                    icon = tile.AddComponent<IconController>();
                    icon.value = level.StartingGrid[x][y];
                    icon.gridX = x;
                    icon.gridY = y;
                }
                level.IconCollection[x][y] = icon;
            }
        }
        // Installing the level here lets `GameState` calls such as `CanUserSelect` track this
        // level's animations.
        Singleton<GameState>.Instance.loadedLevel = level;
        return level;
    }

    [Fact]
    public void XmlLevelsReadAttributesFlipRowsAndMarkBlanksAndHints()
    {
        GameLevel level = GameLevel.BuildLevel(
            "<level size='3' dont_kill='6' max_moves='4' min_score='50' min_count='2' level_name=' Xml ' description='D' win='cascade_count' gravity='up'>" +
            "<row><t>1</t><t/><t hint='1'>2</t></row><row><t>3</t><t>4</t><t>5</t></row><row><t>6</t><t>7</t><t>8</t></row></level>", "x", "group");

        // `maxMoves`, `minScore` and `minCount` are compared as boxed longs, so they must parse as
        // `long`; `' Xml '` is expected back trimmed.
        Assert.Equal(new object[] { 3, 6, 4L, 50L, 2L, "Xml", "D", GameLevel.WinCondition.CASCADE_COUNT, GameLevel.Gravity.UP, "x", "group" },
            new object[] { level.size, level.dontKill, level.maxMoves, level.minScore, level.minCount, level.displayName, level.displayDescription, level.winState, level.gravity, level.fileName, level.acheivementGroup });
        // Rows are flipped: the first `<row>` is the top, y = size-1. Column 0 read bottom-up is
        // 6, 3, 1; an empty `<t/>` becomes -1.
        Assert.Equal(new[] { 6, 3, 1 }, level.StartingGrid[0]);
        Assert.Equal(new[] { 7, 4, -1 }, level.StartingGrid[1]);
        // The `hint` attribute sits on the first row's third tile, so its key is x=2, y=2.
        Assert.Equal(new[] { "2,2" }, level.hintFrames.Keys);
        // Rows missing from the XML are filled with -1. Here size 2 with one single-tile row
        // leaves column 1 entirely blank.
        Assert.Equal(new[] { -1, -1 }, GameLevel.BuildLevel("<level size='2'><row><t>1</t></row></level>", "x", "group").StartingGrid[1]);
    }

    [Fact]
    public void LineLevelsSkipCommentsAndMarkZerosBlanksShortRowsAndHints()
    {
        // The line format skips `#` comments, blank lines and lines with no key, and splits only
        // at the first colon, keeping `Tip: swap`. Unknown values fall back to `OFF` and
        // `ALL_TILES`. In rows, 0, empty entries and missing cells become -1, and `*` marks a
        // hint.
        GameLevel level = GameLevel.BuildLevel("# a comment\n\nno key here\nlevel_name: Lines\ndescription: Tip: swap\ngravity: sideways\nwin: nonsense\nmin_score: 30\nsize: 3\n*1,0,2\n3,,4\n5\n", "l", "group");

        Assert.Equal("Lines", level.displayName);
        Assert.Equal("Tip: swap", level.displayDescription);
        Assert.Equal(GameLevel.Gravity.OFF, level.gravity);
        Assert.Equal(GameLevel.WinCondition.ALL_TILES, level.winState);
        Assert.Equal(30, level.minScore);
        Assert.Equal(new[] { 5, 3, 1 }, level.StartingGrid[0]);
        Assert.Equal(new[] { -1, -1, -1 }, level.StartingGrid[1]);
        // Column 2, bottom-up: the short row `5` gives -1, then 4 from `3,,4`, then 2 from the top
        // row.
        Assert.Equal(new[] { -1, 4, 2 }, level.StartingGrid[2]);
        Assert.Equal(new[] { "0,2" }, level.hintFrames.Keys);
    }

    [Fact]
    public void AllTilesWinsWhenOnlyDontKillTilesRemainUnlessShortOfMovesOrScore()
    {
        // Under `ALL_TILES`, a board holding only `dont_kill` tiles counts as a win. The arguments
        // are score, moves and cascade count.
        Assert.Equal(GameLevel.LevelState.WIN, Board("dont_kill: 6\nsize: 3\n6,0,0\n0,0,0\n0,0,6\n").TestForWin(0, 0, 0));
        Assert.Equal(GameLevel.LevelState.LOSE, Board("min_score: 50\nsize: 3\n0,0,0\n0,0,0\n0,0,0\n").TestForWin(40, 0, 0));
        // Two pairs left with no third tile of either value cannot be cleared, so the result is
        // `LOSE`.
        Assert.Equal(GameLevel.LevelState.LOSE, Board("size: 3\n1,1,0\n2,2,0\n0,0,0\n").TestForWin(0, 0, 0));
        // Three 1s still allow a match, so the result depends only on the move limit: in progress
        // at 1 of 2 moves, lost at 2.
        GameLevel triples = Board("max_moves: 2\nsize: 3\n1,0,1\n0,1,0\n0,0,0\n");
        Assert.Equal(GameLevel.LevelState.IN_PROGRESS, triples.TestForWin(0, 1, 0));
        Assert.Equal(GameLevel.LevelState.LOSE, triples.TestForWin(0, 2, 0));

        GameLevel filling = Board("size: 3\n1,0,0\n0,0,0\n0,0,2\n");
        // A fill row is expected to keep the level going even though the lone tiles cannot match.
        filling.hasFillRow = true;
        Assert.Equal(GameLevel.LevelState.IN_PROGRESS, filling.TestForWin(0, 0, 0));
    }

    [Fact]
    public void MinScoreWinsAtTheScoreAndLosesWithoutMovesOrAtTheMoveLimit()
    {
        GameLevel level = Board("win: min_score\nmin_score: 100\nmax_moves: 3\nsize: 3\n1,1,1\n0,0,0\n0,0,0\n");
        // Reaching the score wins even at the move limit, so the score check comes before the
        // limit.
        Assert.Equal(GameLevel.LevelState.WIN, level.TestForWin(100, 3, 0));
        Assert.Equal(GameLevel.LevelState.IN_PROGRESS, level.TestForWin(90, 2, 0));
        Assert.Equal(GameLevel.LevelState.LOSE, level.TestForWin(90, 3, 0));
        // With no `max_moves` set, a board where only two 1s remain, and no three alike, loses
        // before the score is reached.
        Assert.Equal(GameLevel.LevelState.LOSE, Board("win: min_score\nmin_score: 100\nsize: 3\n1,1,0\n0,0,0\n0,0,0\n").TestForWin(90, 0, 0));
    }

    [Fact]
    public void CascadeCountWinsAtTheCountAndLosesWithoutMoves()
    {
        GameLevel level = Board("win: cascade_count\nmin_count: 3\nsize: 3\n1,1,1\n0,0,0\n0,0,0\n");
        Assert.Equal(GameLevel.LevelState.WIN, level.TestForWin(0, 0, 3));
        Assert.Equal(GameLevel.LevelState.IN_PROGRESS, level.TestForWin(0, 0, 2));
        // Two matching tiles cannot form a cascade, so a count short of `min_count` loses.
        Assert.Equal(GameLevel.LevelState.LOSE, Board("win: cascade_count\nmin_count: 3\nsize: 3\n1,1,0\n0,0,0\n0,0,0\n").TestForWin(0, 0, 2));
        // A rule named `max_moves` on an empty board stays in progress.
        Assert.Equal(GameLevel.LevelState.IN_PROGRESS, Board("win: max_moves\nsize: 3\n0,0,0\n0,0,0\n0,0,0\n").TestForWin(0, 0, 0));
    }

    [Fact]
    public void DestroyingADontKillTileEmptiesItsCellAndLosesWhateverTheRule()
    {
        // Row order is flipped, so the 6 is at (0,0) and the 1 at (1,0).
        GameLevel level = Board("dont_kill: 6\nsize: 3\n0,0,0\n0,0,0\n6,1,0\n");
        // Destroying a tile empties its cell; only the `dont_kill` tile remains, which counts as a
        // win.
        level.IconDestroyed(level.IconCollection[1][0]);
        Assert.Null(level.IconCollection[1][0]);
        Assert.Equal(GameLevel.LevelState.WIN, level.TestForWin(0, 0, 0));

        // Destroying a `dont_kill` tile loses even though the board would otherwise be clear.
        level.IconDestroyed(level.IconCollection[0][0]);
        Assert.Equal(GameLevel.LevelState.LOSE, level.TestForWin(0, 0, 0));
    }

    [Fact]
    public void RecordsKeepTheBestScoreAndFewestMovesOrMostMovesWhenPlayingOnImpossible()
    {
        GameState state = Singleton<GameState>.Instance;
        GameLevel level = GameLevel.BuildLevel("size: 1\n1\n", "rec", "group");
        state.gameScore = 80;
        state.moveCount = 5;
        // Records are keyed by file name: the score record keeps the highest (80 over 60), the
        // move record the fewest (3 over 5).
        level.UpdateHiScores(state);
        state.gameScore = 60;
        state.moveCount = 3;
        level.UpdateHiScores(state);
        Assert.Equal(80, PlayerPrefs.GetInt("score_rec"));
        Assert.Equal(3, PlayerPrefs.GetInt("moves_rec"));

        // Under `ON_IMPOSSIBLE` the move record keeps the most moves instead: 9 replaces 3, then 4
        // is ignored.
        level.winState = GameLevel.WinCondition.ON_IMPOSSIBLE;
        state.moveCount = 9;
        level.UpdateHiScores(state);
        state.moveCount = 4;
        level.UpdateHiScores(state);
        Assert.Equal(9, PlayerPrefs.GetInt("moves_rec"));

        // An empty file name writes no record, so the `score_` key stays absent and the default -1
        // is returned.
        GameLevel.BuildLevel("size: 1\n1\n", string.Empty, "group").UpdateHiScores(state);
        Assert.Equal(-1, PlayerPrefs.GetInt("score_", -1));
    }

    [Fact]
    public void MatchesAreFoundThroughTheirMiddleTileAndScoredWithTheMultiplier()
    {
        // Flipped rows put 2s at (1,0), (1,1) and (1,2), a vertical line of three in column 1.
        GameLevel level = Board("size: 3\n0,2,0\n1,2,1\n0,2,3\n");
        // A match is found only from the middle tile: the line's end (1,2) and the unmatched 3 at
        // (2,0) both return false.
        Assert.False(level.FindMatches(1, 2, 1.3f));
        Assert.False(level.FindMatches(2, 0, 1.3f));
        Assert.True(level.FindMatches(1, 1, 1.3f));

        // Each matched tile scores 10 times the multiplier, so 10 × 1.3 = 13; the 1 at (0,1) stays
        // at 0.
        Assert.Equal(new[] { 13, 13, 13 }, new[] { level.IconCollection[1][0].points, level.IconCollection[1][1].points, level.IconCollection[1][2].points });
        Assert.Equal(0, level.IconCollection[0][1].points);

        GameLevel cross = Board("size: 3\n0,2,0\n2,2,2\n0,2,0\n");
        Assert.True(cross.FindMatches(1, 1, 1f));
        // In a cross, the centre tile lies in both lines and scores 10 twice, giving 20 at
        // multiplier 1.
        Assert.Equal(20, cross.IconCollection[1][1].points);
    }

    [Theory]
    [InlineData("down", 1, 1, 1, 2, 1, 0)]
    [InlineData("up", 1, 1, 1, 0, 1, 2)]
    [InlineData("left", 1, 1, 2, 1, 0, 1)]
    [InlineData("right", 1, 1, 0, 1, 2, 1)]
    public void GravityDropsTilesToTheFarSideInTheLevelsDirection(string gravity, int x1, int y1, int x2, int y2, int edgeX, int edgeY)
    {
        // The tile is first placed next to the edge and the second tile beyond it, so one call
        // shows both the landing tile and the one following it.
        GameLevel level = Board("gravity: " + gravity + "\nsize: 3\n0,0,0\n0,0,0\n0,0,0\n");
        foreach (int[] cell in new[] { new[] { x1, y1, 4 }, new[] { x2, y2, 5 } })
        {
            GameObject tile = GameObject.Prefab("Tile");
            tile.AddComponent<SpriteRenderer>();
            level.IconCollection[cell[0]][cell[1]] = tile.AddComponent<IconController>();
            level.IconCollection[cell[0]][cell[1]].value = cell[2];
        }
        bool waitingToGravity = true, waitingToMatch = false, needsToCheckForWin = false;

        level.ProcessGravity(ref waitingToGravity, ref waitingToMatch, ref needsToCheckForWin);

        // One call moves each tile one cell: 4 lands at the edge and 5 drops into 4's old cell,
        // leaving the far cell empty.
        Assert.Equal(4, level.IconCollection[edgeX][edgeY].value);
        Assert.Equal(5, level.IconCollection[x1][y1].value);
        Assert.Null(level.IconCollection[x2][y2]);
        // After a move, gravity stops waiting and hands over to matching and a win check.
        Assert.True(waitingToMatch && needsToCheckForWin && !waitingToGravity);
        // The slide is animated; once it ends the tile sits on its frame's position and selection
        // is allowed again.
        Frames(20);
        Assert.Equal(new Vector3(edgeX, edgeY, 0), level.IconCollection[edgeX][edgeY].transform.position);
        Assert.True(Singleton<GameState>.Instance.CanUserSelect());
    }

    [Fact]
    public void AClearedBlockStaysClearWhenAnAnimationStillRunningEnds()
    {
        GameLevel level = Board("gravity: down\nsize: 3\n0,0,0\n0,1,0\n0,0,0\n");
        bool waitingToGravity = true, waitingToMatch = false, needsToCheckForWin = false;
        level.ProcessGravity(ref waitingToGravity, ref waitingToMatch, ref needsToCheckForWin);
        // A moving tile blocks selection until its animation ends.
        Assert.False(Singleton<GameState>.Instance.CanUserSelect());

        // Selection must stay unblocked when an animation that started before `ClearBlocking`
        // ends.
        Singleton<GameState>.Instance.ClearBlocking();
        Frames(20);

        Assert.True(Singleton<GameState>.Instance.CanUserSelect());
    }

    [Fact]
    public void NoGravityLeavesTilesWhereTheyAre()
    {
        GameLevel level = Board("size: 3\n0,0,0\n0,1,0\n0,0,0\n");
        bool waitingToGravity = true, waitingToMatch = false, needsToCheckForWin = false;

        // With gravity `OFF` nothing moves, and all three flags end up false, including the one
        // passed in as true.
        level.ProcessGravity(ref waitingToGravity, ref waitingToMatch, ref needsToCheckForWin);

        Assert.Equal(1, level.IconCollection[1][1].value);
        Assert.False(waitingToMatch || needsToCheckForWin || waitingToGravity);
    }

    [Fact]
    public void TheScoreBoardCountsUpInStepsOfTwentyThenTen()
    {
        Text board = new GameObject("Score").AddComponent<Text>();
        board.gameObject.AddComponent<ScoreBoardController>();
        // One frame lets the controller start showing 0 before the score changes.
        Frames(1);
        Singleton<GameState>.Instance.gameScore = 35;
        List<string> shown = new List<string>();
        for (int frame = 0; frame < 10; frame++)
        {
            // Only changes are recorded, so the list holds each distinct value the board showed.
            if (shown.Count == 0 || shown[shown.Count - 1] != board.text) shown.Add(board.text);
            Frames(1);
        }

        // From 0 to 35 the display rises by 20, then by 10, then lands exactly on the score.
        Assert.Equal(new[] { "0", "20", "30", "35" }, shown);
    }

    [Fact]
    public void ColoursAndFramesFallBackToTheDefaultScheme()
    {
        ColourScheme colours = Singleton<ColourScheme>.Instance;
        // A named scheme overrides some entries, while a missing scheme falls back to the default
        // values.
        Assert.Equal("#285A8C", colours.GetColor32("button_pressed", "sunset").ToString());
        Assert.Equal("#F0F0F0", colours.GetColor32("text", "missing").ToString());
        Assert.Equal(2, colours.GetFrameIndex("selected_frame", "sunset"));
        Assert.Equal(1, colours.GetFrameIndex("selected_frame", "missing"));

        // Setting an unknown scheme stores `default` in PlayerPrefs rather than the unknown name.
        colours.currentScheme = "missing";
        Assert.Equal("default", PlayerPrefs.GetString("scheme"));

        PlayerPrefs.SetString("scheme", "removed");
        // Reloading with a stored name that no longer exists falls back to `default`.
        colours.ReloadScheme();
        Assert.Equal("default", colours.currentScheme);
    }

    [Fact]
    public void MusicVolumeIsClampedToItsStepsAndZeroPauses()
    {
        MusicController music = Singleton<MusicController>.Instance;
        AudioSource ambient = music.GetComponent<AudioSource>();

        // The volume is clamped to the range 0 to 3 before it is saved; step 3 plays at full
        // volume.
        music.volume = 9;
        Assert.Equal(3, PlayerPrefs.GetInt("volume"));
        Assert.Equal(1f, ambient.volume);

        // Step 0 pauses the ambient track.
        music.volume = -4;
        Assert.Equal(0, PlayerPrefs.GetInt("volume"));
        Assert.False(ambient.isPlaying);

        music.volume = 2;
        // Step 2 maps to 0.3, and any step above zero resumes playback.
        Assert.Equal(0.3f, ambient.volume);
        Assert.True(ambient.isPlaying);
    }

    [Fact]
    public void AMissingLevelGroupCountsNothing()
    {
        int all, done;
        // A group with no XML file reports zero levels and zero completed, and logs a not-found
        // message captured in `Output`.
        CompletedLevelInfo.GetCompletedLevelInfo("missing", out all, out done);

        Assert.Equal(new[] { 0, 0 }, new[] { all, done });
        Assert.Contains("xml file:missing not found", Output);
    }
}
