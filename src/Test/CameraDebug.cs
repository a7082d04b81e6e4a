/*
 * Debug helper that draws a triangle of lines in the scene view once more than a second has built
 * up. The lines run from this object to the battle centre, from the centre up to this object's
 * height, and from this object to that raised point.
 */
using Battle;
using Battle.Controller;
using RenteNor.Singleton;
using UnityEngine;

namespace Test
{
    public class CameraDebug : MonoBehaviour
    {
       
        private float time;
        
        private void Update()
        {
            time += Time.deltaTime;
            // time is never reset, so once it passes one second the lines are drawn on every
            // frame.
            if (time > 1)
            {
                Debug.DrawLine(this.transform.position, SingletonMonoBehaviour<BattleController>.Instance.GetCenter());
                
                Debug.DrawLine(SingletonMonoBehaviour<BattleController>.Instance.GetCenter(),
                    SingletonMonoBehaviour<BattleController>.Instance.GetCenter() + Vector3.up *
                    this.transform.position.y); 
                Debug.DrawLine(this.transform.position, SingletonMonoBehaviour<BattleController>.Instance.GetCenter()
                    + Vector3.up * this.transform.position.y); 
            }
        }
    }
}
