/*
 * Builds an animal's scene object in a coroutine and routes its controller back to the pool.
 * Create adds a root with a box collider, loads the unit model, fills the BaseObject fields and
 * adds an AnimalCtrl. It then waits for the end of the frame, sets the character layer and calls
 * onHide, so each fresh controller starts out pooled. When the controller raises OnLeave, the body
 * is deactivated and onHide returns the controller again.
 */
using System;
using System.Collections;
using UnityEngine;
using Sisters;
using Daughters;
using DataModel.Animal;

namespace Home.Animal {
    public class AnimalObject : MoveObject {
        public AnimalCtrl Ctrl { get; private set; }

        private IAnimal animalData;
        private Action<IAnimal, AnimalCtrl> onHide;

        public float MoveSpeed { get { return this.animalData.MoveSpeed; } }
        /// <summary>
        /// Fixed at 2.5 times the data's move speed; a move speed of 2 gives 5.
        /// </summary>
        public float RunSpeed { get { return MoveSpeed * 2.5f; } }
        public string DamageSE { get { return this.animalData.DamageSE; } }

        public static IEnumerator Create(IAnimal data, Action<IAnimal, AnimalCtrl> onHide) {
            var weof = new WaitForEndOfFrame();

            GameObject rootModel = new GameObject(data.Name);
            BoxCollider collider = rootModel.AddComponent<BoxCollider>();
            collider.center = new Vector3(0f, 4f, 0f);
            collider.size = new Vector3(4f, 8f, 4f);

            var result = MaterialManager.CreateUnitModel(
                                data.AssetBundleName, data.AssetBundleName,
                                HorseModelType.none, HorseTextureType.none,
                                rootModel,
                                UnitMaterialManager.ColorType.None, 2.4f
                            );

            // AddComponent runs Awake at once on this active object, which creates the renderer
            // list that the BodyObject setter below needs.
            AnimalObject c = rootModel.AddComponent<AnimalObject>();
            c.ModelObject = rootModel;
            c.BodyObject = result.Unit;
            c.animalData = data;
            c.onHide = onHide;

            c.SetParent(rootModel);
            c.InitAnimation("Motions/Motions_Mechanim/AnimatorControllers/" + data.Animation, result.Unit, null);
            c.Ctrl = rootModel.AddComponent<AnimalCtrl>();
            c.Ctrl.OnLeave += c.OnLeaveObject;
            c.CachedGameObject = rootModel;

            var motionObj = c.GetFirstMotionObject();
            // The handler is added only when missing, so motion events named
            // OnDestroyFromMotionEvent find a receiver on the first motion object.
            if( motionObj != null && motionObj.GetComponent<AnimalMotionHandler>() == null ) {
                motionObj.AddComponent<AnimalMotionHandler>();
            }

            // Layer setting and pooling wait until the frame's model changes have been applied.
            yield return weof; // モデルの変更を反映するため、LateUpdate終了後

            Utility.SetLayerRecursively(rootModel, LayerConst.Character);
            onHide(data, c.Ctrl);
        }

        public UnityEngine.GameObject CachedGameObject { get; private set; }
        public override void OnSimpleTap() {
            this.Ctrl.OnTouch();
        }

        public override void SetVisible(bool isVisible) {
            base.SetVisible(isVisible);
            // Only the root's own layer switches; child layers set in Create stay on the character
            // layer.
            this.ModelObject.layer = isVisible ? LayerConst.Character : LayerConst.Invisible;
        }

        private void OnLeaveObject() {
            // The body is hidden before the controller goes back to the pool, so a popped
            // controller starts from a hidden body.
            this.BodyObject.SetActive(false);
            this.onHide(this.animalData, this.Ctrl);
        }
    }
}
