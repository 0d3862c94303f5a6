using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using UnityEngine.SceneManagement;

/// <summary>
/// Experience table row for one level.
/// </summary>
public class PlayerExp
{
    /// <summary>
    /// 等级
    /// </summary>
    public int level;
    /// <summary>
    /// 经验
    /// </summary>
    public int exp;
    /// <summary>
    /// 升级获得钻石
    /// </summary>
    public int diamond;
}
