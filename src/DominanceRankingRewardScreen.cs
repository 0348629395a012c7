/*
 * Shows ranking rewards for a dominance division, with three tabs (total, high score, time) and a
 * dialog to switch division. Show preloads the background, adds the prefab and calls Setup. Setup
 * picks the player's division, or the first tier division when no player data is given, then
 * titles the screen and fills a JIT list. The list protocol reads the screen's rewardList field on
 * each call, so tab clicks and division changes refresh the view by replacing that field between
 * emptying and repopulating the content. A completion callback given to the protocol sets a close
 * flag, and the screen removes itself the next time it becomes active.
 */
using UnityEngine;
using System.Collections.Generic;
using DataModel;

public class DominanceRankingRewardScreen : UISceneNode {

	public override string Name { get; set; }

	/// <summary>
	/// 特殊ウインドウ用背景
	/// </summary>
	[SerializeField]
	private UITextureBackground background;

	/// <summary>
	/// 遅延ロードコンテント
	/// </summary>
	[SerializeField]
	private UIJITContent jitContent;

	/// <summary>
	/// 合計順位ビュータブ
	/// </summary>
	[SerializeField]
	private UITab totalRankingTab;

	/// <summary>
	/// 最高得点ビュータブ
	/// </summary>
	[SerializeField]
	private UITab highScoreRankingTab;

	/// <summary>
	/// 短いトライ時間ビュータブ
	/// </summary>
	[SerializeField]
	private UITab timeRankingTab;

	/// <summary>
	/// 支配データ
	/// </summary>
	IDominance dominance;

	/// <summary>
	/// 固有支配データ
	/// </summary>
	IPersonDominance personDominance;

	/// <summary>
	/// 閉じる状態か
	/// </summary>
	bool isCloseStatus = false;

	/// <summary>
	/// 今回表示しているクラスID
	/// </summary>
	int nowDivisionId;

	/// <summary>
	/// 順位表示タイプ状態
	/// </summary>
	Sisters.DominanceRankingAwardType nowRankType;

	/// <summary>
	/// 報酬リスト
	/// </summary>
	IList<IDominanceRankingReward> rewardList;

	/// <summary>
	/// 属性
	/// </summary>
	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader
				 | UISceneAttributes.WeakFrame | UISceneAttributes.NonLocalizeHeader;
		}
	}

	/// <summary>
	/// 表示
	/// </summary>
	/// <param name="dominance">支配データ</param>
	/// <param name="personDominance">固有支配データ</param>
	public static void Show(IDominance dominance, IPersonDominance personDominance) {

		//プリロード
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreloadCommand(), () => {

			// シーンをつくる
			UISceneManager.Instance.AddScreen("Prefabs/Dominance/DominanceRankingRewardScreen",
				new TransitionBottom(), Daughters.CategoryEnum.PreBattle, go => {
					go.GetComponent<DominanceRankingRewardScreen>().Setup(dominance, personDominance);
				});
		});
	}

	#region システム系

	/// <summary>
	/// 総合ランキング表示タッチ
	/// </summary>
	public void OnClickTotalRankingTab() {
		// Each tab handler sets the award type first, because UpdateRewardList both fetches by it
		// and re-selects the matching tab.
		nowRankType = Sisters.DominanceRankingAwardType.total;
		UpdateRewardList();
	}

	/// <summary>
	/// 達成トライランキング表示タッチ
	/// </summary>
	public void OnClickHighScoreRankingTab() {
		nowRankType = Sisters.DominanceRankingAwardType.high_score;
		UpdateRewardList();
	}

	/// <summary>
	/// 達成時間ランキング表示タッチ
	/// </summary>
	public void OnClickTimeRankingTab() {
		nowRankType = Sisters.DominanceRankingAwardType.time;
		UpdateRewardList();
	}

	/// <summary>
	/// クラス切り替えタッチ
	/// </summary>
	public void OnClickClassChangeButton() {

		// The header is looked up once from the current screen before the dialog opens, and reused
		// when a choice arrives.
		HeaderUITitleCtrl header = UISceneManager.Instance.Current.
			GetComponentInChildren<HeaderUITitleCtrl>();
		UICommonDialog.Show(DMUtility.GetDicMappedString("DOMINANCE_RANK_REWARD_BOARD_CLASS_CHANGE_DIALOG_DES")
			, UICommonDialog.ButtonStyle.Neutral
			, DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_CHANGE_A")
			, UICommonDialog.ButtonStyle.Neutral
			, DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_CHANGE_B")
			, UICommonDialog.ButtonStyle.Neutral
			, DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_CHANGE_C")
			, (clicked) => {
				// The clicked button index is used directly as an index into TierDivisions.
				// Picking the division already shown changes nothing.
				if (nowDivisionId == dominance.TierDivisions[clicked].DivisionId) {
					return;
				}

				nowDivisionId = dominance.TierDivisions[clicked].DivisionId;
				// A new division always starts on the total tab, with the title and header label
				// updated before the list reloads.
				nowRankType = Sisters.DominanceRankingAwardType.total;
				totalRankingTab.Value = true;
				SetHeaderTitle(nowDivisionId, header);
				UpdateRewardList();
			});
	}

	/// <summary>
	/// アクティブ処理
	/// </summary>
	protected override void OnActive() {
		base.OnActive();
		// 閉じるをタッチされていれば閉じる
		if (isCloseStatus) {
			UISceneManager.Instance.RemoveScreen();
		}
	}

	/// <summary>
	/// 閉じる処理
	/// </summary>
	protected override void OnHiding() {
		base.OnHiding();
		// With the list dropped, Len reports zero.
		rewardList = null;
		// コンテンツを削除する
		jitContent.Empty();
	}

	#endregion

	#region 通常系

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="dominance">支配データ</param>
	/// <param name="personDominance">固有支配データ</param>
	void Setup(IDominance dominance, IPersonDominance personDominance) {
		this.dominance = dominance;
		this.personDominance = personDominance;
		// With personDominance null the screen falls back to the DivisionId of TierDivisions[0],
		// so at least one tier division is needed.
		nowDivisionId = (personDominance == null) ? dominance.TierDivisions[0].DivisionId : personDominance.DivisionId;
		nowRankType = Sisters.DominanceRankingAwardType.total;
		isCloseStatus = false;

		// タイトルをつける
		SetHeaderTitle(nowDivisionId);
		background.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-dominance"
			, Daughters.CategoryEnum.PreBattle);
		// The list is fetched before SetupJitContent because Populate reads it through the
		// protocol's parent reference.
		rewardList = dominance.GetRankingRewards(nowDivisionId, nowRankType);
		//コンテンツの処理
		SetupJitContent();

		// Selects the total tab to match nowRankType.
		totalRankingTab.Value = true;
	}

	/// <summary>
	/// コンテンツの処理
	/// </summary>
	void SetupJitContent() {
		// コンテンツを設定
		jitContent.proto = new ListProtocol(this, jitContent.transform, () => {		// 演出終了で、完了になる
			isCloseStatus = true;
		});
		jitContent.Populate();
	}

	/// <summary>
	/// 報酬リストの更新処理
	/// </summary>
	void UpdateRewardList() {
		// Marks the tab that matches nowRankType. Any other type leaves the tabs unchanged.
		switch (nowRankType) {
			case Sisters.DominanceRankingAwardType.total:
				totalRankingTab.Value = true;
				break;
			case Sisters.DominanceRankingAwardType.high_score:
				highScoreRankingTab.Value = true;
				break;
			case Sisters.DominanceRankingAwardType.time:
				timeRankingTab.Value = true;
				break;
			default:
				break;
		}

		// Order matters: the old cells are retired first, then rewardList is swapped, and Populate
		// reads the new count and entries through the protocol.
		jitContent.Empty();
		rewardList = dominance.GetRankingRewards(nowDivisionId, nowRankType);
		jitContent.Populate();
	}

	/// <summary>
	/// ヘッダータイトルの設定
	/// </summary>
	/// <param name="divisionId">クラスID</param>
	/// <param name="header">ヘッダータイトル</param>
	void SetHeaderTitle(int divisionId, HeaderUITitleCtrl header = null) {
		// タイトルをつける
		foreach (IDominanceTierDivision division in dominance.TierDivisions) {
			// Name is set only when a division matches. The header label changes only when a
			// header is passed, as the class-change dialog does, while Setup passes none and only
			// sets Name.
			if (divisionId == division.DivisionId) {
				Name = string.Format(DMUtility.GetDicMappedString("DOMINANCE_RANK_REWARD_BOARD_CLASS_TITLE")
					, DMUtility.GetDicMappedString(division.Name));
				if (header != null) {
					header.ChangeLabel(Name, false, false);
				}
				break;
			}
		}
	}

	#endregion

	#region ローカルクラス

	/// <summary>
	/// プリロード
	/// </summary>
	class PreloadCommand : ILoadingIndicatorCommand {
		/// <summary>
		/// Works like the achievement screen's preload. It finishes at once when the background is
		/// already reserved, and otherwise after the one queued load calls back.
		/// </summary>
		private int required;
		private int done;

		public PreloadCommand() { }

		public bool isDone {
			get { return required == done; }
		}

		public void Process() {
			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-dominance")) {
				required++;
				ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-dominance"
					, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange
					, (type, name) => {
					done++;
				});
			}
		}
	}

	/// <summary>
	/// 遅延ロードプロトコルクラス
	/// </summary>
	private class ListProtocol : JITContentProtocol {

		/// <summary>
		/// 住処
		/// </summary>
		private Transform container;

		/// <summary>
		/// 一つの親
		/// </summary>
		DominanceRankingRewardScreen parent;

		/// <summary>
		/// 連続演出が終わった時の処理
		/// </summary>
		private System.Action onChronicleEnd;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ListProtocol(DominanceRankingRewardScreen parent, Transform container
			, System.Action onChronicleEnd) {
			this.parent = parent;
			this.container = container;
			this.onChronicleEnd = onChronicleEnd;
		}

		/// <summary>
		/// 読み込み数を返却
		/// </summary>
		public override int Len {
			get {
				// Reads the parent's current list on every call, so Len follows UpdateRewardList
				// without rebuilding the protocol. A null list gives zero.
				return parent.rewardList != null ? parent.rewardList.Count : 0;
			}
		}

		/// <summary>
		/// 報酬セル
		/// </summary>
		public override UIWidget CellAt(int index) {

			if (index < 0 || Len <= index) {
				return null;
			}
			// ゲームオブジェクトを生成
			var rewardListCell = ResourceManager.Spawn("Prefabs/Dominance/DominanceRewardCell", container
				, Daughters.CategoryEnum.PreBattle, true);

			// リンクするアイテムを登録
			var controller = rewardListCell.GetComponent<DominanceRewardCell>();
			// The second argument marks the last row, so with 5 rewards the cell at index 4 gets
			// the extra bottom height.
			controller.Setup(parent.rewardList[index], (index== Len-1));

			//　セルをおかえしする
			return rewardListCell.GetComponent<UIWidget>();
		}

		/// <summary>
		/// セルが破棄される時
		/// </summary>
		/// <param name="cell">破壊されるセル</param>
		public override void Retire(UIWidget cell) {
			// Thumbnails are released before the cell goes back to the pool.
			cell.GetComponent<DominanceRewardCell>().Cleanup();
			ResourceManager.Unspawn(cell.gameObject);
		}
	}

	#endregion
}
