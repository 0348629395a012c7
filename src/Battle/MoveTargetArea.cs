/*
 * Displays an advance target area. Create builds an empty GameObject, attaches this component,
 * parents it, links the model, places it at the model's centre and puts it on the Building layer.
 * The target effect is created once on demand and deleted together with the object.
 */
using UnityEngine;
using Daughters;
using Sisters;

namespace Battle
{
    /// <summary> 進撃エリアの表示オブジェクト </summary>
	public class MoveTargetArea : DisplayObject
    {
		/// <summary> 作成 </summary>
		public static GameObject Create(BattleModel.BattleMoveTargetAreaModel battleModel)
		{	
			GameObject gameObject = new GameObject();

			// モデルのリンク
			MoveTargetArea moveTargetArea = DisplayObject.GetSpecifiedComponent<MoveTargetArea>(gameObject);
			moveTargetArea.SetParent(gameObject, null);
			moveTargetArea.LinkDataModel(battleModel);
			gameObject.transform.localPosition = moveTargetArea.ModelAdaptor.CenterPosition;
			Utility.SetLayerRecursively(gameObject, LayerConst.Building);

			return gameObject;
		}

		/// <summary> オブジェクトを削除する </summary>
		public void DestroyDisplayObject()
		{
			if (CampaignTargetEffect != null)
			{
				CampaignTargetEffect.Delete();
				CampaignTargetEffect = null;
			}

			// The effect is deleted before the GameObject is destroyed.
			GameObject.Destroy(this.gameObject);
		}
		
		/// <summary> ターゲットエフェクトを作る </summary>
		override public void CreateTargetEffect()
		{
			// At most one target effect exists, so repeated calls do nothing.
			if (CampaignTargetEffect != null) { return; }
			BattleTargetEffect battleTargetEffect = BattleEffectManager.Instance.PopTargetEffect("Effects.unity3d|Effects/Battle/ba053-56/ba053_pre", this.transform, Vector3.zero, Vector3.one);
			CampaignTargetEffect = TargetEffect.Setup(battleTargetEffect, false);
		}
    }
}
