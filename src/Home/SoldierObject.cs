/*
 * Builds one soldier figure as a coroutine. It creates a root GameObject, builds the unit model
 * and any horse from the type's graphic master, and attaches a SoldierObject. The figure stays
 * hidden for one end-of-frame wait. Then the animator and a SoldierCtrl are set up, the character
 * layer is applied, and the figure is shown. Only then is it handed to the callback, so callers
 * can read Ctrl right away.
 */
using UnityEngine;
using System.Collections;
using DataModel;
using Daughters;

namespace Home
{
	public class SoldierObject : MoveObject
	{
		private int typeId = 0;
		private bool bHorse = false;
		private SoldierCtrl ctrl;

		public int TypeId {
			get { return typeId; }
			set { typeId = value; }
		}
		public bool Horse {
			get { return bHorse; }
			set { bHorse = value; }
		}
		public SoldierCtrl Ctrl {
			get { return ctrl; }
			set { ctrl = value; }
		}

		/// <summary>
		/// A null or empty assetBundleName falls back to the master's Graphic. The animator
		/// controller path is always built from Graphic, whatever name is passed.
		/// </summary>
		public static IEnumerator Create(int typeId, System.Action<SoldierObject> callback, string assetBundleName = null)
		{
			WaitForEndOfFrame weof = new WaitForEndOfFrame();
			GameObject gameObject = new GameObject("Soldier");
			if (string.IsNullOrEmpty(assetBundleName)) assetBundleName = Model.Instance.D.DeckService.GetSoldierGraphicMaster(typeId).Graphic;
			Sisters.BattleSoldierGraphicMaster soldierGraphicM = Model.Instance.D.DeckService.GetSoldierGraphicMaster(typeId);
			IMotionData motionEventData = Model.Instance.D.MotionEventService.GetSoldierMotionEventData(soldierGraphicM.battle_soldier_m_id);
			string animCtrlName = soldierGraphicM.Graphic;
			UnitMaterialManager.CreateResult createResult = MaterialManager.CreateUnitModel(assetBundleName, Model.Instance.D.DeckService.GetSoldierGraphicMaster(typeId).SoldierTexture, Model.Instance.D.DeckService.GetSoldierGraphicMaster(typeId).HorseModelType, Model.Instance.D.DeckService.GetSoldierGraphicMaster(typeId).HorseTextureType, gameObject, UnitMaterialManager.ColorType.Blue, 2.4f);
			SoldierObject soldier = gameObject.AddComponent<SoldierObject>();
			soldier.ModelObject = gameObject;
			soldier.BodyObject = createResult.Unit;
			soldier.SetParent(gameObject, null);
			soldier.TypeId = typeId;
			// Horse renderers are registered so that SetVisible hides and shows the horse together
			// with the rider.
			soldier.Horse = createResult.Horse != null;
			if (soldier.Horse) soldier.AddRenderer(createResult.Horse.GetComponentsInChildren<Renderer>());

			// Hidden across the frame wait so the model never appears before its animation and
			// controller are set up.
			soldier.SetVisible(false);
			yield return weof;
			soldier.InitAnimation("Motions/Motions_Mechanim/AnimatorControllers/" + animCtrlName + "-controller", createResult.Unit, motionEventData);
			soldier.Ctrl = gameObject.AddComponent<SoldierCtrl>();
			Utility.SetLayerRecursively(gameObject, LayerConst.Character);
			soldier.SetVisible(true);
			callback(soldier);
		}
	}
}
