/*
 * Runs the on-screen harvester that walks from its spawn building to a resource land, harvests,
 * and walks back, following the status held in its BattleHarvesterModel. Create builds the
 * GameObject, links the model and subscribes OnHarvesterStatusChanged to the model's status event.
 * Start adds pathfinding components only when the battle is not synced or the unit belongs to the
 * player group; otherwise path stays null and every path request is skipped. Each frame, OnUpdate
 * branches on the status to re-request paths and face the next waypoint. Status changes pick the
 * animation, and at End the object is torn down through OnCompleteFadeOut, which also unsubscribes
 * from the model.
 */
using UnityEngine;
using Battle.Log;

namespace Battle
{
    /// <summary>
    /// 資源採集するハーヴェスター
    /// </summary>
    public class Harvester : MovableUnit
    {
        /// <summary>
        /// Holds the grid indices of the resource land last written to the ChangeResourceLand log,
        /// so the next log entry can report the old and new indices together.
        /// </summary>
        private struct ChangeResourceLandLogParam
        {
            public int X;
            public int Y;

            public ChangeResourceLandLogParam(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        // 経路探索
        private AOEPath path;
        // Seeker
        private Seeker seeker;
        // リターン経路設定済みフラグ
        private bool isSetReturnPath = false;
        // 破棄中フラグ
        private bool isDead = false;
        // 収穫開始フラグ
        private bool isStartHarvest = false;
        // ハーヴェスターモデル
        private BattleModel.BattleHarvesterModel harvesterModel;
        // ResourceLand変化ログ用のパラメータ
        private ChangeResourceLandLogParam changeResLandLogParam;

        /// <summary>
        /// ハーヴェスター生成
        /// </summary>
        /// <returns>ハーヴェスター</returns>
        /// <param name="battleModel">Battle model.</param>
        public static Harvester Create(BattleModel.BattleHarvesterModel battleModel)
        {
            // The battalion found by group id supplies the civilization that selects the worker
            // model, its material and its motion data.
            BattleModel.BattleBattalionModel battalion = BattleModel.BattleBattalionModel.Get(battleModel.GroupId);
            string modelAssetName = DMUtility.CivilizationToWorkerBundleName(battalion.activeArmy.Civ, true);
            string materialName = DMUtility.CivilizationToWorkerBundleName(battalion.activeArmy.Civ, true, false, true);

            GameObject rootObj = new GameObject(string.Format("Harvester({0}_{1})", battleModel.GroupId, battleModel.ModelKey));
            UnitMaterialManager.Instance.CreateUnitModel(modelAssetName, materialName, Sisters.HorseModelType.none, Sisters.HorseTextureType.none, rootObj, battleModel.IsPlayerGroup() ? UnitMaterialManager.ColorType.Blue : UnitMaterialManager.ColorType.Red);

            Harvester harvester = DisplayObject.GetSpecifiedComponent<Harvester>(rootObj);
            harvester.SetParent(rootObj, null);
            harvester.LinkDataModel(battleModel);

            DataModel.IMotionData motionData = Model.Instance.D.MotionEventService.GetWorkerMotionEventData(battalion.activeArmy.Civ, true, false);
            harvester.InitAnimation(harvester.CachedGameObject, motionData);
            harvester.InitGameObject();
            // OnCompleteFadeOut removes this subscription, so the model stops calling into the
            // view once the view is destroyed.
            battleModel.OnHarvesterStatusChanged += harvester.OnHarvesterStatusChanged;

            // 苦肉の策。AOEpathの探索に引っかからないように初期レイヤーはInvisibleに
            Utility.SetLayerRecursively(rootObj, LayerConst.Invisible);

            harvester.InitSyncSetting();

            return harvester;
        }

        /// <summary>
        /// 開始時
        /// </summary>
        protected override void Start()
        {
            // Only a locally controlled harvester gets pathfinding: either the battle is not
            // synced, or the unit is in the player group. For other groups in a synced battle,
            // path and seeker stay null.
            if (!DataModel.BattleCondition.IsSync || ModelAdaptor.IsPlayerGroup())
            {
                // AOE経路探索
                path = CachedGameObject.AddComponent<AOEPath>();
                seeker = CachedGameObject.AddComponent<Seeker>();
                path.Seeker = seeker;
                CachedGameObject.AddComponent<Pathfinding.FunnelModifier>();
                // Both ends of every path request are snapped to graph nodes instead of using the
                // exact start and end points.
                path.Seeker.startEndModifier.exactStartPoint = Pathfinding.StartEndModifier.Exactness.SnapToNode;
                path.Seeker.startEndModifier.exactEndPoint = Pathfinding.StartEndModifier.Exactness.SnapToNode;
                SetWorkerPathConstraint();
            }

            isSetReturnPath = false;
            isStartHarvest = false;
            isDead = false;

            harvesterModel = this.ModelAdaptor.BattleDataModel as BattleModel.BattleHarvesterModel;

            if (!DataModel.BattleCondition.IsSync || ModelAdaptor.IsPlayerGroup())
            {
                // The spawn point is snapped to the nearest position that meets
                // putableNnConstraint and written to both the model and the transform. The first
                // path request starts from ModelAdaptor.Position, so it begins from this snapped
                // point.
                var createPosition = AOEPathFinder.Instance.GetNearestPosition(ModelAdaptor.Position, putableNnConstraint, true);
                this.ModelAdaptor.BattleDataModel.Position = createPosition;
                SetPosition(createPosition);

                if (harvesterModel.TargetResourceLand != null)
                {
                    SetMoveTargetPath(harvesterModel.TargetResourceLand.CenterPosition);
                }
            }

            // No event has fired since Create subscribed, so the handler is called once here to
            // match the animation to the status the model already has.
            OnHarvesterStatusChanged(harvesterModel);
            if (harvesterModel.TargetResourceLand != null)
            {
                // Seeds the log parameter with the starting land, so the first ChangeResourceLand
                // entry has a real "from" position.
                changeResLandLogParam = new ChangeResourceLandLogParam(harvesterModel.TargetResourceLand.GetPositionXIndex(), harvesterModel.TargetResourceLand.GetPositionYIndex());
            }
        }

        /// <summary>
        /// 更新時
        /// </summary>
        protected override void OnUpdate()
        {
            // Only the Move and Return statuses steer along the path. Harvest and every other
            // status leave the path target untouched.
            bool isUpdateTarget = true;

            Vector3 currentPosition = ModelAdaptor.Position;

            switch (harvesterModel.Status)
            {
                case BattleModel.BattleHarvesterModel.HarvesterStatus.Move:
                    UpdateMove(harvesterModel);
                    break;
                case BattleModel.BattleHarvesterModel.HarvesterStatus.Return:
                    UpdateReturn(harvesterModel);
                    break;
                case BattleModel.BattleHarvesterModel.HarvesterStatus.Harvest:
                    // その場に待機している状態では移動やセンサリングをしない
                    SetPosition(currentPosition);
                    // The equality check keeps LookRotation from receiving a zero vector when the
                    // target equals the current position.
                    if (currentPosition != ModelAdaptor.TargetPosition)
                    {
                        SetRotation(Quaternion.LookRotation(ModelAdaptor.TargetPosition - currentPosition));
                    }
                    isUpdateTarget = false;
                    break;
                default:
                    isUpdateTarget = false;
                    break;
            }

            if (isUpdateTarget)
            {
                // While the path is still scanning, TargetPosition keeps its previous value, so
                // the unit faces the old waypoint until the new path is ready.
                if (path != null && !path.IsNowScanning)
                {
                    ModelAdaptor.TargetPosition = path.GetCurrentTargetPosition(currentPosition, 10f);
                }

                SetPosition(currentPosition);
                if (ModelAdaptor.TargetPosition != currentPosition)
                {
                    SetRotation(Quaternion.LookRotation(ModelAdaptor.TargetPosition - currentPosition));
                }
            }

            UpdateWithinEyesightDraw();

            // The photon view id is copied from the model only while it is still 0, so it is
            // assigned once and never overwritten afterwards.
            if (photonView != null && photonView.viewID == 0)
            {
                photonView.viewID = ModelAdaptor.BattleDataModel.ViewID;
            }
        }

        protected override string GetMotionResourceName()
        {
            BattleModel.BattleBattalionModel battalion = BattleModel.BattleBattalionModel.Get(ModelAdaptor.BattleDataModel.GroupId);
            return DMUtility.GetWorkerAnimationControllerResourcePath(battalion.activeArmy.Civ, true, false);
        }

        /// <summary>
        /// Destruction triggered by a motion event goes through the same teardown as the End
        /// status.
        /// </summary>
        protected override void OnDestroyFromMotionEvent()
        {
            OnCompleteFadeOut();
        }

        private void UpdateMove(BattleModel.BattleHarvesterModel harvesterModel)
        {
            // The first Move update restores the Character layer, and later updates find the layer
            // already changed.
            if (CachedGameObject.layer == LayerConst.Invisible)
            {
                // AOEpathの探索に引っかからないように初期レイヤーはInvisibleにしている、移動開始時点で戻す
                Utility.SetLayerRecursively(CachedGameObject, LayerConst.Character);
            }

            // 対象ResourceLandがcanHarvestであれば、刈り取り中とみなしてすべてスルー
            if (harvesterModel.TargetResourceLand != null && harvesterModel.TargetResourceLand.CanHarvest)
            {
                return;
            }

            // This runs every frame in which the target land cannot be harvested. It asks the
            // spawn building for its nearest land, read through the BattleResourceBuildingModel
            // cast.
            var nearResourceLand = (harvesterModel.SpawnBuilding as BattleModel.BattleResourceBuildingModel).GetNearResourceLand(0);
            if (nearResourceLand != null)
            {
                // PathのEndPosと一致するなら再設定の必要なし
                if (path != null && path.EndPos != nearResourceLand.CenterPosition)
                {
                    harvesterModel.TargetResourceLand = nearResourceLand;
                    harvesterModel.TargetPosition = nearResourceLand.CenterPosition;
                    SetMoveTargetPath(nearResourceLand.CenterPosition);
                }

                // 行き先ResourceLand変化
                int positionXIndex = nearResourceLand.GetPositionXIndex();
                int positionYIndex = nearResourceLand.GetPositionYIndex();
                // The entry pairs the previously logged indices with the new ones, and then the
                // new ones are stored. Example: stored (2,5) and new land at (3,5) logs 2,5,3,5
                // and stores 3,5. This runs on every pass through this branch, even when the land
                // has not changed.
                BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.ChangeResourceLand, harvesterModel.GroupId, harvesterModel.ModelKey.GetHashCode(), changeResLandLogParam.X, changeResLandLogParam.Y, positionXIndex, positionYIndex);
                changeResLandLogParam.X = positionXIndex;
                changeResLandLogParam.Y = positionYIndex;
            }
            else
            {
                // 探索結果がなければ棟にかえる
                ChangeReturnHome();
            }
        }

        /// <summary>
        /// isSetReturnPath makes the clamped return path below get requested only once per return.
        /// </summary>
        private void UpdateReturn(BattleModel.BattleHarvesterModel harvesterModel)
        {
            var barrack = harvesterModel.SpawnBuilding;
            // スポーン建物が破壊された
            if (barrack == null || barrack.IsBreakeage())
            {
                // Setting the flag here skips the clamping block below, which reads
                // SpawnBuilding.CenterPosition.
                ChangeReturnHome();

                if (!isSetReturnPath)
                {
                    isSetReturnPath = true;
                }
            }

            if (!isSetReturnPath)
            {
                var position = ModelAdaptor.Position;

                var centerPosition = harvesterModel.SpawnBuilding.CenterPosition;

                // スポーン建物の中心から一定範囲に制限
                float limit = 40;
                // Each horizontal axis is clamped to within 40 of the building centre, and y keeps
                // the centre's value. Example: position x=100 and centre x=20 give x=60; position
                // z=10 and centre z=20 give z=10, which is inside [-20, 60].
                var returnHomePositionX = Mathf.Clamp(position.x, centerPosition.x - limit, centerPosition.x + limit);
                var returnHomePositionZ = Mathf.Clamp(position.z, centerPosition.z - limit, centerPosition.z + limit);

                centerPosition.x = returnHomePositionX;
                centerPosition.z = returnHomePositionZ;

                SetMoveTargetPath(centerPosition);
                isSetReturnPath = true;
            }
        }

        /// <summary>
        /// 目標位置を設定しなおす
        /// </summary>
        /// <param name="targetPosition">Target position.</param>
        private void SetMoveTargetPath(Vector3 targetPosition)
        {
            // With no path component this does nothing. Otherwise the old path is cleared before a
            // constrained request is made from the model's current position.
            if (path != null)
            {
                path.Clear();
                path.StartConstraintAreaPath(this.ModelAdaptor.Position, targetPosition, seeker);
            }
        }

        private void ChangeReturnHome()
        {
            // The bool returned by ForceReturnHome decides whether to walk back to the building or
            // to hide the harvester.
            if (harvesterModel.ForceReturnHome())
            {
                // スポーン建物に戻る
                SetMoveTargetPath(harvesterModel.SpawnBuilding.CenterPosition);
            }
            else
            {
                // 戻れない場合は非表示にする
                harvesterModel.Hide();
            }
        }

        private void OnHarvesterStatusChanged(BattleModel.BattleHarvesterModel harvesterModel)
        {
            switch (harvesterModel.Status)
            {
                case BattleModel.BattleHarvesterModel.HarvesterStatus.Move:
                    unitMotion.PlayWalk();
                    break;
                case BattleModel.BattleHarvesterModel.HarvesterStatus.Harvest:
                    unitMotion.PlayHarvest();
                    isStartHarvest = true;
                    break;
                case BattleModel.BattleHarvesterModel.HarvesterStatus.Return:
                    // If Return arrives before any Harvest status, the animation is left
                    // unchanged.
                    if (isStartHarvest)
                    {
                        // 収穫を開始していた場合のみ運搬モーションにする
                        unitMotion.PlayCarring();
                    }
                    break;
                case BattleModel.BattleHarvesterModel.HarvesterStatus.End:
                    // isDead makes a repeated End status return early, so teardown and
                    // SetHarvesterReturned run only once.
                    if (isDead)
                    {
                        return;
                    }

                    isDead = true;

                    // GameObject.Destroy inside the teardown is deferred to the end of the frame,
                    // so the building notification below still runs.
                    OnCompleteFadeOut();

                    var model = harvesterModel.SpawnBuilding as BattleModel.BattleResourceBuildingModel;
                    if (model != null)
                    {
                        // 収穫して終了した
                        if (isStartHarvest && harvesterModel.IsPlayerGroup())
                        {
                            var building = DisplayObject.GetDisplayObject(harvesterModel.SpawnBuilding) as MilitaryCenter;
                            if (building != null)
                            {
                                building.ShowBattleResourceBuildingEffect();
                            }
                        }
                        // This is called whenever the spawn building is a resource building,
                        // whether or not this harvester harvested.
                        model.SetHarvesterReturned();
                    }
                    break;
            }
        }

        private void OnCompleteFadeOut()
        {
            // A delete notice is sent only during an ongoing synced battle, and only for a
            // player-group harvester.
            if (DataModel.BattleCondition.IsSync && BattleBaseCtrl.Instance.IsBattle)
            {
                // 自分で作成したハーヴェスターならばdel通知送信
                if (DataModel.BattleCondition.IsSync && ModelAdaptor.IsPlayerGroup())
                {
                    BattleBaseCtrl.SyncInstance.PhotonCommand.SendDeleteDisp(ModelAdaptor.BattleDataModel.ModelKey);
                }
            }

            // The pooled model child is handed back to the pool before the root is destroyed, so
            // it is not destroyed along with the root.
            Transform t = this.CachedTransform.Find("unit(Clone)");
            if (t != null && t.gameObject != null)
            {
                if (ResourceManager.IsPoolManaged(t.gameObject))
                {
                    ResourceManager.Unspawn(t.gameObject);
                }
            }

            if (path != null)
            {
                GameObject.Destroy(path);
            }
            if (seeker != null)
            {
                GameObject.Destroy(seeker);
            }

            // The destroyed view stops listening, so a later status change of the model cannot
            // reach it.
            ((BattleModel.BattleHarvesterModel)ModelAdaptor.BattleDataModel).OnHarvesterStatusChanged -= OnHarvesterStatusChanged;

            GameObject.Destroy(base.gameObject);
        }

        /// <summary>
        /// Recreation reuses the full teardown, including the sync delete notice and unsubscribing
        /// from the model.
        /// </summary>
        public void DestroyViewForRecreate()
        {
            OnDestroyFromMotionEvent();
        }
    }
}
