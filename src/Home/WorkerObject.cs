/*
 * Builds and rebuilds the body of a map worker or carpenter. Create is a coroutine. It makes a
 * root GameObject, loads the unit model from the civilization's model and texture bundles, adds
 * this component and waits one frame. It then sets up animation, adds the controller that matches
 * bCarpenter, sets the Character layer and hands the object to the callback. ChangeModel swaps the
 * body for another civilization's and keeps the current motion. IsMan and IsCarpenter, fixed at
 * creation, pick the bundle names and decide which controller Ctrl returns.
 */
namespace Home
{
    using System;
    using System.Collections;
    using UnityEngine;

    /// <summary>キャラクター用オブジェクト.</summary>
    public class WorkerObject : MoveObject
    {
        /// <summary>男かどうか.</summary>
        private bool isMan;

        /// <summary>大工かどうか.</summary>
        private bool isCarpenter;

        /// <summary>ワーカーコントローラ.</summary>
        private WorkerCtrl workerCtrl;

        /// <summary>大工コントローラ.</summary>
        private CarpenterCtrl carpenterCtrl;

        #region プロパティ

        /// <summary>オスかどうか.</summary>
        /// <value>True if this instance is man; otherwise, false.</value>
        public bool IsMan
        {
            get
            {
                return this.isMan;
            }

            set
            {
                this.isMan = value;
            }
        }

        /// <summary>大工かどうか.</summary>
        /// <value>True if this instance is carpenter; otherwise, false.</value>
        public bool IsCarpenter
        {
            get
            {
                return this.isCarpenter;
            }

            set
            {
                this.isCarpenter = value;
            }
        }

        /// <summary>ワーカーコントローラの取得（通常時）.</summary>
        /// <value>The worker ctrl.</value>
        public WorkerCtrl WorkerCtrl
        {
            get
            {
                return this.workerCtrl;
            }

            set
            {
                this.workerCtrl = value;
            }
        }

        /// <summary>ワーカーコントロールの取得（大工）.</summary>
        /// <value>The worker ctrl.</value>
        public CarpenterCtrl CarpenterCtrl
        {
            get
            {
                return this.carpenterCtrl;
            }

            set
            {
                this.carpenterCtrl = value;
            }
        }

        /// <summary>どちらかのControllerが取得できる.</summary>
        /// <value>The ctrl.</value>
        public MoveCtrl Ctrl
        {
            get
            {
                // Create adds only the controller that matches IsCarpenter, so the other field is
                // null and this returns the one that is set.
                if (this.isCarpenter)
                {
                    return this.carpenterCtrl;
                }
                else
                {
                    return this.workerCtrl;
                }
            }
        }
        #endregion
        /// <summary>キャラクターオブジェクト生成コルーチン.</summary>
        /// <param name="civ">文明ID.</param>
        /// <param name="callback">生成後のコールバック.</param>
        /// <param name="bMan">男かどうか.</param>
        /// <param name="bCarpenter">大工かどうか.</param>
        /// <returns>The coroutine callback.</returns>
        public static IEnumerator Create(
            int civ, Action<WorkerObject> callback, 
            bool bMan = true, bool bCarpenter = false, bool bFriend = false)
        {
            var weof = new WaitForEndOfFrame();
            // The root object holds this component and the controller, and the unit model is
            // created under it.
            GameObject rootModel = new GameObject("Worker");
            
            // バンドルの名前を文明ごとに設定
            string assetBundleName = DMUtility.CivilizationToWorkerBundleName(civ, bMan, bCarpenter, false);
            // The last argument selects the texture bundle (true) rather than the model bundle
            // (false). The names come from the civilization, gender and role.
            string textureBundleName = DMUtility.CivilizationToWorkerBundleName(civ, bMan, bCarpenter, true);

            // AnimationControllerを独立させたので、個別に読み込みを行う.
            string animationControllerPath = DMUtility.GetWorkerAnimationControllerResourcePath(civ, bMan, bCarpenter);

            // モーションデータを取得し
            var motionEventData = Model.Instance.D.MotionEventService.GetWorkerMotionEventData(civ, bMan ,bCarpenter);


            // モデルの生成
            UnitMaterialManager.CreateResult createResult = MaterialManager.CreateUnitModel(
                assetBundleName, 
                textureBundleName,
                Sisters.HorseModelType.none,
                Sisters.HorseTextureType.none,
                rootModel);

            // The component goes on the root, so ModelObject and this component share one
            // GameObject. The manager's CtrlFinishCallback destroys that GameObject.
            WorkerObject selfComponent = rootModel.AddComponent<WorkerObject>();
            
            selfComponent.ModelObject = rootModel;
            selfComponent.BodyObject = createResult.Unit;
            selfComponent.IsMan = bMan;
            selfComponent.IsCarpenter = bCarpenter;
            selfComponent.SetParent(rootModel, null);

            // One frame passes before animation setup and the controller. The callback therefore
            // runs on a later frame than the call to Create.
            yield return weof;

            // アニメーションの初期化
            selfComponent.InitAnimation(animationControllerPath, createResult.Unit, motionEventData);

            // コントローラの追加
            if (!bCarpenter)
            {
                // Only this controller is set for an ordinary worker, and CarpenterCtrl stays
                // null.
                selfComponent.WorkerCtrl = rootModel.AddComponent<WorkerCtrl>();
            }
            else
            {
                selfComponent.CarpenterCtrl = rootModel.AddComponent<CarpenterCtrl>();
            }

            // レイヤー設定
            Utility.SetLayerRecursively(rootModel, LayerConst.Character);

            // The caller adds the object to its list and starts its controller from here.
            callback(selfComponent);
        }

        /// <summary>モデルの変更.</summary>
        /// <param name="assetBundleName">AssetBundle名.</param>
        /// <param name="textureBundleName">テクスチャ名.</param>
        /// <param name="keyName">キー名.</param>
        /// <param name="layer">レイヤー.</param>
        public override void ChangeModel(string assetBundleName, string textureBundleName, 
                                         string keyName, int layer)
        {
            // モーションステータスを取得しておく
            var currentMotion = this.unitMotion.CurrentMotion;

            // The parent is null, so the new unit is created on its own and reparented under this
            // object below.
            UnitMaterialManager.CreateResult createResult = MoveObject.MaterialManager.CreateUnitModel(
                assetBundleName, 
                textureBundleName,
                Sisters.HorseModelType.none,
                Sisters.HorseTextureType.none,
                null);
            var unitObj = createResult.Unit;

            if (this.bodyObject)
            {
                // The old body is given back through ResourceManager.Unspawn before the new one
                // takes its place.
                ResourceManager.Unspawn(this.bodyObject);
            }
            else
            {
                // 通常は呼ばれないはず
            }

            // モデルの入れ替え
            this.BodyObject = unitObj;

            // The local position and rotation are reset so the new body sits exactly where the old
            // one was under the root.
            unitObj.transform.parent = this.CachedTransform;
            unitObj.transform.localPosition = Vector3.zero;
            unitObj.transform.localRotation = Quaternion.identity;

            // アニメーションの再登録
            int civ = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
            // The animation controller and motion data are looked up for the current civilization,
            // not from the bundle names passed in. Callers should therefore pass names for that
            // same civilization.
            string animationControllerPath = DMUtility.GetWorkerAnimationControllerResourcePath(civ, this.IsMan, this.IsCarpenter);
            var motionEventData = Model.Instance.D.MotionEventService.GetWorkerMotionEventData(civ, this.IsMan, this.IsCarpenter);
            this.InitAnimation(animationControllerPath, unitObj, motionEventData);

            Animator[] animators = gameObject.GetComponentsInChildren<Animator>();
            // The motion saved at the start is replayed on the new body, so the worker keeps its
            // current action across the swap.
            this.unitMotion.SetCurrentWithPlay(currentMotion);

            Utility.SetLayerRecursively(unitObj, layer);
            // The root object is renamed to the model bundle name.
            this.modelObject.name = assetBundleName;
            return;
        }
    }
}
