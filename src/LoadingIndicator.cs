/*
 * Spawns a loading overlay under the UI root and controls how it appears and disappears. Show
 * spawns the prefab with its band, sheep and label scaled to zero. When the sheep variant is
 * requested, it starts a one-second coroutine on the game launcher that scales them back to full
 * size. Hide either fades out or unspawns at once, depending on whether that coroutine is still
 * pending, and OnDisable tears down any tween or coroutine that is left.
 */
using UnityEngine;
using System.Collections;
using Daughters;

public class LoadingIndicator : MonoBehaviour
{
	[SerializeField] private UIPanel panel;
	[SerializeField] private Transform band;
	[SerializeField] private Transform sheep;
	[SerializeField] private UILabel loadStr;

	/// <summary>
	/// ロード中に表示されるラベル
	/// 初期状態では非表示になっているはずなので、呼んだ側で表示を切り替える
	/// </summary>
	public UILabel Label { get { return this.loadStr; } }

	/// <summary>
	/// 処理中である事を示しているが実処理とはまったく関係ありません。
	/// </summary>
	private BoxCollider bcollider;

    private Coroutine showCoroutine;
    private GoTween hideAnim;
    private bool isActive;
    private bool isShowSheep = true;
	
	/// <summary>
	/// ローディングモーションを表示する
	/// </summary>
	/// <param name="isShowSheep">
	/// TRUE:「羊アニメーションが終わってからのローディングアニメ」
	/// FALSE:「羊アニメーションなしのローディングアニメ」
	/// </param>
	public static LoadingIndicator Show(bool isShowSheep)
	{
		var go = ResourceManager.Spawn("Prefabs/Common/UI/LoadingIndicator", NGUIToolsAOE.GetUIRoot().transform, CategoryEnum.Common);
		var loading = go.GetComponent<LoadingIndicator>();
        loading.isShowSheep = isShowSheep;
		loading.panel.depth = 83;
		loading.panel.alpha = 1.0f;
		loading.band.localScale = Vector3.zero;
		loading.sheep.localScale = Vector3.zero;
		loading.loadStr.transform.localScale = new Vector3(0, 0, 1);

		if (isShowSheep)
		{
			// The coroutine runs on the launcher, not on this object, so disabling the indicator
			// does not stop it; Hide and OnDisable stop it explicitly.
			loading.showCoroutine = Game.Instance.Launcher.StartCoroutine(loading.WaitAndShowSheep());
		}

		return loading;
	}

    /// <summary>
    /// 隠す
    /// </summary>
    public void Hide()
    {
        // The fade runs only after the sheep contents have become visible; hiding before the
        // one-second delay ends, or in the no-sheep mode, unspawns immediately with no fade.
        if (isShowSheep && this.showCoroutine == null)
        {
            hideAnim = UIAnimationUtil.FadeOut(base.GetComponent<UIRect>(), UIAnimationUtil.ForcePlayAnimationId, 0.25f, 0.0f, GoEaseType.Linear, () =>
                {
                    // Skips Unspawn if the object was disabled before the 0.25-second fade
                    // finished.
                    if (isActive)
                    {
                        ResourceManager.Unspawn(gameObject);
                    }
                });
        }
        else
        {
            if (this.showCoroutine != null)
            {
                Game.Instance.Launcher.StopCoroutine(showCoroutine);
                showCoroutine = null;
            }
            ResourceManager.Unspawn(gameObject);
        }
    }


	/// <summary>
	/// 羊アニメーション実行後にローディングを表示する場合は先に非表示にしておく
	/// </summary>
	private IEnumerator WaitAndShowSheep()
	{
		yield return new WaitForSeconds(1.0f);
		this.band.localScale = Vector3.one;
		this.sheep.localScale = Vector3.one;
		this.loadStr.transform.localScale = Vector3.one;
		this.showCoroutine = null;
	}

	void OnEnable()
	{
		NGUIToolsAOE.SetUnifiedAnchorsToZero(this.panel, transform.root);

        this.isActive = true;
    }

    void OnDisable()
    {
        // Cleared before the tween is completed, so that if completing it runs the fade callback,
        // that callback does not unspawn the object a second time.
        this.isActive = false;

        if (this.hideAnim != null)
        {
            this.hideAnim.complete();
            this.hideAnim.destroy();
            this.hideAnim = null;
        }

        if (this.showCoroutine != null)
        {
            Game.Instance.Launcher.StopCoroutine(showCoroutine);
            showCoroutine = null;
        }
    }
}
