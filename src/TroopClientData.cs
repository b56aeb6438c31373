using System;
using GameLogicSupport.Json;
using UnityEngine;

[Serializable]
public class TroopClientData
{
    public string Id;

    public UnityEngine.Sprite Image;

    public TroopClientData(string id)
    {
        Id = id;
    }

    public Sprite I()
    {
        Sprite result;
        // The cast applies Unity's null check, so a destroyed sprite also takes the fallback.
        if ((UnityEngine.Object)Image == (UnityEngine.Object)null)
        {
            result = A.HHA.AA();
        }
        else
        {
            result = Image;
        }
        return result;
    }
}
