/*
 * Draws a red rectangle gizmo in the scene view on the y = 0 plane, with x from -11 to 11 and z
 * from -12 to 1.3.
 */
using UnityEngine;

public class DrawBorder : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        Gizmos.DrawLine(new Vector3(-11,0, 1.3f), new Vector3(-11,0,-12));
        Gizmos.DrawLine(new Vector3(-11,0, 1.3f), new Vector3(11,0, 1.3f));

        Gizmos.DrawLine(new Vector3(11,0, 1.3f), new Vector3(11,0,-12));
        Gizmos.DrawLine(new Vector3(11,0,-12), new Vector3(-11,0,-12));
    }
}
