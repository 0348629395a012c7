/*
 * Forwards animation-end notifications to the assigned BattlePreparationScreen. Each public method
 * calls the method of the same name on the screen, and does nothing if no screen is assigned.
 */
using UnityEngine;

/// <summary>
/// BattlePreparationScreen内のアニメーション終了通知用クラス
/// </summary>
public class BattlePreparationContentsAnimation : MonoBehaviour
{
	/// <summary>
	/// Set in the inspector; when it is left empty, every notification is ignored.
	/// </summary>
	[SerializeField] private BattlePreparationScreen screen;

	/// <summary>
	/// DeckBattleのアニメーション終了時のコールバック
	/// </summary>
	public void OnDeckBattleInAnimationEnd()
	{
		if (this.screen != null)
		{
			this.screen.OnDeckBattleInAnimationEnd();
		}
	}


	/// <summary>
	/// DeckBattleのアニメーション終了時のコールバック（Out）
	/// </summary>
	public void OnDeckBattleOutAnimationEnd()
	{
		if (this.screen != null)
		{
			this.screen.OnDeckBattleOutAnimationEnd();
		}
	}


	/// <summary>
	/// DeckDetailBattleのアニメーション終了時のコールバック
	/// </summary>
	public void OnDeckDetailBattleOutAnimationEnd()
	{
		if (this.screen != null)
		{
			this.screen.OnDeckDetailBattleOutAnimationEnd();
		}
	}

	/// <summary>
	/// DeckDetailのアニメーション終了時のコールバック
	/// </summary>
	public void OnDeckDetailInAnimationEnd()
	{
		if (this.screen != null)
		{
			this.screen.OnDeckDetailInAnimationEnd();
		}
	}

	/// <summary>
	/// DeckDetailのアニメーション終了時のコールバック（Out）
	/// </summary>
	public void OnDeckDetailOutAnimationEnd()
	{
		if (this.screen != null)
		{
			this.screen.OnDeckDetailOutAnimationEnd();
		}
	}
}
