/*
 * Deactivates its GameObject 1.43 scaled seconds after each enable.
 */
using System.Collections;
using UnityEngine;

public class DelayedCloseMe : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(WaitToCloseMe(1.43f));
    }

    private IEnumerator WaitToCloseMe(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        gameObject.SetActive(false);
    }
}
