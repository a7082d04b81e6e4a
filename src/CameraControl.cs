/*
 * Moves the camera at a constant velocity along its own local axes every frame.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    [Range(-10f, 10f)]
    public float cameraMoveSpeed_x;
    [Range(-10f, 10f)]
    public float cameraMoveSpeed_y; 
    [Range(-10f, 10f)]
    public float cameraMoveSpeed_z; 

    void Update()
    {
        // Scaling by frame time makes speeds units per second, e.g. 2 at 50 fps moves 0.04 per
        // frame.
        gameObject.transform.Translate(cameraMoveSpeed_x * Time.deltaTime, cameraMoveSpeed_y * Time.deltaTime,
            cameraMoveSpeed_z * Time.deltaTime);
    }
}
