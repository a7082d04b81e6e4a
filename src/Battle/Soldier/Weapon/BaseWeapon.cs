/*
 * Base for weapons: it holds the firing soldier and an empty Attack hook.
 */
using UnityEngine;

namespace Battle.Soldier.Weapon
{
    public class BaseWeapon : MonoBehaviour
    {
        [HideInInspector]
        public BaseSoldier attachingSoldier;


        protected virtual void Attack()
        {
        }
    }
}
