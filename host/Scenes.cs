// The host's scenes, standing in for the game's scene files: each builder makes the objects its
// scene holds, with their fields and button wiring set, and blank placeholder sprites for art.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register puts one builder per scene name into Engine.scenes. When a scene loads, Engine removes
/// the old roots and runs the builder with waking held back, and only afterwards sends Awake and
/// OnEnable. So every field a builder sets after AddComponent is in place before that component's
/// Awake reads it.
/// </summary>
public static class Scenes
{
    /// <summary>The level file that the menu lists.</summary>
    public const string LEVEL_GROUP = "beginner";

    /// <summary>
    /// These are set only by MakePrefabs, which Register runs, so Register must come before the
    /// first scene load or the builders hand null prefabs to the menus and the board.
    /// </summary>
    static FrameController framePrefab;
    static IconController iconPrefab;
    static MenuButtonController menuButtonPrefab;
    static ThemeSelectorController themeSelectorPrefab;

    public static void Register()
    {
        MakePrefabs();
        // The keys are the names SceneManager.LoadScene is called with, such as "menu" at start
        // and "mainlevel" from the level menu; a name missing here is only logged by
        // Engine.LoadNow, and the current scene stays.
        Engine.scenes["menu"] = Menu;
        Engine.scenes["mainlevel"] = MainLevel;
        Engine.scenes["settings"] = Settings;
        Engine.scenes["credits"] = Credits;
        Engine.scenes["rateapp"] = RateApp;
    }

    static GameObject Make(string name, Transform parent = null)
    {
        // An object made with no parent is a root, and each scene load destroys every root that is
        // not kept, together with its children.
        return new GameObject(name, parent);
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>Makes the object a button that calls the method on the target when pressed.</summary>
    static Button Wire(GameObject g, Object target, string method, params object[] args)
    {
        // Every wired button carries an Image: Player.Label reads its overrideSprite, and
        // MainLevel takes the result panel's next and redo images from it.
        g.AddComponent<Image>();
        Button button = g.AddComponent<Button>();
        // The extra arguments travel with the call, as VolumeSlider's 1 and -1 and each credit's
        // own object show.
        button.onClick.AddCall(target, method, args);
        return button;
    }

    static Sprite Art(string name)
    {
        return Resources.Load<Sprite>(name);
    }

    static void Colour(GameObject g, string colourId, string pressedColourId = "")
    {
        ColourSchemeController colour = g.AddComponent<ColourSchemeController>();
        colour.ColourId = colourId;
        colour.PressedColourId = pressedColourId;
    }

    static GameObject MakeCamera()
    {
        // Each scene's camera comes from here, coloured by the "background" id, and Player prints
        // its colour as the background.
        GameObject camera = Make("Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<PositionCamera>();
        Colour(camera, "background");
        return camera;
    }

    static GameObject ExitButton()
    {
        GameObject exit = Make("Exit");
        Wire(exit, exit.AddComponent<ExitButtonController>(), "Clicked");
        Colour(exit, "button", "button_pressed");
        return exit;
    }

    static void MakePrefabs()
    {
        GameObject frame = GameObject.Prefab("Frame");
        framePrefab = frame.AddComponent<FrameController>();
        framePrefab.SelectedIcon = Make("Selected", frame.transform);
        framePrefab.SelectedIcon.AddComponent<SpriteRenderer>();
        framePrefab.UnselectedIcon = Make("Unselected", frame.transform);
        framePrefab.UnselectedIcon.AddComponent<SpriteRenderer>();

        GameObject explosion = GameObject.Prefab("Explosion");
        explosion.AddComponent<ParticleSystem>();
        // Each explosion copy starts with this timer disabled too, because Clone copies the
        // enabled flag.
        DestroyAfterSeconds lifetime = explosion.AddComponent<DestroyAfterSeconds>();
        lifetime.seconds = 1;
        lifetime.enabled = false;

        GameObject points = GameObject.Prefab("Points");
        points.AddComponent<TextMesh>();
        points.AddComponent<MeshRenderer>();
        // Player.Observe takes an enabled Animator as a float under way, printing the points and
        // sending AnimationComplete at once, so a copy counts as floating only after something
        // enables it.
        points.AddComponent<Animator>().enabled = false;

        GameObject icon = GameObject.Prefab("Icon");
        icon.AddComponent<SpriteRenderer>();
        iconPrefab = icon.AddComponent<IconController>();
        // Explosion and Points are not children of Icon, so every icon copy still points at these
        // same prefab objects, since Clone remaps only references into the copied tree;
        // ExplosionPoint is a child, so each copy gets its own.
        iconPrefab.Explosion = explosion;
        iconPrefab.ExplosionPoint = Make("ExplosionPoint", icon.transform).transform;
        iconPrefab.Points = points.AddComponent<FloatingPointsController>();

        GameObject menuButton = GameObject.Prefab("MenuButton");
        menuButtonPrefab = menuButton.AddComponent<MenuButtonController>();
        // The prefab's button calls the prefab's own controller, and Clone turns that reference
        // towards each copy's controller, so each listed level's button calls Selected on its own
        // copy.
        Wire(menuButton, menuButtonPrefab, "Selected");
        menuButtonPrefab.textName = Label("Name", menuButton.transform);
        menuButtonPrefab.textDesc = Label("Description", menuButton.transform);
        // Player.Label joins a button's non-empty texts with " | ", so these fixed captions always
        // show while an empty score or move count is left out.
        menuButtonPrefab.textScoreLabel = Label("ScoreLabel", menuButton.transform, "Best");
        menuButtonPrefab.textScore = Label("Score", menuButton.transform);
        menuButtonPrefab.textMovesLabel = Label("MovesLabel", menuButton.transform, "Moves");
        menuButtonPrefab.textMoves = Label("Moves", menuButton.transform);

        GameObject selector = GameObject.Prefab("ThemeSelector");
        themeSelectorPrefab = selector.AddComponent<ThemeSelectorController>();
        Wire(selector, themeSelectorPrefab, "ThemeClicked");
        Label("ThemeName", selector.transform);
        Make("SelectedImage", selector.transform).AddComponent<Image>();
        foreach (string colourKey in new[] { "background", "button", "text" })
        {
            // Player.Label shows each of these swatches as its name followed by its colour.
            Make(colourKey, selector.transform).AddComponent<RawImage>();
        }
    }

    static void Menu()
    {
        MakeCamera();
        Make("GameLauncher").AddComponent<GameLauncher>();

        GameObject menu = Make("LevelsMenu");
        LevelsMenuController levels = menu.AddComponent<LevelsMenuController>();
        // Both menus read this in Awake, which Engine runs only after this builder returns, so
        // setting it after AddComponent is in time.
        levels.levelFile = LEVEL_GROUP;
        levels.menuContent = Make("Content", menu.transform).transform;
        levels.buttonPrefab = menuButtonPrefab;

        LevelsCompletedController completed = Make("LevelsDone").AddComponent<LevelsCompletedController>();
        completed.levelFile = LEVEL_GROUP;
        // The field is private, so it is set by reflection; GetField gives null if
        // LevelsCompletedController has no instance field of that name, and SetValue then throws
        // while the menu is built.
        typeof(LevelsCompletedController).GetField("textField", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(completed, completed.gameObject.AddComponent<Text>());

        GameObject settings = Make("Settings");
        Wire(settings, settings.AddComponent<SettingsController>(), "SettingsClicked");

        GameObject volume = Make("Volume");
        VolumeButtonController volumeButton = volume.AddComponent<VolumeButtonController>();
        volumeButton.volumeImages = new[] { Art("volume0"), Art("volume1"), Art("volume2"), Art("volume3") };
        Wire(volume, volumeButton, "VolumeChange");
    }

    static void MainLevel()
    {
        // The score board comes first, so it listens before the board resets the score.
        Label("Score", null, "0").gameObject.AddComponent<ScoreBoardController>();

        GameObject panel = Make("LevelInfo");
        LevelInfoController info = panel.AddComponent<LevelInfoController>();
        // The whole panel is the button: pressing it runs LevelInfoController.Clicked, which
        // clears blocking, hides the panel and raises IsComplete.
        Wire(panel, info, "Clicked");
        info.levelName = Label("LevelName", panel.transform);
        info.levelDescription = Label("LevelDescription", panel.transform);
        info.gravityInfo = Make("Gravity", panel.transform).AddComponent<GravityInfoController>();
        // Player turns this image's z rotation into quarter turns and prints it as an arrow, or
        // none while the image is inactive.
        info.gravityInfo.GravityDirection = Make("GravityDirection", info.gravityInfo.transform).AddComponent<Image>();
        info.gravityInfo.GravityDirection.sprite = Art("arrow");
        info.gravityInfo.GravityNone = Label("GravityNone", info.gravityInfo.transform, "none");

        GameObject bar = Make("CascadeBar");
        bar.AddComponent<AudioSource>();
        CascadeBarController cascade = bar.AddComponent<CascadeBarController>();
        cascade.progressBar = Make("Progress", bar.transform);
        // Player prints this object's y scale, to one decimal, as the bar's fill.
        cascade.progressBar.AddComponent<SpriteRenderer>();

        GameObject result = Make("Result");
        LevelResultController levelResult = result.AddComponent<LevelResultController>();
        Wire(result, levelResult, "CloseLevel");
        levelResult.TextTitle = Label("Title", result.transform);
        // Next and the panel itself both call CloseLevel, while Redo calls RedoLevel;
        // GetComponent<Image> finds the Image that Wire added.
        levelResult.nextImage = Wire(Make("Next", result.transform), levelResult, "CloseLevel").GetComponent<Image>();
        levelResult.redoImage = Wire(Make("Redo", result.transform), levelResult, "RedoLevel").GetComponent<Image>();

        ExitButton();

        GameObject camera = MakeCamera();
        // Player prints "camera shakes" once each time any CameraShake's shake rises above zero.
        camera.AddComponent<CameraShake>();
        GameLayoutBuilder builder = camera.AddComponent<GameLayoutBuilder>();
        builder.bottomLeft = Make("BottomLeft").transform;
        builder.bottomLeft.position = new Vector3(-42, -42, 0);
        builder.TempItemHolder = Make("Items").transform;
        builder.framePrefab = framePrefab;
        builder.iconPrefab = iconPrefab;
        builder.customFrames = new[] { Art("frame"), Art("selected_frame"), Art("hint_frame") };
        builder.levelInfo = info;
        builder.levelResult = levelResult;
        builder.cascade = cascade;
    }

    static void Settings()
    {
        MakeCamera();
        Colour(Label("Title", null, "Settings").gameObject, "text");
        VolumeSlider("Music", true);
        VolumeSlider("Effects", false);

        GameObject themes = Make("Themes");
        themes.AddComponent<ScrollRect>();
        ThemesMenuController themesMenu = themes.AddComponent<ThemesMenuController>();
        themesMenu.menuContent = Make("Content", themes.transform).transform;
        themesMenu.buttonPrefab = themeSelectorPrefab;

        ExitButton();
    }

    /// <summary>A slider from 0 to 3 in whole steps, with + and - buttons.</summary>
    static void VolumeSlider(string name, bool isMusic)
    {
        GameObject g = Make(name);
        Slider slider = g.AddComponent<Slider>();
        slider.maxValue = 3;
        slider.wholeNumbers = true;
        if (!isMusic)
        {
            // Only the effects slider gets an AudioSource, holding the drums/d2 clip.
            g.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("drums/d2");
        }
        VolumeSliderController volume = g.AddComponent<VolumeSliderController>();
        volume.isMusic = isMusic;
        slider.onValueChanged.AddCall(volume, "ValueChanged");
        // The step buttons are roots named after the slider, such as "Music +", and Player's press
        // matches names ignoring case, so "press music +" passes 1 to ChangeValue.
        Wire(Make(name + " +"), volume, "ChangeValue", 1);
        Wire(Make(name + " -"), volume, "ChangeValue", -1);
    }

    static void Credits()
    {
        MakeCamera();
        GameObject credits = Make("Credits");
        CreditScreenController screen = credits.AddComponent<CreditScreenController>();
        foreach (string name in new[] { "Icons", "Game", "Other Icons", "Music", "RateMe" })
        {
            GameObject credit = Make(name, credits.transform);
            // Each credit passes its own object to MenuClicked, so one method serves all five.
            Wire(credit, screen, "MenuClicked", credit);
        }
        Wire(Make("Back", credits.transform), screen, "BackButton");
    }

    static void RateApp()
    {
        MakeCamera();
        GameObject rate = Make("RateMe");
        RateMeController rateMe = rate.AddComponent<RateMeController>();
        rateMe.social = Make("Social", rate.transform);
        Label("Follow", rateMe.social.transform, "Follow us for news");
        Wire(Make("BackButton", rate.transform), rateMe, "NoThanks");
        Wire(Make("RateApp", rate.transform), rateMe, "RateApp");
        // BackButton and NoThanks both call NoThanks.
        Wire(Make("NoThanks", rate.transform), rateMe, "NoThanks");
    }
}
