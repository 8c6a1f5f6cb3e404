/*
 * Smoothly follows a target's x position while holding the camera's vertical centre at fixedY.
 * Each frame it measures how far the viewport centre is from that point at the target's depth and
 * SmoothDamps toward it.
 */
using UnityEngine;

public class SmoothCamera : MonoBehaviour {
    public float dampTime = 0.15f;
    private Vector3 velocity = Vector3.zero;
    public Transform target;
    public float fixedY;

    // Update is called once per frame
    void Update()
    {
        if (target)
        {
            Vector3 point = Camera.main.WorldToViewportPoint(target.position);
            // The viewport centre is taken at the target's depth so delta is measured in the
            // target's plane, which matters for a perspective camera.
            Vector3 delta = new Vector3(target.position.x, fixedY, 0) - Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
            Vector3 destination = transform.position + delta;
            transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
        }
    }
}
