/*
 * Rotates the object each frame by Speed, in Euler degrees per second.
 */
using UnityEngine;

public class AutorotateController : MonoBehaviour
{
    public Vector3 Speed;

    void Update()
    {
        transform.Rotate(Speed * Time.deltaTime);
    }
}
