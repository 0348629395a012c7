/*
 * Holds the stat differences between a hero before and after enchanting, and formats them as label
 * text. The constructor computes every difference once from the two heroes. The label properties
 * then only read these stored values. Attack speed is not compared: its difference and ratio are
 * fixed at zero.
 */
using System.Text;

internal class HeroEnchantStatus
{
    public HeroEnchantStatus(DataModel.IHero beforeHero, DataModel.IHero afterHero)
    {
        this.BeforeHero = beforeHero;
        this.AfterHero = afterHero;

        // A positive result means the enchant raised the soldier cap.
        this.MaxNumOfSoliderDiff = afterHero.NumberOfSoldier - beforeHero.NumberOfSoldier;

        this.HealthDiff = afterHero.Health - beforeHero.Health;
        // The ratio is relative to the before value, so going from 100 to 120 gives 20 and 0.2.
        this.HealthRatioDiff = (float)this.HealthDiff / beforeHero.Health;

        this.AttackDiff = afterHero.Attack - beforeHero.Attack;
        this.AttackRatioDiff = (float)this.AttackDiff / beforeHero.Attack;

        // Speed is fixed at zero, so its label always shows a zero change with a plus sign.
        this.SpeedDiff = 0;
        this.SpeedRatioDiff = (float)this.SpeedDiff / 1f;
    }

    /// <summary>
    /// 兵力上限差分
    /// </summary>
    public int MaxNumOfSoliderDiff { get; private set; }
    /// <summary>
    /// HP差分
    /// </summary>
    public double HealthDiff { get; private set; }
    /// <summary>
    /// HP増減レート 差分
    /// </summary>
    public float HealthRatioDiff { get; private set; }
    /// <summary>
    /// Attack差分
    /// </summary>
    public double AttackDiff { get; private set; }
    /// <summary>
    /// Attack増減レート 差分
    /// </summary>
    public float AttackRatioDiff { get; private set; }
    /// <summary>
    /// 攻撃速度差分
    /// </summary>
    public double SpeedDiff { get; private set; }
    /// <summary>
    /// 攻撃速度増減レート 差分
    /// </summary>
    public float SpeedRatioDiff { get; private set; }
    /// <summary>
    /// 強化前の将ステータス
    /// </summary>
    public DataModel.IHero BeforeHero { get; private set; }
    /// <summary>
    /// 強化後の将ステータス
    /// </summary>
    public DataModel.IHero AfterHero { get; private set; }

    /// <summary>
    /// 兵力上限ラベル情報部分用フォーマット
    /// </summary>
    public string MaxNumOfSoliderLabel
    {
        // An after value of 120 with a change of 20 gives "120(+20)". A change of -5 gives
        // "120(-5)", since the minus comes from the number itself.
        get
        {
            StringBuilder buff = new StringBuilder();
            buff.Append(this.AfterHero.NumberOfSoldier).Append("(");
            if (this.MaxNumOfSoliderDiff >= 0)
            {
                buff.Append("+");
            }
            buff.Append(this.MaxNumOfSoliderDiff).Append(")");
            return buff.ToString();
        }
    }

    /// <summary>
    /// HPﾗﾍﾞﾙ用ステータス情報部分用フォーマット
    /// </summary>
    public string HealthDiffLabel
    {
        get
        {
            return this.FormatDiff(this.HealthRatioDiff, this.HealthDiff);
        }
    }
    /// <summary>
    /// 攻撃力ﾗﾍﾞﾙ用ステータス情報部分用フォーマット
    /// </summary>
    public string AttackDiffLabel
    {
        get
        {
            return this.FormatDiff(this.AttackRatioDiff, this.AttackDiff);
        }
    }
    /// <summary>
    /// 攻撃速度ラベル用ステータス情報部分用フォーマット
    /// </summary>
    public string AtkSpeedDiffLabel
    {
        get
        {
            return this.FormatDiff(this.SpeedRatioDiff, this.SpeedDiff);
        }
    }

    /// <summary>
    /// Produces a percent followed by the raw change in parentheses. For example, 0.2 and 20 give
    /// roughly "+20.00 %(+20.00)" under the invariant culture, because P uses the current culture's
    /// percent format.
    /// </summary>
    private string FormatDiff(float ratioDiff, double valueDiff)
    {
        StringBuilder buff = new StringBuilder();
        // Only the plus is added by hand, because the formatted number already carries a minus.
        // Zero counts as non-negative and gets a plus.
        if (ratioDiff >= 0)
        {
            buff.Append("+");
        }
        buff.Append(string.Format("{0:P}", ratioDiff));
        buff.Append("(");
        if (valueDiff >= 0)
        {
            buff.Append("+");
        }
        // The optional # digits make a zero change print as ".00" with no leading zero.
        buff.Append(string.Format("{0:##.00}", valueDiff));
        buff.Append(")");
        return buff.ToString();
    }
}
