/*
 * A watchtower building that keeps a static registry of live towers, which resource-land danger
 * checks scan for nearby enemy towers. Each tower registers in its constructor and leaves the
 * registry in RemoveModels. Initialize clears the registry between battles. IsMultipleAttack
 * reports true for this building type.
 */
using System.Collections.Generic;

using UnityEngine;

using DataModel;

namespace BattleModel
{
	/// <summary>見張り台</summary>
	public class BattleWatchTowerModel : BattleBuildingModel
	{
		/// <summary>見張り台</summary>
		static List<BattleWatchTowerModel> watchTowers = new List<BattleWatchTowerModel>();
		/// <summary>見張り台</summary>
		public static List<BattleWatchTowerModel> WatchTowers { get { return watchTowers; } }

		/// <summary>見張り台のコンストラクタ</summary>
		public BattleWatchTowerModel(int aGroupId, int aMasterId, Vector3 buildPosition, bool aInitialPlacement = false, string modelKey = null) : base(aGroupId, aMasterId, buildPosition, aInitialPlacement, modelKey)
		{
			watchTowers.Add(this);
		}

		/// <summary>初期化</summary>
		public static void Initialize()
		{
			watchTowers.Clear();
		}

		/// <summary>マルチラウンドアタック属性のモデルかどうか</summary>
		public override bool IsMultipleAttack()
		{
			return true;
		}

		protected override void RemoveModels()
		{
			base.RemoveModels();
			watchTowers.Remove(this);
		}
	}
}
