// The start: a short host that does the engine's part (frames, input, save folder) and lets a user drive the game by typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Engine.DataDirectory = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".puzzle-game");
        Inspector.Children["OwnedCollectionUIController"] = new[] { typeof(OwnedSubCollectionUIController) };
        Inspector.Children["ShapeContainer"] = new[] { typeof(HintController), typeof(StarterHintController) };
        Engine.RegisterScene("MenuScene", () => Scene(typeof(MenuUIController)));
        Engine.RegisterScene("GameScene", () => Scene(typeof(GameController), typeof(GameUIController), typeof(GameViewController), typeof(SharingController), typeof(PatchworkPickerController), typeof(TrianglePatchworkController)));
        var main = Inspector.Create("Global Controllers", null, typeof(Main), typeof(AchievementsManager), typeof(FirebaseManager), typeof(IAPManager), typeof(SoundManager),
            typeof(RemoteConfigManager), typeof(NotificationsManager), typeof(AnalyticsManager), typeof(AdsManager), typeof(MessageBoxUIController), typeof(CrashReporter),
            typeof(TransitionUIController), typeof(PurchaseController), typeof(PleaseWaitUIController), typeof(UserReportingConfigureOnly), typeof(FramerateMonitor), typeof(SoundHelper), typeof(MusicGenerator)).GetComponent<Main>();
        UnityEngine.Object.DontDestroyOnLoad(main.gameObject);
        Engine.Frame(1f / 30f);
        main.StartCoroutine(main.DoWaitLoad());
        Engine.Frame(1f / 30f);
        UnityEngine.SceneManagement.SceneManager.LoadScene("MenuScene");
        Engine.Run(2f);
        Show();
        Console.WriteLine("Save folder: " + Engine.DataDirectory + ". Commands: frames N, press NAME, tap SHAPE, escape, show, quit");
        string line;
        while ((line = Console.ReadLine()) != null && !Engine.QuitRequested)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "frames": Engine.Run(words.Length > 1 ? int.Parse(words[1]) / 30f : 1f / 30f); break;
                case "press": Press(words.Length > 1 ? words[1] : ""); break;
                case "tap": Tap(int.Parse(words[1])); break;
                case "escape": Input.SetKey(KeyCode.Escape, true); Engine.Frame(1f / 30f); Input.SetKey(KeyCode.Escape, false); break;
                case "show": Show(); continue;
                case "quit": Engine.SendApplicationQuit(); return;
                default: Console.WriteLine("Unknown command: " + words[0]); continue;
            }
            Engine.Run(0.5f);
            Show();
        }
        Engine.SendApplicationQuit();
    }

    // A scene's objects: the camera, the canvas and the scene's controllers with their serialized fields set.
    static void Scene(params Type[] controllers)
    {
        foreach (Type type in Inspector.Shared.Keys.ToList()) if (!Inspector.Shared[type]) Inspector.Shared.Remove(type);
        Inspector.Create("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        Transform canvas = Inspector.Create("Canvas", null, typeof(Canvas), typeof(CanvasScaler)).transform;
        Inspector.Create(controllers[0].Name.Replace("Controller", ""), canvas, controllers);
    }

    static void Press(string name)
    {
        Button button = Engine.AllGameObjects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null || !button.HostClick()) Console.WriteLine("No active button " + name);
    }

    static ShapeController[] Shapes() { return Engine.AllGameObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<ShapeController>()).Where(s => s != null).ToArray(); }

    // A tap on a point inside the shape's first triangle, as the screen shows it.
    static void Tap(int index)
    {
        Mesh mesh = Shapes()[index].GetComponent<MeshCollider>().sharedMesh;
        Vector3 inside = (mesh.vertices[mesh.triangles[0]] + mesh.vertices[mesh.triangles[1]] + mesh.vertices[mesh.triangles[2]]) / 3f;
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(Shapes()[index].transform.TransformPoint(inside)));
        Input.SetMouseButton(0, true);
        Engine.Frame(1f / 30f);
        Input.SetMouseButton(0, false);
        Engine.Frame(1f / 30f);
    }

    static bool Visible(Transform t) { return t == null || ((t.GetComponent<CanvasGroup>()?.alpha ?? 1f) > 0f && t.localScale.x != 0f && Visible(t.parent)); }

    // What the screen shows: the visible buttons and texts, and the board's shapes.
    static void Show()
    {
        foreach (GameObject go in Engine.AllGameObjects.Where(g => g.activeInHierarchy && Visible(g.transform)))
        {
            string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TMPro.TMP_Text>()?.text;
            if (go.GetComponent<Button>() != null || !string.IsNullOrEmpty(text)) Console.WriteLine("  " + go.name + (!string.IsNullOrEmpty(text) ? ": " + text : " [button]"));
        }
        ShapeController[] shapes = Shapes();
        for (int i = 0; i < shapes.Length; i++) Console.WriteLine("  shape " + i + ": " + shapes[i].Uniqueness + (shapes[i].Doublon != null ? " twin of " + Array.IndexOf(shapes, shapes[i].Doublon) : ""));
    }
}
