/*
 * Shows exactly one character from characters1, and enables the ready button once a team name is
 * present.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelector : MonoBehaviour
{
    public GameObject[] characters1;
    public Button readyButton;
    public TeamNameHolder teamNameHolder;

    public void SetCharacter(int characterInt)
    {
        // Every entry is hidden first so only the chosen index stays active; an index outside the
        // array throws.
        foreach (GameObject obj in characters1) obj.SetActive(false);
        characters1[characterInt].SetActive(true);
        if (teamNameHolder.teamName != null & teamNameHolder.teamName != string.Empty) readyButton.interactable = true;
    }
}
