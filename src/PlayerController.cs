/*
 * Turns each new tap or left click into game actions on the desk, menu, letter, blackboard and
 * settings objects, and leaves the game rules to GameManager. Each press is tested against every
 * object's Collider2D with Physics2D.OverlapPoint in a fixed order. Many branches return early, so
 * that order decides which action a press triggers. Flow: the desk opens the send-mode menu, a
 * choice calls modalitainvio to mark a letter as arrived, tapping the letters opens it and rolls
 * ricevi_lettera, and with 5 ideas the blackboard poses a problem whose typed answer goes to
 * risolvo_problema. The Animator bools "alza" and "abbassa" raise and lower the large panels,
 * while the small objects are disabled so their colliders stop registering underneath.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public GameObject scrivania;
    public GameObject lettere;
    public GameObject lavagna;
    public GameObject inputlavagna;
    public GameObject toccoinviolavagna;
    public TMP_InputField inputselezionelavagna;
    public GameObject impostazioni;
    public GameObject[] scelta_tavolo;
    public GameObject letterachesimuove;
    public GameObject buonfine;
    public GameObject cattivofine;
    public GameObject alertmessage;
    public GameObject lavagnona;
    public GameObject letterona;
    public GameObject tavolone;
    public GameManager GameManager;
    /// <summary>
    /// Copy of the GameManager idea count taken at the start of each press, so every check in that
    /// press sees the value from before the press changed anything.
    /// </summary>
    private int idee;
    /// <summary>
    /// True from sending a letter until it is opened; while true it blocks the desk and lets the
    /// letters open.
    /// </summary>
    private bool lettera_arrivata;
    /// <summary>
    /// True while the received letter is raised; a later press that misses it lowers it.
    /// </summary>
    private bool lettera_aperta;
    /// <summary>
    /// selezione tints the chosen send option, and deselezione restores all three options at the
    /// start of every press.
    /// </summary>
    Color selezione = new Color(0.56f, 0.56f, 0.56f, 1f); //grigio05
    Color deselezione = new Color(0.88f, 0.88f, 0.88f, 1f); //grigio019

    // Update is called once per frame
    void Update()
    {
        // Reacts only in the frame a press begins: the first touch in its Began phase, or the left
        // mouse button going down.
        if ((Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
        {
            //riavvia la scena se sei morto
            if (GameManager.morto == true)
            {
                // There is no return after this, so the rest of the handler still runs in this
                // press.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
            }
            //ati via i messaggi di errore
            alertmessage.SetActive(false);

            // For mouse presses, point keeps the world position of a default Touch and
            // mouseposition does the hit test; for touches, point is replaced below by the real
            // touch position.
            Touch touch = new Touch();
            Vector2 point = Camera.main.ScreenToWorldPoint(touch.position);
            idee = GetComponent<GameManager>().idee;
            if (Input.GetMouseButtonDown(0) == false)
            {
                touch = Input.GetTouch(0);
                point = Camera.main.ScreenToWorldPoint(touch.position);
            }
            Vector3 mouseposition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Debug.Log(mouseposition);
            Debug.Log(Input.touchCount);
            //deseleziono dal menu
            scelta_tavolo[0].GetComponent<SpriteRenderer>().color = deselezione;
            scelta_tavolo[1].GetComponent<SpriteRenderer>().color = deselezione;
            scelta_tavolo[2].GetComponent<SpriteRenderer>().color = deselezione;
            //qui eseguo i vari controlli uno per ogni oggetto del mio gioco
            if (scrivania.GetComponent<Collider2D>() == Physics2D.OverlapPoint(point)
                || scrivania.GetComponent<Collider2D>() == Physics2D.OverlapPoint(mouseposition)) //controllo se clicco in un punto di collisionata precedente
            {
                // The desk opens the send menu only when no letter is waiting and there are fewer
                // than 5 ideas; otherwise an alert explains why and the press ends.
                if (lettera_arrivata)
                {//se la lettera e'arrivata e ancora da aprire
                    alertmessage.GetComponent<Text>().text = "Controlla prima la lettera che è arrivata!";
                    alertmessage.SetActive(true);
                    return;
                }
                else if (idee == 5)
                {
                    alertmessage.GetComponent<Text>().text = "Hai già 5 idee, puoi sviluppare una teoria!!";
                    alertmessage.SetActive(true);
                    return;
                }
                else
                {
                    Debug.Log("stai toccando la scrivania");
                    //deve aprire il menu in alto dell'invio della lettera(accessibile solo se ci sono meno di 5 idee)
                    var anim = tavolone.GetComponent<Animator>();
                    Debug.Log(anim);
                    // Both bools are set explicitly, so only the raise condition holds on the
                    // Animator.
                    anim.SetBool("abbassa", false);
                    anim.SetBool("alza", true);
                    // Hiding these objects keeps their colliders from reacting while the menu is
                    // up.
                    lavagna.SetActive(false);
                    scrivania.SetActive(false);
                    lettere.SetActive(false);
                }
            }
            //se il menu e' attivo controllera' anche se e' stato selezionato qualche elemento
            if (scelta_tavolo[0].GetComponent<Collider2D>() == Physics2D.OverlapPoint(point)
                || scelta_tavolo[0].GetComponent<Collider2D>() == Physics2D.OverlapPoint(mouseposition))
            {
                // Espresso adds 3 ideas, so it is refused above 2 ideas: 2+3=5 is the maximum.
                if (idee > 2) //se non si hanno 5 idee(non puoi piu di 5)
                {
                    alertmessage.GetComponent<Text>().text = "Non puoi avere più di 5 idee!! seleziona una tipologia meno conveniente.";
                    alertmessage.SetActive(true);//fa partire messaggio di errore
                    return;
                }
                else //altrimenti invia lettera
                {
                    scelta_tavolo[0].GetComponent<SpriteRenderer>().color = selezione;
                    GameManager.spedire_lettera(0);
                    modalitainvio();
                    return;
                }
            }
            else if (scelta_tavolo[1].GetComponent<Collider2D>() == Physics2D.OverlapPoint(point)
                || scelta_tavolo[1].GetComponent<Collider2D>() == Physics2D.OverlapPoint(mouseposition))
            {
                scelta_tavolo[1].GetComponent<SpriteRenderer>().color = selezione;
                GameManager.spedire_lettera(1);
                modalitainvio();
                // Normale adds 2 ideas and the letter is already sent at this point, so the alert
                // only reports the overflow, e.g. 4+2=6, which GameManager.Update then clamps to
                // 5.
                if (idee > 3) //se non si hanno 5 idee(non puoi piu di 5)
                {
                    alertmessage.GetComponent<Text>().text = "Non puoi avere più di 5 idee!! seleziona una tipologia meno conveniente.";
                    alertmessage.SetActive(true);//fa partire messaggio di errore
                }
                return;
            }
            else if (scelta_tavolo[2].GetComponent<Collider2D>() == Physics2D.OverlapPoint(point)
                || scelta_tavolo[2].GetComponent<Collider2D>() == Physics2D.OverlapPoint(mouseposition))
            {
                // Piccione adds 1 idea and is always allowed, because the desk opens the menu only
                // below 5 ideas.
                scelta_tavolo[2].GetComponent<SpriteRenderer>().color = selezione;
                GameManager.spedire_lettera(2);
                modalitainvio();
                return;
            }
            /////////////////////////indico quando chiudere la lettera aperta////////////////////
            else if ((letterona.GetComponent<Collider2D>() != Physics2D.OverlapPoint(point) && lettera_aperta)
                || (lettere.GetComponent<Collider2D>() != Physics2D.OverlapPoint(mouseposition) && lettera_aperta))
            {
                // Reached only when no menu option was hit; with the letter open, a press that
                // misses letterona (touch point) or lettere (mouse position) closes it.
                lettera_aperta = false;
                //abbasso anche su tablet
                var anim = letterona.GetComponent<Animator>();
                anim.SetBool("alza", false);
                anim.SetBool("abbassa", true);
                lavagna.SetActive(true);
                scrivania.SetActive(true);
                // Hides both outcome panels and the moving letter, so the next letter starts from
                // a blank state.
                cattivofine.SetActive(false);
                buonfine.SetActive(false);
                letterachesimuove.SetActive(false);
            }
            if (lettere.GetComponent<Collider2D>() == Physics2D.OverlapPoint(point)
                || lettere.GetComponent<Collider2D>() == Physics2D.OverlapPoint(mouseposition))
            {
                // The letters do nothing until modalitainvio has set lettera_arrivata.
                if (!lettera_arrivata)//se non e'arrivata la lettera non fa nulla
                {
                    alertmessage.GetComponent<Text>().text = "Non è arrivata nessuna lettera...";
                    alertmessage.SetActive(true);
                    return;
                }
                else
                {
                    Debug.Log("stai toccando la porta");
                    //alza e fa calcoli sulla probabilita
                    if (GameManager.ricevi_lettera() == 0)//lettere sbagliate
                    {
                        // ricevi_lettera returns 0 on failure, after adding one destruction, and
                        // this shows cattivofine; otherwise buonfine is shown.
                        cattivofine.SetActive(true);
                    }
                    else //lettere giuste e perse
                    {
                        buonfine.SetActive(true);
                    }
                    //faccio le variabili per attivare la lettera
                    var anim = letterona.GetComponent<Animator>();
                    anim.SetBool("abbassa", false);
                    anim.SetBool("alza", true);
                    Debug.Log(anim);
                    // Consuming the letter unlocks the desk for the next send; lettera_aperta is
                    // set after this press's close check, so the panel stays open until the next
                    // press.
                    lettera_arrivata = false;
                    lettera_aperta = true;
                    lavagna.SetActive(false);
                    scrivania.SetActive(false);
                }
            }
            if (lavagna.GetComponent<Collider2D>() == Physics2D.OverlapPoint(point)
                || lavagna.GetComponent<Collider2D>() == Physics2D.OverlapPoint(mouseposition))
            {
                // The board needs exactly 5 ideas, the clamped maximum.
                if (idee < 5)
                {
                    alertmessage.GetComponent<Text>().text = "Non hai abbastanza idee per sviluppare una teoria";
                    alertmessage.SetActive(true);
                    return;
                }
                else
                {
                    lavagna.SetActive(false);
                    scrivania.SetActive(false);
                    lettere.SetActive(false);
                    Debug.Log("stai toccando la lavagna");
                    //fa il problema sulla lavagna
                    var anim = lavagnona.GetComponent<Animator>();
                    Debug.Log(anim);
                    anim.SetBool("abbassa", false);
                    anim.SetBool("alza", true);
                    // Creates the problem and its expected answer before the player can submit
                    // one.
                    GameManager.problema();
                }
            }
            if ((inputlavagna.GetComponent<Collider2D>() == Physics2D.OverlapPoint(point) && idee >= 5)
                || (inputlavagna.GetComponent<Collider2D>() == Physics2D.OverlapPoint(mouseposition) && idee >= 5))
            {
                // Focuses the answer field for typing; this is allowed only while 5 ideas are
                // held.
                lavagna.SetActive(false);
                scrivania.SetActive(false);
                lettere.SetActive(false);
                inputselezionelavagna.Select();
            }
            if (toccoinviolavagna.GetComponent<Collider2D>() == Physics2D.OverlapPoint(point)
                || toccoinviolavagna.GetComponent<Collider2D>() == Physics2D.OverlapPoint(mouseposition))
            {
                // Submits whatever the field holds, including empty text, then lowers the board
                // and restores the desk objects; a correct answer resets the ideas to 0.
                var anim = lavagnona.GetComponent<Animator>();
                //prende apre la risposta inserita
                GameManager.risolvo_problema(inputselezionelavagna.text);
                anim.SetBool("alza", false);
                anim.SetBool("abbassa", true);
                lavagna.SetActive(true);
                scrivania.SetActive(true);
                lettere.SetActive(true);
            }
            if (impostazioni.GetComponent<Collider2D>() == Physics2D.OverlapPoint(point)
                || impostazioni.GetComponent<Collider2D>() == Physics2D.OverlapPoint(mouseposition))
            {
                //salva il gioco e riparte
                GameManager.SavePlayer();
                // Saving first keeps the counters when returning to the previous scene.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
            }
        }
    }
    /// <summary>
    /// Lowers the send menu, restores the desk objects and starts the arriving-letter animation; it
    /// runs after each accepted send choice.
    /// </summary>
    private void modalitainvio()
    {
        var anim = tavolone.GetComponent<Animator>();
        lavagna.SetActive(true);
        scrivania.SetActive(true);
        lettere.SetActive(true);
        anim.SetBool("alza", false);
        anim.SetBool("abbassa", true);
        //chiudo il menu allo stesso tempo che mi appare la lettera
        lettera_arrivata = true;
        letterachesimuove.SetActive(true);
        letterachesimuove.GetComponent<Animator>().SetBool("attiva", true);
    }
}
