/*
 * Starts construction of an existing building looked up by model key; in a synchronised battle the
 * build time is shortened by the server time already elapsed since scheduledTime.
 */
using BattleModel;

namespace Battle
{
	/// <summary>
	/// 同期：建設完了待機（全ユニット）
	/// </summary>
	public class BuildCommand : BasicCommand
	{
		private string buildingModelKey;
		private double scheduledTime;
		public BuildCommand(string buildingModelKey, double scheduledTime=0) : base()
		{
			this.buildingModelKey = buildingModelKey;
			this.scheduledTime = scheduledTime;
		}

		public override void Execute()
		{
			BattleBuildingModel buildingModel = BattleBasicModel.Get(buildingModelKey) as BattleBuildingModel;
			if (buildingModel == null) return;

			if (DataModel.BattleCondition.IsSync)
			{
				// Remaining time is ProductionTime minus (current server time minus
				// scheduledTime); for example, production 10, scheduled 100 and now 103 gives 10 -
				// 103 + 100 = 7.
				buildingModel.Build((float)(buildingModel.ParameterModel.ProductionTime - SyncBattle.PhotonConnector.Instance.ServerTime.Current + scheduledTime));
			}
			else
			{
				buildingModel.Build();
			}
		}
	}
}
