using System.Collections.Generic;

namespace DataModel
{
    /// <summary>
    /// モーション情報を取得する
    /// (Unityに依存しないメソッドで定義する)
    /// </summary>
    public interface IMotionData
    {
        /// <summary>
        /// 固有名称（同じモデルを使っている兵種のの取得に使用）
        /// </summary>
        string UniqName { get; }

        /// <summary>
        /// 各状態のデータ一覧
        /// </summary>
        IList<IMotionStateData> StatesData { get; }
    }

    /// <summary>
    /// Motion data for one animator state: the clip to play and the events fired during it.
    /// Validate should pass before the data is used.
    /// </summary>
    public interface IMotionStateData
    {
        /// <summary>
        /// ステート名
        /// </summary>
        string StateName { get; }

        /// <summary>
        /// モーションファイル名
        /// </summary>
        string ClipName { get; }

        /// <summary>
        /// モーションファイル名（フルパス)
        /// </summary>
        string ClipPath { get; }

        /// <summary>
        /// イベント情報
        /// </summary>
        IList<IMotionStateEventData> EventDatas { get; }

        /// <summary>
        /// 取得した値の妥当性チェック
        /// </summary>
        bool Validate();
    }

    /// <summary>
    /// 状態遷移時のイベント情報の基底スーパークラス
    /// </summary>
    public interface IMotionStateEventData
    {
        /// <summary>
        /// イベントタイプ
        /// </summary>
        string Type { get; }

        /// <summary>
        /// イベント発生時間
        /// </summary>
        float Time { get; }

        /// <summary>
        /// イベント名
        /// </summary>
        string FunctionName { get; }

        /// <summary>
        /// Extra情報
        /// </summary>
        string Extra { get; }

        /// <summary>
        /// イベント状態名
        /// </summary>
        string StateName { get; }

        /// <summary>
        /// 取得した値の妥当性チェック
        /// </summary>
        bool Validate();
    }

    /// <summary>
    /// 状態遷移時のSoundイベント情報
    /// </summary>
    public interface IMotionStateSoundEventData
    {
        /// <summary>
        /// オーディオ名
        /// </summary>
        string EventName { get; }
    }

    /// <summary>
    /// 状態遷移時のEffectイベント情報
    /// </summary>
    public interface IMotionStateEffectEventData : IMotionStateEventData
    {
        /// <summary>
        /// エフェクトタイプ
        /// /// </summary>
        int EffectType { get; }

        /// <summary>
        /// アセットパス
        /// </summary>
        string AssetPath { get; }

        /// <summary>
        /// 付随させるボーン名
        /// </summary>
        string NodeName { get; }

        /// <summary>
        /// 座標補正値
        /// </summary>
        float[] Position { get; }

        /// <summary>
        /// スケール姿勢率
        /// </summary>
        float[] Scale { get; }

        /// <summary>
        /// 回転率
        /// </summary>
        float[] Rotation { get; }
    }

    /// <summary>
    /// 状態遷移時のThrowEffectイベント情報
    /// </summary>
    public interface IMotionStateThrowEffectEventData
    {
        /// <summary>
        /// エフェクトタイプ
        /// /// </summary>
        int EffectType { get; }

        /// <summary>
        /// 武器のエフェクトか?
        /// （true  : battle_weaponのAssetPath
        ///   false : battle_weapon_effectのAssetPath)
        /// </summary>
        bool IsWeaponEffect { get; }

        /// <summary>
        /// 飛ばすエフェクトのタイプ
        /// （0 : 投射
        ///   1 投下）
        /// </summary>
        int ThrowEffectType { get; }

        /// <summary>
        /// 付随させるボーン名
        /// </summary>
        string NodeName { get; }

        /// <summary>
        /// 座標補正値
        /// </summary>
        float[] Position { get; }

        /// <summary>
        /// スケール姿勢率
        /// </summary>
        float[] Scale { get; }

        /// <summary>
        /// 回転率
        /// </summary>
        float[] Rotation { get; }
    }
}
