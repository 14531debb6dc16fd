/*
 * Toggles a valuation slider and each notification button, and always hides the character's
 * speech.
 */
using UnityEngine;

public class OpenCloseValuationSlider : MonoBehaviour
{
    public GameObject doneButton;
    public GameObject[] notificationButtons;
    public GameObject charSpeech;

    public void showHideSlider(GameObject valuationSlider)
    {
        charSpeech.SetActive(false);
        valuationSlider.SetActive(!valuationSlider.activeSelf);
        // Each button is inverted rather than set, so buttons in mixed states stay mixed.
        foreach (var notificationButton in notificationButtons)
            notificationButton.SetActive(!notificationButton.activeSelf);
    }
}
