/*
 * Keeps one Battalion component per battle group in a static dictionary keyed by group id, each
 * tied to its BattleBattalionModel. Create builds a GameObject under WorldRoot, spawns a
 * behavior-tree AI from an asset bundle, and attaches a WeaponTargetManager and a
 * HeroTargetManager. A second Create for the same id goes through Reset, which clears both
 * managers, destroys the old GameObject and builds it again. Player battalions, and every
 * battalion in a sync battle, use the auto-play AI, which ChangeAutoMode flips between its battle
 * and idle groups before passing the flag to each hero. Get and Reset read the dictionary, so
 * Create must run first after Dispose.
 */
using System.Collections.Generic;
using UnityEngine;
using Daughters;

namespace Battle
{
	/// <summary>
	/// 部隊。
	/// DataModel.GroupInfo とは一対一で関連付けられる。
	/// </summary>
	public class Battalion : DisplayObject
	{
		/// <summary>
		/// 自動操作プレイヤー用のAIのグループID
		/// </summary>
		private enum PlayerAutoAIGroupID
		{
			/// <summary>
			/// The enum is cast to int for SwitchAI, so member order fixes the group number:
			/// BattleAI is 0 and Idling is 1.
			/// </summary>
			BattleAI,		// 通常時のAI
			Idling,			// オートボタンがOFFになるまでのAI
		}

		/// <summary>
		/// Stays null for a player or sync battalion when auto mode is disabled, which is why
		/// ActiveAI checks it before use.
		/// </summary>
		private GameObject aiObject = null;

		/// <summary>
		/// Registry of live battalions by group id; built lazily in Create and dropped by Dispose.
		/// </summary>
		private static Dictionary<int, Battalion> battalions = null;

		private BattleModel.BattleBattalionModel battalionModel;

		private WeaponTargetManager weaponTargetManager;

		private HeroTargetManager heroTargetManager;

		/// <summary>
		/// 自動操作フラグ.
		/// </summary>
		public static bool IsAutoMode { get; private set; }

		/// <summary>
		/// このデータを取り除く
		/// </summary>
		public static void Dispose()
		{
			// Only the dictionary is dropped; existing battalion GameObjects are not destroyed
			// here, and the next Create starts with an empty dictionary.
			battalions = null;
		}

		/// <summary>
		/// 部隊の作成工場。既にあればリセットする。
		/// </summary>
		/// <param name="battalionModel">BattleModelで作成されたBattleBattalionModel</param>
		/// <returns></returns>
		public static Battalion Create(BattleModel.BattleBattalionModel battalionModel)
		{
			if (battalions == null) {
				battalions = new Dictionary<int, Battalion>();
			}

			if (battalions.ContainsKey(battalionModel.GroupId) == true) {
				return Reset(battalionModel);
			}
			
			Battalion battalion = InitComponents(battalionModel);
			battalions.Add(battalionModel.GroupId, battalion);

			return battalion;
		}
		
		/// <summary>
		/// 設定されているAIの利用可否を設定する
		/// </summary>
		/// <param name="active"></param>
		public void ActiveAI(bool active)
		{
			if (aiObject != null) {
				aiObject.SetActive(active);
			}
		}

		/// <summary>
		/// 自動操作モード切り替え
		/// </summary>
		/// <param name="isAutoMode"></param>
		public void ChangeAutoMode(bool isAutoMode)
		{
			// Returns without any change when ModelAdaptor.IsEnemyGroup reports true.
			if (ModelAdaptor.IsEnemyGroup() == true)
			{
				return;
			}

			// IsAutoMode is static and shared by every battalion, so a request that matches the
			// current flag returns before SwitchAI or any hero is touched.
			if (IsAutoMode == isAutoMode)
			{
				return;
			}

			PlayerAutoAIGroupID targetGroupId = isAutoMode
				? PlayerAutoAIGroupID.BattleAI
				: PlayerAutoAIGroupID.Idling;

			this.SwitchAI((int)targetGroupId);

			IsAutoMode = isAutoMode;

			// Each hero model is mapped to its Hero object; heroes with no object are skipped
			// rather than ending the loop.
			List<BattleModel.BattleHeroModel> heroList = battalionModel.GetHeroes(true);
			for (int i = 0, max = heroList.Count; i < max; ++i)
			{
				Hero hero = Hero.GetHeroGameObject(heroList[i]);
				if (hero == null)
				{
					continue;
				}

				hero.ChangeAutoMode(IsAutoMode);
			}
		}

		/// <summary>
		/// ユニットの現在地に対応したターゲットポジションを出力
		/// </summary>
		public Vector3 PickupWeaponTargetPosition(BattleModel.BattleBasicModel enemy, BattleModel.BattleWeaponModel weapon)
		{
			return this.weaponTargetManager.PickupTargetPosition(enemy, weapon);
		}


		/// <summary>
		/// ユニットの現在地に対応したターゲットポジションを出力
		/// </summary>
		public Vector3 PickupHeroTargetPosition(BattleModel.BattleBasicModel enemy, BattleModel.BattleHeroModel hero)
		{
			return this.heroTargetManager.PickupTargetPosition(enemy, hero);
		}

		/// <summary>
		/// 指定の部隊を作り直す。内部情報は全て排除される。
		/// </summary>
		/// <param name="battalionModel"></param>
		/// <returns></returns>
		public static Battalion Reset(BattleModel.BattleBattalionModel battalionModel)
		{
			Battalion refBattalion;
			if (battalions.TryGetValue(battalionModel.GroupId, out refBattalion) == true)
			{
				// Both managers are cleared and released before the GameObject is destroyed; the
				// rebuilt battalion gets new ones from InitComponents.
				if (refBattalion.weaponTargetManager != null) {
					refBattalion.weaponTargetManager.Clear();
					refBattalion.weaponTargetManager = null;
				}

				if (refBattalion.heroTargetManager != null) {
					refBattalion.heroTargetManager.Clear();
					refBattalion.heroTargetManager = null;
				}

				UnityEngine.GameObject.Destroy(refBattalion.CachedGameObject);
			}

			// Removed even when no entry was found, so the following Create always takes the
			// InitComponents path and registers the new battalion.
			battalions.Remove(battalionModel.GroupId);
			return Create(battalionModel);
		}

		/// <summary>
		/// 指定のグループの部隊を取り出す。
		/// </summary>
		/// <param name="groupId">グループID</param>
		/// <returns></returns>
		public static Battalion Get(int groupId)
		{
			Battalion refBattalion;
			battalions.TryGetValue(groupId, out refBattalion);
			return refBattalion;
		}

		/// <summary>
		/// プレイヤーのAIを取得
		/// </summary>
		/// <returns></returns>
		public static string CurrentPlayerAIBundleName()
		{
			// The first battle setting of a tutorial uses a fixed tutorial bundle, checked before
			// any numbered name.
			if (DataModel.BattleCondition.BattleSettingCount == 1 && DataModel.BattleCondition.IsTutorial)
			{
				return "ai-player-tutorial.unity3d";
			}

			// AI の番号
			int aiNumber = DataModel.BattleCondition.EnemyPlayerAIId;

			// キャンペーンかどうか判定
			if (DataModel.BattleCondition.IsCampaignBattleType
				|| DataModel.BattleCondition.IsTutorial
			)
			{
				// Zero means the unnumbered campaign bundle; any other id is padded to four
				// digits, so 7 gives ai-player-campaign-0007.unity3d.
				string numberString = aiNumber == 0 ? string.Empty : string.Format("-{0:D4}", aiNumber);

				return string.Format("ai-player-campaign{0}.unity3d", numberString);
			}

			// AI ランダムの番号
			int aiRandomNumber = DataModel.BattleCondition.EnemyPlayerAIRandomId;

			// Both ids are padded to two digits and joined, so AI 3 with random id 5 gives
			// ai-player-0305.unity3d; AI 0 or random id -1 gives plain ai-player.unity3d.
			string randomNumberString = ((aiNumber == 0) || (aiRandomNumber == -1))
				? string.Empty
				: string.Format("-{0:D2}{1:D2}", aiNumber, aiRandomNumber);

			if (aiNumber > 0 && aiRandomNumber == -1)
			{
				Debug.LogError(string.Format("Invalid Setting [{0}][{1}]", aiNumber, aiRandomNumber));
			}

			return string.Format("ai-player{0}.unity3d", randomNumberString);
		}

		/// <summary>
		/// Battalionの各コンポーネント初期化
		/// </summary>
		/// <param name="battalionModel"></param>
		/// <returns></returns>
		private static Battalion InitComponents(BattleModel.BattleBattalionModel battalionModel)
		{
			GameObject battalionObject = new GameObject(string.Format("Battlion({0})", battalionModel.GroupId));
			Battalion battalion = DisplayObject.GetSpecifiedComponent<Battalion>(battalionObject);
			battalion.CachedTransform.parent = WorldRoot.transform;

			GameObject aiObject = null;

			// Player and sync battalions get the auto-play AI only when auto mode is enabled;
			// every other battalion spawns the AI chosen by the battle conditions.
			if (battalionModel.IsPlayerGroup() == true || DataModel.BattleCondition.IsSync == true)
			{
				if (DataModel.BattleCondition.EnableAutoMode == true)
				{
					// リソース登録
					if (!ResourceManager.ReserveIfContains(
						    "ai-player-auto.unity3d|ai-player-auto"))
					{
						ResourceManager.AddLoadRequest(
							"ai-player-auto.unity3d|ai-player-auto",
							Daughters.PriorityEnum.Synchronous,
							Daughters.LifeTimeEnum.OnLevelChange);
					}
					// 挙動ツリー生成
					aiObject = ResourceManager.Spawn(
						"ai-player-auto.unity3d|ai-player-auto",
						battalion.CachedTransform,
						Daughters.CategoryEnum.Battle,
						true); 

					// AITrees is filled from the spawned object before the switch to the Idling
					// group, the same group that ChangeAutoMode(false) selects.
					battalion.AITrees = aiObject.GetComponents<BehaviorDesigner.Runtime.BehaviorTree>();

					// AI グループをオートOFF時用に変更
					battalion.SwitchAI((int)PlayerAutoAIGroupID.Idling);
				}

				// Resets the shared static flag for every player or sync battalion, so a later
				// ChangeAutoMode(true) is not skipped as a repeat.
				IsAutoMode = false;
			}
			else
			{
				// リソース登録
				string path = CurrentPlayerAIBundlePath();
				if (!ResourceManager.ReserveIfContains(path))
				{
					ResourceManager.AddLoadRequest(
						path,
						Daughters.PriorityEnum.Synchronous,
						Daughters.LifeTimeEnum.OnLevelChange);
				}

				// 挙動ツリー生成
				aiObject = ResourceManager.Spawn(
					path,
					battalion.CachedTransform, 
					Daughters.CategoryEnum.Battle,
					true);
			}

			battalion.battalionModel = battalionModel;
			// The model link and both target managers are set after the AI is spawned; each
			// manager takes the group id and builds its own unit list from it.
			battalion.LinkDataModel(battalionModel);
			battalion.aiObject = aiObject;
			battalion.weaponTargetManager = new WeaponTargetManager(battalionModel.GroupId);
			battalion.heroTargetManager = new HeroTargetManager(battalionModel.GroupId);

			return battalion;
		}

		/// <summary>
		/// プレイヤーのAI Bundleパス取得
		/// </summary>
		/// <returns></returns>
		private static string CurrentPlayerAIBundlePath()
		{
			if (DataModel.BattleCondition.BattleSettingCount == 1 && DataModel.BattleCondition.IsTutorial)
			{
				return "ai-player-tutorial.unity3d|ai-player-tutorial";
			}

			// AI の番号
			int aiNumber = DataModel.BattleCondition.EnemyPlayerAIId;

			// キャンペーンかどうか判定
			if (DataModel.BattleCondition.IsCampaignBattleType
				|| DataModel.BattleCondition.IsTutorial
			)
			{
				string numberString = aiNumber == 0 ? string.Empty : string.Format("-{0:D4}", aiNumber);

				// The bundle and asset names share one suffix, so AI 12 gives
				// ai-player-campaign-0012.unity3d|ai-player-campaign-0012.
				return string.Format("ai-player-campaign{0}.unity3d|ai-player-campaign{0}", numberString);
			}

			// AI ランダムの番号
			int aiRandomNumber = DataModel.BattleCondition.EnemyPlayerAIRandomId;

			string randomNumberString = (aiNumber == 0 || aiRandomNumber == -1)
				? string.Empty
				: string.Format("-{0:D2}{1:D2}", aiNumber, aiRandomNumber);

			// Logs whenever the random id is -1, whatever the AI id is; the unnumbered path is
			// still returned.
			if (aiRandomNumber == -1)
			{
				Debug.LogError(string.Format("Invalid Setting [{0}]", aiNumber));
			}

			return string.Format("ai-player{0}.unity3d|ai-player{0}", randomNumberString);
		}
	}
}
