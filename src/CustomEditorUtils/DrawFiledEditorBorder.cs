/*
 * Draws a red outline of the play field and a few markers in the Scene view through gizmos, and
 * removes itself when play starts, so it helps only while editing.
 */
using UnityEngine;

namespace CustomEditorUtils
{
    public class DrawFiledEditorBorder : MonoBehaviour
    {
        void Start()
        {
            // Only this component is removed, not its GameObject.
            DestroyImmediate(this);
        }
        
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            // These four lines form a rectangle on the ground plane, with x from -13.3 to 13.3 and
            // z from -13 to 41.5.
            Gizmos.DrawLine(new Vector3(-13.3f,0,41.5f),new Vector3(-13.3f,0,-13));
            Gizmos.DrawLine(new Vector3(-13.3f,0,41.5f),new Vector3(13.3f,0,41.5f));
            Gizmos.DrawLine(new Vector3(13.3f,0,41.5f),new Vector3(13.3f,0,-13));
            Gizmos.DrawLine(new Vector3(13.3f,0,-13),new Vector3(-13.3f,0,-13));
            Gizmos.DrawWireCube(new Vector3(-3f,4,48),new Vector3(60,8,5));
            Gizmos.DrawSphere(new Vector3(-3.65f,0,45.5f),0.5f);
        }
    }
}
