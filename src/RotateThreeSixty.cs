/*
 * Spins its object about its local Y axis by 0.006 degrees per frame, so the speed follows frame
 * rate: about 0.36 degrees a second at 60 frames.
 */
using UnityEngine;

public class RotateThreeSixty : MonoBehaviour
{
    private Vector3 axis;
    private readonly float angle = 90f;
    private Transform transform;
    private float time = 1f;

    private void Start()
    {
        axis = new Vector3(0.0f, 1.0f, 0.0f);
        transform = gameObject.GetComponent<Transform>();
    }

    private void Update()
    {
        gameObject.transform.Rotate(0, 0.006f, 0);
    }
}
