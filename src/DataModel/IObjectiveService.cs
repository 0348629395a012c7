using System;
using System.Collections.Generic;

namespace DataModel
{
    //************************************************************************
    // 目標サービスのインターフェース
    //************************************************************************
    public interface IObjectiveService
    {
        /// <summary>
        /// 目標一覧を取得する
        /// </summary>
        void GetObjectiveList(Action<IList<IPersonObjective>, IList<IPersonObjective>> callback);

        /// <summary>
        /// 新着の目標の件数
        /// </summary>
        int GetNewCount();

        /// <summary>
        /// 未達成のガイドがあるかどうか
        /// </summary>
        bool HasUnachievedGuide();

        /// <summary>
        /// 有効なガイドの目標を取得する
        /// </summary>
        IPersonObjective GetAvailableGuideObject();

        /// <summary>
        /// 目標のガイド手順を取得する
        /// </summary>
        IList<IObjectiveGuideSequence> GetSequenceList(IPersonObjective objective);
    }
}
