/*
 * Holds the game's four counters (ideas, destruction, theories and failure chance), shows them
 * through sprites and text, and persists them through SaveSystem. Start loads the saved counters.
 * Each frame Update writes them back, clamps ideas and destruction to 0–5, refreshes the bulb and
 * bar sprites and triggers game over once destruction reaches 5. PlayerController calls
 * spedire_lettera, ricevi_lettera, problema and risolvo_problema in response to presses. Sending a
 * letter raises ideas and failure, receiving one rolls against failure and may add destruction,
 * and a correctly solved board problem turns the ideas into a theory. problema must run before
 * risolvo_problema, because it sets the expected answer.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public AudioSource traccia_audio;
    public AudioClip[] suoni;
    public int idee;
    public int distruzione;
    public int teorie;
    /// <summary>
    /// Acts as a percentage chance in ricevi_lettera, which caps it at 100 and resets it to 0 after
    /// every received letter.
    /// </summary>
    public int fallimento;
    public GameObject testolavagna;
    public GameObject testoteorie;
    public GameObject lampadine;
    public GameObject barra;
    /// <summary>
    /// Indexed by idee after Update clamps it to 0–5, so it needs at least six entries;
    /// spritesbarra is indexed the same way by distruzione.
    /// </summary>
    public Sprite[] spriteslampadine;
    public Sprite[] spritesbarra;
    public GameObject gameover;
    /// <summary>
    /// Expected answer of the current board problem, set by problema and compared in
    /// risolvo_problema; it keeps its previous value (0 at first) until problema runs.
    /// </summary>
    private int risultato;
    /// <summary>
    /// Set on game over; PlayerController checks it on the next press and reloads the previous
    /// scene.
    /// </summary>
    public bool morto;

    public void SavePlayer()
    {
        SaveSystem.SavePlayer(this);
    }

    public void LoadPlayer()
    {
        PlayerData data = SaveSystem.LoadPlayer();
        // A missing or unreadable save leaves the counters at their Inspector values.
        if (data == null)
        {
            return;
        }
        idee = data.idee;
        distruzione = data.distruzione;
        teorie = data.teorie;
        fallimento = data.fallimento;
    }

    // Start is called before the first frame update
    void Start()
    {
        LoadPlayer();
    }

    // Update is called once per frame
    void Update()
    {
        // Saving comes before clamping, so a value pushed out of range by a press handler (e.g.
        // idee at -1) is written once and replaced by the clamped value on the next frame.
        SavePlayer();
        //lock del valore delle idee
        if (idee >= 5)
        {
            idee = 5;
        }
        if (idee < 0)
        {
            idee = 0;
        }
        if (distruzione >= 5)
        {
            distruzione = 5;
        }
        if (distruzione < 0)
        {
            distruzione = 0;
        }
        //cambio sprite
        lampadine.GetComponent<SpriteRenderer>().sprite = spriteslampadine[idee];
        barra.GetComponent<SpriteRenderer>().sprite = spritesbarra[distruzione];
        testoteorie.GetComponent<TextMeshProUGUI>().text = teorie.ToString();
        //gameover
        if (distruzione == 5)
        {
            // Because distruzione is reset to 0 below, this branch runs only in the frame where it
            // reaches 5, and the cleared counters are saved at once so a reload starts fresh.
            morto = true;
            gameover.SetActive(true);
            gameover.GetComponent<Animator>().SetBool("attiva", true);
            idee = 0;
            distruzione = 0;
            teorie = 0;
            fallimento = 0;
            SavePlayer();
        }
    }
    public void problema()
    {
        Debug.Log("entrato nella funzione");
        // Unity's integer Random.Range excludes the upper bound, so problema is 1–8 (one per case)
        // and each number is 0–9.
        int problema = Random.Range(1, 9);
        int[] numeri = new int[10];
        for (int i = 0; i < 10; i++)
        {
            numeri[i] = Random.Range(0, 10);
        }
        //stampa il problema a schermo
        switch (problema)
        {
            case 1:
                testolavagna.GetComponent<TextMeshProUGUI>().text = numeri[0].ToString() + "-"
                + numeri[1].ToString() + "+" + numeri[2].ToString() + "(" + numeri[3].ToString() + "+"
                + numeri[4].ToString() + "+" + numeri[5].ToString() + ")=";
                // The board shows implicit multiplication before the parenthesis: with 3,2,4,1,1,1
                // it reads 3-2+4(1+1+1)= and the answer is 3-2+4*3=13.
                risultato = numeri[0] - numeri[1] + numeri[2] * (numeri[3] + numeri[4] + numeri[5]);
                break;
            case 2:
                testolavagna.GetComponent<TextMeshProUGUI>().text = numeri[0].ToString() + "*"
                + numeri[1].ToString() + "-(22/2+"
                + numeri[2].ToString() + ")=";
                // 22 / 2 is the integer 11, so with 4,5,6 the answer is 20-17=3; answers here and
                // in other cases can be negative.
                risultato = numeri[0] * numeri[1] - (22 / 2 + numeri[2]);
                break;
            case 3:
                testolavagna.GetComponent<TextMeshProUGUI>().text = numeri[0].ToString() + "+"
                + numeri[1].ToString() + "*" + numeri[2].ToString() + "-" + numeri[3].ToString() + "*"
                + numeri[4].ToString() + "+" + numeri[5].ToString() + "*" + numeri[6].ToString() + "=";
                risultato = numeri[0] + numeri[1] * numeri[2] - numeri[3] * numeri[4] + numeri[5] * numeri[6];
                break;
            case 4:
                testolavagna.GetComponent<TextMeshProUGUI>().text = "E = m * c2\n Calcola E sapendo che m = "
                + numeri[0].ToString() + " e c = " + numeri[1].ToString() + ".";
                // E = m*c*c: m=3 and c=2 give 12.
                risultato = numeri[0] * numeri[1] * numeri[1];
                break;
            case 5:
                testolavagna.GetComponent<TextMeshProUGUI>().text = numeri[0].ToString() + "+["
                + numeri[1].ToString() + "*" + numeri[2].ToString() + "-(14/2)+" + numeri[3].ToString()
                + "]-" + numeri[4].ToString() + "=";
                risultato = numeri[0] + (numeri[1] * numeri[2] - 14 / 2 + numeri[3]) - numeri[4];
                break;
            case 6:
                testolavagna.GetComponent<TextMeshProUGUI>().text = numeri[0].ToString() + "+" + numeri[1].ToString()
                + "*" + numeri[2].ToString() + "+(" + numeri[3].ToString() + "*" + numeri[4].ToString()
                + "-" + numeri[5].ToString() + ")=";
                risultato = numeri[0] + numeri[1] * numeri[2] + (numeri[3] * numeri[4] - numeri[5]);
                break;
            case 7:
                testolavagna.GetComponent<TextMeshProUGUI>().text = "[" + numeri[0].ToString() + "-(" + numeri[1].ToString()
                + "*" + numeri[2].ToString() + ")+" + numeri[3].ToString() + "]*" + numeri[4].ToString() + "=";
                risultato = (numeri[0] - numeri[1] * numeri[2] + numeri[3]) * numeri[4];
                break;
            case 8:
                // Raises the second and fourth values to the range 5–14.
                numeri[1] = numeri[1] + 5;
                numeri[3] = numeri[3] + 5;
                testolavagna.GetComponent<TextMeshProUGUI>().text = "Calcola la media tra \n" +
                numeri[0].ToString() + ", " + numeri[1].ToString() + ", " + numeri[2].ToString()
                + " e " + numeri[3].ToString() + ". \n arrotonda sempe all'intero per difetto.";
                // Integer division truncates, which rounds down because every value is
                // non-negative: 1,7,2,9 sum to 19, and 19/4 gives 4.
                risultato = (numeri[0] + numeri[1] + numeri[2] + numeri[3]) / 4;
                break;
        }
        Debug.Log(risultato);
    }

    public void risolvo_problema(string input)
    {
        //prende la risposta del mediatore e controlla se ha dato la risposta corretta
        if (input == "") //se e' vuoto
        {
            // An empty answer is scored the same as a wrong one.
            traccia_audio.PlayOneShot(suoni[1]);
            // idee can drop below 0 here; the next Update clamps it back to 0.
            idee -= 1;
            // Each failed answer adds 30 to the chance that the next received letter fails.
            fallimento += 30;
        }
        else if (int.TryParse(input, out int risposta) && risposta == risultato) //se e'uguale
        {
            // Text that is not a whole number fails TryParse and falls to the wrong-answer branch;
            // a correct answer spends all the ideas on one theory.
            traccia_audio.PlayOneShot(suoni[0]);
            //aggiungo una teoria
            teorie += 1;
            idee = 0;
        }
        else //se non e' uguale
        {
            traccia_audio.PlayOneShot(suoni[1]);
            //risposta sbagliata tolgo un'idee
            idee -= 1;
            fallimento += 30;
        }
    }

    public void spedire_lettera(int modalita)//0: espresso 1: normale 2: piccione
    {
        Debug.Log("entrato nella funzione");
        // Faster modes give more ideas for less failure: espresso +3 ideas and +10, normale +2 and
        // +20, piccione +1 and +50; any other value changes nothing.
        switch (modalita)
        {
            case 0: //espresso
                idee += 3;
                fallimento += 10;
                break;
            case 1: //normale
                fallimento += 20;
                idee += 2;
                break;
            case 2: //piccione viaggiatore
                fallimento += 50;
                idee += 1;
                break;
        }
    }
    public int ricevi_lettera()
    {
        // Draws a number from 1 to 99, because the upper bound is excluded.
        int numero = Random.Range(1, 100);
        if (fallimento > 100)
        {
            fallimento = 100;
        }
        // The letter fails when the draw is below fallimento: at 30, draws 1–29 fail (29 in 99);
        // at 0 it never fails, and at 100 it always does.
        if (numero < fallimento)
        {
            distruzione += 1;
            // Both outcomes reset the chance, so failure builds up only between two received
            // letters.
            fallimento = 0;
            return 0; //sbagliato
        }
        else
        {
            fallimento = 0;
            return 1; //giusto
        }
    }
}
