/*
 * Menu button handlers: PlayGame loads the next scene in build order, and QuitGame closes the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;  

public class MainMenu : MonoBehaviour
{
    public void PlayGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1); //numero del livello 
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
