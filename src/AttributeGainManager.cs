/*
 * AttributeGainManager declares no members of its own. AttributeInfoTemp holds one soldier
 * attribute bonus and starts locked.
 */
using System;
using RenteNor.Config;
using RenteNor.Singleton;
using Random = UnityEngine.Random;

public class AttributeGainManager : SingletonMonoBehaviour<AttributeGainManager>
{
}

public class AttributeInfoTemp
{
    public int index;
    public int soldierIndex;
    public string attribute;
    public UnityEngine.Sprite iconSprite;
    public string soldierName;
    public string discribe;
    public float realGain;
    public float showGain;
    public float progressCount;
    public float progressSum;
    public bool isLock = true;


    private bool completed;
    /// <summary>
    /// Completing always unlocks the bonus and sets progressCount to 3.0, whatever progressSum is;
    /// nothing here sets completed back to false.
    /// </summary>
    public void Complete()
    {
        completed = true;
        isLock = false;
        progressCount = 3.0f;
    }

    public bool GetCompleted()
    {
        return completed;
    }
}
