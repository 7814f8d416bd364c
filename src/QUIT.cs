/*
 * Exposes quit, which closes the application through Application.Quit.
 */
using UnityEngine;

public class QUIT : MonoBehaviour
{
    public void quit()
    {
        Application.Quit();
    }
}
