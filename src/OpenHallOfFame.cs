/*
 * Toggles the given panel on or off.
 */
using UnityEngine;

public class OpenHallOfFame : MonoBehaviour
{
    public void OpenCloseHallOfFame(GameObject hallOfFamePanel)
    {
        hallOfFamePanel.SetActive(!hallOfFamePanel.activeSelf);
    }
}
