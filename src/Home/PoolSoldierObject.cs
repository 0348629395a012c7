/*
 * Keeps the soldiers shown around this building in step with its mode: they are shown and
 * refreshed in Normal, hidden during level-up or removal, and sent away once the building is
 * removed. After the building moves, their positions are updated.
 */
namespace Home
{
	public class PoolSoldierObject : BuildingObject
	{
		public override void OnChangeMode(int mode)
		{
			base.OnChangeMode(mode);
			// The mode arrives as an int, so values outside BuildingCtrl.Mode are ignored after
			// the base handling; modes without a case below do nothing.
			if (System.Enum.IsDefined(typeof(BuildingCtrl.Mode), mode) == false)
			{
				return;
			}
			this.DestChangeMode((BuildingCtrl.Mode)mode);
		}

		public override void OnMoveEnd()
		{
			base.OnMoveEnd();
			HomeCtrl.Instance.ObjManager.UpdateSoldierPosition(this.BuildData.BuildingId);
		}


		/// <summary>
		/// モードを遷移する
		/// </summary>
		/// <param name="mode">遷移先のモード</param>
		private void DestChangeMode(BuildingCtrl.Mode mode)
		{
			switch (mode)
			{
				case BuildingCtrl.Mode.Normal:
					{
						HomeCtrl.Instance.ObjManager.ChangeDisplaySolider(this.BuildData, true);
						HomeCtrl.Instance.ObjManager.UpdateSoldier();
					}
					break;

				case BuildingCtrl.Mode.LevelUp:
				case BuildingCtrl.Mode.Removing:
					{
						HomeCtrl.Instance.ObjManager.ChangeDisplaySolider(this.BuildData, false);
					}
					break;

				case BuildingCtrl.Mode.Removed:
					{
						HomeCtrl.Instance.ObjManager.LeaveSoldier(this.BuildData);
					}
					break;
			}
		}
	}
}
