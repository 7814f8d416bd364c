/*
 * Serializable snapshot of GameManager's four counters, copied in the constructor and written and
 * read as JSON by SaveSystem.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData
{
    public int idee;
    public int distruzione;
    public int fallimento;
    public int teorie;

    public PlayerData(GameManager gameManager)
    {
        idee = gameManager.idee;
        distruzione = gameManager.distruzione;
        fallimento = gameManager.fallimento;
        teorie = gameManager.teorie;
    }
}
