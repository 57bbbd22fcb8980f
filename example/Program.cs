/*
 * Reads commands from standard input and uses them to drive the engine stub. First it registers
 * the scene builders, loads build index 0, runs one keyless frame and prints the status, then
 * loops until input ends or Application.Quit is called. A key command runs N frames holding the
 * same keys, and a click calls the button's method directly and then runs one keyless frame. A
 * rejected line prints only its message, with no frame and no status.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part as host. Each input line is `N KEY...` (run N frames holding
/// those keys) or `click start|quit|reset`; after each line it prints the state of the scene.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        Status();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            // Only exactly two words make a click; "click" alone or with more words falls through
            // to the frame branch and is rejected there, since "click" is not a number.
            if (words.Length == 2 && words[0] == "click")
            {
                if (!Click(words[1]))
                    continue;
                // One keyless frame runs so the scripts react to the click before Status prints.
                Engine.Frame();
            }
            else if (int.TryParse(words[0], out int frames) && words.Skip(1).All(w => Enum.TryParse(w, out KeyCode _)))
            {
                // The All check above has already shown that each name parses. For "30 RightArrow
                // J" both keys are held for 30 frames, and J counts as GetKeyDown on the first
                // frame only, unless the previous command's last frame also held it.
                KeyCode[] keys = words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray();
                for (int i = 0; i < frames && !Application.quitRequested; i++)
                    Engine.Frame(keys);
            }
            else
            {
                Console.WriteLine($"can't read \"{line}\": type N KEY... (keys {string.Join(" ", Enum.GetNames<KeyCode>())}) or click start|quit|reset");
                continue;
            }
            Status();
        }
    }

    /// <summary>Presses a button that shows: the menu's, or the one under the dead and end screens.</summary>
    static bool Click(string button)
    {
        // GameObject.Find returns only active objects, so a button that is inactive, such as
        // ShowButton as built, reads as not shown.
        Menu menu = GameObject.Find("Menu")?.GetComponent<Menu>();
        ResetLevel reset = GameObject.Find("ShowButton")?.GetComponent<ResetLevel>();
        if (button == "start" && menu != null)
            menu.StartNewGame();
        else if (button == "quit" && menu != null)
            menu.QuitGame();
        else if (button == "reset" && reset != null)
            reset.Reset();
        else
        {
            Console.WriteLine($"no {button} button shows");
            return false;
        }
        return true;
    }

    static void Status()
    {
        Console.WriteLine($"-- scene {SceneManager.GetActiveScene().buildIndex}, {Time.time:0.00} s");
        foreach (Character c in UnityEngine.Object.FindObjectsOfType<Character>())
        {
            CharacterData characterData = c.GetComponent<CharacterData>();
            Console.WriteLine($"   {c.gameObject.name} at {(Vector2)c.transform.position}: HP {characterData.currentHp}, repair {characterData.currentRepair:0.00}, "
                + $"evil {c.evil}, knocked out {c.deadStunned}, stun {c.currentStun:0.00}");
        }
        PlayerData data = GameObject.Find("Player")?.GetComponent<PlayerData>();
        if (data != null)
            Console.WriteLine($"   special {data.currentSpecial:0.0}/{data.maxSpecial}");
        string[] sliders = new[] { "HP", "Special" }.Where(s => GameObject.Find(s) != null)
            .Select(s => $"{s} {GameObject.Find(s).GetComponent<Slider>().value:0.00}").ToArray();
        if (sliders.Length > 0)
            Console.WriteLine($"   sliders: {string.Join(", ", sliders)}");
        GameObject camera = GameObject.Find("VirtualCamera");
        if (camera != null)
            Console.WriteLine($"   camera at {camera.transform.position}");
        // Alpha is printed only for objects with a SpriteRenderer; the stage's GO has an Image
        // instead, so it appears by name alone.
        string[] shows = new[] { "GO", "DeadScreen", "EndScreen" }.Where(s => GameObject.Find(s) != null)
            .Select(s => GameObject.Find(s).GetComponent<SpriteRenderer>() is SpriteRenderer r ? $"{s} (alpha {r.color.a:0.00})" : s).ToArray();
        if (shows.Length > 0)
            Console.WriteLine($"   shows: {string.Join(", ", shows)}");
    }
}
