/*
 * Drives the scene-side display of one battle weapon from its BattleWeaponModel. Create builds a
 * GameObject with the model, sphere collider and Invisible layer, then InitComponent attaches this
 * component, links the model, sets up cursor, animation and AI tree, subscribes to status changes
 * and registers the weapon in the static weaponMap keyed by its model. Each frame OnUpdate follows
 * the model's status to place and turn the object, derives the motion state, fills in the Photon
 * view id and shows or hides enemy thumbnails by eyesight. Status events handle sortie setup,
 * cancel and death. weaponMap is shared by every instance: Initialize clears it and OnDestroy
 * removes the entry.
 */
using System.Collections.Generic;

using UnityEngine;

using DataModel;
using BattleModel;

namespace Battle
{
    /// <summary>
    /// ギミック描画処理の共通部分
    /// </summary>
    public class Weapon : MilitaryUnit
    {
        /// <summary>ユニットのサムネイル</summary>
        private Battle.UI.BattleWeaponThumb weaponThumb;
        /// <summary>Sortieの初期化フラグ</summary>
        private bool isInitSortie = false;

        /// <summary>武器のパラメータ</summary>
        private BattleWeaponParameterModel weaponParam;

        /// <summary>レーダー表示用に前の位置を保持しておく変数</summary>
        private Vector3 prevPosition;

        /// <summary>SphereCollider</summary>
        private SphereCollider sCollider;

        /// <summary>武器モデル</summary>
        protected BattleWeaponModel WeaponModel { get; private set; }

        /// <summary>武器辞書</summary>
        private static Dictionary<BattleModel.BattleBasicModel, Weapon> weaponMap = new Dictionary<BattleModel.BattleBasicModel, Weapon>();
       
        /// <summary>攻撃対象</summary>
        private readonly List<Battle.DisplayObject> attackTargetObjects = new List<Battle.DisplayObject>();

        /// <summary>武器アイテムのモーションの状態保持</summary>
        private BattleMilitaryModel.MotionState currentMotionState = BattleMilitaryModel.MotionState.None;

        /// <summary>ユニットのサムネイル</summary>
        public override Battle.UI.BattleUIThumbBase Thumb
        {
            // Null before OpenUnitThumb has run, and again after CloseUnitThumb or BrokenUnitThumb
            // clears the field.
            get { return this.weaponThumb; }
        }



        /// <summary>
        /// 初期化処理
        /// </summary>
        public static void Initialize()
        {
            // Only the registry is emptied; Weapon objects already in the scene are not destroyed,
            // but GetWeaponGameObject will no longer find them.
            weaponMap.Clear();
        }

        /// <summary>
        /// 武器の作成
        /// </summary>
        /// <param name="weaponModel">武器モデル</param>
        public static void Create(BattleModel.BattleWeaponModel weaponModel)
        {
            // Order matters: InitComponent reads the SphereCollider and attaches the Weapon
            // component to the object that CreateWeaponModel has just built.
            var weaponObject = CreateWeaponModel(weaponModel);
            InitComponent(weaponModel, weaponObject);
        }

        /// <summary>
        /// 武器ゲームオブジェクトの取得
        /// </summary>
        /// <param name="battleModel">武器モデル</param>
        /// <returns>武器ゲームオブジェクトの取得</returns>
        public static Weapon GetWeaponGameObject(BattleModel.BattleBasicModel battleModel)
        {
            Weapon weapon = null;
            // On a miss TryGetValue leaves weapon at null, so an unregistered or destroyed model
            // yields null rather than an exception.
            weaponMap.TryGetValue(battleModel, out weapon);
            return weapon;
        }

        /// <summary>
        /// タップ検出時の呼ばれる
        /// </summary>
        public override void OnSimpleTap()
        {
            base.OnSimpleTap();

            if (this.weaponThumb != null)
            {
                // The selected thumbnail is lifted to the SelectedThumbnail layer;
                // OnDeviateOutOfSelect puts it back on its own PanelLayer.
                BattleUIController.Instance.ChangeLayer(this.weaponThumb.CachedTransform, BattleUIController.BattleUILayer.SelectedThumbnail);
            }
            if (ModelAdaptor.IsPlayerGroup())
            {
                // The anti display is shown only while the thumbnail is open.
                if (this.weaponThumb != null)
                {
                    this.weaponThumb.ShowAnti();
                }
                // Unit control is granted only to the player's own group, and OnDeviateOutOfSelect
                // revokes it under the same group check.
                IsUnitControl = true;
            }
        }

        /// <summary>
        /// ユニットが選択から外れた時に呼ばれる
        /// </summary>
        public override void OnDeviateOutOfSelect()
        {
            base.OnDeviateOutOfSelect();

            if (this.weaponThumb != null)
            {
                if (ModelAdaptor.IsPlayerGroup())
                {
                    // The anti display is hidden only for the player group, which matches
                    // OnSimpleTap, the only place that shows it.
                    this.weaponThumb.HideAnti(ModelAdaptor.BattleDataModel);
                }
                BattleUIController.Instance.ChangeLayer(this.weaponThumb.CachedTransform, this.weaponThumb.PanelLayer);
            }

            if (ModelAdaptor.IsPlayerGroup() && IsUnitControl)
            {
                IsUnitControl = false;
            }
        }





        /// <summary>
        /// 毎フレーム呼び出し
        /// </summary>
        protected override void OnUpdate()
        {
            // Assumes the linked data model is a BattleWeaponModel; the as cast gives null for any
            // other model type.
            BattleWeaponModel weaponModel = ModelAdaptor.BattleDataModel as BattleWeaponModel;
            // Preparing and Sortying both keep the transform on the model position, Sortying also
            // turns and hides the gauge, and Dead leaves the transform where it is.
            switch (weaponModel.Status)
            {
                case BattleWeaponModel.WeaponStatus.Preparing: this.PreparedUpdate(); break;
                case BattleWeaponModel.WeaponStatus.Sortying: this.SortieUpdate(); break;
                case BattleWeaponModel.WeaponStatus.Dead: break;
            }

            this.UpdateWithinEyesightDraw();

            // This runs before the Sortying check below, so a model that reports IsDead gets its
            // Death motion whatever its status.
            this.UpdateMotionState();

            // A view id of 0 counts as not yet assigned; once the model's ViewID is copied in,
            // this check no longer passes.
            if (this.photonView != null && this.photonView.viewID == 0)
            {
                this.photonView.viewID = ModelAdaptor.BattleDataModel.ViewID;
            }

            // The thumbnail handling below only applies to a weapon that has sortied.
            if (!WeaponModel.IsSortying())
            {
                return;
            }

            // Enemy thumbnails follow visibility: bar only while the weapon is within the eyesight
            // of the player's army group, otherwise not drawn at all.
            if (ModelAdaptor.IsEnemyGroup() && this.weaponThumb != null)
            {
                if (this.WeaponModel.IsWithinEyesight(DataModel.BattleCondition.MyArmy.GroupID))
                {
                    // All thumbnail positions are adjusted every frame that this enemy weapon
                    // stays visible, not only when it first becomes visible.
                    Battle.UI.BattleUIThumbBase.AdjustAllThumbPosition();
                    this.weaponThumb.CurrentDisplayMode = Battle.UI.BattleUIThumbBase.DisplayMode.BarOnly;
                }
                else
                {
                    this.weaponThumb.CurrentDisplayMode = Battle.UI.BattleUIThumbBase.DisplayMode.None;
                }
            }
        }

        /// <summary>
        /// OnDestroy
        /// </summary>
        protected override void OnDestroy()
        {
            // Undoes the subscription made in InitComponent so the model no longer calls back into
            // a destroyed component.
            this.WeaponModel.OnWeaponStatusChanged -= this.OnStatusShift;
            this.HideProductionGauge();
            // The key is the linked data model, the same object InitComponent used as the key when
            // it registered this weapon.
            weaponMap.Remove(ModelAdaptor.BattleDataModel);

            base.OnDestroy();
        }

        /// <summary>
        /// 攻撃エフェクト出力
        /// </summary>
        /// <param name="effectType">エフェクトタイプ</param>
        /// <param name="offsetPos">オフセット位置</param>
        public override void ThrowEffectEmit(int effectType, Vector3 offsetPos)
        {
            // With no targets recorded by StartAttackProduction there is nowhere to aim, so no
            // effect is emitted.
            if(this.attackTargetObjects.Count <= 0)
            {
                return;
            }

            // Every effect starts at the same point, the weapon centre shifted by offsetPos; only
            // the end point differs per target.
            var startPosition = WeaponModel.CenterPosition + offsetPos;

            for(int i = 0, max = this.attackTargetObjects.Count; i < max; i++)
            {
                var targetModel = this.attackTargetObjects[i].ModelAdaptor.BattleDataModel;

                var endPosition = targetModel.CenterPosition;

                // Building targets get an end point scattered around their centre: a
                // RandomExtra.insideUnitCircleXZ offset scaled by 20, with the height then set to
                // 20.
                if (targetModel is BattleBuildingModel)
                {
                    var random = 20.0f;
                    endPosition += RandomExtra.insideUnitCircleXZ * random;
                    endPosition.y = 20.0f;
                }

                // One effect is emitted per recorded target, using the weapon's siege type.
                DMUtility.AttackEffectEmit(WeaponModel.WeaponSiegeType, startPosition, endPosition);
            }
        }

        /// <summary>
        /// 攻撃生産開始
        /// </summary>
        /// <param name="targets">攻撃する対象</param>
        public override void StartAttackProduction(List<BattleBasicModel> targets)
        {
            // A null or empty list returns early, so the earlier targets and the current motion
            // stay as they were.
            if(targets == null || targets.Count == 0)
            {
                return;
            }

            // The target list is replaced each time; models with no display object are skipped, so
            // the list can end up shorter than targets or even empty.
            this.attackTargetObjects.Clear();
            int targetsCount = targets.Count;
            for (int i = 0, max = targetsCount; i < max; i++)
            {
                var targetObject = Battle.DisplayObject.GetDisplayObject(targets[i]);
                if(targetObject != null)
                {
                    this.attackTargetObjects.Add(targetObject);
                }
            }

            // The facing uses the first target model, even when that model had no display object
            // and was left out of attackTargetObjects.
            var targetModel = targets[0];

            var targetPos = targetModel.CenterPosition;
            var weaponPos = WeaponModel.CenterPosition;
            var distance = targetPos - weaponPos;
            var sqrDistance = Vector3.SqrMagnitude(distance);
            // The threshold avoids LookRotation on a zero vector. For example, a target 0.005
            // units away gives a squared distance of 0.000025, which is below 0.0001, so the
            // rotation is left unchanged.
            if (sqrDistance > 0.0001f)
            {
                this.SetRotation(Quaternion.LookRotation(distance));
            }

            // If the weapon is already in Attack, ChangeMotionState returns early, so repeated
            // attacks do not restart the attack motion.
            this.ChangeMotionState(BattleMilitaryModel.MotionState.Attack);
        }

        /// <summary>
        /// 武器コンポーネントの初期化
        /// </summary>
        /// <param name="weaponModel">武器モデル</param>
        /// <param name="weaponObject">武器モデル</param>
        /// <returns>武器</returns>
        protected static Weapon InitComponent(BattleModel.BattleWeaponModel weaponModel, GameObject weaponObject)
        {
            // The steps run in a fixed order: LinkDataModel must set WeaponModel before the event
            // subscription, and InitAiTree must set putableNnConstraint before InitSortie can use
            // it.
            var param = weaponModel.ParameterModel as BattleWeaponParameterModel;
            var weapon = Battle.DisplayObject.GetSpecifiedComponent<Weapon>(weaponObject);
            weapon.SetParent(weaponObject, null);
            weapon.LinkDataModel(weaponModel);
            weapon.InitTargetCursor(weaponModel, BattleUITargetCursor.CursorType.Weapon);
            weapon.InitAnimation(weaponObject, param.MotionEventData);
            weapon.InitAiTree("ai-weapon.unity3d|ai-weapon");
            weapon.InitGameObject();
            weapon.WeaponModel.OnWeaponStatusChanged += weapon.OnStatusShift;
            weapon.attackTargetObjects.Clear();
            // A direct cast, so the object's collider must be a SphereCollider; CreateWeaponModel
            // adds one.
            weapon.sCollider = (SphereCollider)weaponObject.collider;

            // If the same model is created twice, the first registered weapon stays in the map and
            // the later one is not registered.
            if (!weaponMap.ContainsKey(weaponModel))
            {
                weaponMap.Add(weaponModel, weapon);
            }

            weapon.InitSyncSetting();

            return weapon;
        }

        /// <summary>
        /// ユニットモデルの作成
        /// </summary>
        /// <param name="weaponModel">武器モデル</param>
        /// <returns>ユニットモデル</returns>
        protected static GameObject CreateWeaponModel(BattleModel.BattleWeaponModel weaponModel)
        {
            var param = weaponModel.ParameterModel as BattleWeaponParameterModel;
            string resourceName = param.GraphicName;
            string textureName = param.TestureName;
            // Player-side weapons are tinted blue and all others red.
            var colorType = weaponModel.IsPlayerGroup() ? UnitMaterialManager.ColorType.Blue : UnitMaterialManager.ColorType.Red;
            // The name is built from group and key; for example, GroupId 1 and ModelKey "W01" give
            // "Weapon(1_W01)".
            var weaponObject = new GameObject(string.Format("Weapon({0}_{1})", weaponModel.GroupId, weaponModel.ModelKey));
            UnitMaterialManager.Instance.CreateUnitModel(resourceName, textureName, Sisters.HorseModelType.none, Sisters.HorseTextureType.none, weaponObject, colorType, 8f);
            var collider = Battle.DisplayObject.GetSpecifiedComponent<SphereCollider>(weaponObject);
            collider.center = Vector3.zero;
            // The same radius that OnTargetCursorFocus restores before it applies any focus
            // scaling.
            collider.radius = 50.0f;
            // The weapon stays on the Invisible layer until OnStatusShift moves it to a character
            // layer when it sorties.
            Utility.SetLayerRecursively(weaponObject, LayerConst.Invisible);
            return weaponObject;
        }

        /// <summary>
        /// データモデルのリンクと各プロパティの取得
        /// </summary>
        /// <param name="battleModel">武器モデル</param>
        protected override void LinkDataModel(BattleModel.BattleBasicModel battleModel)
        {
            base.LinkDataModel(battleModel);

            // If the model is not a BattleWeaponModel, WeaponModel becomes null and weaponParam
            // keeps its previous value.
            this.WeaponModel = battleModel as BattleWeaponModel;
            if (this.WeaponModel != null)
            {
                this.weaponParam = this.WeaponModel.ParameterModel as BattleWeaponParameterModel;
            }
        }

        /// <summary>
        /// モーションリソース名の取得
        /// </summary>
        /// <returns>モーションリソース名</returns>
        protected override string GetMotionResourceName()
        {
            // Relies on LinkDataModel having set weaponParam before this is called.
            return DMUtility.GetAnimationControllerResourcePath(weaponParam.GraphicName);
        }

        /// <summary>
        /// Resizes the hit sphere when the target cursor gains or loses focus.
        /// </summary>
        protected override void OnTargetCursorFocus(bool isFocus)
        {
            if (this.sCollider == null)
            {
                return;
            }

            // The radius goes back to the base value of 50 first, so repeated focus calls do not
            // compound. If the focus rate were 1.5, a focused enemy would get 75, and losing focus
            // would bring it back to 50.
            this.sCollider.radius = 50.0f;

            if ((ModelAdaptor.IsEnemyGroup() && isFocus))
            {
                this.sCollider.radius = (float)(this.sCollider.radius * DisplayObject.UnitColliderCustomFocusRate);
            }
        }

        /// <summary>
        /// Sortieの初期化
        /// </summary>
        private void InitSortie()
        {
            // Sortying may be signalled more than once; this flag makes the snapping below run a
            // single time.
            if (this.isInitSortie)
            {
                return;
            }

            this.isInitSortie = true;

            if (AOEPathFinder.Instance != null)
            {
                // Position and target are both set to the nearest placeable node, so the unit
                // starts on the graph with no pending movement.
                var nodePos = AOEPathFinder.Instance.GetNearestPosition(ModelAdaptor.Position, this.putableNnConstraint, true);
                ModelAdaptor.BattleDataModel.Position = nodePos;
                ModelAdaptor.BattleDataModel.TargetPosition = nodePos;

                // The start node of the area constraint is set from the snapped node; the cast
                // relies on InitAiTree having stored an AreaNNConstraint.
                var node = AOEPathFinder.Instance.GetNode(nodePos, this.putableNnConstraint, false).node;
                (this.putableNnConstraint as Pathfinding.AreaNNConstraint).SetStart(node);
            }
        }

        /// <summary>
        /// ユニット生産の更新処理
        /// </summary>
        protected void PreparedUpdate()
        {
            this.SetPosition(ModelAdaptor.Position);
        }

        /// <summary>
        /// ユニットスポーン時のの更新処理
        /// </summary>
        protected void SortieUpdate()
        {
            this.SetPosition(ModelAdaptor.Position);
            // The unit only turns when it has somewhere to go; equal positions would give a zero
            // look vector.
            if (ModelAdaptor.TargetPosition != ModelAdaptor.Position)
            {
                this.SetRotation(Quaternion.LookRotation(ModelAdaptor.TargetPosition - ModelAdaptor.Position));
            }

            // Runs every frame while sortying, so the production gauge stays hidden.
            this.HideProductionGauge();
        }

        /// <summary>
        /// 死亡
        /// </summary>
        protected override void OnDestroyFromMotionEvent()
        {
            base.OnDestroyFromMotionEvent();

            // A pooled model child is returned to the pool before the root is destroyed; a
            // non-pooled child is destroyed along with it.
            var weaponModel = this.CachedTransform.Find("unit(Clone)");
            if (weaponModel != null && weaponModel.gameObject != null && ResourceManager.IsPoolManaged(weaponModel.gameObject))
            {
                ResourceManager.Unspawn(weaponModel.gameObject);
            }
            GameObject.Destroy(gameObject);
        }

        /// <summary>
        /// ユニットサムネイルを開く
        /// </summary>
        protected override void OpenUnitThumb()
        {
            // An existing thumbnail is reused rather than opened a second time.
            if (this.weaponThumb == null)
            {
                this.weaponThumb = Battle.UI.BattleWeaponThumb.Open(CachedGameObject, WeaponModel);
            }

            // Own units show their bar straight away; enemy thumbnails get the anti display added
            // instead, and OnUpdate sets their display mode by eyesight.
            if (ModelAdaptor.IsPlayerGroup())
            {
                this.weaponThumb.CurrentDisplayMode = Battle.UI.BattleUIThumbBase.DisplayMode.BarOnly;
            }
            else
            {
                this.weaponThumb.AddShowAnti();
            }
        }

        /// <summary>
        /// ユニットサムネイルを閉じる
        /// </summary>
        protected override void CloseUnitThumb()
        {
            if (this.weaponThumb == null)
            {
                return;
            }

            // Closed by model, and the field is cleared so the next OpenUnitThumb opens a fresh
            // thumbnail.
            Battle.UI.BattleWeaponThumb.Close(WeaponModel);
            this.weaponThumb = null;
        }

        /// <summary>
        /// 壊れたときのユニットのサムネイル
        /// </summary>
        protected override void BrokenUnitThumb()
        {
            if (this.weaponThumb == null)
            {
                return;
            }

            // A broken weapon's thumbnail goes through Dead instead of Close, and the field is
            // cleared the same way.
            this.weaponThumb.Dead(WeaponModel);
            this.weaponThumb = null;
        }

        /// <summary>
        /// モーションステート変更時に呼ばれる。
        /// </summary>
        /// <param name="changeState">ステートの変更</param>
        protected override void OnChangeMotionState(BattleMilitaryModel.MotionState changeState)
        {
            // Without a UnitMotion no animation can be played.
            if (this.unitMotion == null)
            {
                return;
            }

            switch (changeState)
            {
                case BattleMilitaryModel.MotionState.Idle: this.unitMotion.PlayIdle(); break;
                case BattleMilitaryModel.MotionState.Walk: this.unitMotion.PlayWalk(); break;
                case BattleMilitaryModel.MotionState.Run: this.unitMotion.PlayMove(); break;
                case BattleMilitaryModel.MotionState.Attack: this.unitMotion.PlayAttack(); break;
                // The death animation is skipped once the battle has finished.
                case BattleMilitaryModel.MotionState.Death: if(!BattleWinLoseConditionModel.IsFinish){this.unitMotion.PlayDead();} break;
            }

            // A motion started while the battle is paused is paused at once.
            if (BattleBaseCtrl.Instance.IsPause)
            {
                this.unitMotion.Pause();
            }
        }

        /// <summary>
        /// WeaponModelの状態が変化した時に呼び出されます。
        /// </summary>
        /// <param name="weaponModel">武器モデル</param>
        private void OnStatusShift(BattleModel.BattleWeaponModel weaponModel)
        {
            switch (weaponModel.Status)
            {
                case BattleWeaponModel.WeaponStatus.Sortying:

                // InitSortie snaps the weapon onto the path graph before the AI is activated.
                this.InitSortie();
                Utility.SetLayerRecursively(this.CachedGameObject, weaponModel.IsPlayerGroup() ? LayerConst.Character : LayerConst.EnemyCharacter);
                // In a synchronised battle only player-group AI runs; outside sync, AI runs for
                // both sides.
                this.aiPrefab.SetActive(!DataModel.BattleCondition.IsSync || ModelAdaptor.IsPlayerGroup());
                this.OpenUnitThumb();
                // prevPosition is reset so the first UpdateMotionState compares against the sortie
                // position and not a stale one.
                this.prevPosition = ModelPosition;

                // While the camera is swiping a hero, an enemy that sorties gets its target cursor
                // opened at once.
                if (ModelAdaptor.IsEnemyGroup() && BattleBaseCtrl.Instance.BattleCamera.IsSwipingHero)
                {
                    OpenImmdiateTargetCursor();
                }
                break;

                case BattleWeaponModel.WeaponStatus.SortieCancel: this.SortieCancel(); break;

                case BattleWeaponModel.WeaponStatus.Dead:

                    // On death the AI stops, the thumbnail switches to its broken state, the enemy
                    // cursor closes and the footer window for this model key is hidden.
                    this.DestroyAiTree();
                    this.BrokenUnitThumb();
                    if(ModelAdaptor.IsEnemyGroup()) {
                        CloseImmdiateTargetCursor();
                    }
                    UI.BattleUIFooter.Instance.HideFooterWindow(weaponModel.ModelKey);
                    break;
            }
        }

        /// <summary>
        /// SortieCancelShift
        /// </summary>
        private void SortieCancel()
        {
            this.DestroyAiTree();
            // Cancelling a sortie removes the whole object, so OnDestroy then unsubscribes and
            // unregisters it.
            GameObject.Destroy(CachedGameObject);
        }

        /// <summary>
        /// モーションの更新
        /// </summary>
        private void UpdateMotionState()
        {
            // Death is terminal: once it is reached, no later frame changes the motion.
            if (this.currentMotionState == BattleMilitaryModel.MotionState.Death)
            {
                return;
            }

            // Checked before the status, so a dead weapon plays Death even if it is not sortying.
            if (this.WeaponModel.ParameterModel.IsDead)
            {
                this.ChangeMotionState(BattleMilitaryModel.MotionState.Death);
                return;
            }

            if (this.WeaponModel.Status != BattleWeaponModel.WeaponStatus.Sortying)
            {
                return;
            }

            // While targets are held, the flag named exist stays true only when no tracked target
            // is alive; in that case the targets are dropped and the weapon goes idle.
            if (this.attackTargetObjects.Count > 0)
            {
                bool exist = true;
                foreach (var obj in this.attackTargetObjects) {
                    if (obj.IsAlive) {
                        exist = false;
                        break;
                    }
                }

                if (exist) {
                    this.attackTargetObjects.Clear();
                    this.ChangeMotionState(BattleMilitaryModel.MotionState.Idle);
                }
                else {
                    // float.Epsilon is the smallest positive float, so any movement at all counts.
                    // Moving drops the targets and switches to Run, while standing still keeps the
                    // attack motion.
                    if ((this.ModelPosition - this.prevPosition).sqrMagnitude > float.Epsilon)
                    {
                        this.ChangeMotionState(BattleMilitaryModel.MotionState.Run);
                        this.attackTargetObjects.Clear();
                    }
                    this.prevPosition = ModelPosition;
                }

                return;
            }

            // With no targets, movement since the last frame chooses Run and no movement chooses
            // Idle.
            if ((this.ModelPosition - this.prevPosition).sqrMagnitude > float.Epsilon)
            {
                this.ChangeMotionState(BattleMilitaryModel.MotionState.Run);
            }
            else
            {
                this.ChangeMotionState(BattleMilitaryModel.MotionState.Idle);
            }
            this.prevPosition = ModelPosition;
        }

        /// <summary>
        /// 状態の変更
        /// </summary>
        /// <param name="changeState">変更ステータス</param>
        private void ChangeMotionState(BattleMilitaryModel.MotionState changeState)
        {
            // Without a UnitMotion the state is not recorded either, so a later call can still
            // apply it.
            if (this.unitMotion == null)
            {
                return;
            }

            // Repeats of the current state and any change after Death are ignored.
            if (this.currentMotionState == changeState || this.currentMotionState == BattleMilitaryModel.MotionState.Death)
            {
                return;
            }

            // 攻撃モーション中だった
            if (this.currentMotionState == BattleMilitaryModel.MotionState.Attack && changeState != BattleMilitaryModel.MotionState.Attack)
            {
                // 表示されているエフェクトを削除
                this.unitMotion.EffectDispose();
            }

            // The animation is played before the new state is stored, so OnChangeMotionState runs
            // while currentMotionState still holds the old value.
            this.OnChangeMotionState(changeState);
            this.currentMotionState = changeState;
        }

        /// <summary>
        /// Aiツリーの初期化
        /// </summary>
        /// <param name="prefabName">使用するプレハブ名</param>
        protected override void InitAiTree(string prefabName)
        {
            // The base setup runs first, then putableNnConstraint is replaced with an area
            // constraint limited to walkable nodes in AOEPath.EnableArea.
            base.InitAiTree(prefabName);

            Pathfinding.AreaNNConstraint constraint = new Pathfinding.AreaNNConstraint(10f, true);
            constraint.constrainWalkability = true;
            constraint.constrainAroundArea = false;
            constraint.constrainAroundWalkability = false;
            constraint.constrainAroundTags = true;
            constraint.walkable = true;
            constraint.constrainArea = true;
            constraint.area = (int)AOEPath.EnableArea;
            this.putableNnConstraint = constraint;

            // Both ends of a path snap to graph nodes instead of exact points.
            Path.Seeker.startEndModifier.exactStartPoint = Pathfinding.StartEndModifier.Exactness.SnapToNode;
            Path.Seeker.startEndModifier.exactEndPoint = Pathfinding.StartEndModifier.Exactness.SnapToNode;
        }

        /// <summary>
        /// 同期対戦時、Weapon削除前にユニットの諸々削除
        /// </summary>
        public void DestroyViewForRecreate()
        {
            // Tears the view down for a recreate in this order: AI, thumbnail, footer window, then
            // OnDestroyFromMotionEvent, which returns the pooled model and destroys the
            // GameObject.
            DestroyAiTree();
            CloseUnitThumb();
            UI.BattleUIFooter.Instance.HideFooterWindow(ModelAdaptor.BattleDataModel.ModelKey);
            OnDestroyFromMotionEvent();
        }

    }
}
