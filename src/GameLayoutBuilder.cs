/*
 * Builds the on-screen grid for the loaded level, then drives the turn loop each frame. After the
 * level info panel raises its completion event, DrawGrid fills the FrameCollection and
 * IconCollection of GameState's loaded level with one frame per cell, plus an icon wherever the
 * starting grid is not empty. Selecting two frames swaps their tiles and raises waitingToGravity.
 * Update then runs gravity, match finding and the win test in that order, each only while
 * GameState.CanUserSelect holds. The three flags are the only hand-off between those steps, and
 * cascade.cascadeCount counts consecutive match passes that each found something.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLayoutBuilder : MonoBehaviour
{
    public const int DEFAULTFRAME = 0;
    public const int DEFAULTSELFRAME = 1;
    public const int DEFAULTHINT = 2;

    /// <summary>
    /// SCALE and WIDTH are divided by the grid size, so a larger grid gets smaller tiles in the
    /// same area. On a 5x5 grid each tile is scaled 5.26 and placed 21 units from its neighbour.
    /// </summary>
    private const float SCALE = 26.3f;
    private const float WIDTH = 105f;

    /// <summary>
    /// Total seconds that DrawGridSlow spreads across all cells.
    /// </summary>
    private const float GRIDSPEED = 1.0f;

    [RequiredField]
    public Transform bottomLeft;
    [RequiredField]
    public FrameController framePrefab;
    [RequiredField]
    public IconController iconPrefab;
    [RequiredField]
    public Transform TempItemHolder;
    [RequiredField]
    public LevelInfoController levelInfo;
    [RequiredField]
    public LevelResultController levelResult;
    [RequiredField]
    public CascadeBarController cascade;

    public Sprite[] customFrames;

    /// <summary>
    /// Starts true so that the first settled frame after the build runs a win test.
    /// </summary>
    private bool needsToCheckForWin = true;
    private bool waitingToMatch;
    private bool waitingToGravity;
    public int gridSize = 5;
    private CameraShake shake;

    void Awake()
    {
        // The CameraShake must be on this same GameObject, because ProcessMatches writes its shake
        // field.
        shake = this.gameObject.GetComponent<CameraShake>();
    }
	void Start ()
    {
        // Score, moves and the best cascade chain are reset for each level before any tile is
        // drawn.
        Singleton<GameState>.Instance.gameScore = 0;
        Singleton<GameState>.Instance.moveCount = 0;
        Singleton<GameState>.Instance.cascadeChain = 0;

        // The grid is built only once the level info panel reports that it is complete.
        levelInfo.IsComplete += new LevelInfoController.OnIsCompleteEvent(ReadyToBuild);
    }

    void ReadyToBuild()
    {
        // Started by name, so Unity looks up the DrawGrid coroutine at run time.
        StartCoroutine("DrawGrid");
    }
	
	void Update ()
    {
        // Gravity comes first each frame. ProcessGravity clears waitingToGravity and raises
        // waitingToMatch only when an icon moved, so a pass that moves nothing ends the cascade.
        if (waitingToGravity && Singleton<GameState>.Instance.CanUserSelect())
        {
            // Go gravity BEFORE match again
            Singleton<GameState>.Instance.loadedLevel.ProcessGravity(ref waitingToGravity, ref waitingToMatch, ref needsToCheckForWin);

            // If there are no more matches, clear the "cascade count"
            if (!waitingToMatch)
                cascade.cascadeCount = 0;
        }

        // A match pass sets waitingToGravity again whenever it removes icons, so gravity and
        // matching alternate across frames until a pass finds nothing.
        if (waitingToMatch && Singleton<GameState>.Instance.CanUserSelect())
        {
            ProcessMatches();
        }

        // The win test waits for a settled board, with no gravity or match pending.
        if (needsToCheckForWin && !waitingToMatch && !waitingToGravity && Singleton<GameState>.Instance.CanUserSelect())
        {
            TestForWin();
        }
	}

    private void TestForWin()
    {
        // Cleared first so the test runs once per settled board; ProcessMatches sets it again.
        needsToCheckForWin = false;

        GameLevel.LevelState win = Singleton<GameState>.Instance.loadedLevel.TestForWin(Singleton<GameState>.Instance.gameScore, Singleton<GameState>.Instance.moveCount, Singleton<GameState>.Instance.cascadeChain);

        // IN_PROGRESS matches neither branch and leaves play running. Each outcome adds a blocking
        // entry before its result coroutine starts.
        if (win == GameLevel.LevelState.WIN)
        {
            Singleton<GameState>.Instance.AddBlocking();
            StartCoroutine(levelResult.ShowResult(true));
        }
        if (win == GameLevel.LevelState.LOSE)
        {
            Singleton<GameState>.Instance.AddBlocking();
            StartCoroutine(levelResult.ShowResult(false));
        }
    }

    private void FrameSelected(GameObject g)
    {
        // Every selection counts selections across the whole grid. The swap happens only when
        // exactly two frames are selected, and SwapSelectedTiles clears both.
        if (IsReadyToSwapTiles())
        {
            SwapSelectedTiles();

            // Go gravity AFTER swap
            waitingToGravity = true;
        }
    }

    private void ProcessMatches()
    {
        waitingToMatch = false;
        needsToCheckForWin = true;

        // Each earlier consecutive match pass adds a tenth to the multiplier, so with cascadeCount
        // 3 matches score at 1.3x.
        float currentMultiplier = 1f + (cascade.cascadeCount / 10f);
        bool foundMatch = false;
        for (int iX = 0; iX < gridSize; iX++)
        {
            for (int iY = 0; iY < gridSize; iY++)
            {
                // The loop indices are passed crossed, iY first. On the square grid this still
                // visits every cell once.
                if (Singleton<GameState>.Instance.loadedLevel.FindMatches(iY, iX, currentMultiplier))
                {
                    waitingToGravity = true;
                    foundMatch = true;
                }
            }
        }

        if (foundMatch)
        {
            // The shake starts from the second consecutive match pass, because the first pass
            // after a move sees cascadeCount 0.
            if (cascade.cascadeCount > 0)
                shake.shake = 0.2f;

            cascade.cascadeCount++;

            // cascadeChain keeps the longest run of consecutive match passes this level;
            // CASCADE_COUNT levels compare it with minCount.
            if (cascade.cascadeCount > Singleton<GameState>.Instance.cascadeChain)
                Singleton<GameState>.Instance.cascadeChain = cascade.cascadeCount;
        }
        else
        {
            // A pass with no match ends the cascade.
            cascade.cascadeCount = 0;
        }
    }

    private bool IsReadyToSwapTiles()
    {
        Dictionary<int, Dictionary<int, FrameController>> frames = Singleton<GameState>.Instance.loadedLevel.FrameCollection;

        int selectCount = 0;
        for (int iX = 0; iX < gridSize; iX++)
        {
            for (int iY = 0; iY < gridSize; iY++)
            {
                if (frames[iX][iY].IsSelected)
                    selectCount++;
            }
        }

        // Exactly two selections are required; one, three or more leave the tiles in place.
        return (2 == selectCount);
    }

    private void SwapSelectedTiles()
    {
        FrameController first = null;
        FrameController second = null;
        IconController t1 = null;
        IconController t2 = null;

        for (int iX = 0; iX < gridSize; iX++)
        {
            for (int iY = 0; iY < gridSize; iY++)
            {
                if (Singleton<GameState>.Instance.loadedLevel.FrameCollection[iX][iY].IsSelected)
                {
                    Singleton<GameState>.Instance.loadedLevel.FrameCollection[iX][iY].SetSelected(false);

                    // Cells are scanned column by column from x 0. So first is the selected cell
                    // with the lower x, or the lower y within the same column. The icons taken are
                    // the ones at those cells and may be null.
                    if (first == null)
                    {
                        t1 = Singleton<GameState>.Instance.loadedLevel.IconCollection[iX][iY];
                        first = Singleton<GameState>.Instance.loadedLevel.FrameCollection[iX][iY];
                    }
                    else
                    {
                        t2 = Singleton<GameState>.Instance.loadedLevel.IconCollection[iX][iY];
                        second = Singleton<GameState>.Instance.loadedLevel.FrameCollection[iX][iY];
                    }
                }
            }
        }
        // The move is counted before SwapTiles moves the icons and raises waitingToMatch.
        Singleton<GameState>.Instance.moveCount++;
        Singleton<GameState>.Instance.loadedLevel.SwapTiles(t1, t2, first, second, ref waitingToMatch);
    }

    private System.Collections.IEnumerator DrawGrid()
    {
        // Blocking wraps the whole build and is removed only after the chosen draw coroutine
        // finishes.
        Singleton<GameState>.Instance.AddBlocking();
        // gridSize follows the level, so the Update loops and the layout both use the loaded size.
        gridSize = Singleton<GameState>.Instance.loadedLevel.size;

        Vector2 pos = new Vector2(bottomLeft.position.x, bottomLeft.position.y);
        float currentScale = (SCALE / gridSize);
        Vector3 vectorScale = new Vector3(currentScale, currentScale, 1);
        float iconSize = (WIDTH / gridSize);

        // Fresh collections are made for each build. Each column dictionary is created here so
        // DrawGridItem can add rows to it in any order.
        Singleton<GameState>.Instance.loadedLevel.FrameCollection = new Dictionary<int, Dictionary<int, FrameController>>();
        Singleton<GameState>.Instance.loadedLevel.IconCollection = new Dictionary<int, Dictionary<int, IconController>>();

        for (int iX = 0; iX < gridSize; iX++)
        {
            Singleton<GameState>.Instance.loadedLevel.FrameCollection.Add(iX, new Dictionary<int, FrameController>());
            Singleton<GameState>.Instance.loadedLevel.IconCollection.Add(iX, new Dictionary<int, IconController>());
        }

        // Grids under 7 appear one cell at a time; larger grids appear in diagonal waves.
        if (gridSize < 7)
            yield return StartCoroutine(DrawGridSlow(iconSize, pos, vectorScale));
        else
            yield return StartCoroutine(DrawGridFast(iconSize, pos, vectorScale));

        Singleton<GameState>.Instance.RemoveBlocking();
    }

    private System.Collections.IEnumerator DrawGridSlow(float iconSize, Vector2 gridBottomLeft, Vector3 vectorScale)
    {
        // Spreads GRIDSPEED over all cells. A 5x5 grid waits 0.04 s after each of its 25 cells,
        // about one second in all.
        float timeBetweenIcons = GRIDSPEED / (gridSize * gridSize);

        for (int posX = 0; posX < gridSize; posX++)
        {
            for (int posY = 0; posY < gridSize; posY++)
            {
                DrawGridItem(posX, posY, gridBottomLeft, vectorScale, iconSize);

                yield return new WaitForSeconds(timeBetweenIcons);
            }
        }
    }

    private System.Collections.IEnumerator DrawGridFast(float iconSize, Vector2 gridBottomLeft, Vector3 vectorScale)
    {
        float timeBetweenIcons = 0.05f;

        // The first loop draws the anti-diagonals with x + y from 0 to gridSize - 1, starting at
        // the bottom-left corner. The second loop draws x + y from gridSize to 2*gridSize - 2. A
        // 7x7 grid is therefore drawn in 13 waves with 0.65 s of waiting.
        for (int row = 0; row < gridSize; row++)
        {
            for (int x = 0; x <= row; x++)
            {
                DrawGridItem(x, row - x, gridBottomLeft, vectorScale, iconSize);
            }
            yield return new WaitForSeconds(timeBetweenIcons);
        }

        for (int col = 1; col < gridSize; col++)
        {
            for (int y = gridSize - 1; y >= col; y--)
            {
                // As y runs from gridSize - 1 down to col, x runs from col up to gridSize - 1,
                // which keeps x + y fixed at col + gridSize - 1 for the whole wave.
                DrawGridItem(col + (gridSize - 1) - y, y, gridBottomLeft, vectorScale, iconSize);
            }
            yield return new WaitForSeconds(timeBetweenIcons);
        }
    }

    private void DrawGridItem(int posX, int posY, Vector2 gridBottomLeft, Vector3 vectorScale, float iconSize)
    {
        // Cell (0,0) sits at bottomLeft; x grows to the right and y grows upward, iconSize apart.
        Vector2 glPos = new Vector2(gridBottomLeft.x + iconSize * posX, gridBottomLeft.y + iconSize * posY);

        FrameController frame = Instantiate(framePrefab, glPos, Quaternion.identity);
        // Frame sprites come from customFrames at the indexes ColourScheme gives for each frame
        // kind.
        frame.SelectedIcon.GetComponent<SpriteRenderer>().sprite = customFrames[Singleton<ColourScheme>.Instance.GetFrameIndex("selected_frame")];
        // The key uses the same "x,y" text that GameLevel writes when it reads hint cells.
        if (Singleton<GameState>.Instance.loadedLevel.hintFrames.ContainsKey(posX + "," + posY))
        {
            frame.UnselectedIcon.GetComponent<SpriteRenderer>().sprite = customFrames[Singleton<ColourScheme>.Instance.GetFrameIndex("hint_frame")];
        }
        else
        {
            frame.UnselectedIcon.GetComponent<SpriteRenderer>().sprite = customFrames[Singleton<ColourScheme>.Instance.GetFrameIndex("frame")];
        }

        frame.transform.SetParent(TempItemHolder);
        frame.transform.localScale = vectorScale;
        // The frame is stored under its column and then its row, the same indices that SwapTiles
        // later reads from gridX and gridY.
        Singleton<GameState>.Instance.loadedLevel.FrameCollection[posX].Add(posY, frame);
        frame.OnSelect += new FrameController.OnSelectEvent(FrameSelected);
        frame.gridX = posX;
        frame.gridY = posY;

        // -1 marks an empty cell. A null entry is still added so that every cell has a key for
        // later lookups.
        if (Singleton<GameState>.Instance.loadedLevel.StartingGrid[posX][posY] == -1)
        {
            Singleton<GameState>.Instance.loadedLevel.IconCollection[posX].Add(posY, null);
        }
        else
        {
            IconController icon = Instantiate(iconPrefab, glPos, Quaternion.identity);
            icon.transform.SetParent(TempItemHolder);
            icon.value = Singleton<GameState>.Instance.loadedLevel.StartingGrid[posX][posY];
            icon.transform.localScale = vectorScale;
            // When the icon removes itself, the level clears its cell and records whether a
            // dontKill icon was lost.
            icon.OnRemoveMe += new IconController.OnRemoveMeEvent(Singleton<GameState>.Instance.loadedLevel.IconDestroyed);
            icon.gridX = posX;
            icon.gridY = posY;
            Singleton<GameState>.Instance.loadedLevel.IconCollection[posX].Add(posY, icon);
        }
    }
}
