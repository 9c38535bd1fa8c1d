/*
 * Builds the scene once through Scene.Load, prints the active screens, then reads standard input
 * line by line until it ends. The first word of each line picks a command. tap and type act on the
 * object tree under Scene.Canvas, while score, kills and die set fields on the GameManager that
 * Load returned and on its player. Every command except wait is followed by exactly one
 * Engine.Frame, so Awake, Start, Update and pending coroutines react before the screens are
 * printed again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The host: loads the scene, runs its frames, and after each line on standard input prints the open screens.
// Lines: tap BUTTON, type TEXT, wait SECONDS; standing in for the play: score N, kills N, die.
GameManager manager = Scene.Load();
Show();

for (string line; (line = Console.ReadLine()) != null;)
{
    // Splits at the first space only, so "type Jo Ann" keeps "Jo Ann" as the argument; a blank
    // line gives an empty command, which falls to the usage line.
    string[] words = line.Trim().Split(' ', 2);
    string argument = words.Length > 1 ? words[1] : "";
    Console.WriteLine("> " + line);

    switch (words[0])
    {
        case "tap":
            Button button = Find<Button>(argument);
            if (button == null) Console.WriteLine("no button " + argument + " on the open screens");
            else button.onClick.Invoke();
            break;
        // Takes the topmost open field of any name; when no field is open, the null-conditional
        // assignment does nothing.
        case "type": Find<InputField>(null)?.text = argument; break;
        // The invariant culture makes "0.5" parse the same on every machine; a malformed number
        // throws.
        case "wait": Engine.Wait(float.Parse(argument, CultureInfo.InvariantCulture)); break;
        case "score": manager.player.GetComponent<Pudge>().score = int.Parse(argument); break;
        case "kills": manager.killCount = int.Parse(argument); break;
        case "die": manager.player.SetActive(false); break;
        default: Console.WriteLine("lines: tap BUTTON, type TEXT, wait SECONDS, score N, kills N, die"); break;
    }

    if (words[0] != "wait") Engine.Frame();
    Show();
}

IEnumerable<GameObject> Screens() => Children(Scene.Canvas).Where(screen => screen.activeSelf);

IEnumerable<GameObject> Children(GameObject parent) =>
    Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject);

// Lists active descendants depth first, each before its own children; an inactive object hides its
// whole subtree, so both Show and Find skip closed panels.
IEnumerable<GameObject> Open(GameObject parent) =>
    Children(parent).Where(child => child.activeSelf).SelectMany(child => Open(child).Prepend(child));

// The topmost open screen's component of that name (any name when null).
T Find<T>(string name) => Screens().SelectMany(Open)
    .Where(o => name == null || o.name.Equals(name, StringComparison.OrdinalIgnoreCase))
    .Select(o => o.GetComponent<T>()).LastOrDefault(component => component != null);

void Show()
{
    foreach (GameObject screen in Screens())
    {
        Console.WriteLine("== " + screen.name);
        List<string> buttons = new List<string>();
        foreach (GameObject o in Open(screen))
        {
            // The checks run in order, so each object prints once, for its first matching
            // component; a Row prints its child Points text after its own, which is why Points
            // itself is skipped below.
            if (o.GetComponent<Button>() != null) buttons.Add("[" + o.name + "]");
            else if (o.GetComponent<InputField>() is InputField field) Console.WriteLine($"  {o.name} field: {field.text}");
            else if (o.GetComponent<RawImage>() is RawImage image && image.texture is Texture2D texture)
                Console.WriteLine($"  {o.name}: image {texture.width}x{texture.height}");
            else if (o.GetComponent<SkinController>() is SkinController skin)
                Console.WriteLine($"  {o.name}" + (skin.transform.GetChild(0).gameObject.activeSelf ? " (locked)" : "") + (skin.isEquipped ? " (equipped)" : ""));
            else if (o.GetComponent<Text>() is Text text && o.name != "Points")
                Console.WriteLine($"  {o.name}: {text.text}" + (o.transform.childCount > 0 ? " " + o.transform.GetChild(0).GetComponent<Text>().text : "")
                    + (text.color.Equals(Color.white) ? "" : " (highlighted)"));
        }
        if (buttons.Count > 0) Console.WriteLine("  " + string.Join(" ", buttons));
    }
}
