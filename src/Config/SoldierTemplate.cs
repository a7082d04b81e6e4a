/*
 * Serializable wrapper holding an array of SoldierBaseData records.
 */
using System;
using Random = UnityEngine.Random;

namespace Config
{
    [Serializable]
    public class SoldierTemplate
    {
        public SoldierBaseData[] Data;
    }
}
