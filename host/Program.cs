/*
 * Drives the game from console input. Main optionally sets the persistent data path, loads the
 * main scene and steps one frame. It then passes each typed line to Run until the input ends or a
 * quit command, and finally calls Engine.Quit. Run sorts lines into clicks, key presses, mouse
 * moves, waits and a printout of the live UI, and most commands step at least one frame.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine player's part. It loads the main scene, runs frames and reads typed
/// player input until the end of input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // A first argument replaces persistentDataPath, which is useful for running with separate
        // save data.
        if (args.Length > 0) Application.persistentDataPath = args[0];
        var scene = MainScene.Load();
        // The first frame runs before any input, so the Start messages have run by the first
        // command.
        Engine.Step();
        string line;
        // The loop stops at the end of input, when ReadLine returns null, or when Run returns
        // false.
        while ((line = Console.ReadLine()) != null && Run(scene, line)) { }
        Engine.Quit();
    }

    /// <summary>Runs one typed command; false on quit.</summary>
    public static bool Run(MainScene scene, string line)
    {
        // Empty entries are dropped, so "click   Play   Button" gives three words, and Click gets
        // back "Play Button" with single spaces.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "click":
                Click(string.Join(" ", words.Skip(1)));
                break;
            case "key":
                // The key name must be the second word.
                var key = Input.KeyFromName(words[1]);
                // The key is held for one stepped frame and released on the next.
                Input.SetKey(key, true);
                Engine.Step();
                Input.SetKey(key, false);
                Engine.Step();
                break;
            case "mouse":
                Input.SetMousePosition(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0));
                // A fourth word "down" presses mouse button 0, and any other fourth word releases
                // it. With no fourth word the button state is left as it is.
                if (words.Length > 3) Input.SetMouseButton(0, words[3] == "down");
                Engine.Step();
                break;
            case "wait":
                Engine.Wait(float.Parse(words[1]));
                break;
            case "show":
                Show(scene.Canvas.transform, Console.Out, 0);
                break;
            case "quit":
                return false;
            default:
                // Unknown commands print this usage line and keep the loop running.
                Console.WriteLine("Commands: click NAME, key NAME, mouse X Y [down|up], wait SECONDS, show, quit");
                break;
        }
        return true;
    }

    /// <summary>Presses the named active button, or flips the named toggle, then runs a frame.</summary>
    public static void Click(string name)
    {
        // Only interactable Selectables with that exact name match, and the first one found is
        // used. A slider matches but is neither a Button nor a Toggle, so it gets the not-found
        // message.
        var target = GameObject.FindObjectsOfType<Selectable>().FirstOrDefault(s => s.name == name && s.interactable);
        if (target is Button button) button.onClick.Invoke();
        else if (target is Toggle toggle) toggle.isOn = !toggle.isOn;
        else Console.WriteLine($"No active button named {name}");
        // A frame runs even when nothing was clicked.
        Engine.Step();
    }

    /// <summary>Prints the active UI under the canvas: panels, buttons and their texts.</summary>
    public static void Show(Transform node, TextWriter output, int depth)
    {
        var go = node.gameObject;
        // An inactive object is skipped along with its whole subtree.
        if (!go.activeInHierarchy) return;
        string line = new string(' ', depth * 2) + go.name;
        if (go.GetComponent<TMP_Text>() is TMP_Text text) line += $": \"{text.text}\"";
        // Every Selectable, including sliders and toggles, is marked [button] or [locked].
        if (go.GetComponent<Selectable>() is Selectable selectable) line += selectable.interactable ? " [button]" : " [locked]";
        // The format keeps up to two decimals, so 0.65 prints as 0.65 and 30 as 30.
        if (go.GetComponent<Slider>() is Slider slider) line += $" = {slider.value:0.##}";
        if (go.GetComponent<Toggle>() is Toggle toggle) line += toggle.isOn ? " (on)" : " (off)";
        // Only images with a sprite show it, as in "Star1 (GreyStar)".
        if (go.GetComponent<Image>()?.sprite is Sprite sprite) line += $" ({sprite.name})";
        output.WriteLine(line);
        // Each level down adds two spaces of indent.
        foreach (Transform child in node) Show(child, output, depth + 1);
    }
}
