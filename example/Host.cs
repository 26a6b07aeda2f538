// The host's part of running the game, which Unity would do: it loads the first scene, runs frames
// of 1/60 s, feeds input from commands and prints what is on screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    static bool registered;
    static Vector3 pointer;
    static int sceneLoads;

    /// <summary>
    /// Starts a new run at the Title scene, as Unity starts at the first scene of the build.
    /// </summary>
    public static void Start()
    {
        if (!registered)
        {
            Scenes.Register();
            SceneManager.sceneLoaded += scene =>
            {
                sceneLoads++;
                Console.WriteLine("[scene " + scene.name + "]");
            };
            registered = true;
        }
        EngineLoop.Reset();
        SceneManager.LoadScene(0);
        SceneManager.LoadPending();
        Frame(false);
    }

    /// <summary>
    /// Carries out the commands one a line, until the input ends or the game quits; PlayerPrefs
    /// are saved then, as Unity saves them when the player closes.
    /// </summary>
    public static void Run(TextReader input)
    {
        string line;
        while (!Application.quitRequested && (line = input.ReadLine()) != null)
        {
            Execute(line);
        }
        PlayerPrefs.Save();
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    public static void Execute(string line)
    {
        var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "wait":
                for (int i = (int)Math.Round(Number(words[1]) * 60); i > 0; i--) Frame(false);
                break;
            case "tap":
                pointer = new Vector3(Number(words[1]), Number(words[2]), 0);
                Frame(true);
                Frame(false);
                break;
            case "drag":
                for (int i = 1; i + 1 < words.Length; i += 2)
                {
                    pointer = new Vector3(Number(words[i]), Number(words[i + 1]), 0);
                    Frame(true);
                }
                Frame(false);
                break;
            case "key":
                Frame(false, Enum.Parse<KeyCode>(words[1]));
                break;
            case "click":
                Click(words[1]);
                break;
            case "swipe":
                Swipe(words[1], Number(words[2]));
                break;
            case "call":
                Call(words[1], words[2]);
                break;
            case "coins":
                Coins();
                break;
            case "show":
                foreach (var go in words.Length > 1 ? EngineLoop.Named(words[1]) : EngineLoop.Roots)
                {
                    if (go.activeInHierarchy) Show(go, 0);
                }
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Runs a frame; when it loads a scene, the new scene's first frame runs too, as the player
    /// sees a scene only once it has been drawn.
    /// </summary>
    static void Frame(bool button, KeyCode key = KeyCode.None)
    {
        if (Application.quitRequested) return;
        int loads = sceneLoads;
        Input.SetFrame(pointer, button, key);
        EngineLoop.RunFrame();
        if (Application.quitRequested) Console.WriteLine("[Application.Quit]");
        else if (sceneLoads != loads) Frame(false);
    }

    static GameObject Find(string name) => EngineLoop.Named(name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault();

    /// <summary>
    /// The event system's part: a click on an active button runs its onClick.
    /// </summary>
    static void Click(string name)
    {
        var button = Find(name)?.GetComponent<Button>();
        if (button == null) Console.WriteLine("no button " + name);
        else if (!button.gameObject.activeInHierarchy) Console.WriteLine("button " + name + " is hidden");
        else button.onClick.Invoke();
        Frame(false);
    }

    static void Swipe(string name, float dx)
    {
        var trigger = Find(name)?.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            Console.WriteLine("no event trigger on " + name);
            return;
        }
        foreach (var type in new[] { EventTriggerType.BeginDrag, EventTriggerType.Drag, EventTriggerType.EndDrag })
        {
            var data = new PointerEventData { delta = new Vector2(type == EventTriggerType.Drag ? dx : 0, 0) };
            foreach (var entry in trigger.triggers.Where(e => e.eventID == type).ToList()) entry.callback.Invoke(data);
            Frame(false);
        }
    }

    /// <summary>
    /// The editor's part: calls a public method without arguments on a component of the object.
    /// </summary>
    static void Call(string name, string method)
    {
        var go = Find(name);
        var target = go?.GetComponents<Component>().FirstOrDefault(c => c.GetType().GetMethod(method, Type.EmptyTypes) != null);
        if (target == null) Console.WriteLine("no method " + method + " on " + name);
        else target.GetType().GetMethod(method, Type.EmptyTypes).Invoke(target, null);
    }

    /// <summary>
    /// The editor's part: runs the coin planner on the loaded level, in the project folder that
    /// it writes to.
    /// </summary>
    static void Coins()
    {
        foreach (var set in new SearchForCoins().find(UnityEngine.Object.FindObjectOfType<Edges>()))
        {
            Console.WriteLine("coin set: " + string.Join(" ", set.Select(p => p.ToString())));
        }
    }

    static void Show(GameObject go, int depth)
    {
        var line = new StringBuilder(new string(' ', 2 * depth) + go.name + " " + go.transform.position);
        line.Append(" " + go.transform.rotation.eulerAngles.y.ToString("0.#", CultureInfo.InvariantCulture) + "°");
        var text = go.GetComponent<Text>();
        if (text != null) line.Append(" \"" + text.text + "\"");
        var image = go.GetComponent<Image>();
        if (image != null) line.Append(" " + image.color);
        var animator = go.GetComponent<Animator>();
        if (animator != null && animator.lastTrigger != null) line.Append(" trigger " + animator.lastTrigger);
        Console.WriteLine(line);
        foreach (Transform child in go.transform)
        {
            if (child.gameObject.activeSelf) Show(child.gameObject, depth + 1);
        }
    }
}
