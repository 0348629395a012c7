/*
 * Marks a move-point area on the map and reports each hero that reaches it to the win/lose
 * condition model. InitialPlacement creates one area for each MovePoint placement. Every
 * constructed instance overwrites the static TargetArea, so it refers to the last one built. Step
 * checks every hero each tick and records reaching heroes by group, so each hero raises at most
 * one move event per area.
 */
using System.Collections.Generic;

using Battle;

using Sisters;

using UnityEngine;

namespace BattleModel
{
	/// <summary>移動先モデル</summary>
	public class BattleMoveTargetAreaModel : BattleBasicModel
	{
		/// <summary>通過済みのマップ情報</summary>
		Dictionary<int, List<BattleHeroModel>> PassedThroughMap = new Dictionary<int, List<BattleHeroModel>>(); // GroupId, HeroModelList

		/// <summary>移動先モデルのインスタンス</summary>
		public static BattleMoveTargetAreaModel TargetArea { get; private set; }

		/// <summary>中央の座標を返却</summary>
		public override Vector3 CenterPosition
		{
			get
			{
				float size = 40f;
				// The center is 40 units in on x and z, so a Position of (10,0,10) gives a center
				// of (50,0,50).
				return Position + new Vector3(size, 0, size);
			}
		}

		/// <summary>コンストラクタ</summary>
		public BattleMoveTargetAreaModel() : base(InvalidGroupId, string.Empty)
		{
			TargetArea = this;
		}

		/// <summary>初期配置</summary>
		public static void InitialPlacement()
		{
			// 移動ポイントを取得して初期作成する
			List<BattleMapObjectPlacement> placements = BattleMapObjectPlacement.GetList(BattleMapObjectPlacement.MapObjectType.MovePoint);
			if (placements != null)
			{
				foreach (BattleMapObjectPlacement placement in placements)
				{
					MoveTargetArea.Create(new BattleMoveTargetAreaModel { Position = placement.Position });
				}
			}
		}

		protected override void Step(float elapsedTime)
		{
			List<BattleHeroModel> models = BattleHeroModel.HeroModels;
			for (int i = 0, max = models.Count; i < max; i++)
			{
				BattleHeroModel model = models[i];

				if (model == null) { continue; }

				List<BattleHeroModel> passedThroughModels;
				// A group's list is created the first time a hero of that group is seen.
				if(!PassedThroughMap.TryGetValue(model.GroupId, out passedThroughModels))
				{
					passedThroughModels = new List<BattleHeroModel>();
					PassedThroughMap.Add(model.GroupId, passedThroughModels);
				}
				if (passedThroughModels.Contains(model)) { continue; }

				float sqrMagnitude = Vector3.SqrMagnitude(CenterPosition - model.Position);

				// 1600 is 40 squared, so a hero counts within 40 units of the center. An offset of
				// (30,0,0) gives 900 and counts.
				if (sqrMagnitude <= 1600f)
				{
					passedThroughModels.Add(model);
					// The target defaults to enemy squad and switches to player squad when the
					// hero's group belongs to the player.
					CampaignTargetType targetType = CampaignTargetType.enemy_squad;
					// プレイヤー領域のヒーローなら
					if (BattleMainModel.Instance.IsPlayerGroup(model.GroupId))
					{
						targetType = CampaignTargetType.player_squad;
					}
					BattleWinLoseConditionModel.SendEvent(targetType, CampaignActionType.move, 1, this);
				}
			}
		}
	}
}
