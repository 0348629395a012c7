/*
 * Confirmation dialog shown before sync battle matching. Show preloads the dialog's background
 * texture, adds the dialog prefab, and stores the matching callback and the texture on the new
 * instance. Its buttons cancel, open the arena ranking, or close the dialog and start matching.
 */
using UnityEngine;

// Ranking発生条件：１、NoErrorの場合のみメニューが来るはずなのでボタン押下も問題ない
// ２、Rankingがまたオープンされて居ない場合に備えるエラー処理は必要
public class SyncBattleMathingConfirmDialog : UISceneNode {

	[SerializeField]
	private UITexture background;

	private System.Action onMathing;

	private class PreloadCommand : ILoadingIndicatorCommand {
		private int required;
		private int done;

		public PreloadCommand() {}

		public bool isDone {
			get { return required == done; }
		}

		/// <summary>
		/// Counts one load and marks it done in the helper's callback, so isDone becomes true only
		/// after the texture has loaded.
		/// </summary>
		public void Process() {
			required++;
			LoadTextureHelper.Load("ui-bg-online-battle-confirm.unity3d|ui-bg-online-battle-confirm", () => { done++; });
		}
	}

	public override UISceneAttributes Attributes {
		get { return UISceneAttributes.StrongDialog; }
	}

	public static void Show(System.Action onMathing) {
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreloadCommand(), () => {
			UISceneManager.Instance.AddScreen("Prefabs/PreBattle/SyncBattleMatchingConfirmDialog", new TransitionDialog(), Daughters.CategoryEnum.PreBattle, go => {
				var ins = go.GetComponent<SyncBattleMathingConfirmDialog>();
				ins.onMathing = onMathing;
				ins.background.mainTexture = LoadTextureHelper.Get("ui-bg-online-battle-confirm.unity3d|ui-bg-online-battle-confirm", Daughters.CategoryEnum.PreBattle);
			});
		});
	}

	public void OnClickCancel() {
		UISceneManager.Instance.RemoveScreen();
	}

	public void OnClickRanking() {
		// Arena info is refreshed first. If sync battle is then closed, an error dialog sends the
		// player home instead of opening the ranking.
		Model.Instance.D.ArenaBattleService.RefreshArenaInfo(() => {
			// 期間外の時
			if (!Model.Instance.D.SyncBattleService.IsOpenSyncBattle) {
				string msg = DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_RANKING_OUT_OF_PERIOD_DES");
				UICommonDialog.Show(msg, UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_RANKING_OUT_OF_PERIOD_OK"), (index) => Utility.MoveTopHome());
				return;
			}
			UISceneManager.Instance.RemoveScreen();
			RankingScreen.ShowArenaRankingList();
		});
	}

	public void OnClickMatching() {
		// The dialog is removed before the callback runs, and a null callback only closes it.
		UISceneManager.Instance.RemoveScreen();
		if(onMathing != null) {
			onMathing();
		}
	}

	public override void OnBackKey() {
		OnClickCancel();
	}
}
