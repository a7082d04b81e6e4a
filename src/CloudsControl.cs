/*
 * Drifts the clouds along their local x and z axes at a frame-rate-independent speed, leaving
 * height unchanged.
 */
using UnityEngine;

public class CloudsControl : MonoBehaviour
{
    [Range(-10f, 10f)]
    public float cloudsMoveSpeed_x;
    [Range(-10f, 10f)]
    public float cloudsMoveSpeed_z; 

    void Update()
    {
        gameObject.transform.Translate(cloudsMoveSpeed_x * Time.deltaTime, 0,
            cloudsMoveSpeed_z * Time.deltaTime);
    }
}
