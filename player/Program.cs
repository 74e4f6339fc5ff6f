// The host's part: registers the scene builders, loads PreloaderScene, runs the frame loop and
// takes a player's input as typed commands, one a line (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static int Main(string[] args)
    {
        // Without --seed the seed comes from the tick count, so two runs differ; --seed 42 makes
        // runs repeat.
        int seed = Environment.TickCount;
        // Arguments are read in pairs, flag then value: unknown flags are skipped together with
        // their value, and a flag left without a value at the end is ignored.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") { Host.PrefsPath = args[i + 1]; }
            else if (args[i] == "--seed") { seed = int.Parse(args[i + 1]); }
        }
        // Seeding comes before the builders are registered and the first scene is loaded, and a
        // scene must be registered before Load names it.
        Host.Seed(seed);
        Console.Out.Flush();
        Scenes.Register();
        Host.Load("PreloaderScene");

        string line;
        // Reading stops at end of input or once a quit has been processed; blank lines and lines
        // starting with # are skipped without running a frame.
        while (!Host.Quitted && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) { continue; }
            Host.Out("> " + line);
            // The trimmed line is not empty, so cmd[0] always exists, and runs of spaces yield no
            // empty words.
            Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        if (!Host.Quitted) { Application.Quit(); Host.Frame(); }
        return 0;
    }

    static void Run(string[] cmd)
    {
        switch (cmd[0])
        {
            case "click":
                Button button = Find<Button>(cmd[1]);
                // Find reports a button that is missing; a disabled one is reported here and not
                // pressed. A frame passes either way.
                if (button != null && button.interactable) { button.onClick.Invoke(); }
                else if (button != null) { Host.Out("button off " + cmd[1]); }
                Host.Frame();
                break;
            case "slide":
                Slider slider = Find<Slider>(cmd[1]);
                if (slider != null) { slider.value = Number(cmd[2]); }
                Host.Frame();
                break;
            case "toggle":
                Toggle toggle = Find<Toggle>(cmd[1]);
                if (toggle != null) { toggle.isOn = cmd[2] == "on"; }
                Host.Frame();
                break;
            case "key":
                // The name must match a KeyCode member exactly, since Enum.Parse is case-sensitive
                // here; the key is down for one frame and up for the next.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), cmd[1]);
                Host.Key(key, true);
                Host.Frame();
                Host.Key(key, false);
                Host.Frame();
                break;
            case "drag":
                // The fifth number is optional and defaults to 0.2 seconds.
                Drag(Number(cmd[1]), Number(cmd[2]), Number(cmd[3]), Number(cmd[4]), cmd.Length > 5 ? Number(cmd[5]) : 0.2f);
                break;
            case "wait":
                // For example, wait 1.5 gives 75 frames, and a quit during the wait ends it early.
                for (int i = Frames(Number(cmd[1])); i > 0 && !Host.Quitted; i--) { Host.Frame(); }
                break;
            case "show":
                Show();
                break;
            case "quit":
                Application.Quit();
                Host.Frame();
                break;
            default:
                Host.Out("unknown command " + cmd[0]);
                break;
        }
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }
    /// <summary>
    /// Commands count time at 50 frames a second. Math.Round rounds halves to even, so 0.01 s gives
    /// 0.5 and then 0 frames.
    /// </summary>
    static int Frames(float seconds) { return (int)Math.Round(seconds * 50); }

    /// <summary>Touches the screen, moves over the given time, and lifts.</summary>
    static void Drag(float x1, float y1, float x2, float y2, float seconds)
    {
        // There is at least one step, so a zero duration still moves. For example, 0.2 s gives 10
        // steps, pressed at t = 0, 0.1, …, 1 over 11 frames, then one more frame releases at the
        // end point.
        int steps = Math.Max(1, Frames(seconds));
        for (int i = 0; i <= steps && !Host.Quitted; i++)
        {
            float t = (float)i / steps;
            Host.Mouse(new Vector3(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t, 0), true);
            Host.Frame();
        }
        Host.Mouse(new Vector3(x2, y2, 0), false);
        Host.Frame();
    }

    /// <summary>The component of the active object whose path ends with the name; NAME#N takes the N-th match.</summary>
    static T Find<T>(string name) where T : Component
    {
        // Back#1 splits into the name Back and index 1, which is the second match in walk order;
        // only objects that carry a T count toward the index.
        int index = 0, hash = name.IndexOf('#');
        if (hash >= 0) { index = int.Parse(name.Substring(hash + 1)); name = name.Substring(0, hash); }
        List<T> found = Host.Walk()
            .Where(go => Host.Named(go, name))
            .Select(go => go.GetComponent<T>()).Where(c => c != null).ToList();
        if (index < found.Count) { return found[index]; }
        Host.Out("nothing to tap at " + name);
        return null;
    }

    static void Show()
    {
        Host.Out("scene " + Host.Scene);
        foreach (GameObject go in Host.Walk())
        {
            string path = Host.PathOf(go);
            Text text = go.GetComponent<Text>();
            Button button = go.GetComponent<Button>();
            Slider slider = go.GetComponent<Slider>();
            Toggle toggle = go.GetComponent<Toggle>();
            Renderer renderer = go.GetComponent<Renderer>();
            // Line breaks in a text become " | ", so each object stays on one output line.
            if (text != null) { Host.Out(path + ": " + Regex.Replace(text.text, "[\r\n]+", " | ")); }
            if (button != null) { Host.Out(path + (button.interactable ? " [button]" : " [button off]")); }
            if (slider != null) { Host.Out(path + " [slider " + slider.value.ToString(CultureInfo.InvariantCulture) + "]"); }
            if (toggle != null) { Host.Out(path + " [toggle " + (toggle.isOn ? "on" : "off") + "]"); }
            // Only the first material's _MainTex is listed.
            Texture texture = renderer == null ? null : renderer.materials[0].GetTexture("_MainTex");
            if (texture != null) { Host.Out(path + " [texture " + texture.name + "]"); }
        }
    }
}
