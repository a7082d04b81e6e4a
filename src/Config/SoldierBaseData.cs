/*
 * Serializable record pairing a soldier type with its unlock level and name.
 */
using System;
using UnityEngine;

namespace Config
{
    [Serializable]
    public class SoldierBaseData
    {
        public int soldierType;

        public int unlockLevel;

        public string soldierName;
    }
}
