/*
 * Each test drives the game from its first scene through the player's text commands (press, tap,
 * key, slide, wait, scene). It then checks what the stubs let it see: the active scene's name, the
 * lines the game printed into Output, stored PlayerPrefs values and fields of the GameState
 * singleton. The base class resets the engine and gives every test a settings file of its own, so
 * a test can seed PlayerPrefs before Start and read them afterwards. Where timing matters, a test
 * starts an action directly and steps frames itself with Engine.RunFrame or Frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each job of shared/JOBS.md, played through the host's scenes.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void StartingOpensTheMenuWithMusicAtTheFirstRunStep()
    {
        player.Start();

        Assert.Equal("menu", Scene);
        Assert.Contains("playing: Canton_Snow-Break-160 at 0.1", Output);
    }

    [Fact]
    public void LevelMenuListsTheGroupWithBestScoresAndOpensTheChosenLevel()
    {
        // The best score and moves are seeded before Start so the menu reads them; the keys are
        // "score_" and "moves_" followed by the level's name as LevelList spells it.
        PlayerPrefs.SetInt("score_first_steps", 120);
        PlayerPrefs.SetInt("moves_first_steps", 1);
        player.Start();

        Assert.Contains("[First Steps | Clear every tile | Best | 120 | Moves | 1]", Output);
        Assert.Contains("[Points Please | Score 100 in two moves]", Output);
        // Only first_steps has stored results, so the test expects 1 done out of the group's four
        // levels.
        Assert.Contains("LevelsDone: 1/4", Output);

        player.Do("press Points Please");

        Assert.Equal("mainlevel", Scene);
        GameState state = Singleton<GameState>.Instance;
        Assert.Equal("points_please", state.nextLevelName);
        Assert.Equal("beginner", state.nextLevelAchievementGroup);
        Assert.Equal(new[] { "first_steps", "points_please", "chain_reaction", "keep_the_sixes" }, state.LevelList);
    }

    [Fact]
    public void OpeningALevelShowsItsInfoInEitherFormatAndTheTapStartsTheBoard()
    {
        player.Start();
        player.Do("press First Steps");
        Assert.Contains("[First Steps | Clear every tile | none]", Output);
        Assert.Contains("gravity: none", Output);
        // The board is not built until LevelInfo is tapped, so the loaded level has no
        // IconCollection yet.
        Assert.Null(Level.IconCollection);

        player.Do("key escape");
        player.Do("press Points Please");
        Assert.Contains("[Points Please | Score 100 in two moves | GravityDirection]", Output);
        Assert.Contains("gravity: ←", Output);

        player.Do("press LevelInfo");
        // FindObjectsOfType skips destroyed and inactive objects, so this passes whether the panel
        // was hidden or destroyed.
        Assert.DoesNotContain(Object.FindObjectsOfType<Button>(), b => b.name == "LevelInfo");
        // Carriage returns are removed so the printed rows match whichever line ending the console
        // uses.
        Assert.Contains(" 2  2 (1) 2  3 \n 1  1 (2) 1  3 \n", Output.Replace("\r", ""));
    }

    [Fact]
    public void PlayingASwapCascadesScoresShakesAndPlaysDrums()
    {
        Open("Chain Reaction");
        CascadeBarController bar = Object.FindObjectOfType<CascadeBarController>();
        CameraShake shake = Object.FindObjectOfType<CameraShake>();
        player.Do("tap 2 0");
        Assert.Contains("[2]", Output);

        // The second tap of the swap is sent by hand instead of through the player, so the loop
        // below sees every frame of the cascade.
        Level.FrameCollection[5][0].gameObject.SendMessage("OnMouseDown");
        float highestBar = 0;
        bool shook = false;
        // 120 frames at the stub's 1/30 s each give four seconds of game time. The bar's peak and
        // any shake are collected across the frames, because the checks look only at the highest
        // value and at whether the shake was ever positive.
        for (int frame = 0; frame < 120; frame++)
        {
            Engine.RunFrame();
            highestBar = System.Math.Max(highestBar, bar.progressBar.transform.localScale.y);
            shook |= shake.shake > 0;
        }

        GameState state = Singleton<GameState>.Instance;
        Assert.Equal(1, state.moveCount);
        Assert.Equal(63, state.gameScore);
        Assert.Equal(2, state.cascadeChain);
        Assert.Equal(0.2f, highestBar, 3);
        Assert.True(shook);
        Assert.Equal("63", GameObject.Find("Score").GetComponent<Text>().text);
        string[] floating = Object.FindObjectsOfType<FloatingPointsController>().Select(p => p.displayText).Where(t => t != "x").ToArray();
        // The six values add up to 3 × 10 + 3 × 11 = 63, the score checked above. They are sorted
        // so the check does not depend on the order in which they were found.
        Assert.Equal(new[] { "10", "10", "10", "11", "11", "11" }, floating.OrderBy(t => t));
        Assert.Equal(14 - 6, Object.FindObjectsOfType<ParticleSystem>().Length);

        player.Do("wait 1");
        Assert.Contains("sound: drums/d8 at 1\nsound: drums/d2 at 1", Output.Replace("\r", ""));
    }

    [Fact]
    public void BoardsUnderSevenDrawOneCellAtATimeAndLargerOnesByDiagonals()
    {
        player.Start();
        player.Do("press First Steps");
        // Calling Clicked directly starts the draw without a player command, so the Frames call
        // alone decides how many frames the draw has had.
        Object.FindObjectOfType<LevelInfoController>().Clicked();
        Frames(2);
        // After two frames a board under seven has two cells, one per frame.
        Assert.Equal(2, Level.FrameCollection.Sum(column => column.Value.Count));

        player.Do("key escape");
        player.Do("press Chain Reaction");
        Object.FindObjectOfType<LevelInfoController>().Clicked();
        Frames(2);
        // After two frames the first two diagonals of the larger board are drawn: 0,0, then 0,1
        // and 1,0. The keys are sorted as strings.
        Assert.Equal(new[] { "0,0", "0,1", "1,0" },
            Level.FrameCollection.SelectMany(column => column.Value.Keys.Select(y => column.Key + "," + y)).OrderBy(k => k));

        player.Do("wait 1");
        // A further second of frames completes the board with all 49 cells.
        Assert.Equal(49, Level.FrameCollection.Sum(column => column.Value.Count));
    }

    [Fact]
    public void WinningKeepsTheBestScoreAndMovesWhileLosingKeepsNothing()
    {
        Open("First Steps");
        player.Do("tap 2 1");
        player.Do("tap 2 0");
        Assert.Contains("[You Win!]", Output);
        // The -1 default tells a missing key apart from a stored zero.
        Assert.Equal(120, PlayerPrefs.GetInt("score_first_steps", -1));
        Assert.Equal(1, PlayerPrefs.GetInt("moves_first_steps", -1));

        player.Do("key escape");
        player.Do("press Points Please");
        player.Do("press LevelInfo");
        // Two swaps back and forth use up both moves the level allows without reaching 100, so the
        // level is lost.
        player.Do("tap 0 0");
        player.Do("tap 0 1");
        player.Do("tap 0 0");
        player.Do("tap 0 1");
        Assert.Contains("[You lost. Try again.]", Output);
        // A loss stores nothing, so the key is still absent and the default comes back.
        Assert.Equal(-1, PlayerPrefs.GetInt("score_points_please", -1));
    }

    [Fact]
    public void DestroyingADontKillTileLosesTheLevel()
    {
        Open("Keep the Sixes");
        player.Do("tap 4 1");
        player.Do("tap 3 2");

        Assert.Contains("[You lost. Try again.]", Output);
    }

    [Fact]
    public void AfterTheResultComeTheNextLevelTheMenuOrARetryEachWithAnAd()
    {
        Open("Keep the Sixes");
        player.Do("tap 3 0");
        player.Do("tap 4 0");
        player.Do("press Next");
        Assert.Equal("menu", Scene);
        Assert.Contains("interstitial ad shown", Output);

        Open("Chain Reaction");
        player.Do("tap 2 0");
        player.Do("tap 5 0");
        player.Do("press Next");
        Assert.Equal("keep_the_sixes", Singleton<GameState>.Instance.nextLevelName);
        Assert.Contains("[Keep the Sixes | Clear the tiles but never break a six | GravityDirection]", Output);

        player.Do("press LevelInfo");
        player.Do("tap 4 1");
        player.Do("tap 3 2");
        // Splitting on the message gives one more piece than there are occurrences; comparing the
        // counts before and after the retry shows exactly one new ad.
        int ads = Output.Split("interstitial ad shown").Length;
        player.Do("press You lost. Try again.");
        Assert.Equal("keep_the_sixes", Singleton<GameState>.Instance.nextLevelName);
        Assert.Equal("mainlevel", Scene);
        Assert.Equal(ads + 1, Output.Split("interstitial ad shown").Length);
    }

    [Fact]
    public void LeavingALevelMidDrawReturnsToTheMenuAndTheNextLevelStillPlays()
    {
        player.Start();
        player.Do("press First Steps");
        Object.FindObjectOfType<LevelInfoController>().Clicked();
        // A single frame leaves the board only partly drawn when escape is pressed.
        Frames(1);
        player.Do("key escape");
        Assert.Equal("menu", Scene);

        player.Do("press First Steps");
        player.Do("press Exit");
        Assert.Equal("menu", Scene);

        Open("First Steps");
        player.Do("tap 2 1");
        player.Do("tap 2 0");
        Assert.Contains("[You Win!]", Output);
    }

    [Fact]
    public void SettingsStoreBothVolumesAndTheVolumeButtonCycles()
    {
        player.Start();
        player.Do("press Volume");
        Assert.Equal(0, PlayerPrefs.GetInt("volume"));
        player.Do("press Volume");
        // Across three presses the stored volume steps 0, 3, 2, going from 0 back up to 3.
        Assert.Equal(3, PlayerPrefs.GetInt("volume"));
        Assert.Contains("[Volume: volume3]", Output);
        player.Do("press Volume");
        Assert.Contains("[Volume: volume2]", Output);

        player.Do("press Settings");
        Assert.Equal("settings", Scene);
        player.Do("press Music -");
        // "Music -" lowers the stored 2 to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("volume"));
        Assert.Contains("playing: Canton_Snow-Break-160 at 0.1", Output);

        player.Do("slide Effects 1");
        Assert.Equal(1, PlayerPrefs.GetInt("fx_volume"));
        Assert.Contains("playing: drums/d2 at 0.33", Output);
        player.Do("press Effects +");
        player.Do("press Effects +");
        player.Do("press Effects +");
        // Three presses from 1 end at 3, not 4, so the effects volume stops at 3.
        Assert.Equal(3, PlayerPrefs.GetInt("fx_volume"));
        Assert.Contains("Effects: 3", Output);
    }

    [Fact]
    public void ChoosingAThemeStoresItRecoloursAndMarksItCurrent()
    {
        player.Start();
        player.Do("press Settings");
        Assert.Contains("[default | SelectedImage | background #1E2A38 | button #4682B4 | text #F0F0F0]\n[sunset | background #602830 | button #E6783C | text #FFE6C8]",
            Output.Replace("\r", ""));

        player.Do("press sunset");

        Assert.Equal("sunset", PlayerPrefs.GetString("scheme"));
        Assert.Contains("[sunset | SelectedImage", Output);
        // Colours are turned into Color32 so they can be compared as hex; an opaque colour prints
        // as six digits.
        Assert.Equal("#602830", ((Color32)Object.FindObjectOfType<Camera>().backgroundColor).ToString());
        Assert.Equal("#FFE6C8", ((Color32)GameObject.Find("Title").GetComponent<Text>().color).ToString());
    }

    [Fact]
    public void CreditsOpenTheirLinksAndTheRatingScreen()
    {
        player.Start();
        player.Do("scene credits");
        player.Do("press Icons");
        Assert.Contains("open url: https://icons-artist.example/", Output);
        player.Do("key escape");
        Assert.Equal("menu", Scene);

        player.Do("scene credits");
        player.Do("press RateMe");
        Assert.Equal("rateapp", Scene);
    }

    [Fact]
    public void RatingScreenMarksTheAskHidesSocialAndShowsBackAfterRating()
    {
        PlayerPrefs.SetInt("hide_social", 1);
        player.Start();
        player.Do("scene rateapp");
        // Merely opening the rating screen stores 1 under RATING_ID.
        Assert.Equal(1, PlayerPrefs.GetInt(RateMeController.RATING_ID));
        // GameObject.Find also misses inactive objects, so these checks pass whether Social and
        // BackButton are hidden or absent.
        Assert.Null(GameObject.Find("Social"));
        Assert.Null(GameObject.Find("BackButton"));

        player.Do("press RateApp");
        Assert.Contains("open url: market://details?id=com.example.puzzlegame/", Output);
        Assert.NotNull(GameObject.Find("BackButton"));

        player.Do("press NoThanks");
        Assert.Equal("menu", Scene);
    }

    [Fact]
    public void TweetingOpensTheTweetPageWithTheMessageEscaped()
    {
        TwitterController.PostMessage("I won & scored 100!");

        // UrlEncode writes the spaces as + and & as %26, and leaves ! as it is.
        Assert.Contains("open url: https://twitter.com/intent/tweet?text=I+won+%26+scored+100!&lang=en", Output);
    }

    [Fact]
    public void SaveIconShowsTheIconOrHidesIconAndText()
    {
        // The save screen is built by hand without Start, with a Text on the screen object and an
        // Image on a child for the icon.
        GameObject screen = new GameObject("SaveScreen");
        screen.AddComponent<Text>();
        SaveIconController save = screen.AddComponent<SaveIconController>();
        save.SaveIcon = new GameObject("Icon", screen.transform).AddComponent<Image>();

        save.SetIcon(3);
        // Resources.Load names each placeholder after its path, so the sprite's name shows which
        // file SetIcon asked for.
        Assert.Equal("Icon.1_03", save.SaveIcon.sprite.name);
        Assert.True(save.SaveIcon.gameObject.activeSelf);

        save.SetIcon(0);
        Assert.False(save.SaveIcon.gameObject.activeSelf);
        // Setting 0 hides both the icon and the whole screen; the next call with 2 shows the
        // screen again.
        Assert.False(screen.activeSelf);

        save.SetIcon(2);
        Assert.True(screen.activeSelf);
    }

    [Fact]
    public void TheCameraKeepsTheSameWidthOnAnyScreen()
    {
        Screen.width = 1920;
        Screen.height = 1080;
        player.Start();
        // The view keeps its width fixed: 33.75 × 1920 / 1080 = 60 and 106.667 × 1080 / 1920 = 60,
        // so half the view is 60 units wide in both cases.
        Assert.Equal(33.75f, Object.FindObjectOfType<Camera>().orthographicSize, 3);

        Screen.width = 1080;
        Screen.height = 1920;
        player.Do("scene settings");
        Assert.Equal(106.667f, Object.FindObjectOfType<Camera>().orthographicSize, 3);
    }
}
