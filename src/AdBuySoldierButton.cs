/*
 * Declares a component that holds no fields and does nothing.
 */
using DefaultNamespace;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class AdBuySoldierButton : MonoBehaviour
{

}
