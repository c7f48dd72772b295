// The start: a console host playing the Unity editor's and engine's part around the game's own
// scripts. It builds each scene's objects as the editor had set them up, runs frames of 1/30 s,
// and feeds input and UI clicks read as commands, one a line, from a file or standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each Step advances the game by this much, so a "wait 1.5" command becomes 1.5 / (1/30) = 45
    /// steps.
    /// </summary>
    public const float FrameTime = 1 / 30f;

    public static void Main(string[] args)
    {
        // Start runs before any command is read, so the first line already finds the main menu
        // built.
        Start();
        // The first argument names a command file. Without one, commands come from standard input
        // until it ends.
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        for (string line; (line = input.ReadLine()) != null;)
            Run(line);
    }

    // Registers the scenes and loads the main menu.
    public static void Start()
    {
        // Scene indices 0 and 1 are the two menus, and 2 through 7 are the six levels 0 through 5.
        // For example, "load 4" builds Level(2).
        EngineHost.scenes[0] = MainMenu;
        EngineHost.scenes[1] = UpgradeMenu;
        for (int scene = 2; scene <= 7; scene++)
        {
            // A C# for loop shares one variable across iterations. Copying it into a local gives
            // each lambda its own level; capturing scene directly would make every scene call
            // Level(6).
            int level = scene - 2;
            EngineHost.scenes[scene] = () => Level(level);
        }
        // The Step after the load gives the frames in which the menu scene is set up and started.
        Application.LoadLevel(0);
        Step();
    }

    // One frame; when it loads a scene, one more so the new scene has started.
    static void Step(params KeyCode[] keys)
    {
        // Keys go only to the first frame, so a key command holds its key for exactly one frame
        // even when a second frame follows.
        if (EngineHost.Frame(FrameTime, keys))
            EngineHost.Frame(FrameTime);
    }

    public static void Run(string line)
    {
        // Everything after '#' is dropped and repeated spaces collapse. A blank or comment-only
        // line therefore does nothing and is not echoed.
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        Console.WriteLine("> " + string.Join(" ", words));
        // A command given without its argument gets null here, and parsing null throws, which ends
        // the run.
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "seed":
                // LevelGenerator draws the maze, the blocks and the spawn cells from
                // UnityEngine.Random. Seeding before "load" repeats the same level on every run.
                UnityEngine.Random.InitState(int.Parse(arg));
                break;
            case "load":
                Application.LoadLevel(int.Parse(arg));
                Step();
                break;
            case "wait":
                // The seconds are rounded to whole frames. "wait 1" gives 30 steps, "wait 0.01"
                // rounds 0.3 down to none, and a negative time gives none.
                for (int i = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / FrameTime); i > 0; i--)
                    Step();
                break;
            case "key":
                // The key is a KeyCode member name, matched case-sensitively, for example "key
                // Space".
                Step(Enum.Parse<KeyCode>(arg));
                break;
            case "stick":
                // The direction persists through later frames until the next "stick" command, so
                // "stick 0 0" releases it. The Y value in the third word is required.
                InputManager.ActiveDevice.Direction.X = float.Parse(arg, CultureInfo.InvariantCulture);
                InputManager.ActiveDevice.Direction.Y = float.Parse(words[2], CultureInfo.InvariantCulture);
                break;
            case "action":
                // The button counts as held for a single Step, which is two frames when that Step
                // loads a scene, and is then released.
                InputManager.ActiveDevice.Action1.IsPressed = true;
                Step();
                InputManager.ActiveDevice.Action1.IsPressed = false;
                break;
            case "click":
                // The argument has the form Type.Method with an optional value, for example "click
                // DifficultySelect.Startlevel 2".
                Click(arg.Split('.')[0], arg.Split('.')[1], words.Length > 2 ? words[2] : null);
                Step();
                break;
            case "press":
                // Only active buttons named arg count, in the order of EngineHost.Objects. The
                // optional third word is a 1-based index, so "press Play 2" takes the second.
                // Several screens reuse names such as Music, Sound, Back, Replay and Quit.
                Button button = EngineHost.Objects.Where(go => go.name == arg && go.activeInHierarchy)
                    .Select(go => go.GetComponent<Button>()).Where(b => b != null).ElementAtOrDefault(words.Length > 2 ? int.Parse(words[2]) - 1 : 0);
                // An index past the end yields null, and a button that is not interactable is
                // refused the same way. The Step below runs either way.
                if (button == null || !button.interactable)
                    Console.WriteLine(arg + " is not there to press");
                else
                    button.onClick.Invoke();
                Step();
                break;
            case "activate":
                // Find also sees inactive objects, so this can show or hide a whole canvas, for
                // example "activate PauseMenu true". An unknown name throws.
                Find(arg).SetActive(bool.Parse(words[2]));
                Step();
                break;
            case "pref":
                // Every word between the command and the last one forms the key, so it may contain
                // spaces. "pref Level 1 time 62.5" sets the float 62.5 under "Level 1 time".
                string key = string.Join(" ", words.Skip(1).Take(words.Length - 2)), value = words[words.Length - 1];
                // A dot makes the value a float, a whole number makes it an int, and anything else
                // is stored as a string.
                if (value.Contains('.'))
                    PlayerPrefs.SetFloat(key, float.Parse(value, CultureInfo.InvariantCulture));
                else if (int.TryParse(value, out int number))
                    PlayerPrefs.SetInt(key, number);
                else
                    PlayerPrefs.SetString(key, value);
                break;
            case "show":
                Console.WriteLine("scene " + Application.loadedLevel + ", time scale " + Time.timeScale);
                // Screens are built as root canvases, so listing every active canvas and walking
                // its children prints each visible UI tree once.
                foreach (GameObject go in EngineHost.Objects.Where(go => go.GetComponent<Canvas>() != null && go.activeInHierarchy))
                    Show(go.transform, 0);
                break;
            case "map":
                Map();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    // A live object by name, shown or hidden.
    public static GameObject Find(string name)
    {
        // Objects are searched in EngineHost order, so a reused name such as MusicIcon returns
        // whichever copy comes first. The result is null when nothing matches.
        return EngineHost.Objects.FirstOrDefault(go => go.name == name);
    }

    // What a UI button set up in the editor does: a public method of the live component.
    static void Click(string typeName, string methodName, string arg)
    {
        // The type is looked up by full name in the assembly holding LevelManager. The game's
        // scripts sit in the global namespace, so the bare class name works.
        Type type = typeof(LevelManager).Assembly.GetType(typeName);
        // This is the parameterless generic GetComponent<T>(), closed over the looked-up type so
        // it can be called through reflection.
        MethodInfo getComponent = typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(type);
        // The first object carrying the component is used, active or not. First throws when no
        // object has one.
        object target = EngineHost.Objects.Select(go => getComponent.Invoke(go, null)).First(c => c != null);
        // The method is matched by name and by parameter count: none when no value is given, one
        // when it is. Among overloads with the same count, the first listed is taken.
        MethodInfo method = type.GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1));
        // The text is converted to the parameter's type with invariant culture, so "2" becomes an
        // int for Startlevel and "true" a bool.
        object[] args = arg == null ? new object[0] : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        method.Invoke(target, args);
    }

    /// <summary>
    /// Each line is indented two spaces per depth. A node that is inactive itself is skipped
    /// together with all its children.
    /// </summary>
    static void Show(Transform node, int depth)
    {
        GameObject go = node.gameObject;
        if (!go.activeSelf)
            return;
        // "== " marks a canvas, and one line can gather several annotations, for example a button
        // that also shows a texture name.
        string line = new string(' ', 2 * depth) + (go.GetComponent<Canvas>() != null ? "== " : "") + go.name;
        if (go.GetComponent<Text>() != null)
            line += ": " + go.GetComponent<Text>().text;
        if (go.GetComponent<Button>() != null)
            line += go.GetComponent<Button>().interactable ? " [button]" : " [button, disabled]";
        if (go.GetComponent<RawImage>() != null && go.GetComponent<RawImage>().texture != null)
            line += ": " + go.GetComponent<RawImage>().texture.name;
        if (go.GetComponent<Scrollbar>() != null)
            line += ": " + go.GetComponent<Scrollbar>().size.ToString("0.00", CultureInfo.InvariantCulture);
        Console.WriteLine(line);
        foreach (Transform child in node)
            Show(child, depth + 1);
    }

    // The level seen from above, north up: # wall, + block, . free, and what stands on a cell.
    static void Map()
    {
        // levelMap is static and survives a return to the menus, so the scene index is checked as
        // well as null.
        int[,] maze = LevelGenerator.levelMap;
        if (maze == null || Application.loadedLevel < 2)
        {
            Console.WriteLine("no level loaded");
            return;
        }
        char[,] cells = new char[maze.GetLength(0), maze.GetLength(1)];
        for (int x = 0; x < maze.GetLength(0); x++)
            for (int z = 0; z < maze.GetLength(1); z++)
                cells[x, z] = ".#+"[maze[x, z]];
        // Objects are drawn in this order and a later one overwrites an earlier one on the same
        // cell. The player therefore shows over a zombie, and a zombie over a ghost, bomb, exit or
        // pickup. Unmarked objects give index -1 and sort first, and they are skipped below.
        const string order = "cbEBGZP";
        foreach (GameObject go in EngineHost.Objects.Where(go => go.activeInHierarchy).OrderBy(go => order.IndexOf(Mark(go))))
        {
            // Cell (x, z) stands at world (x, 1, z), so rounding the world x and z finds the cell
            // an object occupies.
            int x = Mathf.RoundToInt(go.transform.position.x), z = Mathf.RoundToInt(go.transform.position.z);
            // Objects outside the grid are left off the map.
            if (Mark(go) != ' ' && x >= 0 && z >= 0 && x < cells.GetLength(0) && z < cells.GetLength(1))
                cells[x, z] = Mark(go);
        }
        // Rows run from the highest z down, which puts north (+z) at the top, with x running left
        // to right.
        for (int z = cells.GetLength(1) - 1; z >= 0; z--)
            Console.WriteLine(string.Concat(Enumerable.Range(0, cells.GetLength(0)).Select(x => cells[x, z])));
    }

    static char Mark(GameObject go)
    {
        // The checks run in order and the first match wins: components are tested before tags.
        if (go.GetComponent<PlayerBehaviour>() != null) return 'P';
        if (go.GetComponent<EnemyAI>() != null) return 'Z';
        if (go.GetComponent<Ghost>() != null) return 'G';
        if (go.GetComponent<LifeCycleScript>() != null) return 'B';
        if (go.tag == "Level exit") return 'E';
        if (go.tag == "Coin") return 'c';
        if (go.tag == "Buff") return 'b';
        return ' ';
    }

    // Scene builders: the objects and public fields the editor would have set.

    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        if (parent != null)
        {
            // Children start at their parent's position. Callers that need another spot set it
            // afterwards.
            go.transform.SetParent(parent);
            go.transform.position = parent.position;
        }
        return go;
    }

    static RectTransform UI(string name, Transform parent)
    {
        // Asking for a RectTransform component makes the object's transform a RectTransform, so
        // the cast holds.
        return (RectTransform)Make(name, parent, typeof(RectTransform)).transform;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = UI(name, parent).gameObject.AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Press(string name, Transform parent, UnityAction onClick)
    {
        Button button = UI(name, parent).gameObject.AddComponent<Button>();
        // Templates pass null for onClick and get a button with no listener.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static RawImage Icon(string name, Transform parent, Texture texture = null)
    {
        RawImage icon = UI(name, parent).gameObject.AddComponent<RawImage>();
        icon.texture = texture;
        return icon;
    }

    // Blank placeholder art.
    static Texture2D Art(string name)
    {
        return new Texture2D(1, 1) { name = name };
    }

    static Transform Screen(string name, bool active)
    {
        // Screens have no parent, so each is a root canvas. The flag sets whether it starts
        // visible.
        RectTransform canvas = UI(name, null);
        canvas.gameObject.AddComponent<Canvas>();
        canvas.gameObject.SetActive(active);
        return canvas;
    }

    /// <summary>
    /// These textures are shared by the scene builders. Switches makes a new set for each scene, so
    /// it must run before any builder assigns them.
    /// </summary>
    static Texture2D musicOn, musicOff, soundOn, soundOff;

    static void Switches()
    {
        musicOn = Art("music on");
        musicOff = Art("music off");
        soundOn = Art("sound on");
        soundOff = Art("sound off");
    }

    static void MainMenu()
    {
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        // The count 6 matches the six level scenes, indices 2 to 7.
        manager.levelsAvailable = 6;
        Switches();
        // Only MainCanvas starts visible. The difficulty panel and the level selector stay hidden
        // until their buttons open them.
        Transform main = Screen("MainCanvas", true), panel = Screen("DifficultyPanel", false), levels = Screen("LevelSelector", false);

        DifficultySelect difficulty = panel.gameObject.AddComponent<DifficultySelect>();
        difficulty.mainCanvas = main.GetComponent<Canvas>();
        difficulty.musicOnTexture = musicOn;
        difficulty.musicOffTexture = musicOff;
        difficulty.soundOnTexture = soundOn;
        difficulty.soundOffTexture = soundOff;
        difficulty.musicImage = Icon("MusicIcon", main, musicOn);
        difficulty.soundImage = Icon("SoundIcon", main, soundOn);
        difficulty.musicDSImage = Icon("MusicIcon", panel);
        difficulty.soundDSImage = Icon("SoundIcon", panel);
        foreach (Transform canvas in new[] { main, panel })
        {
            // The switch in GameManager flips first, then the DifficultySelect handler runs, so
            // the handler sees the new state.
            Press("Music", canvas, () => { manager.SwapMusicState(); difficulty.MusicChanged(); });
            Press("Sound", canvas, () => { manager.SwapSoundState(); difficulty.SoundChanged(); });
        }
        Press("Play", main, () => difficulty.Activate(true));
        Press("Levels", main, () => { levels.gameObject.SetActive(true); main.gameObject.SetActive(false); });
        difficulty.easyTimeText = Label("EasyTime", panel);
        difficulty.normalTimeText = Label("NormalTime", panel);
        difficulty.hardTimeText = Label("HardTime", panel);
        // The buttons pass the difficulty as an index: 0 for Easy, 1 for Normal, 2 for Hard.
        Press("Easy", panel, () => difficulty.Startlevel(0));
        Press("Normal", panel, () => difficulty.Startlevel(1));
        Press("Hard", panel, () => difficulty.Startlevel(2));
        Press("Back", panel, () => difficulty.Activate(false));

        LevelSelector selector = levels.gameObject.AddComponent<LevelSelector>();
        selector.mainMenu = main.GetComponent<Canvas>();
        selector.levelsOnTab = 4;
        selector.levelsAvailable = manager.levelsAvailable;
        selector.container = UI("Container", levels);
        selector.prevButton = Press("Prev", levels, selector.PreviousTab);
        selector.nextButton = Press("Next", levels, selector.NextTab);
        Press("Play", levels, selector.Activate);
        Press("Back", levels, selector.BackToMainMenu);
        // Level entries are built once as unparented templates: a button holding LevelNum, TimeNum
        // and Stars, plus a locked label and the two star icons.
        selector.complishedLevel = Press("Level", null, null);
        Label("LevelNum", selector.complishedLevel.transform);
        Label("TimeNum", selector.complishedLevel.transform);
        UI("Stars", selector.complishedLevel.transform);
        selector.uncomplishedLevel = Label("Locked", null, "locked").gameObject;
        selector.fullStar = Icon("FullStar", null, Art("full star"));
        selector.emptyStar = Icon("EmptyStar", null, Art("empty star"));
        // Button, Transform and RawImage all derive from Component, so one loop can turn each
        // template's object into a prefab.
        foreach (Component template in new Component[] { selector.complishedLevel, selector.uncomplishedLevel.transform, selector.fullStar, selector.emptyStar })
            EngineHost.MakePrefab(template.gameObject);
    }

    static RectTransform Bar(string name, Transform parent, params string[] labels)
    {
        // Each label becomes a Text child of the bar, named after it.
        RectTransform bar = UI(name, parent);
        foreach (string label in labels)
            Label(label, bar);
        return bar;
    }

    static Button Priced(string name, Transform parent, UnityAction onClick)
    {
        Button button = Press(name, parent, onClick);
        // Each priced button carries a Text child named Price.
        Label("Price", button.transform);
        return button;
    }

    static void UpgradeMenu()
    {
        Transform canvas = Screen("UpgradeMenu", true);
        UpgradeMenuManager menu = canvas.gameObject.AddComponent<UpgradeMenuManager>();
        menu.coinsText = Label("Coins", canvas);
        menu.energyBar = Bar("EnergyBar", canvas, "CapacityCurrentNum", "CapacityNextNum", "RegenCurrentNum", "RegenNextNum");
        // The two buttons of a bar call the same method, told apart by the bool: true for the
        // first, false for the second.
        menu.upgradeEnergy0Btn = Priced("UpgradeCapacity", menu.energyBar, () => menu.UpgradeEnergy(true));
        menu.upgradeEnergy1Btn = Priced("UpgradeRegeneration", menu.energyBar, () => menu.UpgradeEnergy(false));
        string[] abilityLabels = { "EnergyUseCurrentNum", "EnergyUseNextNum", "CooldownCurrentNum", "CooldownNextNum" };
        menu.tbBar = Bar("TBBar", canvas, abilityLabels);
        menu.upgradeTB0Btn = Priced("UpgradeTBEnergy", menu.tbBar, () => menu.UpgradeTB(true));
        menu.upgradeTB1Btn = Priced("UpgradeTBCooldown", menu.tbBar, () => menu.UpgradeTB(false));
        menu.xRayBar = Bar("XRayBar", canvas, abilityLabels);
        menu.upgradeXRay0Btn = Priced("UpgradeXRayEnergy", menu.xRayBar, () => menu.UpgradeXray(true));
        menu.upgradeXRay1Btn = Priced("UpgradeXRayCooldown", menu.xRayBar, () => menu.UpgradeXray(false));
        menu.tbBuy = UI("TBBuy", canvas);
        // The buy buttons call the same methods with true, just as the first upgrade button of
        // each ability does.
        menu.tbBuyBtn = Press("BuyTB", menu.tbBuy, () => menu.UpgradeTB(true));
        menu.xRayBuy = UI("XRayBuy", canvas);
        menu.xRayBuyBtn = Press("BuyXRay", menu.xRayBuy, () => menu.UpgradeXray(true));
        Press("Back", canvas, menu.Back);
        Press("Start", canvas, menu.StartLevel);
    }

    static GameObject Box(string name, Vector3 position, float size, bool trigger)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = Vector3.one * size;
        // Triggers are used for things that are passed through (coins, buffs, the exit, enemies,
        // fire). Walls, blocks and the bomb are solid.
        box.isTrigger = trigger;
        return go;
    }

    static GameObject Template(GameObject go, string tag = "Untagged")
    {
        // The tag is set before MakePrefab, so the template already carries it when it becomes a
        // prefab.
        go.tag = tag;
        EngineHost.MakePrefab(go);
        return go;
    }

    static GameObject Enemy(string name)
    {
        GameObject enemy = Box(name, Vector3.zero, 0.9f, true);
        enemy.AddComponent<Rigidbody>();
        Make("Model", enemy.transform).AddComponent<Animation>();
        return Template(enemy, "Enemy");
    }

    static RectTransform BuffIcon(string name, Transform hud)
    {
        RectTransform icon = UI(name, hud);
        Label("Text", icon);
        icon.gameObject.SetActive(false);
        return icon;
    }

    // Levels differ only in their star timings.
    static void Level(int level)
    {
        // The size must match LevelGenerator's default 15 by 15, because the exit and the coin
        // places below are computed from it.
        const int size = 15;
        Switches();
        GameObject managerObject = new GameObject("LevelManager");
        LevelManager manager = managerObject.AddComponent<LevelManager>();
        LevelGenerator generator = managerObject.AddComponent<LevelGenerator>();
        // A non-empty ad unit id lets the interstitial load, so ShowFullScreenAd has an ad to
        // show.
        managerObject.AddComponent<AdsManager>().adUnitId = "level-interstitial";
        Fading fading = managerObject.AddComponent<Fading>();
        // Each step up in level adds 30 seconds to every star timing. Level 0 gets 60, 120 and
        // 180, and level 5 gets 210, 270 and 330.
        manager.timings = new float[] { 60 + 30 * level, 120 + 30 * level, 180 + 30 * level };
        manager.musicOnTexture = musicOn;
        manager.musicOffTexture = musicOff;
        manager.soundOnTexture = soundOn;
        manager.soundOffTexture = soundOff;

        LevelBackgroundAudio audio = new GameObject("Music").AddComponent<LevelBackgroundAudio>();
        audio.music = audio.gameObject.AddComponent<AudioSource>();
        audio.music.clip = new AudioClip("level music");
        audio.effects = Make("Effects", audio.transform).AddComponent<AudioSource>();
        // The order must match LevelBackgroundAudio's indices: 0 for a buff, 1 for level complete,
        // 2 for game over.
        audio.sounds = new[] { new AudioClip("buff"), new AudioClip("level complete"), new AudioClip("game over") };
        manager.soundManager = audio;
        manager.analyzer = new GameObject("Analytics").AddComponent<GoogleAnalyticsV3>();

        Transform hud = Screen("HUD", true);
        manager.timerText = Label("Timer", hud);
        manager.coinsText = Label("Coins", hud);
        manager.zombiesSlainText = Label("ZombiesSlain", hud);
        manager.feText = Label("FindExit", hud, "Find the exit!");
        manager.feText.gameObject.SetActive(false);
        manager.musicImage = Icon("MusicIcon", hud);
        manager.soundImage = Icon("SoundIcon", hud);
        Press("Music", hud, () => { GameManager.SetMusic(!GameManager.IsMusicOn()); manager.MusicChanged(); });
        Press("Sound", hud, () => { GameManager.SetSound(!GameManager.IsSoundOn()); manager.SoundChanged(); });
        Press("Pause", hud, manager.PauseMenu);

        Transform pause = Screen("PauseMenu", false), complete = Screen("LevelComplete", false), over = Screen("GameOver", false);
        manager.menu = pause.GetComponent<Canvas>();
        manager.levComplMenu = complete.GetComponent<Canvas>();
        manager.gameOverMenu = over.GetComponent<Canvas>();
        Press("Continue", pause, manager.ContinueLevel);
        manager.bonusCoinsText = Label("Time", complete);
        manager.newHighscore = Label("NewRecord", complete, "New record!");
        Press("Next", complete, manager.NextLevel);
        // All three menus get Replay and Quit buttons with the same names, told apart by which
        // canvas is active.
        foreach (Transform menu in new[] { pause, complete, over })
        {
            Press("Replay", menu, manager.ReplayLevel);
            Press("Quit", menu, manager.QuitToMenu);
        }

        Transform maze = new GameObject("Level").transform;
        generator.mazeParent = Make("Maze", maze).transform;
        Transform coinPlaces = Make("Coins", maze).transform;
        // The exit at cell (13, 13) is the corner opposite the player. The maze carving reaches
        // every odd cell, so the exit always stands on a free cell.
        GameObject exit = Box("Exit", new Vector3(size - 2, 1, size - 2), 0.8f, true);
        exit.tag = "Level exit";
        exit.SetActive(false);
        manager.lvlExit = exit.transform;

        GameObject player = new GameObject("Player");
        // Cell (1, 1) is where the maze carving starts, so the player always begins on a free
        // cell.
        player.transform.position = new Vector3(1, 1, 1);
        // A radius of 0.4 fits within the one-cell-wide corridors.
        player.AddComponent<CharacterController>().radius = 0.4f;
        player.AddComponent<CharacterMotorC>();
        BombeeController controller = player.AddComponent<BombeeController>();
        controller.moveSpeed = 3;
        PlayerBehaviour behaviour = player.AddComponent<PlayerBehaviour>();
        behaviour.levelManager = manager;
        behaviour.speedUpIcon = BuffIcon("SpeedUpIcon", hud);
        behaviour.boomUpIcon = BuffIcon("BoomUpIcon", hud);
        behaviour.goldUpIcon = BuffIcon("GoldUpIcon", hud);
        behaviour.invincibleIcon = BuffIcon("InvincibleIcon", hud);
        manager.player = player.transform;
        GameObject cocoon = Make("Cocoon", player.transform);
        cocoon.AddComponent<Animation>();
        AbilityManager abilities = cocoon.AddComponent<AbilityManager>();
        abilities.objectsToInfluence = maze;
        abilities.xRayButton = Press("XRay", hud, abilities.XRay);
        abilities.throwBombButton = Press("ThrowBomb", hud, abilities.ThrowBomb);
        abilities.energyBar = UI("Energy", hud).gameObject.AddComponent<Scrollbar>();
        fading.fadeImage = Icon("Fade", hud);
        fading.fadeImage.color = new Color(0, 0, 0, 1);

        Camera view = Make("Camera", player.transform).AddComponent<Camera>();
        // The camera starts 10 units above the player. Pitched 90 degrees, it looks straight down,
        // which gives the north-up view that "map" also uses.
        view.transform.position = new Vector3(1, 11, 1);
        view.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
        view.gameObject.AddComponent<CameraBehaviour>().target = player.transform;
        controller.cameraToInfluence = view;

        CoinGenerator coins = new GameObject("CoinGenerator").AddComponent<CoinGenerator>();
        // The "Coin" tag is what Map draws as 'c'.
        GameObject coin = Template(Box("Coin", Vector3.zero, 0.5f, true), "Coin");
        coin.AddComponent<Renderer>();
        coins.coinPrefab = coin.transform;
        coins.coinsToSpawn = 5;
        Buff.AvailableBuff[] kinds = { Buff.AvailableBuff.blowUp, Buff.AvailableBuff.speedUp, Buff.AvailableBuff.Invincible, Buff.AvailableBuff.goldUp };
        // All four buff cells have odd coordinates, which makes them free cells in every maze.
        Vector3[] buffCells = { new Vector3(3, 1, 1), new Vector3(1, 1, 3), new Vector3(3, 1, 3), new Vector3(5, 1, 5) };
        for (int i = 0; i < kinds.Length; i++)
        {
            Buff pickup = Box(kinds[i].ToString(), buffCells[i], 0.5f, true).AddComponent<Buff>();
            pickup.gameObject.tag = "Buff";
            pickup.buffName = kinds[i];
            pickup.buffApplicationTime = 10;
        }
        List<Transform> places = new List<Transform>();
        // Only odd cells with 10 < x + z < 26 are kept, which gives 33 places. This leaves out the
        // player's corner, every buff cell (the largest sum there is 5 + 5 = 10) and the exit at
        // 13 + 13.
        for (int x = 1; x < size - 1; x += 2)
            for (int z = 1; z < size - 1; z += 2)
                if (x + z > 10 && x + z < 2 * size - 4)
                {
                    places.Add(Make("Place", coinPlaces).transform);
                    // The position is set after Make, which had placed the child at its parent's
                    // position.
                    places[places.Count - 1].position = new Vector3(x, 1, z);
                }
        coins.plausibleLocations = places.ToArray();

        GameObject fire = Template(Box("Fire", Vector3.zero, 0.9f, true), "Trap");
        // A fire burst has a lifeTime of 0.3, while the sound object below has 1.
        fire.AddComponent<Explosion>().lifeTime = 0.3f;
        GameObject sound = Template(new GameObject("ExplosionSound"));
        sound.AddComponent<AudioSource>().clip = new AudioClip("explosion");
        sound.AddComponent<ExplosionSonder>();
        sound.AddComponent<Explosion>().lifeTime = 1;
        // A bomb is a solid box, unlike the trigger pickups.
        LifeCycleScript bomb = Template(Box("Bomb", Vector3.zero, 0.8f, false)).AddComponent<LifeCycleScript>();
        bomb.lifeTime = 2;
        bomb.explosion = fire.transform;
        bomb.explosionSounder = sound.transform;
        bomb.tntAfterEffect = Template(new GameObject("AfterEffect")).AddComponent<Explosion>();
        controller.TNTObject = bomb;
        // LevelGenerator places wallPrefab for map value 1 and blockPrefab for 2. Only blocks get
        // BlowWall.
        generator.wallPrefab = Template(Box("Wall", Vector3.zero, 1, false)).transform;
        generator.wallPrefab.gameObject.AddComponent<Renderer>();
        generator.blockPrefab = Template(Box("Block", Vector3.zero, 1, false)).transform;
        generator.blockPrefab.gameObject.AddComponent<Renderer>();
        generator.blockPrefab.gameObject.AddComponent<BlowWall>();
        GameObject zombie = Enemy("Zombie");
        // The zombie adds a second BoxCollider, non-trigger by default, beside the trigger box
        // from Enemy.
        zombie.AddComponent<BoxCollider>().size = Vector3.one * 0.8f;
        zombie.AddComponent<EnemyAI>();
        generator.zombiePrefab = zombie.transform;
        // The ghost gets Ghost and no EnemyAI, which is how Map tells 'G' from 'Z'.
        generator.ghostPrefab = Enemy("Ghost").transform;
        generator.ghostPrefab.gameObject.AddComponent<Ghost>();
    }
}
