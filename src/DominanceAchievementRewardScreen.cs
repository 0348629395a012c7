/*
 * Shows the daily achievement rewards for a player's dominance division. Show preloads the
 * dominance background texture, adds the screen prefab, and calls Setup. Setup titles the screen
 * from the matching tier division and hands today's daily rewards to a JIT list protocol. The
 * protocol spawns a DominanceRewardCell for each reward and returns it to the pool on retire. A
 * completion callback given to the protocol sets a close flag, and the screen removes itself the
 * next time it becomes active.
 */
using UnityEngine;
using System.Collections.Generic;
using DataModel;

public class DominanceAchievementRewardScreen : UISceneNode {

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
			UISceneManager.Instance.AddScreen("Prefabs/Dominance/DominanceAchievementRewardScreen",
				new TransitionBottom(), Daughters.CategoryEnum.PreBattle, go => {
					go.GetComponent<DominanceAchievementRewardScreen>().Setup(dominance, personDominance);
				});
		});
	}

	#region システム系

	/// <summary>
	/// アクティブ処理
	/// </summary>
	protected override void OnActive() {
		base.OnActive();
		// 閉じるをタッチされていれば閉じる
		if (isCloseStatus) {
			// The flag is set by the list protocol's completion callback and reset in Setup, so a
			// reopened screen is not removed at once.
			UISceneManager.Instance.RemoveScreen();
		}
	}

	/// <summary>
	/// 閉じる処理
	/// </summary>
	protected override void OnHiding() {
		// Emptying on hide retires every spawned cell through ListProtocol.Retire.
		base.OnHiding();
		// コンテンツを削除する
		jitContent.Empty();
	}

	#endregion

	#region 通常系

	/// <summary>
	/// セットアップ処理
	/// </summary>
	/// <param name="dominance">支配データ</param>
	/// <param name="personDominance">固有支配データ</param>
	void Setup(IDominance dominance, IPersonDominance personDominance) {
		this.dominance = dominance;
		this.personDominance = personDominance;
		isCloseStatus = false;

		// タイトルをつける
		foreach (IDominanceTierDivision division in dominance.TierDivisions) {
			// If no division matches the player's DivisionId, Name keeps its previous value.
			if (personDominance.DivisionId == division.DivisionId) {
				Name = string.Format(DMUtility.GetDicMappedString("DOMINANCE_ACHIEVEMENT_REWARD_BOARD_CLASS_TITLE")
					, DMUtility.GetDicMappedString(division.Name));
				break;
			}
		}

		background.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-dominance"
			, Daughters.CategoryEnum.PreBattle);
		//コンテンツの処理
		SetupJitContent();
	}

	/// <summary>
	/// コンテンツの処理
	/// </summary>
	void SetupJitContent() {
		IList<IDominanceDailyReward> rewardList = dominance.GetDailyRewardsToday();

		// コンテンツを設定
		jitContent.proto = new ListProtocol(jitContent.transform, rewardList
			, () => {		// 演出終了で、完了になる
				isCloseStatus = true;
			});

		// プロトコルを指定すれば自動スポーンされる
		if (rewardList.Count > 0) {
			// Populate runs only when today has rewards, so an empty list spawns nothing.
			jitContent.Populate();
		}
	}

	#endregion

	#region ローカルクラス

	/// <summary>
	/// プリロード
	/// </summary>
	class PreloadCommand : ILoadingIndicatorCommand {
		/// <summary>
		/// The command counts as done when every queued load has called back. If the texture is
		/// already reserved, nothing is queued and required == done == 0, so it finishes at once.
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
		/// 連続演出が終わった時の処理
		/// </summary>
		private System.Action onChronicleEnd;

		/// <summary>
		/// 日ごとの報酬リスト
		/// </summary>
		IList<IDominanceDailyReward> rewardList;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ListProtocol(Transform container, IList<IDominanceDailyReward> rewardList, System.Action onChronicleEnd) {
			this.container = container;
			this.rewardList = rewardList;
			this.onChronicleEnd = onChronicleEnd;
		}

		/// <summary>
		/// 読み込み数を返却
		/// </summary>
		public override int Len {
			get {
				return rewardList != null ? rewardList.Count : 0;
			}
		}

		/// <summary>
		/// 報酬セル
		/// </summary>
		public override UIWidget CellAt(int index) {

			// Out-of-range indices yield no cell instead of throwing.
			if (index < 0 || Len <= index) {
				return null;
			}

			// ゲームオブジェクトを生成
			var rewardListCell = ResourceManager.Spawn("Prefabs/Dominance/DominanceRewardCell", container
				, Daughters.CategoryEnum.PreBattle, true);

			// リンクするアイテムを登録
			var controller = rewardListCell.GetComponent<DominanceRewardCell>();
			// Uses the daily-reward overload of Setup, which fills the header, thumbnails and
			// description for this reward.
			controller.Setup(rewardList[index]);

			//　セルをおかえしする
			return rewardListCell.GetComponent<UIWidget>();
		}

		/// <summary>
		/// 破棄する時
		/// </summary>
		public override void Retire(UIWidget cell) {
			// Cleanup returns the cell's thumbnails to the pool first, and then the cell itself is
			// unspawned.
			cell.GetComponent<DominanceRewardCell>().Cleanup();
			ResourceManager.Unspawn(cell.gameObject);
		}
	}

	#endregion
}
