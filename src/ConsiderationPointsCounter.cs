using UnityEngine;

/// <summary>
/// Counts the consideration points read. Each ConsiderationPointsManager adds its point on its first
/// open, and calls CloseAllPoints first so that only the box being opened shows.
/// </summary>
public class ConsiderationPointsCounter : MonoBehaviour
{
    public int currentPoints;
    public GameObject[] notificationBoxes;

    public void CloseAllPoints()
    {
        foreach (GameObject box in notificationBoxes) box.SetActive(false);
    }
}
