/*
 * Shows a notification box with the given text and awards one consideration point the first time
 * it opens; after that, calls toggle the box.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsiderationPointsManager : MonoBehaviour
{
    public GameObject notificationBox;
    public Text notificationBoxText;
    public GameObject[] notificationBoxes;
    public GameObject glowBox;
    private bool boxOpened;
    public bool boxOpen;

    public ConsiderationPointsCounter considerationPointsCounter;

    // Start is called before the first frame update
    private void Start()
    {
        notificationBoxText = notificationBox.GetComponentInChildren<Text>();
    }

    public void OpenBox(string notifierText)
    {
        considerationPointsCounter.CloseAllPoints();
        notificationBoxText.text = notifierText;
        notificationBox.SetActive(true);
        // The box is activated before this branch, so the closing branch hides it again in the
        // same call. The sequence of calls runs: open with a point, close, open, close.
        if (!boxOpened && !boxOpen)
        {
            boxOpened = true;
            boxOpen = true;
            glowBox.SetActive(false);
            considerationPointsCounter.currentPoints++;
        }
        else if (boxOpen)
        {
            print("CLOSED");
            boxOpen = false;
            notificationBox.SetActive(false);
        }
        else if (!boxOpen)
        {
            print("OPENED");
            boxOpen = true;
            notificationBox.SetActive(true);
        }
    }
}
