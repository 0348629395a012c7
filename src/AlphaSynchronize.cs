/*
 * Copies a blinking alpha value onto a sprite, a material, or both, once per frame in LateUpdate.
 * Setup supplies the AlphaBlink source and an optional material, and the sprite comes from the
 * serialized field. OverrideAlphaValue optionally remaps the blink value into a narrower range
 * before it is written.
 */
using UnityEngine;

/// <summary>
/// 透明度点滅同期
/// </summary>
public class AlphaSynchronize : MonoBehaviour
{
    /// <summary>透明度点滅用（アニメーションに使用）</summary>
    [HideInInspector]
    public UIAnimationUtil.AlphaBlink AlphaBlink;

    /// <summary>
    /// スプライト（有無＝切り替え対象の判定。Inspectorから設定しているコンポーネントなので、Material経由の場合は反映されない）
    /// </summary>
    [SerializeField]
    private UISprite sprite;

    /// <summary>
    /// マテリアル
    /// </summary>
    private Material mat;

    /// <summary>
    /// Alphaの値の下限を上書きする場合の値
    /// </summary>
    private float? overrideMinAlpha;

    /// <summary>
    /// Alphaの値の上限を上書きする場合の値
    /// </summary>
    private float? overrideMaxAlpha;

    /// <summary>セットアップ</summary>
    public void Setup(UIAnimationUtil.AlphaBlink alphaBlink, Material aMat = null)
    {
        this.AlphaBlink = alphaBlink;
        this.mat = aMat;
    }

    /// <summary>
    /// AlphaBlinkで取得するAlphaの値を出力したい場合の設定
    /// 過去のAlphaの値で上書き
    /// </summary>
    /// <param name="minAlpha ">AlphaBlinkで取得するAlphaの値の下限を置き換える</param>
    /// <param name="maxAlpha ">AlphaBlinkで取得するAlphaの値の上限を置き換える</param>
    public void OverrideAlphaValue(float minAlpha, float maxAlpha)
    {
        // The arguments are sorted so that min never exceeds max, and each is then clamped to
        // 0..1; for example (0.9, 1.4) stores min 0.9 and max 1.
        this.overrideMinAlpha = Mathf.Clamp(Mathf.Min(minAlpha, maxAlpha), 0f, 1f);
        this.overrideMaxAlpha = Mathf.Clamp(Mathf.Max(minAlpha, maxAlpha), 0f, 1f);
    }

    /// <summary>
    /// 毎フレーム行われる遅延Update
    /// </summary>
    private void LateUpdate()
    {
        // Nothing is written until Setup or a direct assignment provides a blink source.
        if (AlphaBlink == null)
        {
            return;
        }

        // 適用先が無い場合はかんたんReturn
        if (sprite == null && mat == null)
        {
            return;
        }

        float alpha = AlphaBlink.Alpha;

        // 直に値をセットしない限りAlphaの範囲は変わらないので、
        // HasValueだけとるとOverrideが設定されているとき必ずtrueになってしまう
        // なので、maxとminにHasValueをとれば期待するマジックナンバーの判定を行えるはず
        if (overrideMinAlpha != null && overrideMaxAlpha != null)
        {
            // Mathf.Lerp clamps its third argument to 0..1; with overrides 0.2 and 0.8, a blink
            // alpha of 0.25 becomes 0.2 + 0.6 × 0.25 = 0.35.
            alpha = Mathf.Lerp((float)overrideMinAlpha, (float)overrideMaxAlpha, alpha);
        }

        if (sprite != null)
        {
            sprite.alpha = alpha;
        }

        if (mat != null)
        {
            // Color is a struct, so a copy is changed and assigned back; only the alpha changes
            // and the material's RGB is kept.
            var cachedColor = mat.color;
            cachedColor.a = alpha;
            mat.color = cachedColor;
        }
    }
}
