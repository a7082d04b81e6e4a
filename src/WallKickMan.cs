/*
 * On every enable, the object moves along world Z to 5 over five seconds.
 */
using DG.Tweening;
using UnityEngine;

public class WallKickMan : MonoBehaviour
{
    private void OnEnable()
    {
        transform.DOMoveZ(5, 5);
    }
}
