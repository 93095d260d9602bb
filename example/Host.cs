// The host's part: it plays the engine for the game's scripts. It creates the first scene's
// objects, runs frames, and reads standard input, one line each: "tap NAME" taps the active object
// named NAME on the topmost screen that has one; "wait SECONDS" runs that much game time. After
// each line it runs frames until nothing is pending and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    private const int MAX_SETTLE_FRAMES = 3000;

    private static readonly Dictionary<string, string> options = new Dictionary<string, string>
    {
        { "--resource-load-type", "m_resourceLoadType" },
        { "--assetbundle-url", "m_assetbundleURL" }
    };

    public static bool quit;

    static Host()
    {
        Application.quitting += () => quit = true;
    }

    public static void Main(string[] args)
    {
        Start(args);
        Console.Write(Screen());
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
            Console.Write(Screen());
        }
    }

    /// <summary>
    /// The first scene: a ResourceManager whose serialized fields take the options, and the game's
    /// boot component.
    /// </summary>
    public static void Start(params string[] args)
    {
        quit = false;
        var resourceManager = new JObject();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            resourceManager[options[args[i]]] = args[i + 1];
        }
        PlayerLoop.LoadScene(new JArray(
            new JObject { ["name"] = "ResourceManager", ["components"] = new JObject { [typeof(ResourceManager).Name] = resourceManager } },
            new JObject { ["name"] = "GameBoot", ["components"] = new JObject { [typeof(GameBoot).Name] = new JObject() } }));
        Settle();
    }

    public static void Run(string line)
    {
        var words = line.Trim().Split(' ', 2);
        if (words[0] == "tap" && words.Length == 2)
        {
            Tap(words[1]);
        }
        else if (words[0] == "wait" && words.Length == 2)
        {
            for (int frame = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / PlayerLoop.deltaTime); frame > 0 && !quit; frame--)
            {
                PlayerLoop.RunFrame();
            }
        }
        else
        {
            Console.WriteLine("lines: tap NAME | wait SECONDS");
        }
        Settle();
    }

    /// <summary>
    /// Each open screen, every active object that can be tapped (zero-scaled ones marked hidden) and
    /// every active text.
    /// </summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (var root in Screens())
        {
            screen.AppendLine("== " + root.name);
            Print(root, false, screen);
        }
        return screen.ToString();
    }

    private static void Settle()
    {
        for (int frame = 0; frame < MAX_SETTLE_FRAMES && PlayerLoop.isBusy && !quit; frame++)
        {
            PlayerLoop.RunFrame();
        }
    }

    private static IEnumerable<Transform> Screens()
    {
        return PlayerLoop.roots.Where(root => root.GetComponentsInChildren<Button>().Any() || root.GetComponentsInChildren<Text>().Any()).ToArray();
    }

    private static void Tap(string name)
    {
        var target = Screens().Reverse().Select(root => Find(root, name)).FirstOrDefault(found => found != null);
        if (target == null || !CanTap(target))
        {
            Console.WriteLine("can't tap " + name);
            return;
        }
        PlayerLoop.Invoke(target.GetComponent<Button>().onClick.Invoke);
    }

    private static Transform Find(Transform transform, string name)
    {
        if (!transform.gameObject.activeSelf)
        {
            return null;
        }
        if (transform.name == name)
        {
            return transform;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            var found = Find(transform.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    private static bool CanTap(Transform transform)
    {
        var button = transform.GetComponent<Button>();
        var graphic = transform.GetComponent<Graphic>();
        return button != null && button.interactable && (graphic == null || graphic.raycastTarget);
    }

    private static void Print(Transform transform, bool hidden, StringBuilder screen)
    {
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        hidden |= transform.localScale.x == 0;
        if (CanTap(transform))
        {
            screen.AppendLine("[" + transform.name + "]" + (hidden ? " (hidden)" : ""));
        }
        var text = transform.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            screen.AppendLine("  " + text.text);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            Print(transform.GetChild(i), hidden, screen);
        }
    }
}
