using UnityEngine;
using System;

/// <summary>
/// イベント実行の優先順定義クラス
/// </summary>
public abstract class CityEvent : IComparable<CityEvent>
{
    protected CityEvent()
    {
    }

    /// <summary>
    /// 優先度
    /// </summary>
    public abstract CityEventPriority Priority { get; }

    /// <summary>
    /// 実行
    /// </summary>
    /// <param name="callback">コールバック</param>
    public abstract void Execute(Action callback);

    /// <summary>
    /// 等値演算
    /// </summary>
    /// <param name="e">比較対象値</param>
    /// <returns>true:等しい</returns>
    public abstract bool Equals(CityEvent e);

    /// <summary>
    /// 比較
    /// </summary>
    /// <param name="cityEvent">比較対象</param>
    /// <returns>比較結果</returns>
    public int CompareTo(CityEvent cityEvent)
    {
        // Higher Priority sorts first, so sorting ascending runs the most urgent event first. The
        // subtraction assumes priority values far from int overflow, and a null argument throws.
        return (int)cityEvent.Priority - (int)this.Priority;
    }
}
