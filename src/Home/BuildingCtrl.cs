/*
 * Drives one home-town building through a mode state machine whose init and exec handlers are
 * registered with the ObjectCtrl base in Awake. StateCheck reads the model's building status and
 * category to pick the starting mode. The timed modes are Build, LevelUp, Removing, Train and
 * Evolution. They share progTotalTime and progNowTime to feed the progress gauge, and they
 * subscribe to DObserver callbacks that finish the work. Placement and moving run beside the modes
 * through IsMove, which builds the yes/no UI, guide and grid, and the yes or no callbacks commit
 * or roll back. Finished work plays size-scaled effects and refreshes pathfinding, worker paths
 * and the top UI.
 */
namespace Home
{
    using DataModel;
    using DataModel.BuildingClasses;
    using Sisters;
    using System;
    using UnityEngine;
    public class BuildingCtrl : ObjectCtrl
    {
        /// <summary>
        /// Component on the same object as baseObject that carries the model data (BuildData) and
        /// the visuals; it is fetched once in Awake.
        /// </summary>
        private BuildingObject buildingObject;
        /// <summary>
        /// Tint and silhouette pairs applied while moving: the Active pair when the current spot
        /// passes CanBuild, the Deactive pair when it does not.
        /// </summary>
        private Color tintActiveColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        private Color tintDeactiveColor = new Color(0.2f, 0.2f, 0.2f, 1f);
        private Color silhouetteActiveColor = Utility.ColorFromRGBA(70, 12, 118, 0xff);
        private Color silhouetteDeactiveColor = Utility.ColorFromRGBA(0x48, 7, 7, 0xff);
        /// <summary>
        /// Position and collider bounds captured when a move starts, so No can restore the position
        /// and Yes can refresh the path graph over the old footprint.
        /// </summary>
        private Vector3 prevMovePosition;
        private Bounds prevBounds;
        /// <summary>
        /// Gauge state reused by every timed mode: the total duration and the displayed elapsed
        /// time, which UpdateProgress eases toward the model's elapsed time.
        /// </summary>
        private float progTotalTime;
        private float progNowTime;
        /// <summary>
        /// Values returned by PlayEffect when removal finishes, kept per removal kind and passed
        /// back as destTime on the next call of that kind.
        /// </summary>
        private float expandGoldDestTime;
        private float expandGemDestTime;
        private float buildingDestTime;
        /// <summary>
        /// One-shot flag set by OnShortenTime; the next PlayEffect swaps to the short-time prefab
        /// name and clears it.
        /// </summary>
        private bool shortenTime;
        /// <summary>
        /// Set by StateCheck when construction or a level-up is resumed. CreateCarpenter then
        /// passes target -1 instead of per-slot targets, and InitLevelUp skips its resource label
        /// refresh.
        /// </summary>
        private bool carpDirectTarget;
        /// <summary>
        /// Set by OnAgeEvoEvent; invoked once when the age-advance effect unspawns, then cleared.
        /// </summary>
        private Action eventAgeEvolveFinishCallback;
        private bool isUseItem;
        private bool isMove;
        /// <summary>
        /// Static, so one lookup is shared by every BuildingCtrl and done lazily by the first
        /// instance to wake or start.
        /// </summary>
        protected static BuildingManager buildingManager;
        protected static SoldierManager soldierManager;
        /// <summary>
        /// Upper bound on the time passed to the camera move in InitCameraMove; 0x3e8 is 1000.
        /// </summary>
        private const int AgeEvolveCameraMoveTime = 0x3e8;

        protected override void Awake()
        {
            base.Awake();
            // The integer key of each mode is its Mode enum value, and InitStateCheck also uses
            // those values as literals, so the enum order must stay as declared.
            base.SetMode((int)Mode.PlaceSelect, new Action(this.InitPlaceSelect), new Action(this.ExecPlaceSelect), null);
            base.SetMode((int)Mode.Build, new Action(this.InitBuild), new Action(this.ExecBuild), null);
            base.SetMode((int)Mode.Cancel, new Action(this.InitCancel), null, null);
            base.SetMode((int)Mode.StateCheck, new Action(this.InitStateCheck), null, null);
            base.SetMode((int)Mode.Normal, new Action(this.InitNormal), new Action(this.ExecNormal), null);
            base.SetMode((int)Mode.Train, new Action(this.InitTrain), new Action(this.ExecTrain), null);
            base.SetMode((int)Mode.Evolution, new Action(this.InitEvolution), new Action(this.ExecEvolution), null);
            base.SetMode((int)Mode.CameraMove, new Action(this.InitCameraMove), null, null);
            base.SetMode((int)Mode.EffectShow, new Action(this.InitEffectShow), null, null);
            base.SetMode((int)Mode.LevelUp, new Action(this.InitLevelUp), new Action(this.ExecLevelUp), null);
            base.SetMode((int)Mode.Removing, new Action(this.InitRemoving), new Action(this.ExecRemoving), null);
            base.SetMode((int)Mode.Removed, new Action(this.InitRemoved), new Action(this.ExecRemoved), null);
            // Ready has no handlers, so entering it only parks the controller.
            base.SetMode((int)Mode.Ready, null, null, null);
            if (buildingManager == null)
            {
                buildingManager = UnityEngine.Object.FindObjectOfType<BuildingManager>();
            }
            this.buildingObject = base.baseObject.GetComponent<BuildingObject>();
        }

        protected override void Start()
        {
            base.Start();
            if (soldierManager == null)
            {
                soldierManager = UnityEngine.Object.FindObjectOfType<SoldierManager>();
            }
        }

        protected override void Update()
        {
            base.Update();
            // ExecMove runs on every update while the building is being dragged, whatever the
            // current mode is.
            if (this.IsMove)
            {
                this.ExecMove();
            }
        }
        private void OnEnable()
        {
        }

        protected override void ShutDown()
        {
            // The bounds are read before base.ShutDown runs. The path graph over that area is
            // updated afterwards, so pathfinding reflects the building's removal.
            Bounds bounds = this.buildingObject.BodyObject.collider.bounds;
            base.ShutDown();
            AOEPathFinder.Instance.UpdateGraphs(bounds);
        }

        private void OnDestroy()
        {
            // Both guards let the object be destroyed after the model or its observer is gone, in
            // which case no unsubscribe is attempted.
            if (Model.Instance == null)
            {
                return;
            }
            if (Model.Instance.DObserver == null)
            {
                return;
            }
            // Unsubscribes the status callback added by InitBuild, InitLevelUp or InitRemoving.
            // The soldier callback from InitTrain is removed only when the object is destroyed
            // while still in Train mode.
            if (this.buildingObject.BuildData != null)
            {
                Model.Instance.DObserver.RemoveOnBuildingStatusChange(this.buildingObject.BuildData.BuildingId);
                if (base.IsMode((int)Mode.Train))
                {
                    Model.Instance.DObserver.RemoveOnProduceSoldierBuilding(this.buildingObject.BuildData.BuildingId);
                }
            }
        }

        /// <summary>
        /// Undoes what InitMove set up: shader, move flag, yes/no buttons, guide, grid and disabled
        /// GUI. Setting IsMove to false does not rerun InitMove.
        /// </summary>
        private void DisableYesNoGui()
        {
            base.baseObject.ChangeDefaultShader();
            this.IsMove = false;
            this.buildingObject.HideYesNoUI();
            this.SetBuildGuide(false, true, -1);
            buildingManager.BuildGrid.Destory();
            HomeCtrl.Instance.EnableAllGui();
        }
        /// <summary>
        /// Yes while moving an existing building: commits the new tile position to the model and
        /// snaps back to the starting position if the model refuses it. The graph is refreshed over
        /// the old footprint here, then over the new one by UpdateAStarPath.
        /// </summary>
        private void DoYesCallback()
        {
            this.DisableYesNoGui();
            if (!this.buildingObject.UpdateDataModelPos())
            {
                base.transform.position = this.prevMovePosition;
            }
            AOEPathFinder.Instance.UpdateGraphs(this.prevBounds);
            this.UpdateAStarPath();
            this.PlayEffect("BuildMoveComp", 2f);
            this.buildingObject.OnMoveEnd();
        }
        /// <summary>
        /// No while moving: only restores the position recorded in InitMove, since the model was
        /// never changed.
        /// </summary>
        private void DoNoCallback()
        {
            this.DisableYesNoGui();
            base.transform.position = this.prevMovePosition;
        }
        /// <summary>
        /// Yes while placing a new building, where BuildData is still null and PrevClassId plus the
        /// tiles give the choice. Item placement needs GetStatusBuildWithItem to be AVAILABLE and
        /// normal placement needs CanBuild; on refusal the controller shuts down. Otherwise the new
        /// building is fetched by id. Zero remaining time goes straight to Normal with the
        /// completion effect. Any other time enters Build, whose init starts the gauge and the
        /// carpenters.
        /// </summary>
        private void BuildDecisionCallback()
        {
            DataModel.BuildingClasses.ResultBuild build;
            this.DisableYesNoGui();
            if (this.isUseItem)
            {
                BuildStatus statusBuildWithItem = Model.Instance.D.City.GetStatusBuildWithItem(this.buildingObject.PrevClassId, this.buildingObject.TileX, this.buildingObject.TileY);
                if (statusBuildWithItem == BuildStatus.AVAILABLE)
                {
                    build = Model.Instance.D.City.BuildWithItem(this.buildingObject.PrevClassId, this.buildingObject.TileX, this.buildingObject.TileY);
                }
                else
                {
                    this.ShutDown();
                    return;
                }
            }
            else if (Model.Instance.D.City.CanBuild(this.buildingObject.PrevClassId, this.buildingObject.TileX, this.buildingObject.TileY))
            {
                build = Model.Instance.D.City.Build(this.buildingObject.PrevClassId, this.buildingObject.TileX, this.buildingObject.TileY);
            }
            else
            {
                this.ShutDown();
                return;
            }
            this.buildingObject.BuildData = Model.Instance.D.City.GetBuilding(build.BuildingId);
            if (this.buildingObject.BuildData.RemainingTimeBuild <= 0L)
            {
                this.Change((int)Mode.Normal, false);
                this.PlayEffect("BuildComp", 2f);
                this.UpdateAStarPath();
            }
            else
            {
                this.Change((int)Mode.Build, false);
            }
            UISceneManager.Instance.ResourcesUI.RefreshLabels();
            if (HomeTopUI.Instance != null)
            {
                HomeTopUI.Instance.RefreshSoldierNum();
                HomeTopUI.Instance.RefreshBuildableNum();
            }
        }
        /// <summary>
        /// Cancel while placing a new building: discards it and reopens the list it came from, the
        /// item list when placed with an item and the building list otherwise.
        /// </summary>
        private void BuildCancelCallback()
        {
            this.DisableYesNoGui();
            this.ShutDown();
            if (this.isUseItem)
            {
                HomeHorizontalListUI.ShowItemList(true);
            }
            else
            {
                HomeHorizontalListUI.ShowBuildingList(true);
            }
        }

        /// <summary>
        /// Eases the displayed time toward the model's elapsed progTime. It advances by frame time
        /// but is held between progTime and progTime + 1, and it is set to progTotalTime once
        /// progTime exceeds the total. With a total of 60 and progTime 10: a displayed 8 becomes
        /// 10, a displayed 10.5 with delta 0.02 becomes 10.52, and a displayed 11.3 becomes 11.
        /// Passing progTotalTime leaves the gauge at or just above full.
        /// </summary>
        private void UpdateProgress(float progTime, int remainingNumber = 0)
        {
            if (this.progTotalTime < progTime)
            {
                this.progNowTime = this.progTotalTime;
            }
            else
            {
                this.progNowTime += Time.deltaTime;
                if ((progTime + 1f) < this.progNowTime)
                {
                    this.progNowTime = progTime + 1f;
                }
                else if (this.progNowTime < progTime)
                {
                    this.progNowTime = progTime;
                }
            }
            // remainingNumber goes to the gauge unchanged; only Train passes a nonzero count, the
            // number of unready soldiers.
            this.buildingObject.UpdateProgressGauge(this.progNowTime, this.progTotalTime, remainingNumber);
        }

        /// <summary>
        /// Maps the two completion effect names to their short-time variants; any other name, null
        /// included, yields string.Empty.
        /// </summary>
        private string ConvShortenTimeEffect(string prefab)
        {
            string str = string.Empty;
            if (prefab != null)
            {
                if (!(prefab == "BuildComp"))
                {
                    if (prefab == "BuildLevelUpComp")
                    {
                        return "BuildLevelUpCompTimeShort";
                    }
                }
                else
                {
                    return "BuildCompTimeShort";
                }
            }
            return str;
        }

        /// <summary>
        /// Resolves a logical effect name to a prefab path by building size, 1, 2 or 4; any other
        /// size leaves the name unchanged. It then plays that case's sound, spawns the effect at
        /// the local position shifted by CenterOffset, and returns Util.PlayEffect's value. A
        /// pending shortenTime swaps the name first and is consumed by this call.
        /// </summary>
        private float PlayEffect(string prefab, float destTime = 0f)
        {
            int buildingSize = Model.Instance.D.City.GetBuildingSize(this.buildingObject.BuildData.BuildingClassId);
            if (this.shortenTime)
            {
                this.shortenTime = false;
                prefab = this.ConvShortenTimeEffect(prefab);
            }
            switch (prefab)
            {
                case "BuildStart":
                    switch (buildingSize)
                    {
                        case 1:
                            prefab = "Effects/Town/town001/town001_s_prefab";
                            break;

                        case 2:
                            prefab = "Effects/Town/town001/town001_m_prefab";
                            break;

                        case 4:
                            prefab = "Effects/Town/town001/town001_l_prefab";
                            break;
                    }
                    SoundManager.Instance.PlaySE("Play_SE_TOWN001", null);
                    break;

                case "RemoveStart":
                    switch (buildingSize)
                    {
                        case 1:
                            prefab = "Effects/Town/town001/town001_s_prefab";
                            break;

                        case 2:
                            prefab = "Effects/Town/town001/town001_m_prefab";
                            break;

                        case 4:
                            prefab = "Effects/Town/town001/town001_l_prefab";
                            break;
                    }
                    SoundManager.Instance.PlaySE("Play_SE_TOWN004", null);
                    break;

                case "BuildMoveComp":
                    switch (buildingSize)
                    {
                        case 1:
                            prefab = "Effects/Town/town001/town001_s_prefab";
                            break;

                        case 2:
                            prefab = "Effects/Town/town001/town001_m_prefab";
                            break;

                        case 4:
                            prefab = "Effects/Town/town001/town001_l_prefab";
                            break;
                    }
                    SoundManager.Instance.PlaySE("Play_SE_TOWN009", null);
                    break;

                case "BuildLevelUpStart":
                    switch (buildingSize)
                    {
                        case 1:
                            prefab = "Effects/Town/town001/town001_s_prefab";
                            break;

                        case 2:
                            prefab = "Effects/Town/town001/town001_m_prefab";
                            break;

                        case 4:
                            prefab = "Effects/Town/town001/town001_l_prefab";
                            break;
                    }
                    SoundManager.Instance.PlaySE("Play_SE_TOWN001", null);
                    break;

                case "BuildComp":
                    switch (buildingSize)
                    {
                        case 1:
                            prefab = "Effects/Town/town040/town040_s_prefab";
                            break;

                        case 2:
                            prefab = "Effects/Town/town040/town040_m_prefab";
                            break;

                        case 4:
                            prefab = "Effects/Town/town040/town040_l_prefab";
                            break;
                    }
                    // Build completion uses the building's own select sound and starts its ambient
                    // sound with true; the removal cases below pass false instead.
                    SoundManager.Instance.PlaySE(this.buildingObject.SelectSoundName, null);
                    Util.PlaySoundAmbientBuilding(this.buildingObject.AmbientSoundName, this.buildingObject.ModelObject, true);
                    break;

                case "BuildCompTimeShort":
                    switch (buildingSize)
                    {
                        case 1:
                            prefab = "Effects/Town/town040/town040_s_prefab";
                            break;

                        case 2:
                            prefab = "Effects/Town/town040/town040_m_prefab";
                            break;

                        case 4:
                            prefab = "Effects/Town/town040/town040_l_prefab";
                            break;
                    }
                    SoundManager.Instance.PlaySE(this.buildingObject.SelectSoundName, null);
                    Util.PlaySoundAmbientBuilding(this.buildingObject.AmbientSoundName, this.buildingObject.ModelObject, true);
                    break;

                case "BuildLevelUpComp":
                    switch (buildingSize)
                    {
                        case 1:
                            prefab = "Effects/Town/town040/town040_s_prefab";
                            break;

                        case 2:
                            prefab = "Effects/Town/town040/town040_m_prefab";
                            break;

                        case 4:
                            prefab = "Effects/Town/town040/town040_l_prefab";
                            break;
                    }
                    SoundManager.Instance.PlaySE(this.buildingObject.SelectSoundName, null);
                    break;

                case "BuildLevelUpCompTimeShort":
                    switch (buildingSize)
                    {
                        case 1:
                            prefab = "Effects/Town/town040/town040_s_prefab";
                            break;

                        case 2:
                            prefab = "Effects/Town/town040/town040_m_prefab";
                            break;

                        case 4:
                            prefab = "Effects/Town/town040/town040_l_prefab";
                            break;
                    }
                    // The short-time level-up plays a fixed sound rather than the building's
                    // select sound.
                    SoundManager.Instance.PlaySE("Play_SE_TOWN009", null);
                    break;

                case "BuildRemoveComp":
                    switch (buildingSize)
                    {
                        case 1:
                            prefab = "Effects/Town/town006/town006_s_prefab";
                            break;

                        case 2:
                            prefab = "Effects/Town/town006/town006_m_prefab";
                            break;

                        case 4:
                            prefab = "Effects/Town/town006/town006_l_prefab";
                            break;
                    }
                    SoundManager.Instance.PlaySE("Play_SE_TOWN006", null);
                    Util.PlaySoundAmbientBuilding(this.buildingObject.AmbientSoundName, this.buildingObject.ModelObject, false);
                    break;

                case "BuildRemoveExpandComp":
                    switch (buildingSize)
                    {
                        case 1:
                            prefab = "Effects/Town/town044/town044_s_prefab";
                            break;

                        case 2:
                            prefab = "Effects/Town/town044/town044_m_prefab";
                            break;

                        case 4:
                            prefab = "Effects/Town/town044/town044_l_prefab";
                            break;
                    }
                    SoundManager.Instance.PlaySE("Play_SE_DELETABLE_OBJECTS", null);
                    Util.PlaySoundAmbientBuilding(this.buildingObject.AmbientSoundName, this.buildingObject.ModelObject, false);
                    break;

                case "BuildRemoveExpandByGemComp":
                    switch (buildingSize)
                    {
                        case 1:
                            prefab = "Effects/Town/town045/town045_s_prefab";
                            break;

                        case 2:
                            prefab = "Effects/Town/town045/town045_m_prefab";
                            break;

                        case 4:
                            prefab = "Effects/Town/town045/town045_l_prefab";
                            break;
                    }
                    SoundManager.Instance.PlaySE("Play_SE_DELETABLE_OBJECTS", null);
                    Util.PlaySoundAmbientBuilding(this.buildingObject.AmbientSoundName, this.buildingObject.ModelObject, false);
                    break;
            }
            Vector3 position = base.transform.localPosition + this.buildingObject.CenterOffset;
            return Util.PlayEffect(prefab, position, destTime);
        }
        /// <summary>
        /// Spawns one carpenter per size unit for the current civilization. Resumed work
        /// (carpDirectTarget) passes target -1. Fresh work passes slot indices, shifted by one for
        /// size 2: size 2 gives 1 and 2, while size 4 gives 0 to 3. The flag is cleared afterwards,
        /// so it applies to one call only.
        /// </summary>
        private void CreateCarpenter()
        {
            int civilizationID = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
            int buildingSize = Model.Instance.D.City.GetBuildingSize(this.buildingObject.BuildData.BuildingClassId);
            for (int i = 0; i < buildingSize; i++)
            {
                if (this.carpDirectTarget)
                {
                    HomeCtrl.Instance.ObjManager.CreateCarpenter(civilizationID, this.buildingObject.BuildData, -1, null);
                }
                else
                {
                    HomeCtrl.Instance.ObjManager.CreateCarpenter(civilizationID, this.buildingObject.BuildData, (buildingSize == 2) ? (i + 1) : i, null);
                }
            }
            this.carpDirectTarget = false;
        }

        /// <summary>
        /// Shows the blue placement guide sized for classId, or for the building's own class when
        /// classId is -1. A new placement must pass a class id, because BuildData is null then.
        /// With isShow false the other arguments are ignored.
        /// </summary>
        public void SetBuildGuide(bool isShow, bool isArrow = true, int classId = -1)
        {
            if (isShow)
            {
                if (classId == -1)
                {
                    classId = this.buildingObject.BuildData.BuildingClassId;
                }
                buildingManager.BuildGuide.Show(base.baseObject.ModelObject.transform, Model.Instance.D.City.GetBuildingSize(classId));
                buildingManager.BuildGuide.ArrowVisible(isArrow);
                buildingManager.BuildGuide.ChangeGuideColor(BuildGuideCtrl.GuideColor.Blue);
            }
            else
            {
                buildingManager.BuildGuide.Hide();
            }
        }

        /// <summary>
        /// Called when a timer is skipped, and ignores other building ids. The status observer is
        /// removed first so the normal completion callback cannot run again. The matching
        /// completion handler then runs directly, with shortenTime set so that its effect uses the
        /// short variant. AgeEvolve gets only the shared cleanup below.
        /// </summary>
        public void OnShortenTime(int buildId, ShortenType type)
        {
            if (buildId != this.buildingObject.BuildData.BuildingId)
            {
                return;
            }
            this.shortenTime = true;
            Model.Instance.DObserver.RemoveOnBuildingStatusChange(this.buildingObject.BuildData.BuildingId);
            switch (type)
            {
                case ShortenType.Building:
                    this.OnBuild(buildId);
                    break;
                case ShortenType.RasingLevel:
                    this.OnRaiseLevel(buildId);
                    break;

                case ShortenType.Remove:
                    this.OnRemove(buildId);
                    break;

                case ShortenType.Train:
                    // OnProduceSoldier plays no effect, so the flag is cleared here rather than
                    // left for a later PlayEffect.
                    this.shortenTime = false;
                    this.OnProduceSoldier(buildId);
                    break;

                case ShortenType.AgeEvolve:
                    break;

            }
            // Cleanup shared by every type: hide the guide, release the selection in HomeCtrl and
            // refresh the counters.
            this.SetBuildGuide(false, true, -1);
            HomeCtrl.Instance.ReleaseBuliding();
            if (HomeTopUI.Instance != null)
            {
                HomeTopUI.Instance.RefreshSoldierNum();
                HomeTopUI.Instance.RefreshBuildableNum();
            }
        }

        /// <summary>
        /// Starts the age-advance sequence: the gauge is filled and faded, then the controller
        /// enters CameraMove. Its callback enters EffectShow, which invokes callback when the
        /// effect unspawns.
        /// </summary>
        public void OnAgeEvoEvent(Action callback)
        {
            this.eventAgeEvolveFinishCallback = callback;
            this.UpdateProgress(this.progTotalTime, 0);
            this.buildingObject.FadeOutProductionGauge();
            this.Change((int)Mode.CameraMove, false);
        }

        /// <summary>
        /// Replays the level-up effect and reloads the graphic for the building's current class,
        /// age and graphic id; ChangeExterior does the same.
        /// </summary>
        public void AgeEvolveEffectShow()
        {
            this.PlayEffect("BuildLevelUpComp", 2f);
            IBuilding buildData = this.buildingObject.BuildData;
            this.buildingObject.LoadAssetBundle(DMUtility.GetBuildingGraphic(buildData.BuildingClassId, buildData.CivilizationAge, buildData.CivilizationGraphicId));
        }

        /// <summary>
        /// Every mode change is forwarded to the building object after the base switch, so it can
        /// react to the new mode.
        /// </summary>
        public override void Change(int mode, bool force = false)
        {
            base.Change(mode, force);
            this.buildingObject.OnChangeMode(mode);
        }

        public void ChangeExterior()
        {
            this.PlayEffect("BuildLevelUpComp", 2f);
            IBuilding buildData = this.buildingObject.BuildData;
            this.buildingObject.LoadAssetBundle(DMUtility.GetBuildingGraphic(buildData.BuildingClassId, buildData.CivilizationAge, buildData.CivilizationGraphicId));
        }

        private void InitPlaceSelect()
        {
        }

        private void ExecPlaceSelect()
        {
        }

        /// <summary>
        /// Hides the finished model and starts the gauge at the elapsed build time (period 60 and
        /// remaining 45 give 15). It then sends carpenters and listens for the status change that
        /// calls OnBuild.
        /// </summary>
        private void InitBuild()
        {
            this.buildingObject.SetEnableRenderer(false, true);
            this.buildingObject.InitBuildingProgress();
            IBuilding buildData = this.buildingObject.BuildData;
            this.progTotalTime = buildData.PeriodBuild;
            this.progNowTime = buildData.PeriodBuild - buildData.RemainingTimeBuild;
            this.CreateCarpenter();
            this.PlayEffect("BuildStart", 2f);
            Model.Instance.DObserver.AddOnBuildingStatusChange(this.buildingObject.BuildData.BuildingId, new Action<int>(this.OnBuild));
        }

        /// <summary>
        /// Elapsed time is recomputed from the model on each call, so the gauge tracks the model's
        /// clock and UpdateProgress only smooths it.
        /// </summary>
        private void ExecBuild()
        {
            IBuilding buildData = this.buildingObject.BuildData;
            long progTime = buildData.PeriodBuild - buildData.RemainingTimeBuild;
            this.UpdateProgress(progTime, 0);
        }

        /// <summary>
        /// Completion handler, reached through the status observer or OnShortenTime. Does nothing
        /// without data or for another id. Otherwise it fills the gauge, plays the completion
        /// effect, switches to Normal and loads the finished graphic. It also refreshes paths, the
        /// top UI and the object manager.
        /// </summary>
        private void OnBuild(int buildId)
        {
            IBuilding buildData = this.buildingObject.BuildData;
            if (buildData == null)
            {
                return;
            }
            if (buildId == buildData.BuildingId)
            {
                this.UpdateProgress(this.progTotalTime, 0);
                UISceneManager.Instance.ResourcesUI.RefreshProgressBars();
                this.PlayEffect("BuildComp", 2f);
                this.Change((int)Mode.Normal, false);
                this.buildingObject.LoadAssetBundle(DMUtility.GetBuildingGraphic(buildData.BuildingClassId, buildData.CivilizationAge, buildData.CivilizationGraphicId));
                this.UpdateAStarPath();
                if (HomeTopUI.Instance != null)
                {
                    HomeTopUI.Instance.RefreshSoldierNum();
                    HomeTopUI.Instance.RefreshBuildableNum();
                }
                HomeCtrl.Instance.ObjManager.OnBuild(buildId);
            }
        }

        /// <summary>
        /// Entering Cancel ends the controller at once.
        /// </summary>
        private void InitCancel()
        {
            this.ShutDown();
        }

        /// <summary>
        /// Chooses the mode from model data, and goes to Normal when there is no data. The numbers
        /// are Mode values: 1 Build, 4 Normal, 9 LevelUp, 10 Removing, 11 Removed. An unlisted
        /// status keeps the current mode.
        /// </summary>
        private void InitStateCheck()
        {
            if (this.buildingObject.BuildData == null)
            {
                this.Change((int)Mode.Normal, false);
            }
            else
            {
                BuildingStatus status = this.buildingObject.BuildData.Status;
                int nowMode = base.GetNowMode();
                switch (status)
                {
                    // Resumed construction and resumed level-ups send carpenters with target -1.
                    case BuildingStatus.UNDER_CONSTRUCTION:
                        this.carpDirectTarget = true;
                        nowMode = 1;
                        break;

                    case BuildingStatus.AVAILABLE:
                        nowMode = 4;
                        break;

                    case BuildingStatus.RAISING_LEVEL:
                        this.carpDirectTarget = true;
                        nowMode = 9;
                        break;

                    case BuildingStatus.REMOVING:
                        nowMode = 10;
                        break;

                    case BuildingStatus.REMOVED:
                        nowMode = 11;
                        break;
                }
                // The category checks run after the status switch and override it. A soldier
                // building with unready soldiers goes to 5 (Train), and a town center during an
                // age increase goes to 6 (Evolution).
                switch (this.buildingObject.BuildData.BuildingCategory)
                {
                    case BuildingCategory.produce_soldier_militia:
                    case BuildingCategory.produce_soldier_spearman:
                    case BuildingCategory.produce_soldier_cavalry:
                    case BuildingCategory.produce_soldier_archer:
                    {
                        IProduceSoldierBuilding produceSoldierBuilding = Model.Instance.D.City.GetProduceSoldierBuilding(this.buildingObject.BuildData.BuildingId);
                        if (produceSoldierBuilding.NumberNotReady > 0)
                        {
                            nowMode = 5;
                        }
                        break;
                    }
                    case BuildingCategory.town_center:
                    {
                        IncreaseAgeStatus increaseAgeStatus = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.GetIncreaseAgeStatus();
                        if (increaseAgeStatus == IncreaseAgeStatus.AGE_INCREASING)
                        {
                            nowMode = 6;
                        }
                        break;
                    }
                }
                this.Change(nowMode, false);
            }
        }

        /// <summary>
        /// Shows the finished model and fades out any gauge left by a timed mode.
        /// </summary>
        private void InitNormal()
        {
            this.buildingObject.SetEnableRenderer(true, true);
            this.buildingObject.FadeOutProductionGauge();
        }

        private void ExecNormal()
        {
        }

        /// <summary>
        /// Runs when IsMove turns true. With no BuildData this is a new placement, and the yes/no
        /// buttons decide or cancel the build. Otherwise an existing building is moved, and its
        /// bounds are copied for DoYesCallback. The starting position is saved for rollback, and
        /// size-4 buildings get wider-spaced buttons. The guide, silhouette shader and grid are set
        /// up while the other GUI is disabled; DisableYesNoGui reverses all of this.
        /// </summary>
        private void InitMove()
        {
            this.buildingObject.InitYesNoUI();
            YesNoUI yesNoUI = this.buildingObject.YesNoUI;
            int classId = 0;
            // Stays -1 for a new placement and is passed to BuildGrid.Create.
            int buildingId = -1;
            if (this.buildingObject.BuildData == null)
            {
                yesNoUI.SetYesNoCallback(new Action(this.BuildDecisionCallback), new Action(this.BuildCancelCallback));
                classId = this.buildingObject.PrevClassId;
            }
            else
            {
                yesNoUI.SetYesNoCallback(new Action(this.DoYesCallback), new Action(this.DoNoCallback));
                classId = this.buildingObject.BuildData.BuildingClassId;
                buildingId = this.buildingObject.BuildData.BuildingId;
                Bounds bounds = this.buildingObject.BodyObject.collider.bounds;
                this.prevBounds = new Bounds(bounds.center, bounds.size);
            }
            if (Model.Instance.D.City.GetBuildingSize(classId) == 4)
            {
                yesNoUI.SetYesNoButtonDistance(YesNoUI.ButtonDistance.far);
            }
            else
            {
                yesNoUI.SetYesNoButtonDistance(YesNoUI.ButtonDistance.normal);
            }
            Bounds boundingBox = base.baseObject.GetBoundingBox();
            this.prevMovePosition = base.transform.position;
            this.SetBuildGuide(true, true, classId);
            base.baseObject.ChangeSilhouetteShader("floor");
            buildingManager.BuildGrid.Create(buildingId);
            HomeCtrl.Instance.DisableAllGui();
        }

        /// <summary>
        /// Colors the model and guide by whether the current spot passes CanBuild. That result goes
        /// to the buttons along with whether the tutorial is clear and no asset bundle is loading.
        /// </summary>
        private void ExecMove()
        {
            bool canBuild = this.buildingObject.CanBuild();
            if (canBuild)
            {
                base.baseObject.SetTintSilhouetteColor(this.tintActiveColor, this.silhouetteActiveColor);
                buildingManager.BuildGuide.ChangeGuideColor(BuildGuideCtrl.GuideColor.Blue);
            }
            else
            {
                base.baseObject.SetTintSilhouetteColor(this.tintDeactiveColor, this.silhouetteDeactiveColor);
                buildingManager.BuildGuide.ChangeGuideColor(BuildGuideCtrl.GuideColor.Red);
            }
            this.buildingObject.YesNoUI.SetEnableButton(canBuild, Model.Instance.D.PlayerService.IsTutorialClear && !this.buildingObject.IsLoadAssetBundle);
        }

        /// <summary>
        /// The gauge covers one soldier at a time: the total is the period, and elapsed is the
        /// period minus the remaining ready time. Each finished soldier is reported to
        /// OnProduceSoldier.
        /// </summary>
        private void InitTrain()
        {
            this.buildingObject.InitTrainingProgress();
            IProduceSoldierBuilding produceSoldierBuilding = Model.Instance.D.City.GetProduceSoldierBuilding(this.buildingObject.BuildData.BuildingId);
            this.progTotalTime = produceSoldierBuilding.GetPeriod();
            this.progNowTime = produceSoldierBuilding.GetPeriod() - produceSoldierBuilding.RemainingTimeReady;
            Model.Instance.DObserver.AddOnProduceSoldierBuilding(this.buildingObject.BuildData.BuildingId, new Action<int>(this.OnProduceSoldier));
        }

        private void ExecTrain()
        {
            IProduceSoldierBuilding produceSoldierBuilding = Model.Instance.D.City.GetProduceSoldierBuilding(this.buildingObject.BuildData.BuildingId);
            long progTime = produceSoldierBuilding.GetPeriod() - produceSoldierBuilding.RemainingTimeReady;
            this.UpdateProgress(progTime, produceSoldierBuilding.NumberNotReady);
        }

        /// <summary>
        /// Per finished soldier: decrements the model's queue and fills the gauge. It then goes to
        /// Normal when no soldiers are left, or restarts the displayed time at 0 for the next
        /// soldier.
        /// </summary>
        private void OnProduceSoldier(int buildId)
        {
            if (buildId != this.buildingObject.BuildData.BuildingId)
            {
                return;
            }
            IProduceSoldierBuilding produceSoldierBuilding = Model.Instance.D.City.GetProduceSoldierBuilding(buildId);
            produceSoldierBuilding.DecrementNumber(0L);
            this.UpdateProgress(this.progTotalTime, 0);
            if (produceSoldierBuilding.NumberNotReady == 0)
            {
                this.Change((int)Mode.Normal, false);
            }
            else
            {
                this.progNowTime = 0f;
            }
            if (HomeTopUI.Instance != null)
            {
                HomeTopUI.Instance.RefreshSoldierNum();
            }
        }

        /// <summary>
        /// Evolution progress comes from the civilization, not the building: a period of 300 with
        /// 120 remaining gives an elapsed 180.
        /// </summary>
        private void InitEvolution()
        {
            this.buildingObject.InitEvolveAgeProgress();
            ICivilization currentCivilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
            this.progTotalTime = currentCivilization.IncreaseAgePeriod;
            this.progNowTime = currentCivilization.IncreaseAgePeriod - currentCivilization.RemainingTimeIncreaseAge;
            UISceneManager.Instance.ResourcesUI.RefreshLabels();
        }
        private void ExecEvolution()
        {
            ICivilization currentCivilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
            long progTime = currentCivilization.IncreaseAgePeriod - currentCivilization.RemainingTimeIncreaseAge;
            this.UpdateProgress(progTime, 0);
        }

        /// <summary>
        /// Moves the camera to the town center's footprint center, which is the tile position plus
        /// half the size times 10 on x and z; size 4 adds 20. The distance is measured to the point
        /// CameraDistance back from that center along the camera's facing. The move time is the
        /// squared distance capped at AgeEvolveCameraMoveTime: 400 gives 400 and 2500 gives 1000.
        /// </summary>
        private void InitCameraMove()
        {
            IOtherBuilding building = Util.SearchTownCenter();
            int buildingSize = Model.Instance.D.City.GetBuildingSize(building.BuildingClassId);
            Vector3 tilePos = Util.ConvTileToWorldPos(building.X, building.Y);
            Vector3 centerOffset = new Vector3(buildingSize * 10f * 0.5f, 0f, buildingSize * 10f * 0.5f);
            Vector3 position = HomeCtrl.Instance.CameraCtrl.transform.position;
            Vector3 normalized = Vector3.Normalize(HomeCtrl.Instance.CameraCtrl.transform.rotation * Vector3.forward);
            Vector3 cameraDestination = (tilePos + centerOffset) - (normalized * HomeCtrl.Instance.CameraCtrl.CameraDistance);
            float sqrMagnitude = (cameraDestination - position).sqrMagnitude;
            int time = AgeEvolveCameraMoveTime;
            if (time > sqrMagnitude)
            {
                time = (int)sqrMagnitude;
            }
            HomeCtrl.Instance.CameraCtrl.MoveForTarget(tilePos + centerOffset, time, new Action(this.OnCameraMove), true, false);
        }

        private void OnCameraMove()
        {
            this.Change((int)Mode.EffectShow, false);
        }

        /// <summary>
        /// Once the civilization background loads, spawns the age-advance effect and switches to
        /// Normal right away. The finish callback waits for the unspawn and is cleared after one
        /// call, so it cannot fire twice.
        /// </summary>
        private void InitEffectShow()
        {
            ICivilization target = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
            LoadBackgroundHelper.Load(target, delegate {
                AgeAdvancedEffect effect = AgeAdvancedEffectSpawner.Spawn();
                effect.Setup();
                effect.HandleUnspawn += delegate
                {
                    if (this.eventAgeEvolveFinishCallback != null)
                    {
                        this.eventAgeEvolveFinishCallback();
                        this.eventAgeEvolveFinishCallback = null;
                    }
                };
                SoundManager.Instance.PlaySE("Play_SE_EVOLUTION", null);
                this.Change((int)Mode.Normal, false);
            });
        }

        /// <summary>
        /// If the model has no time left, the level-up completes at once through OnRaiseLevel.
        /// Otherwise the gauge is set from the nullable PeriodRaiseLevel, whose .Value throws if it
        /// is empty. The model is hidden, carpenters are sent and completion is awaited. Resource
        /// labels refresh only on a fresh start, not on a resume from StateCheck.
        /// </summary>
        private void InitLevelUp()
        {
            if (this.buildingObject.BuildData.RemainingTimeRaiseLevel <= 0L)
            {
                this.OnRaiseLevel(this.buildingObject.BuildData.BuildingId);
                if (!this.carpDirectTarget)
                {
                    UISceneManager.Instance.ResourcesUI.RefreshLabels();
                }
            }
            else
            {
                this.buildingObject.InitBuildingProgress();
                IBuilding buildData = this.buildingObject.BuildData;
                this.progTotalTime = buildData.PeriodRaiseLevel.Value;
                this.progNowTime = buildData.PeriodRaiseLevel.Value - buildData.RemainingTimeRaiseLevel;
                this.SetBuildGuide(false, true, -1);
                this.buildingObject.SetEnableRenderer(false, true);
                if (!this.carpDirectTarget)
                {
                    UISceneManager.Instance.ResourcesUI.RefreshLabels();
                }
                this.CreateCarpenter();
                this.PlayEffect("BuildLevelUpStart", 2f);
                Model.Instance.DObserver.AddOnBuildingStatusChange(this.buildingObject.BuildData.BuildingId, new Action<int>(this.OnRaiseLevel));
            }
        }

        private void ExecLevelUp()
        {
            IBuilding buildData = this.buildingObject.BuildData;
            long progTime = buildData.PeriodRaiseLevel.Value - buildData.RemainingTimeRaiseLevel;
            this.UpdateProgress(progTime, 0);
        }

        /// <summary>
        /// Level-up completion, reached through the observer, OnShortenTime or InitLevelUp. Ignores
        /// other ids, and null-checks ResourcesUI, unlike the other completion handlers.
        /// </summary>
        private void OnRaiseLevel(int buildId)
        {
            IBuilding buildData = this.buildingObject.BuildData;
            if (buildId == buildData.BuildingId)
            {
                this.PlayEffect("BuildLevelUpComp", 2f);
                this.buildingObject.LoadAssetBundle(DMUtility.GetBuildingGraphic(buildData.BuildingClassId, buildData.CivilizationAge, buildData.CivilizationGraphicId));
                if ((UISceneManager.Instance != null) && (UISceneManager.Instance.ResourcesUI != null))
                {
                    UISceneManager.Instance.ResourcesUI.RefreshProgressBars();
                }
                this.UpdateProgress(this.progTotalTime, 0);
                this.Change((int)Mode.Normal, false);
                if (HomeTopUI.Instance != null)
                {
                    HomeTopUI.Instance.RefreshSoldierNum();
                    HomeTopUI.Instance.RefreshBuildableNum();
                }
            }
        }

        /// <summary>
        /// The total is the remove time still remaining on entry, and the displayed time starts at
        /// 0; ExecRemoving then feeds PeriodRemove minus the remaining time.
        /// </summary>
        private void InitRemoving()
        {
            this.buildingObject.InitBuildingProgress();
            this.progTotalTime = this.buildingObject.BuildData.RemainingTimeRemove;
            this.progNowTime = 0f;
            this.SetBuildGuide(false, true, -1);
            this.buildingObject.SetEnableRenderer(false, true);
            this.PlayEffect("RemoveStart", 2f);
            UISceneManager.Instance.ResourcesUI.RefreshProgressBars();
            Model.Instance.DObserver.AddOnBuildingStatusChange(this.buildingObject.BuildData.BuildingId, new Action<int>(this.OnRemove));
        }

        private void ExecRemoving()
        {
            IBuilding buildData = this.buildingObject.BuildData;
            long progTime = buildData.PeriodRemove - buildData.RemainingTimeRemove;
            this.UpdateProgress(progTime, 0);
        }

        /// <summary>
        /// Removal completion: fills the gauge and enters Removed, which plays the final effect and
        /// later shuts down.
        /// </summary>
        private void OnRemove(int buildId)
        {
            if (buildId == this.buildingObject.BuildData.BuildingId)
            {
                this.UpdateProgress(this.progTotalTime, 0);
                this.Change((int)Mode.Removed, false);
            }
        }

        /// <summary>
        /// Plays the removal effect for the object kind and sets progNowTime as a countdown for
        /// ExecRemoved. Expand objects get 0.2 and the ByGem effect when RemoveByMoney is set, or
        /// the plain expand effect otherwise. Other buildings get 2.
        /// </summary>
        private void InitRemoved()
        {
            this.buildingObject.FadeOutProductionGauge();
            this.SetBuildGuide(false, true, -1);
            if (this.buildingObject is ExpandObject)
            {
                ExpandObject buildingObject = this.buildingObject as ExpandObject;
                if (buildingObject.RemoveByMoney)
                {
                    this.expandGemDestTime = this.PlayEffect("BuildRemoveExpandByGemComp", this.expandGemDestTime);
                }
                else
                {
                    this.expandGoldDestTime = this.PlayEffect("BuildRemoveExpandComp", this.expandGoldDestTime);
                }
                this.progNowTime = 0.2f;
            }
            else
            {
                this.buildingDestTime = this.PlayEffect("BuildRemoveComp", this.buildingDestTime);
                this.progNowTime = 2f;
            }
        }

        /// <summary>
        /// Counts progNowTime down by frame time; starting at 2 at 60 frames a second, it shuts
        /// down after about 120 frames.
        /// </summary>
        private void ExecRemoved()
        {
            this.progNowTime -= 1f * Time.deltaTime;
            if (this.progNowTime <= 0f)
            {
                this.ShutDown();
            }
        }

        /// <summary>
        /// Sets the inherited isPaused flag.
        /// </summary>
        public void PauseProgress()
        {
            this.isPaused = true;
        }

        /// <summary>
        /// Clears the pause. With reset, it restarts the model timer for Build and LevelUp, or the
        /// training start time for Train; other modes are only unpaused.
        /// </summary>
        public void RestartProgress(bool reset = false)
        {
            this.isPaused = false;
            if (reset)
            {
                IBuilding buildData = this.buildingObject.BuildData;
                switch (((BuildingCtrl.Mode) base.GetNowMode()))
                {
                    case Mode.Build:
                    case Mode.LevelUp:
                        buildData.ResetTime();
                        break;

                    case Mode.Train:
                    {
                        IProduceSoldierBuilding produceSoldierBuilding = Model.Instance.D.City.GetProduceSoldierBuilding(buildData.BuildingId);
                        produceSoldierBuilding.ResetStartTrainingTime();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// While HomeCtrl is in CtrlOther, the update is only flagged through IsUpdateAStarPath.
        /// Otherwise the path graph over the collider and the worker paths are refreshed now, and
        /// the flag is cleared.
        /// </summary>
        public void UpdateAStarPath()
        {
            if (HomeCtrl.Instance.CurrentStatus == HomeCtrl.Status.CtrlOther)
            {
                this.IsUpdateAStarPath = true;
            }
            else
            {
                AOEPathFinder.Instance.UpdateGraphs(this.buildingObject.BodyObject.collider.bounds);
                HomeCtrl.Instance.ObjManager.UpdateWorkerPath();
                this.IsUpdateAStarPath = false;
            }
        }

        public bool IsUseItem
        {
            get
            {
                return this.isUseItem;
            }
            set
            {
                this.isUseItem = value;
            }
        }

        /// <summary>
        /// Setting true runs InitMove only on a false-to-true change, so repeated sets do not
        /// rebuild the UI. Setting false only clears the flag; the teardown is in DisableYesNoGui.
        /// </summary>
        public bool IsMove
        {
            get
            {
                return this.isMove;
            }
            set
            {
                if (value && !this.isMove)
                {
                    this.InitMove();
                }
                this.isMove = value;
            }
        }

        public bool IsUpdateAStarPath { get; private set; }

        /// <summary>
        /// Values follow declaration order from PlaceSelect = 0 and serve as the integer keys for
        /// SetMode and Change.
        /// </summary>
        public enum Mode
        {
            PlaceSelect,
            Build,
            Cancel,
            StateCheck,
            Normal,
            Train,
            Evolution,
            CameraMove,
            EffectShow,
            LevelUp,
            Removing,
            Removed,
            Ready
        }
    }
}
