/*
 * Shows the waiting overlay while a friend-battle lobby is matching, for both the inviting and the
 * invited player. StartMatching refreshes the sync-battle service under an indicator, then Show
 * spawns the overlay under the given screen and plays the arena music. Setup records the single
 * static instance and starts FriendLobbyManager with OnErrorSyncBattle. The overlay leaves through
 * Hide after a lobby error or a cancel, through ForceCancel, or at once through Remove.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataModel;
using Daughters;
using Home;



/// <summary>
/// フレンド対戦の待機画面.
/// </summary>
public class FriendBattleMatchingLoading : MonoBehaviour
{
	/// <summary>表示のテキストを保持します.</summary>
	[SerializeField]
	private UILabel lDescription;

	[SerializeField] private UIPanel uiPanel;

	[SerializeField] private BoxCollider boxCollider;



	/// <summary>
	/// Only one overlay is tracked. Setup overwrites it, and Remove, ForceCancel and Hide check it
	/// for null.
	/// </summary>
	private static FriendBattleMatchingLoading instance = null;
	private GameObject screen = null;
	private Battle.SyncBattle.Lobby.InvitationCard card = null;



	public static void StartMatching(GameObject screen, Battle.SyncBattle.Lobby.InvitationCard card)
	{
		// データモデルとの整合性チェックのため、サーバーと同期
		UISceneManager.StartIndicator(true);
		Model.Instance.D.SyncBattleService.Refresh(() =>
		{
			UISceneManager.StopIndicator();
			Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(() =>
			{
				Show(screen, card);
			}));
		});
	}

	public static void Remove()
	{
		if (instance == null)		{ return; }

		ResourceManager.Unspawn(instance.gameObject);
		instance = null;
	}

	public static bool ForceCancel()
	{
		// Returns false when no overlay exists. Otherwise it retries FriendLobbyManager.Cancel
		// every frame. If matching has started meanwhile, it stops without removing the overlay.
		// If not, the host also cancels the invitation on the server and the overlay is removed.
		if (instance == null) { return false; }

		Home.Util.PlayBGM(-1);

		Game.Instance.Launcher.Launch(instance.CancelLobbyMatching(delegate
		{
			if (instance.card.IsHost)
			{
				// 招待者側はサーバーの状態通信でルーム情報も削除しておく
				Model.Instance.D.FriendBattleService.CancelInvitation(instance.card.HostPersonId, 0, null);
			}
			FriendBattleMatchingLoading.Remove();
		}));

		return true;
	}



	private static void Show(GameObject screen, Battle.SyncBattle.Lobby.InvitationCard card)
	{
		// リソースを取得する
		const string PREFAB_PATH = "Prefabs/FriendBattle/FriendBattleMatchingLoading";

		if (!ResourceManager.ReserveIfContains(PREFAB_PATH, null))
		{
			ResourceManager.AddLoadRequest(PREFAB_PATH, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
		}
		var prefabInstance = ResourceManager.Spawn(PREFAB_PATH, screen.transform, CategoryEnum.Chat);

		// スクリプトを取得
		var script = prefabInstance.GetComponent<FriendBattleMatchingLoading>();
		// The panel is anchored to the screen with zero offsets, and the collider takes the
		// panel's view size so it spans the visible overlay.
		script.uiPanel.SetAnchor(screen, 0, 0, 0, 0);
		script.boxCollider.size = script.uiPanel.GetViewSize();
		script.Setup(screen, card);

		SoundManager.Instance.PlayBGM("Play_BGM_ARENA");
	}

	private void Hide()
	{
		Home.Util.PlayBGM(-1);

		// Waits until UISceneManager is Idle, then removes screens down to the root unless ChatTop
		// is current, and fades the overlay out.
		Game.Instance.Launcher.Launch(WaitForScreenIdle(() =>
		{
			if (!Utility.IsCurrentScreen<ChatTop>())
			{
				UISceneManager.Instance.RemoveUntilRoot(false);
			}

			if (instance == null)
			{
				return;
			}

			var rect = gameObject.GetComponent<UIPanel>();
			UIAnimationUtil.FadeOut(rect, UIAnimationUtil.PopupDuration, callback: () =>
			{
				// Alpha is set back to 1 before unspawning so the faded value does not stay on the
				// object.
				rect.alpha = 1;
				ResourceManager.Unspawn(this.gameObject);
			});
			// Cleared right away rather than after the fade, so Remove and ForceCancel no longer
			// see this overlay while it fades.
			instance = null;
		}));
	}

	private IEnumerator WaitForScreenIdle(System.Action callback)
	{
		var weof = new WaitForEndOfFrame();
		while (UISceneManager.Instance.State != UISceneManager.StateEnum.Idle)
		{
			yield return weof;
		}
		if (callback != null) { callback(); }
	}

	private IEnumerator CancelLobbyMatching(System.Action callback)
	{
		var weof = new WaitForEndOfFrame();
		while (!Battle.SyncBattle.Lobby.FriendLobbyManager.Cancel(this.screen))
		{
			if (Battle.SyncBattle.Lobby.FriendLobbyManager.IsStartMatching(this.screen))
			{
				yield break;
			}
			yield return weof;
		}
		if (callback != null) { callback(); }
	}



	/// <summary>
	/// 表示のセットアップを行います.
	/// </summary>
	private void Setup(GameObject screen, Battle.SyncBattle.Lobby.InvitationCard card)
	{
		FriendBattleMatchingLoading.instance = this;
		this.screen = screen;
		this.card = card;

		// 表示テキストを作る (招待者と参加者で変更する)
		string description = (card.IsHost ? "CHAT_ALLIANCE_DIALOG_FRIEND_BATTLE_REC_DES" : "CHAT_ALLIANCE_DIALOG_FRIEND_BATTLE_REC_OPP_DES");
		lDescription.text = DMUtility.GetDicMappedString(description);


		Battle.SyncBattle.Lobby.FriendLobbyManager.Start(screen, card, this.OnErrorSyncBattle);
	}

	/// <summary>
	/// フレンド対戦でエラーが発生した事
	/// </summary>
	private void OnErrorSyncBattle(bool isSystemError)
	{
		this.Hide();
	}

	// キャンセルボタンのコールバック
	public void OnClickCancel()
	{
		// Nothing happens while FriendLobbyManager refuses the cancel. The host also cancels the
		// invitation on the server and hides in its callback, while the guest hides at once.
		if (!Battle.SyncBattle.Lobby.FriendLobbyManager.Cancel(screen)) { return; }

		if (this.card.IsHost)
		{
			// 招待者側はサーバーの状態通信でキャンセル処理も行う
			Model.Instance.D.FriendBattleService.CancelInvitation(this.card.HostPersonId, 0, this.Hide);
		}
		else
		{
			this.Hide();
		}
	}
}
