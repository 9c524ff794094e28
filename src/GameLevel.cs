/*
 * Holds one level's settings and its live grid, and applies the board rules the layout builder
 * calls each frame. BuildLevel reads a level as XML. When XML parsing fails, it reads a plain
 * format of key lines and comma-separated rows instead. Either way the result is a StartingGrid
 * indexed [x][y], with y 0 at the bottom and -1 for empty cells. Once the builder has filled
 * FrameCollection and IconCollection, SwapTiles, ProcessGravity and FindMatches rearrange icons,
 * IconDestroyed clears cells as icons remove themselves, and TestForWin judges the board against
 * the win condition. UpdateHiScores stores the best score and move count per level file in
 * PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLevel
{
    public string displayName = "[missing]";
    public string displayDescription = "[missing]";
    /// <summary>
    /// Edge length of the square grid; every per-cell loop here runs from 0 to size - 1 on both
    /// axes.
    /// </summary>
    public int size;
    /// <summary>
    /// Stays at OFF, the first enum value, when the level names no gravity.
    /// </summary>
    public Gravity gravity;
    /// <summary>
    /// Keys are "x,y" in grid coordinates, with y 0 at the bottom; only whether a key is present is
    /// checked.
    /// </summary>
    public Dictionary<string, bool> hintFrames = new Dictionary<string, bool>();
    /// <summary>
    /// When set, an ALL_TILES board with more than size empty cells is never judged lost by
    /// NoMoreMoves.
    /// </summary>
    public bool hasFillRow;

    //conditions for being "complete", could be combinations of these as well
    public long maxMoves;
    public long minScore;
    public long minCount;
    public WinCondition winState;

    /// <summary>
    /// Icon value that must survive: losing one loses the level. Icons with this value are left out
    /// of NoMoreMoves counts and, when it is non-zero, out of the ALL_TILES tile count.
    /// </summary>
    public int dontKill;

    public string fileName = string.Empty;
    public string acheivementGroup = string.Empty;

    /// <summary>
    /// Outer key is x and inner key is y. These are filled by the layout builder, not by
    /// BuildLevel.
    /// </summary>
    public Dictionary<int, Dictionary<int, FrameController>> FrameCollection;
    public Dictionary<int, Dictionary<int, IconController>> IconCollection;
    /// <summary>
    /// StartingGrid[x][y] holds an icon value, or -1 for an empty cell.
    /// </summary>
    public List<List<int>> StartingGrid;

    /// <summary>
    /// Set by IconDestroyed; once it is true, TestForWin always reports LOSE.
    /// </summary>
    bool dontKillDestroyed = false;

    /// <summary>
    /// Seconds each icon takes to slide to its new frame.
    /// </summary>
    public const float TILESPEED = 0.45f;
    /// <summary>
    /// PlayerPrefs keys are these prefixes followed by fileName.
    /// </summary>
    public const string HISCORE_PREFS = "score_";
    public const string MOVESTAKEN_PREFS = "moves_";

    public enum Gravity
    {
        OFF,
        UP,
        DOWN,
        LEFT,
        RIGHT
    }
    public enum LevelState
    {
        WIN,
        LOSE,
        IN_PROGRESS
    }
    public enum WinCondition
    {
        ALL_TILES,          // win condition #1 - clear ALL the items off the grid => "COMPLETE"
        MIN_SCORE,          // win condition #2 - get a minimum amount of points
        CASCADE_COUNT,      // win condition #3 - get X amount of cascades
        CASCADE_SCORE,      // win condition #4 - get X amount of cascade points
        MAX_MOVES,          // win condition #5 - make X amount of moves
        ON_IMPOSSIBLE       // win condition #6 - complete as many moves as possible before no more combos are available
    }

    public static GameLevel BuildLevel(string sText, string fileName, string acheivementGroup)
    {

        System.Xml.XmlDocument xd = new System.Xml.XmlDocument();

        // Any XML parse error sends the same text to the plain-format reader instead.
        try
        {
            xd.LoadXml(sText);
        }
        catch (System.Exception)
        {
            return BuildLevelV2(sText, fileName, acheivementGroup);
        }


        GameLevel gl = new GameLevel();

        gl.fileName = fileName;
        gl.acheivementGroup = acheivementGroup;

        // Assumes all levels are square	
        gl.size = int.Parse(xd.DocumentElement.Attributes["size"].Value.Trim());

        // Every attribute except size is optional and keeps its field default when absent. Numeric
        // values must parse, or int.Parse and long.Parse throw.
        if (xd.DocumentElement.HasAttribute("dont_kill"))
        {
            gl.dontKill = int.Parse(xd.DocumentElement.Attributes["dont_kill"].Value.Trim());
        }

        if (xd.DocumentElement.HasAttribute("max_moves"))
        {
            gl.maxMoves = long.Parse(xd.DocumentElement.Attributes["max_moves"].Value.Trim());
        }

        if (xd.DocumentElement.HasAttribute("min_score"))
        {
            gl.minScore = long.Parse(xd.DocumentElement.Attributes["min_score"].Value.Trim());
        }

        if (xd.DocumentElement.HasAttribute("min_count"))
        {
            gl.minCount = long.Parse(xd.DocumentElement.Attributes["min_count"].Value.Trim());
        }

        if (xd.DocumentElement.HasAttribute("level_name"))
        {
            gl.displayName = xd.DocumentElement.Attributes["level_name"].Value.Trim();
        }

        if (xd.DocumentElement.HasAttribute("description"))
        {
            gl.displayDescription = xd.DocumentElement.Attributes["description"].Value.Trim();
        }

        if (xd.DocumentElement.HasAttribute("win"))
        {
            gl.winState = TextToWinCondition(xd.DocumentElement.Attributes["win"].Value.Trim());
        }

        if (xd.DocumentElement.HasAttribute("gravity"))
        {
            gl.gravity = TextToGravity(xd.DocumentElement.Attributes["gravity"].Value.Trim());
        }

        // Every cell starts at -1, so rows or tiles the file leaves out stay empty.
        gl.StartingGrid = new List<List<int>>();
        for (int iX = 0; iX < gl.size; iX++)
        {
            gl.StartingGrid.Add(new List<int>());

            for (int iY = 0; iY < gl.size; iY++)
            {
                gl.StartingGrid[iX].Add(-1);
            }
        }

        // Each row element is one screen row counted from the top, and its child nodes are the
        // tiles from left to right. With size 5, the first row's third tile lands in
        // StartingGrid[2][4], at the top of column 2.
        System.Xml.XmlNodeList rows = xd.GetElementsByTagName("row");
        for (int iX = 0; iX < gl.size; iX++)
        {
            if (iX < rows.Count)
            {
                System.Xml.XmlNodeList tiles = rows[iX].ChildNodes;
                for (int iY = 0; iY < gl.size; iY++)
                {
                    if (iY < tiles.Count)
                    {
                        // A blank tile is an empty cell (-1); missing rows or tiles stay empty.
                        if (tiles[iY].InnerText.Trim() == string.Empty)
                        {
                            gl.StartingGrid[iY][gl.size - iX - 1] = -1;
                        }
                        else
                        {
                            // Tile text that is not blank must be an integer, or int.Parse throws.
                            gl.StartingGrid[iY][gl.size - iX - 1] = int.Parse(tiles[iY].InnerText);
                        }

                        // Any hint attribute marks the cell, whatever its value.
                        if (tiles[iY].Attributes["hint"] != null)
                        {
                            gl.hintFrames.Add(iY + "," + (gl.size - iX - 1), true);
                        }
                    }
                }
            }
        }

        return gl;
    }

    /// <summary>
    /// Reads the plain format: key: value lines up to and including size, then one comma-separated
    /// line per grid row, top row first.
    /// </summary>
    private static GameLevel BuildLevelV2(string sText, string fileName, string acheivementGroup)
    {
        GameLevel gl = new GameLevel();
        gl.fileName = fileName;
        gl.acheivementGroup = acheivementGroup;

        // Splitting on newline and then trimming each line also strips a trailing carriage return.
        string[] sLines = sText.Split('\n');
        for (int i = 0; i < sLines.Length; i++)
        {
            sLines[i] = sLines[i].Trim();
        }

        int currentLineNum = 0;

        do
        {
            // Lines starting with "#" are skipped as comments, and lines with no colon hold no key.
            if (!sLines[currentLineNum].StartsWith("#") && sLines[currentLineNum].Contains(":"))
            {
                // Splitting into at most two parts keeps any further colons inside the value.
                string[] sKeyVar = sLines[currentLineNum].Split(new[] { ':' }, 2);
                sKeyVar[0] = sKeyVar[0].Trim();
                sKeyVar[1] = sKeyVar[1].Trim();

                // Unknown keys are ignored, and numeric values must parse or the call throws.
                switch (sKeyVar[0])
                {
                    case "level_name":
                        gl.displayName = sKeyVar[1];
                        break;
                    case "description":
                        gl.displayDescription = sKeyVar[1];
                        break;
                    case "gravity":
                        gl.gravity = TextToGravity(sKeyVar[1]);
                        break;
                    case "max_moves":
                        gl.maxMoves = long.Parse(sKeyVar[1]);
                        break;
                    case "min_score":
                        gl.minScore = long.Parse(sKeyVar[1]);
                        break;
                    case "win":
                        gl.winState = TextToWinCondition(sKeyVar[1]);
                        break;
                    case "min_count":
                        gl.minCount = long.Parse(sKeyVar[1]);
                        break;
                    case "dont_kill":
                        gl.dontKill = int.Parse(sKeyVar[1]);
                        break;
                    case "size":
                        gl.size = int.Parse(sKeyVar[1]);
                        break;
                }
            }

            // The header ends on the line that sets a non-zero size, so size must be the last key
            // and the grid starts on the next line. If no size is found, size stays 0 and the
            // level has no cells.
            currentLineNum++;
        } while (gl.size == 0 && currentLineNum < sLines.Length); // must define size


        gl.StartingGrid = new List<List<int>>();
        for (int iX = 0; iX < gl.size; iX++)
        {
            gl.StartingGrid.Add(new List<int>());

            for (int iY = 0; iY < gl.size; iY++)
            {
                gl.StartingGrid[iX].Add(-1);
            }
        }

        // Each of the next size lines is one grid row, top row first. A row past the end of the
        // text stays empty, and lines after the last grid row are never read.
        for (int iX = 0; iX < gl.size; iX++)
        {
            if (currentLineNum < sLines.Length)
            {
                string[] sCells = sLines[currentLineNum].Split(',');

                for (int iY = 0; iY < gl.size; iY++)
                {
                    if (iY < sCells.Length)
                    {
                        sCells[iY] = sCells[iY].Trim();
                        // A leading * marks a hint. Every * is then removed before the value is
                        // read, so "*3" is value 3 with a hint.
                        bool hintSet = sCells[iY].StartsWith("*");
                        sCells[iY] = sCells[iY].Replace("*", string.Empty);

                        // Both an empty cell and 0 mean no icon. With size 5, the first cell on
                        // the line after size goes to StartingGrid[0][4].
                        if (sCells[iY] == string.Empty || sCells[iY] == "0")
                        {
                            gl.StartingGrid[iY][gl.size - iX - 1] = -1;
                        }
                        else
                        {
                            gl.StartingGrid[iY][gl.size - iX - 1] = int.Parse(sCells[iY]);
                        }

                        if (hintSet)
                        {
                            gl.hintFrames.Add(iY + "," + (gl.size - iX - 1), true);
                        }
                    }
                    else
                    {
                        // Rows with fewer cells than size are padded with empty cells.
                        gl.StartingGrid[iY][gl.size - iX - 1] = -1;
                    }
                }
            }
            currentLineNum++;
        }

        return gl;
    }

    /// <summary>
    /// Names must match exactly in lower case; anything else gives OFF.
    /// </summary>
    private static GameLevel.Gravity TextToGravity(string text)
    {
        switch (text)
        {
            case "up":
                return Gravity.UP;
            case "down":
                return Gravity.DOWN;
            case "left":
                return Gravity.LEFT;
            case "right":
                return Gravity.RIGHT;
            default:
                return Gravity.OFF;
        }
    }

    /// <summary>
    /// Unknown names fall back to ALL_TILES.
    /// </summary>
    private static GameLevel.WinCondition TextToWinCondition(string text)
    {
        switch (text)
        {
            case "min_score":
                return WinCondition.MIN_SCORE;
            case "cascade_count":
                return WinCondition.CASCADE_COUNT;
            case "cascade_score":
                return WinCondition.CASCADE_SCORE;
            case "max_moves":
                return WinCondition.MAX_MOVES;
            case "on_impossible":
                return WinCondition.ON_IMPOSSIBLE;
            case "all_tiles":
                return WinCondition.ALL_TILES;
            default:
                return WinCondition.ALL_TILES;
        }
    }

    public LevelState TestForWin(long currentScore, long currentMoves, long currentMaxCascades)
    {
        // A destroyed dontKill icon loses the level before the win condition is even checked.
        if (dontKillDestroyed)
            return LevelState.LOSE;

        // MAX_MOVES, CASCADE_SCORE and ON_IMPOSSIBLE have no case here, so they report
        // IN_PROGRESS.
        switch (winState)
        {
            case WinCondition.ALL_TILES:
                return TestWin_AllTiles(IconCollection, currentScore, currentMoves);
            case WinCondition.MIN_SCORE:
                return TestWin_MinScore(IconCollection, currentScore, currentMoves);
            case WinCondition.CASCADE_COUNT:
                return TestWin_CascadeCount(IconCollection, currentMaxCascades);
            default:
                return LevelState.IN_PROGRESS;
        }
    }

    /// <summary>
    /// Counts icons per value, leaving out the dontKill value, and reports no moves when no value
    /// has three or more icons. Positions are not considered. Values 1, 1, 2, 2 give two of each
    /// and return true, while three icons of one value anywhere on the board return false.
    /// </summary>
    bool NoMoreMoves(Dictionary<int, Dictionary<int, IconController>> icons)
    {
        Dictionary<int, int> colorCount = new Dictionary<int, int>();
        IconController icon;
        bool matchPossible = false;

        for (int iX = 0; iX < size; iX++)
        {
            for (int iY = 0; iY < size; iY++)
            {
                icon = icons[iX][iY];
                if (icon != null && icon.value != dontKill)
                {
                    if (!colorCount.ContainsKey(icon.value))
                        colorCount.Add(icon.value, 1);
                    else
                        colorCount[icon.value] = colorCount[icon.value] + 1;
                }
            }
        }

        foreach (KeyValuePair<int, int> k in colorCount)
        {
            if (k.Value > 2)
                matchPossible = true;
        }

        return !matchPossible;
    }

    /// <summary>
    /// Wins as soon as the best cascade chain reaches minCount; otherwise it loses only when
    /// NoMoreMoves finds no value with three icons. maxMoves is not checked for this condition.
    /// </summary>
    LevelState TestWin_CascadeCount(Dictionary<int, Dictionary<int, IconController>> icons, long currentMaxCascades)
    {
        LevelState state = LevelState.IN_PROGRESS;    // assume it is not over
        if (currentMaxCascades >= minCount)
            state = LevelState.WIN;
        else if (NoMoreMoves(icons))
        {
            return LevelState.LOSE;
        }

        return state;
    }

    /// <summary>
    /// Reaching minScore wins at once. Short of it, the level is lost when no value has three icons
    /// left, or when maxMoves is set and used up. For example, maxMoves 10, 10 moves and a score
    /// below minScore gives LOSE.
    /// </summary>
    LevelState TestWin_MinScore(Dictionary<int, Dictionary<int, IconController>> icons, long currentScore, long currentMoves)
    {
        LevelState state = LevelState.IN_PROGRESS;    // assume it is not over
        if (currentScore >= minScore)
            state = LevelState.WIN;// win condition met - no matter where we are
        else if (NoMoreMoves(icons))
        {
            return LevelState.LOSE;
        }

        if (maxMoves > 0 && maxMoves <= currentMoves && state != LevelState.WIN)
            state = LevelState.LOSE;

        return state;
    }

    /// <summary>
    /// The board is won when no icon other than dontKill ones remains. With dontKill 0, every icon
    /// counts as a tile.
    /// </summary>
    LevelState TestWin_AllTiles(Dictionary<int, Dictionary<int, IconController>> icons, long currentScore, long currentMoves)
    {
        LevelState state = LevelState.IN_PROGRESS;    // assume it is not over

        bool hasTiles = false;
        int emptyTileCount = 0;
        for (int iX = 0; iX < size; iX++)
        {
            for (int iY = 0; iY < size; iY++)
            {
                if (icons[iX][iY] != null)
                {
                    if (dontKill != 0)
                    {
                        if (icons[iX][iY].value != dontKill)
                            hasTiles = true;
                    }
                    else
                        hasTiles = true;
                }
                else
                {
                    emptyTileCount++;
                }
            }
        }

        // When hasFillRow is set and more than size cells are empty, the empty branch keeps
        // IN_PROGRESS and skips the NoMoreMoves test.
        if (!hasTiles)
            state = LevelState.WIN;
        else if (hasFillRow && emptyTileCount > size)
        {

        }
        else if (NoMoreMoves(icons))
        {
            state = LevelState.LOSE;
        }

        // A move limit that has been reached turns any result other than a win into a loss.
        if (maxMoves > 0 && maxMoves <= currentMoves && state != LevelState.WIN)
            state = LevelState.LOSE;

        // A set minScore turns a board-clear win into a loss when the score falls short: clearing
        // with 80 points against minScore 100 gives LOSE.
        if (minScore > 0 && currentScore < minScore && state == LevelState.WIN)
            state = LevelState.LOSE;

        return state;
    }

    public void UpdateHiScores(GameState g)
    {
        // Nothing is stored for a level with no fileName.
        if (fileName != string.Empty)
        {
            // GetInt without a default reads 0 for a level with no saved score, so the first
            // positive score is always stored.
            if (g.gameScore > PlayerPrefs.GetInt(HISCORE_PREFS + fileName))
                PlayerPrefs.SetInt(HISCORE_PREFS + fileName, g.gameScore);

            // ON_IMPOSSIBLE keeps the largest move count. Other conditions keep the smallest,
            // using int.MaxValue as the default so the first result is always stored.
            if (winState == WinCondition.ON_IMPOSSIBLE)
            {
                if (g.moveCount > PlayerPrefs.GetInt(MOVESTAKEN_PREFS + fileName, 0))
                    PlayerPrefs.SetInt(MOVESTAKEN_PREFS + fileName, g.moveCount);

            }
            else
            {
                if (g.moveCount < PlayerPrefs.GetInt(MOVESTAKEN_PREFS + fileName, int.MaxValue))
                    PlayerPrefs.SetInt(MOVESTAKEN_PREFS + fileName, g.moveCount);
            }

            // Save writes the changed keys to storage.
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Called through each icon's OnRemoveMe event. The cell cleared is the icon's current gridX
    /// and gridY, which SwapTiles keeps in step with the icon's place in IconCollection.
    /// </summary>
    public void IconDestroyed(IconController icon)
    {
        if (dontKill == icon.value)
        {
            dontKillDestroyed = true;
        }

        IconCollection[icon.gridX][icon.gridY] = null;
    }

    /// <summary>
    /// Looks only for a run of three centred on (x, y): x - 1 and x + 1 horizontally, y - 1 and y +
    /// 1 vertically. Edge cells are therefore only ever the ends of a run. Each matched icon gets
    /// points at the given multiplier and then die().
    /// </summary>
    public bool FindMatches(int x, int y, float multiplier)
    {
        if (IconCollection[x][y] == null)
            return false;

        int firstValue = IconCollection[x][y].value;
        bool foundMatch = false;

        // The bounds checks keep x - 1 and x + 1 inside the grid; null neighbours, which are empty
        // cells, never match.
        if (x > 0 && x < size - 1 && IconCollection[x - 1][y] != null && IconCollection[x + 1][y] != null)
        {
            if (firstValue == IconCollection[x - 1][y].value && firstValue == IconCollection[x + 1][y].value)
            {
                for (int moveBy = -1; moveBy <= 1; moveBy++)
                {
                    IconCollection[x + moveBy][y].addPoints(multiplier);
                    IconCollection[x + moveBy][y].die();
                    foundMatch = true;
                }
            }
        }

        if (y > 0 && y < size - 1 && IconCollection[x][y - 1] != null && IconCollection[x][y + 1] != null)
        {
            if (firstValue == IconCollection[x][y - 1].value && firstValue == IconCollection[x][y + 1].value)
            {
                for (int moveBy = -1; moveBy <= 1; moveBy++)
                {
                    IconCollection[x][y + moveBy].addPoints(multiplier);
                    IconCollection[x][y + moveBy].die();
                    foundMatch = true;
                }
            }
        }

        return foundMatch;
    }

    /// <summary>
    /// Settles icons toward the gravity side in one pass. waitingToGravity is cleared, and
    /// waitingToMatch and needsToCheckForWin are raised whenever an icon moves. With gravity OFF
    /// nothing moves.
    /// </summary>
    public void ProcessGravity(ref bool waitingToGravity, ref bool waitingToMatch, ref bool needsToCheckForWin)
    {
        waitingToGravity = false;

        //down
        if (Singleton<GameState>.Instance.loadedLevel.gravity == Gravity.DOWN)
        {
            // Rows are visited from the bottom up, so the icons below have already settled when an
            // icon above looks for its landing cell. Here IconCollection is indexed [column][row].
            for (int iX = 1; iX < size; iX++)
            {
                for (int iY = 0; iY < size; iY++)
                {
                    // does it have to drop
                    if (IconCollection[iY][iX] != null)
                    {
                        // Scans down to the first occupied cell or to the floor at -1, and the
                        // landing cell is just above that. An icon at row 3 with rows 0 to 2 empty
                        // scans 2, 1, 0, -1 and lands at row 0.
                        int dropT = iX;
                        bool foundEnd = false;
                        while (!foundEnd)
                        {
                            dropT--;
                            if (dropT == -1)
                                foundEnd = true;
                            else if (IconCollection[iY][dropT] != null)
                                foundEnd = true;
                        }

                        // drop it here
                        if (IconCollection[iY][dropT + 1] == null)
                        {
                            // Reached only when the landing cell is empty. An icon resting on
                            // another finds dropT + 1 equal to its own row, which is not null. The
                            // empty cell's null is swapped back into the icon's old cell.
                            SwapTiles(IconCollection[iY][iX], IconCollection[iY][dropT + 1], FrameCollection[iY][iX], FrameCollection[iY][dropT + 1], ref waitingToMatch);
                            waitingToMatch = true;
                            needsToCheckForWin = true;
                        }
                    }
                }
            }
        }

        //up
        if (Singleton<GameState>.Instance.loadedLevel.gravity == Gravity.UP)
        {
            // Mirror of DOWN: rows are visited from the top down, and the scan runs up to the
            // first occupied cell or to size.
            for (int iX = size - 1; iX > -1; iX--)
            {
                for (int iY = 0; iY < size; iY++)
                {
                    // does it have to drop
                    if (IconCollection[iY][iX] != null)
                    {
                        int dropT = iX;
                        bool foundEnd = false;
                        while (!foundEnd)
                        {
                            dropT++;
                            if (dropT == size)
                                foundEnd = true;
                            else if (IconCollection[iY][dropT] != null)
                                foundEnd = true;
                        }

                        // drop it here
                        if (IconCollection[iY][dropT - 1] == null)
                        {
                            SwapTiles(IconCollection[iY][iX], IconCollection[iY][dropT - 1], FrameCollection[iY][iX], FrameCollection[iY][dropT - 1], ref waitingToMatch);
                            waitingToMatch = true;
                            needsToCheckForWin = true;
                        }
                    }
                }
            }
        }

        //left
        if (Singleton<GameState>.Instance.loadedLevel.gravity == Gravity.LEFT)
        {
            // LEFT and RIGHT move along the first index, so icons shift along each row. LEFT
            // visits columns from x 1 upward.
            for (int iX = 1; iX < size; iX++)
            {
                for (int iY = 0; iY < size; iY++)
                {
                    // does it have to drop
                    if (IconCollection[iX][iY] != null)
                    {
                        int dropT = iX;
                        bool foundEnd = false;
                        while (!foundEnd)
                        {
                            dropT--;
                            if (dropT == -1)
                                foundEnd = true;
                            else if (IconCollection[dropT][iY] != null)
                                foundEnd = true;
                        }

                        // drop it here
                        if (IconCollection[dropT + 1][iY] == null)
                        {
                            SwapTiles(IconCollection[iX][iY], IconCollection[dropT + 1][iY], FrameCollection[iX][iY], FrameCollection[dropT + 1][iY], ref waitingToMatch);
                            waitingToMatch = true;
                            needsToCheckForWin = true;
                        }
                    }
                }
            }
        }

        //right
        if (Singleton<GameState>.Instance.loadedLevel.gravity == Gravity.RIGHT)
        {
            // RIGHT visits columns from the right edge leftward and scans toward size.
            for (int iX = size - 1; iX > -1; iX--)
            {
                for (int iY = 0; iY < size; iY++)
                {
                    // does it have to drop
                    if (IconCollection[iX][iY] != null)
                    {
                        int dropT = iX;
                        bool foundEnd = false;
                        while (!foundEnd)
                        {
                            dropT++;
                            if (dropT == size)
                                foundEnd = true;
                            else if (IconCollection[dropT][iY] != null)
                                foundEnd = true;
                        }

                        // drop it here
                        if (IconCollection[dropT - 1][iY] == null)
                        {
                            SwapTiles(IconCollection[iX][iY], IconCollection[dropT - 1][iY], FrameCollection[iX][iY], FrameCollection[dropT - 1][iY], ref waitingToMatch);
                            waitingToMatch = true;
                            needsToCheckForWin = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Either icon may be null, so this also moves an icon into an empty cell. Each icon takes the
    /// other frame's grid coordinates, the IconCollection entries at both frames are exchanged, and
    /// each icon slides to the other frame's position over TILESPEED seconds.
    /// </summary>
    public void SwapTiles(IconController t1, IconController t2, FrameController f1, FrameController f2, ref bool waitingToMatch)
    {
        if (t1 != null)
        {
            t1.gridX = f2.gridX;
            t1.gridY = f2.gridY;
        }

        if (t2 != null)
        {
            t2.gridX = f1.gridX;
            t2.gridY = f1.gridY;
        }

        // Both assignments index by the frames' coordinates, not the icons' coordinates that were
        // just rewritten above.
        IconCollection[f1.gridX][f1.gridY] = t2;
        IconCollection[f2.gridX][f2.gridY] = t1;

        // Swapping two empty cells leaves waitingToMatch as it was.
        if (t1 != null || t2 != null)
            waitingToMatch = true;

        // The slides run as coroutines on the GameState object, and they start only after
        // IconCollection already holds the new layout.
        if (t1 != null)
            Singleton<GameState>.Instance.StartCoroutine(t1.MoveTo(f2.transform.position, TILESPEED));

        if (t2 != null)
            Singleton<GameState>.Instance.StartCoroutine(t2.MoveTo(f1.transform.position, TILESPEED));
    }
}
