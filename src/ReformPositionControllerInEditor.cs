/*
 * In the editor, every gizmo draw snaps the object's local y position to 0.
 */
using UnityEngine;

public class ReformPositionControllerInEditor : MonoBehaviour
{

    private void OnDrawGizmos()
    {
        Vector3 pos = transform.localPosition;
        pos.y = 0;
        transform.localPosition = pos;
    }
}
