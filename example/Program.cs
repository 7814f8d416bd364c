// Does the Unity host's part for the game: builds the two scenes in code (0 the menu, 1 the game),
// wires the inspector fields, runs one frame for each typed command and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each command sets Input or a field, then runs one Engine.Frame unless it is refused; Screen
/// reads back the active objects.
/// </summary>
public static class Program
{
    /// <summary>
    /// The first screen comes before any frame, so no behaviour has run Start yet. The loop ends
    /// once a Quit during a frame sets Application.quitted, or when ReadLine returns null.
    /// </summary>
    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        string line;
        while (!Application.quitted && (line = Console.ReadLine()) != null)
        {
            Command(line);
            Console.WriteLine(Screen());
        }
    }

    /// <summary>
    /// List positions are the build indices, so Menu must come first. Clearing the list and quitted
    /// lets each test's constructor start over, and Load(0) builds the menu without running a
    /// frame.
    /// </summary>
    public static void Start()
    {
        Engine.scenes.Clear();
        Engine.scenes.Add(Menu);
        Engine.scenes.Add(Game);
        Application.quitted = false;
        Engine.Load(0);
    }

    /// <summary>
    /// play, quit, tap [NAME], type TEXT or wait; each runs one frame.
    /// </summary>
    public static void Command(string line)
    {
        // Splits at the first space only: "type 1 2" gives the argument "1 2", and an empty line
        // gives the command "" and so the help.
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        // Only the menu builds a MainMenu, so menu is null in the game: play there changes nothing
        // but still spends a frame, and quit uses the QUIT on "esci".
        MainMenu menu = Find<MainMenu>();
        switch (words[0])
        {
            case "play":
                menu?.PlayGame();
                break;
            case "quit":
                if (menu != null)
                {
                    menu.QuitGame();
                }
                else
                {
                    Find<QUIT>().quit();
                }
                break;
            case "tap":
                // An empty spot is a world point no collider covers.
                Vector2 point = new Vector2(7f, -4f);
                if (argument != "")
                {
                    // Matches hidden objects too, but Physics2D.OverlapPoint tests only active
                    // colliders, so tapping a hidden box's centre does not hit it.
                    Collider2D collider = GameObject.all.Where(o => o.name == argument)
                        .Select(o => o.GetComponent<Collider2D>()).FirstOrDefault(c => c != null);
                    if (collider == null)
                    {
                        Console.WriteLine("nothing to tap called " + argument);
                        return;
                    }
                    point = collider.position;
                }
                // With origin (-8, -4.5) and 100 pixels a unit, scrivania's centre (-6, 2) becomes
                // (200, 650) and the empty spot (7, -4) becomes (1500, 50).
                Input.mousePosition = Camera.main.WorldToScreenPoint(point);
                // Engine.Frame clears it after Update, so the tap lasts this one frame.
                Input.mouseButtonDown = true;
                break;
            case "type":
                TMP_InputField field = Find<TMP_InputField>();
                // isFocused turns true only through Select, so the field must have been selected
                // during an earlier frame.
                if (field == null || !field.isFocused)
                {
                    Console.WriteLine("no field has the keyboard: tap it first");
                    return;
                }
                // Replaces the whole text; "type" alone sets it to "".
                field.text = argument;
                break;
            case "wait":
                break;
            default:
                // Returns before Engine.Frame, so an unknown command costs no frame.
                Console.WriteLine("commands: play, quit, tap NAME, tap, type TEXT, wait");
                return;
        }
        // A scene asked for during this frame loads at its end, so the next Screen already shows
        // it.
        Engine.Frame();
    }

    public static string Screen()
    {
        List<string> lines = new List<string> { "scene " + SceneManager.GetActiveScene().buildIndex };
        foreach (GameObject o in GameObject.all.Where(o => o.activeSelf))
        {
            List<string> shows = new List<string>();
            shows.AddRange(o.components.OfType<SpriteRenderer>().Where(r => r.sprite != null).Select(r => r.sprite.name));
            shows.AddRange(o.components.OfType<Text>().Select(t => "\"" + t.text + "\""));
            shows.AddRange(o.components.OfType<TextMeshProUGUI>().Select(t => "\"" + t.text + "\""));
            shows.AddRange(o.components.OfType<TMP_InputField>().Select(t => "\"" + t.text + "\""));
            shows.AddRange(o.components.OfType<Animator>().SelectMany(a => a.bools.Where(b => b.Value)).Select(b => b.Key));
            shows.AddRange(o.components.OfType<Animation>().Where(a => a.isPlaying).Select(a => "playing"));
            // Command never clears these, so clips pile up until Screen lists them once.
            foreach (AudioSource source in o.components.OfType<AudioSource>())
            {
                shows.AddRange(source.played.Select(c => "sound " + c.name));
                source.played.Clear();
            }
            lines.Add("  " + o.name + (shows.Count > 0 ? ": " + string.Join(", ", shows) : ""));
        }
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// First component of type T in creation order, inactive objects included, or default(T) when
    /// none has one.
    /// </summary>
    static T Find<T>()
    {
        return GameObject.all.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    static void Menu()
    {
        MainCamera();
        MainMenu menu = new GameObject("menu").AddComponent<MainMenu>();
        scene scene = new GameObject("scena").AddComponent<scene>();
        scene.personagio = new GameObject("personaggio").AddComponent<Animation>();
        // played rises at the end of each frame, so isPlaying holds for the first three frames and
        // is false from the fourth frame's Update on.
        scene.personagio.length = 3;
        scene.nuvoletta = Hidden(new GameObject("nuvoletta"));
    }

    static void Game()
    {
        MainCamera();
        GameObject gioco = new GameObject("gioco");
        // PlayerController first, so the board drawn by GameManager shows this frame's tap.
        PlayerController player = gioco.AddComponent<PlayerController>();
        GameManager manager = gioco.AddComponent<GameManager>();
        player.GameManager = manager;
        manager.traccia_audio = gioco.AddComponent<AudioSource>();
        manager.suoni = new[] { new AudioClip { name = "giusto" }, new AudioClip { name = "sbagliato" } };
        manager.lampadine = With<SpriteRenderer>(new GameObject("lampadine"));
        manager.barra = With<SpriteRenderer>(new GameObject("barra"));
        // Suffixes run 0 to 5; the board test expects the clamped counter to pick one, so idee 9
        // shows lampadine5.
        manager.spriteslampadine = Enumerable.Range(0, 6).Select(i => new Sprite { name = "lampadine" + i }).ToArray();
        manager.spritesbarra = Enumerable.Range(0, 6).Select(i => new Sprite { name = "barra" + i }).ToArray();
        manager.testolavagna = With<TextMeshProUGUI>(new GameObject("testolavagna"));
        manager.testoteorie = With<TextMeshProUGUI>(new GameObject("testoteorie"));
        manager.gameover = Hidden(With<Animator>(new GameObject("gameover")));
        // Taps hit only Box objects. These are 1 by 1 units on y = 2 at x = -6 to 6 in steps of 2,
        // leaving one-unit gaps, so no point lies in two boxes.
        player.scrivania = Box("scrivania", -6f, 2f);
        player.lettere = Box("lettere", -4f, 2f);
        player.lavagna = Box("lavagna", -2f, 2f);
        player.inputlavagna = Box("inputlavagna", 0f, 2f);
        player.inputselezionelavagna = player.inputlavagna.AddComponent<TMP_InputField>();
        player.toccoinviolavagna = Box("toccoinviolavagna", 2f, 2f);
        player.impostazioni = Box("impostazioni", 4f, 2f);
        player.letterona = With<Animator>(Box("letterona", 6f, 2f));
        string[] modi = { "espresso", "normale", "piccione" };
        // Boxes at x = -4, -2 and 0 on y = 0, in the order of modi.
        player.scelta_tavolo = modi.Select((m, i) => With<SpriteRenderer>(Box(m, -4f + 2f * i, 0f))).ToArray();
        player.tavolone = With<Animator>(new GameObject("tavolone"));
        player.lavagnona = With<Animator>(new GameObject("lavagnona"));
        player.letterachesimuove = Hidden(With<Animator>(new GameObject("letterachesimuove")));
        player.buonfine = Hidden(new GameObject("buonfine"));
        player.cattivofine = Hidden(new GameObject("cattivofine"));
        player.alertmessage = Hidden(With<Text>(new GameObject("alertmessage")));
        new GameObject("esci").AddComponent<QUIT>();
    }

    static void MainCamera()
    {
        // The screen is 1600 x 900 pixels over the world's -8..8 by -4.5..4.5.
        new GameObject("camera").AddComponent<Camera>().origin = new Vector2(-8f, -4.5f);
    }

    /// <summary>
    /// Physics2D.OverlapPoint counts the edges, so the box spans the centre ± 0.5 inclusive.
    /// </summary>
    static GameObject Box(string name, float x, float y)
    {
        GameObject o = new GameObject(name);
        Collider2D collider = o.AddComponent<Collider2D>();
        collider.position = new Vector2(x, y);
        collider.size = new Vector2(1f, 1f);
        return o;
    }

    static GameObject Hidden(GameObject o)
    {
        o.SetActive(false);
        return o;
    }

    /// <summary>
    /// Returns the object, not the component, so calls nest, as in
    /// Hidden(With&lt;Animator&gt;(...)).
    /// </summary>
    static GameObject With<T>(GameObject o) where T : Component, new()
    {
        o.AddComponent<T>();
        return o;
    }
}
