/*
 * Fills a hero skill balloon's description, duration, charge count and cooldown labels from a
 * DataModel.Skill, writing four dashes wherever a value isn't shown. Passive skills overwrite the
 * three value labels at the end, so for them the earlier results never show.
 */
using UnityEngine;

/// <summary>
/// ヒーロースキルスキル
/// </summary>
public class HeroSkillBalloon : BalloonBase
{
    /// <summary>発動回数が以下なら、チャージ時間を表示なしにする</summary>
    private const int NoDisplayChargeTimeCount = 1;
    /// <summary>表示なし文字列</summary>
    private const string NoDisplayValueText = "----";

    /// <summary> スキルの説明文 </summary>
    [SerializeField] private UILabel descriptLabel;
    /// <summary> スキル発動時間テキスト </summary>
    [SerializeField] private UILabel durationLabel;
    /// <summary> スキル発動回数テキスト </summary>
    [SerializeField] private UILabel chargesLabel;
    /// <summary> スキルチャージ時間テキスト </summary>
    [SerializeField] private UILabel cooldownLabel;

    /// <summary>
    /// バルーンをセットアップ
    /// </summary>
    /// <param name="skill">Skill.</param>
    public void Setup(DataModel.Skill skill)
    {
        this.descriptLabel.text = skill.Description;

        // 発動時間
        if (System.Math.Round(skill.SkillTime) == 0)
        {
            // SkillTime is rounded before the test: 0.4 shows the dashes, while 2.6 shows 3
            // through the HERO_DETAIL_SKILL_TIME format.
            this.durationLabel.text = NoDisplayValueText;
        }
        else
        {
            this.durationLabel.text = string.Format(DMUtility.GetDicMappedString( "HERO_DETAIL_SKILL_TIME" ),
                                                          (int)System.Math.Round( skill.SkillTime ));
        }
        // 発動回数・クールタイム
        this.chargesLabel.text = string.Format("{0}",
                                                  skill.SkillCountLimit);
        // Cooldown shows only when there is more than one charge: a limit of 1 or less gives the
        // dashes, and 3 gives the rounded SkillChargeTime.
        if (skill.SkillCountLimit > NoDisplayChargeTimeCount)
        {
            this.cooldownLabel.text = string.Format( DMUtility.GetDicMappedString( "HERO_DETAIL_SKILL_TIME" ),
                                                     (int)System.Math.Round( skill.SkillChargeTime ));
        }
        else
        {
            this.cooldownLabel.text = NoDisplayValueText;
        }

        // パッシブスキル
        if (skill.SkillType == Sisters.HeroSkillType.passive)
        {
            // Runs last, so for passive skills it replaces every value label set above.
            this.durationLabel.text = DMUtility.GetDicMappedString("HERO_DETAIL_SKILL_TIME_CONSTANT");
            this.chargesLabel.text  = HeroSkillBalloon.NoDisplayValueText;
            this.cooldownLabel.text = HeroSkillBalloon.NoDisplayValueText;
        }
    }
}
