using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the speech bubble once the character animation stops.
/// </summary>
public class scene : MonoBehaviour
{
    public Animation personagio;
    public GameObject nuvoletta;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame; the bubble is never hidden again once shown.
        if (personagio.isPlaying == false)
        {
            nuvoletta.SetActive(true);
        }
    }
}
