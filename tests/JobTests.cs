/*
 * Plays the example through Program.Command, one frame per command, and checks GameManager's
 * counters, the save file, which objects are active, Animator bools, sprites and played sounds.
 * Each test gets its own temp folder as persistentDataPath, captured console output and a freshly
 * started menu. The engine's state is static, so tests run one at a time. Play writes a save and
 * sends play then wait; the game scene loads at the end of the play frame, so it has had one frame
 * of its own.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one shared state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes as a player does: commands, one frame each.
/// </summary>
public class JobTests : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter log = new StringWriter();
    const string TroppeIdee = "Non puoi avere più di 5 idee!! seleziona una tipologia meno conveniente.";

    public JobTests()
    {
        Application.persistentDataPath = folder;
        // Debug.Log writes to Console too, so script messages land in log, which the save and
        // answer tests read.
        Console.SetOut(log);
        // Resets the scene list and quitted, then loads the menu over the previous test's objects.
        Program.Start();
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    string Save
    {
        get { return Path.Combine(folder, "player.fun"); }
    }

    // Enters the game from a save holding these counters.
    void Play(int idee = 0, int distruzione = 0, int fallimento = 0, int teorie = 0)
    {
        File.WriteAllText(Save, $"{{\"idee\":{idee},\"distruzione\":{distruzione},\"fallimento\":{fallimento},\"teorie\":{teorie}}}");
        Do("play", "wait");
    }

    static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
    }

    static GameObject Get(string name)
    {
        // First throws if the current scene has no such object, which fails the test.
        return GameObject.all.First(o => o.name == name);
    }

    static GameManager Manager
    {
        get { return Get("gioco").GetComponent<GameManager>(); }
    }

    static string Alert
    {
        // null while alertmessage is hidden, so Assert.Null checks that no alert shows.
        get { return Get("alertmessage").activeSelf ? Get("alertmessage").GetComponent<Text>().text : null; }
    }

    static bool Bool(string name, string key)
    {
        // A key never set counts as false.
        return Get(name).GetComponent<Animator>().bools.TryGetValue(key, out bool value) && value;
    }

    static string Sprite(string name)
    {
        return Get(name).GetComponent<SpriteRenderer>().sprite.name;
    }

    static string Sound()
    {
        // Single needs exactly one clip since the scene loaded: only Screen clears played, and the
        // tests never call it.
        return Get("gioco").GetComponent<AudioSource>().played.Single().name;
    }

    static int Scene
    {
        get { return SceneManager.GetActiveScene().buildIndex; }
    }

    [Fact]
    public void PlayLoadsTheGame()
    {
        // LoadScene waits for the frame's end, so one command already leaves scene 1.
        Do("play");
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void QuitEndsThePlayerFromMenuAndGame()
    {
        Do("quit");
        Assert.True(Application.quitted);
        // Start is not run again inside a test, so quitted is reset by hand before the game-scene
        // quit.
        Application.quitted = false;
        Do("play", "quit");
        Assert.True(Application.quitted);
    }

    [Fact]
    public void BubbleAppearsOnceTheAnimationHasEnded()
    {
        // played reaches 3 only at the end of the third frame, so the fourth frame's Update is the
        // first to see the clip ended.
        Do("wait", "wait", "wait");
        Assert.False(Get("nuvoletta").activeSelf);
        Do("wait");
        Assert.True(Get("nuvoletta").activeSelf);
    }

    [Fact]
    public void SavedCountersComeBack()
    {
        Play(idee: 3, distruzione: 2, fallimento: 40, teorie: 1);
        Assert.Equal(new[] { 3, 2, 40, 1 }, new[] { Manager.idee, Manager.distruzione, Manager.fallimento, Manager.teorie });
    }

    [Theory]
    [InlineData(null, "file not found")]
    [InlineData("{\"idee\":", "file not valid")]
    public void NoOrInvalidSaveKeepsTheSceneValues(string content, string message)
    {
        if (content != null)
        {
            File.WriteAllText(Save, content);
        }
        Do("play");
        // Set after play's frame has built the new manager but before the wait gives it its first
        // frame, so the value shows what loading left in place.
        Manager.idee = 2;
        Do("wait");
        Assert.Equal(2, Manager.idee);
        Assert.Contains(message, log.ToString());
    }

    [Fact]
    public void BoardIsClampedDrawnAndSavedEveryFrame()
    {
        Play(teorie: 4);
        // Out-of-range values: the test expects 9 to be clamped to 5 and -2 to 0, both in the
        // sprites and in the saved JSON.
        Manager.idee = 9;
        Manager.distruzione = -2;
        Do("wait", "wait");
        Assert.Equal("lampadine5", Sprite("lampadine"));
        Assert.Equal("barra0", Sprite("barra"));
        Assert.Equal("4", Get("testoteorie").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("{\"idee\":5,\"distruzione\":0,\"fallimento\":0,\"teorie\":4}", File.ReadAllText(Save));
        Manager.idee = -3;
        Do("wait");
        Assert.Equal("lampadine0", Sprite("lampadine"));
    }

    [Fact]
    public void SendingALetterRaisesTheMenuThenLowersItAndTheLetterArrives()
    {
        Play();
        Do("tap scrivania");
        Assert.True(Bool("tavolone", "alza"));
        Assert.False(Get("scrivania").activeSelf);
        Do("tap normale");
        Assert.Equal(2, Manager.idee);
        Assert.Equal(20, Manager.fallimento);
        Assert.True(Bool("tavolone", "abbassa") && !Bool("tavolone", "alza"));
        Assert.True(Get("scrivania").activeSelf);
        Assert.True(Get("letterachesimuove").activeSelf && Bool("letterachesimuove", "attiva"));
    }

    [Theory]
    [InlineData("espresso", 3, 10)]
    [InlineData("piccione", 1, 50)]
    public void EachModeHasItsBonus(string modo, int idee, int fallimento)
    {
        Play();
        Do("tap scrivania", "tap " + modo);
        Assert.Equal(idee, Manager.idee);
        Assert.Equal(fallimento, Manager.fallimento);
    }

    [Fact]
    public void ExpressIsRefusedAboveTwoIdeasAndNormalWarnsAboveThree()
    {
        Play(idee: 4);
        // espresso is tapped without opening the desk menu. The test expects it to be refused with
        // no counter change, while normale warns yet applies, with 4 + 2 ending at 5.
        Do("tap espresso");
        Assert.Equal(TroppeIdee, Alert);
        Assert.Equal(0, Manager.fallimento);
        Assert.False(Get("letterachesimuove").activeSelf);
        Do("tap normale");
        Assert.Equal(TroppeIdee, Alert);
        Assert.Equal(5, Manager.idee);
        Assert.Equal(20, Manager.fallimento);
    }

    [Fact]
    public void AlertsShowUntilTheNextTap()
    {
        Play(idee: 4);
        Do("tap lettere");
        Assert.Equal("Non è arrivata nessuna lettera...", Alert);
        Do("tap lavagna");
        Assert.Equal("Non hai abbastanza idee per sviluppare una teoria", Alert);
        // The bare taps land on the empty spot at (7, -4), which no Box covers; the test expects
        // the last one to hide the alert.
        Do("tap piccione", "tap scrivania");
        Assert.Equal("Controlla prima la lettera che è arrivata!", Alert);
        Do("tap lettere", "tap", "tap scrivania");
        Assert.Equal("Hai già 5 idee, puoi sviluppare una teoria!!", Alert);
        Do("tap");
        Assert.Null(Alert);
    }

    [Fact]
    public void OpeningTheLetterShowsTheGoodEndingAndTheNextTapClosesIt()
    {
        Play();
        Do("tap scrivania", "tap espresso");
        // Zeroing fallimento before opening the letter makes the good ending the expected one.
        Manager.fallimento = 0;
        Do("tap lettere");
        Assert.True(Get("buonfine").activeSelf && Bool("letterona", "alza"));
        Assert.Equal(0, Manager.distruzione);
        Do("tap");
        Assert.False(Get("buonfine").activeSelf || Get("letterachesimuove").activeSelf);
        Assert.True(Bool("letterona", "abbassa") && Get("scrivania").activeSelf);
    }

    [Fact]
    public void ACertainFailureShowsTheBadEndingAndResetsTheChance()
    {
        Play(fallimento: 60);
        Do("tap scrivania", "tap piccione", "tap lettere");
        Assert.True(Get("cattivofine").activeSelf);
        Assert.False(Get("buonfine").activeSelf);
        // Expected: one more distruzione, and fallimento back at 0.
        Assert.Equal(1, Manager.distruzione);
        Assert.Equal(0, Manager.fallimento);
    }

    [Fact]
    public void TheRightAnswerGivesATheory()
    {
        Play(idee: 5);
        Do("tap lavagna");
        Assert.True(Bool("lavagnona", "alza"));
        Assert.NotEqual("", Get("testolavagna").GetComponent<TextMeshProUGUI>().text);
        // The lavagna tap's frame is expected to print the result last, so the captured log's
        // final line becomes the answer.
        string risultato = log.ToString().Trim().Split('\n').Last().Trim();
        // The input tap focuses the field, which type requires.
        Do("tap inputlavagna", "type " + risultato, "tap toccoinviolavagna");
        Assert.Equal(1, Manager.teorie);
        Assert.Equal(0, Manager.idee);
        Assert.Equal("giusto", Sound());
        Assert.True(Bool("lavagnona", "abbassa") && Get("lavagna").activeSelf);
    }

    /// <summary>
    /// An empty, a negative and a non-numeric answer; each is expected to take one idea, raise
    /// fallimento from 0 to 30 and play "sbagliato".
    /// </summary>
    [Theory]
    [InlineData("")]
    [InlineData("-1000")]
    [InlineData("1a")]
    public void AWrongOrEmptyAnswerCostsAnIdea(string answer)
    {
        Play(idee: 5);
        Do("tap lavagna", "tap inputlavagna", "type " + answer, "tap toccoinviolavagna");
        Assert.Equal(0, Manager.teorie);
        Assert.Equal(4, Manager.idee);
        Assert.Equal(30, Manager.fallimento);
        Assert.Equal("sbagliato", Sound());
    }

    [Fact]
    public void SettingsSavesAndGoesBackToTheMenuAndPlayResumes()
    {
        Play();
        // impostazioni is expected to save and load scene 0; play and wait then read that save
        // back.
        Do("tap scrivania", "tap normale", "tap impostazioni");
        Assert.Equal(0, Scene);
        Do("play", "wait");
        Assert.Equal(2, Manager.idee);
        Assert.Equal(20, Manager.fallimento);
    }

    [Fact]
    public void LosingShowsGameOverResetsTheCountersAndTheNextTapGoesToTheMenu()
    {
        Play(distruzione: 4, fallimento: 60, teorie: 3);
        // With distruzione at 4, this bad ending is expected to end the game: gameover shows and
        // the save resets to zeros.
        Do("tap scrivania", "tap piccione", "tap lettere");
        Assert.True(Get("gameover").activeSelf && Bool("gameover", "attiva"));
        Assert.Equal("{\"idee\":0,\"distruzione\":0,\"fallimento\":0,\"teorie\":0}", File.ReadAllText(Save));
        // The next tap, even on the empty spot, returns to the menu.
        Do("tap");
        Assert.Equal(0, Scene);
    }
}
