/*
 * Holds an enemy portrait and substitutes the HHA.AA() sprite when no Portrait is assigned.
 */
using System;
using UnityEngine;

#pragma warning disable 649
[Serializable]
public class EnemyClientData
{
    #region Fields
    public string Id;

    public Sprite Portrait;
    #endregion

    #region Public--Methods
    /// <summary>
    /// Ignores Portrait and always returns the fallback sprite.
    /// </summary>
    public Sprite GetDefaultPortrait()
    {
        return A.HHA.AA();
    }

    public Sprite GetPortrait()
    {
        return Portrait == null ? A.HHA.AA() : Portrait;
    }
    #endregion

    #region Constructors
    public EnemyClientData(string id)
    {
        Id = id;
    }
    #endregion
}
#pragma warning restore 649
