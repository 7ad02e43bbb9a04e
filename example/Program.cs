// Does the engine's part: builds the two scenes in code, feeds the typed commands as input and prints the screen.
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Start must come first so level 0 exists before any command; the loop ends at end of input or
    /// once a command has set Engine.quit, which is checked before each read.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Start()
    {
        // List order gives the level numbers that Application.LoadLevel, loadedLevel and Print
        // use: 0 is the menu and 1 the road, and LoadLevel by name searches these names.
        Engine.levels = new() { ("Menu", BuildMenu), ("PhysicsCar2", BuildRoad) };
        Engine.Load(0);
        Print();
    }

    public static void Run(string line)
    {
        // The appended "1" does two jobs. A blank line becomes one word and returns with no echo
        // or frame. It also fills a missing count: "key space" becomes key, space, 1 and runs one
        // frame, while "drive 0 1 70" keeps its 70.
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("1").ToArray();
        if (a.Length == 1)
        {
            return;
        }
        Console.WriteLine("> " + line);
        int frames = 1;
        switch (a[0])
        {
            case "toggle":
                // Matches a path suffix among active objects; if nothing matches or the object
                // holds no Toggle, nothing changes, but a frame still runs.
                if (GameObject.Find(a[1])?.GetComponent<Toggle>() is Toggle toggle)
                {
                    toggle.isOn = !toggle.isOn;
                }
                break;
            case "drive":
                Input.axes["Horizontal"] = Number(a[1]);
                Input.axes["Vertical"] = Number(a[2]);
                frames = int.Parse(a[3]);
                break;
            case "key":
                // The key stays in keys for every frame of the command, but Frame copies keys into
                // held at its end, so GetKeyDown is true only on the first of those frames.
                Input.keys.Add(a[1]);
                frames = int.Parse(a[2]);
                break;
            case "click":
                Input.tap = new Vector3(Number(a[1]), Number(a[2]), 0);
                break;
            case "frames":
                frames = int.Parse(a[1]);
                break;
            case "aicar":
                // Makes a 2-wide AICar box and a 5-wide trigger box named NearMissZone at the same
                // spot, both tagged AICars by Box. SetParent keeps the zone's world position, so
                // its local offset becomes zero. No frame runs, so the boxes first meet in the
                // next command's frames.
                var zone = Box("NearMissZone", Number(a[1]), Number(a[2]), 5);
                zone.GetComponent<Collider>().isTrigger = true;
                zone.transform.SetParent(Box("AICar", Number(a[1]), Number(a[2]), 2).transform);
                frames = 0;
                break;
            case "pref":
                // A value that parses as an integer is stored as an int, so GetInt sees it; any
                // other text stays a string for GetString.
                PlayerPrefs.values[a[1]] = int.TryParse(a[2], out var number) ? number : a[2];
                frames = 0;
                break;
            default:
                // Any other word is taken as a method name. The first script on an active object,
                // in scene-tree order, that has a public parameterless method of that name has it
                // invoked, and one frame follows either way.
                var button = Engine.Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).FirstOrDefault(c => c.GetType().GetMethod(a[0], Type.EmptyTypes) != null);
                Console.Write(button == null ? "no button " + a[0] + " on screen\n" : "");
                button?.GetType().GetMethod(a[0], Type.EmptyTypes).Invoke(button, null);
                break;
        }
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Engine.Frame();
        }
        // Input lasts only for this command; clearing held as well lets the same key count as
        // newly down in the next command.
        Input.axes.Clear();
        Input.keys.Clear();
        Input.held.Clear();
        Input.tap = null;
        Print();
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Print()
    {
        Console.WriteLine("level " + Application.loadedLevel + (Application.loadedLevel == 0 ? ", car " + Menu.car : ""));
        foreach (var g in Engine.Live())
        {
            var at = g.transform.position == default ? "" : " at " + g.transform.position;
            Console.WriteLine("  " + Engine.PathOf(g) + at + string.Concat(g.components));
        }
        Console.WriteLine("  prefs " + string.Join(" ", PlayerPrefs.values.Select(p => p.Key + "=" + p.Value)));
    }

    /// <summary>
    /// A null parent puts the object under the scene root. localPosition is set after parenting, so
    /// at is an offset from the parent. An inactive object, with its children, is left out of Live,
    /// Find and every frame message.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true, Vector3 at = default)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent?.transform);
        g.transform.localPosition = at;
        g.SetActive(active);
        return g;
    }

    static Text Label(string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

    /// <summary>
    /// The collider is centred at (x, 0, z): width along x, length along z and height 1; the tag
    /// defaults to AICars.
    /// </summary>
    static GameObject Box(string name, float x, float z, float width, float length = 4, string tag = "AICars")
    {
        var g = Make(name, null, true, new Vector3(x, 0, z));
        g.tag = tag;
        g.AddComponent<Collider>().size = new Vector3(width, 1, length);
        return g;
    }

    /// <summary>
    /// Taking the object out of the scene means it is never live, found or sent messages; clones
    /// made from it by Instantiate join the scene root.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var g = new GameObject(name);
        Engine.Detach(g.transform);
        return g;
    }

    static void BuildMenu()
    {
        var canvas = Make("Canvas", null);
        var menu = canvas.AddComponent<Menu>();
        menu.MMenu = Make("MainMenu", canvas);
        menu.buttons = Make("Buttons", menu.MMenu);
        menu.CarSelection = Make("CarSelection", canvas, false);
        menu.EnvSelection = Make("EnvSelection", canvas, false);
        menu.settingsImage = Make("SettingsImage", canvas, false);
        menu.tilt = Make("Tilt", menu.settingsImage).AddComponent<Toggle>();
        menu.tilt.isOn = true;
        menu.swipe = Make("Swipe", menu.settingsImage).AddComponent<Toggle>();
        menu.Cars = Make("Cars", null, false);
    }

    static void BuildRoad()
    {
        var car = Box("PlayerCar", 0, 0, 2, 4, "Player");
        car.AddComponent<AudioSource>();
        var controller = car.AddComponent<TransformCarController>();
        controller.centerFrontSpark = Make("CenterSpark", car, false, new Vector3(0, 0, 2));
        controller.rightFrontSpark = Make("RightSpark", car, false, new Vector3(1, 0, 2));
        controller.leftFrontSpark = Make("LeftSpark", car, false, new Vector3(-1, 0, 2));
        Make("CarConvas", car, true, new Vector3(0, 2, 0));
        var user = car.AddComponent<CarUserControl>();
        car.AddComponent<Raycast_Bullet_Mark>().Bullet_Mark = Prefab("BulletMark");
        user.envStartPivot = new GameObject("EnvStartPivot").transform;
        user.carsSpawnPoint = new GameObject("CarsSpawnPoint").transform;
        user.envEndPivot = new GameObject("EnvEndPivot").transform;
        user.Buttons = Make("Buttons", null);
        user.PauseChk = Make("PauseButton", user.Buttons).AddComponent<SimpleActivatorMenu>();
        user.gui = Make("gui", null);
        user.ScoreTxt = Label("ScoreTxt", user.gui);
        user.CoinsText = Label("CoinsText", user.gui);
        user.gui1 = Make("gui1", null);
        var gauge = Make("Speedometer", user.gui1);
        gauge.AddComponent<GUIText>();
        var carGui = gauge.AddComponent<CarGUI>();
        carGui.car = controller;
        carGui.Health = Make("HealthBar", user.gui1).AddComponent<Image>();
        carGui.Htxt = Label("Htxt", user.gui1);
        user.GameOverGUI = Make("GameOverGUI", null, false);
        user.txtScore = Label("txtScore", user.GameOverGUI);
        user.CDtxt = Label("CDtxt", user.GameOverGUI);
        user.MStxt = Label("MStxt", user.GameOverGUI);
        user.Timetxt = Label("Timetxt", user.GameOverGUI);
        user.Cashtxt = Label("Cashtxt", user.GameOverGUI);
        user.skin = new GUISkin { customStyles = new[] { new GUIStyle(), new GUIStyle() } };
        user.PopupText = Prefab("PopupText");
        user.PopupText.AddComponent<RectTransform>();
        user.PopupText.AddComponent<Text>();
        user.PopupText.AddComponent<Animator>();
        user.PopupText.transform.localPosition = new Vector3(0, 1, 0);
        user.CrashSound = Prefab("CrashSound");
        user.CrashSound.AddComponent<AudioSource>().clip = new AudioClip { name = "crash" };
        user.ting = new AudioClip { name = "ting" };
        var follow = Make("Camera", null).AddComponent<followcar>();
        follow.car = car;
        follow.yOffset = 3;
        follow.zOffset = -8;
        // The walls stand at x ±6 and are 2 wide, so the 2-wide car touches one once its centre
        // gap falls below (2 + 2) / 2 = 2, that is beyond x 4, which is inside RoadHalfWidth 4.5.
        Box("LeftSide", -6, 0, 2, 100000, "Untagged");
        Box("RightSide", 6, 0, 2, 100000, "Untagged");
    }
}
