/*
 * A serialisable level description stored as a ScriptableObject asset: an ordered item list plus
 * the player's starting colour.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class LevelStackRunData : ScriptableObject, ILevelData
{

    public List<LevelStackRunDataItem> items = new List<LevelStackRunDataItem>();
    public LevelStackRunDataItem.ColType playerColType = LevelStackRunDataItem.ColType.Cyan;

}

[Serializable]
public class LevelStackRunDataItem
{

    public enum ObjType
    {
        Towner,//塔
        Carpet//地毯
    }
    public enum ColType
    {
        None = -1,
        Red,
        Yellow,
        Cyan
    }

    #region data
    /// <summary>
    /// 位置
    /// </summary>
    public float position;
    /// <summary>
    /// 类型
    /// </summary>
    public ObjType type;
    /// <summary>
    /// 生成数量
    /// </summary>
    public int[] towerNums = new int[3];
    /// <summary>
    /// Parallel to towerNums: slot i pairs a count with a colour, three slots per item.
    /// </summary>
    public ColType[] towerColTypes = new ColType[3];

    /// <summary>
    /// None (-1) means no carpet colour is set.
    /// </summary>
    public ColType carpetColType = ColType.None;
    #endregion

}
