/*
 * Spawns and tracks the walking characters of the home map: workers, carpenters and, in the
 * player's own home, visitors. Init is a coroutine that loads visitor data and assets, creates
 * visitors one at a time and then creates ten workers. Each step waits on a completion callback,
 * and only after the last one does Update start its ten-second timer. Each tick of that timer
 * tries an animal with a 30 percent chance and otherwise brings back one hidden worker. Characters
 * join their list in their creation callback and leave it, with their model destroyed, through
 * CtrlFinishCallback, which every controller holds as its shutdown callback.
 */
namespace Home
{
    using DataModel;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// マップのキャラクター管理クラス.
    /// </summary>
    public class WorkerManager : MonoBehaviour
    {
        /// <summary>ワーカー出現の間隔（秒）.</summary>
        private const int ADD_WORKER_INTERVAL = 10;

        /// <summary>ワーカーの最大生成数.</summary>
        private const int LIMIT_WORKER_NUM = 10;

        /// <summary>動物の出現確率</summary>
        private const int ANIMAL_POP_RATE = 30;

        /// <summary>訪問一覧データ.</summary>
        private IList<ICityVisitor> visitorList = null;

        /// <summary>ワーカーリスト.</summary>
        private readonly List<WorkerObject> workerObjList = new List<WorkerObject>();

        /// <summary>訪問ワーカーリスト.</summary>
        private readonly List<VisitorObject> visitorObjList = new List<VisitorObject>();

        /// <summary>初期化済み.</summary>
        private bool isInit = false;

        /// <summary>カウントタイマー.</summary>
        private float nowCountTime = ADD_WORKER_INTERVAL;

        /// <summary>
        /// Update this instance.
        /// </summary>
        private void Update()
        {
            // 初期化待ち
            if (this.isInit == false)
            {
                // isInit is set only at the end of Init, so nothing pops before the first
                // population exists.
                return;
            }

            // nowCountTime starts at ADD_WORKER_INTERVAL (10), so the first frame after Init pops
            // at once, and later pops come every 10 seconds. For example, 10 plus dt reaches 10,
            // so it pops and resets to 0.
            this.nowCountTime += Time.deltaTime;
            if (this.nowCountTime < ADD_WORKER_INTERVAL)
            {
                return;
            }

            // The timer resets to zero rather than subtracting 10, so any time past the 10 seconds
            // is discarded.
            this.nowCountTime = 0f;
            this.PopObject();
        }

        /// <summary>スリープモード.</summary>
        public void Sleep()
        {
            // Carpenters share workerObjList with ordinary workers, so Sleep and WakeUp reach them
            // along with the workers and visitors.
            foreach(var worker in this.workerObjList)
            {
                worker.Sleep();
            }

            foreach (var visitor in this.visitorObjList)
            {
                visitor.Sleep();
            }
        }

        /// <summary>再開モード.</summary>
        public void WakeUp()
        {
            foreach (var worker in this.workerObjList)
            {
                worker.WakeUp();
            }
            
            foreach (var visitor in this.visitorObjList)
            {
                visitor.WakeUp();
            }
        }

        /// <summary>LODの適用.</summary>
        /// <param name="index">Index.</param>
        public void ChangeLOD(int index)
        {
            foreach (var worker in this.workerObjList)
            {
                worker.ChangeLOD(index);
            }

            foreach (var vistor in this.visitorObjList)
            {
                vistor.ChangeLOD(index);
            }
        }

        /// <summary>訪問データ一覧の取得.</summary>
        /// <param name="compCallback">Comp callback.</param>
        public void RequestVisitorList(System.Action compCallback)
        {
            // The service answers through a callback. The stored visitorList is what Init iterates
            // once compCallback has run.
            Model.Instance.D.AllianceService.GetCityVisitorList(
                (IList<ICityVisitor> visitorList) =>
                    {
                        this.visitorList = visitorList;
                        List<string> abList = new List<string>();
                        foreach (ICityVisitor visitor in visitorList)
                        {
                            //　要請中は除外する 
                            if (visitor.Status == TreasureRequestStatus.REQUESTED)
                            {
                                continue;
                            }

                            // Visitors in REQUESTED status are skipped here and in Init. Each
                            // bundle name is converted and deduplicated, so a hero shared by
                            // several visitors is queued once.
                            string assetName = DMUtility.HeroThumbnailToAssetBundle(visitor.Person.IconGraphic, false);
                            assetName = Utility.ConvAssetBundleName(assetName, assetName, true);
                            if (!abList.Contains(assetName))
                            {
                                abList.Add(assetName);
                            }
                        }

                        if (abList.Count > 0)
                        {
                            // compCallback runs from the load callback. When no bundle is needed,
                            // it is called directly instead.
                            ResourceManager.AddLoadRequest<GameObject>(abList, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, 
                                (type, name) =>
                                    {
                                        //　先にファイルのロード
                                        compCallback();
                                        return;
                                    });
                        }
                        else
                        {
                            compCallback();
                        }
                        return;
                    });
        }

        /// <summary>キャラクター生成関連の初期化.</summary>
        /// <returns>The init.</returns>
        public IEnumerator Init()
        {
            // One WaitForEndOfFrame is reused for every wait. Each loop below polls a flag that a
            // creation callback sets.
            WaitForEndOfFrame weof = new WaitForEndOfFrame();
            bool waitProc= false;
            // Visitors appear only in the player's own home. Elsewhere Init goes straight to the
            // workers.
            if (HomeCtrl.Instance.IsMyHome == true)
            {
                waitProc = false;
                this.RequestVisitorList(
                    () =>
                    {
                        waitProc = true;
                        return;
                    });

                while(waitProc == false)
                {
                    yield return weof;
                }

                // 要請中以外の訪問者を生成する.
                foreach (ICityVisitor visitor in this.visitorList)
                {
                    // waitProc is preset to true so that a REQUESTED visitor skips the wait. Any
                    // other visitor is waited for before the next one starts, which keeps creation
                    // sequential.
                    waitProc = true;
                    if (visitor.Status != TreasureRequestStatus.REQUESTED)
                    {
                        waitProc = false;
                        this.CreateVisitor(
                            visitor, 
                            () =>
                            {
                                waitProc = true;
                                return;
                            });
                    }

                    while(waitProc == false)
                    {
                        yield return weof;
                    }
                }
            }

            // ワーカーを生成する.
            var civId = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
            {
                // LIMIT_WORKER_NUM (10) ordinary workers are created in the current civilization.
                // Even counts are men and odd counts are women, so 0 is a man, 1 a woman and so
                // on, giving five of each.
                for (int cnt = 0; cnt < LIMIT_WORKER_NUM; cnt++)
                {
                    waitProc = false;
                    this.CreateWorker(
                        civId, 
                        () =>
                        {
                            waitProc = true;
                            return;
                        }, 
                        null, 
                        false , 
                        cnt % 2 == 0 ? true : false);
                    while (waitProc == false)
                    {
                        yield return weof;
                    }
                }
            }

            // Setting this last switches on the spawn timer in Update.
            this.isInit = true;
        }

        /// <summary>大工が建造した時のコールバック.</summary>
        /// <param name="buildId">Build identifier.</param>
        public void OnBuild(int buildId)
        {
            var city = Model.Instance.D.City;
            // The building is looked up by id in the city model and passed to each carpenter's
            // CheckTargetBuilding.
            var targetBuilding = city.GetBuilding(buildId);
            // Only carpenters whose linked building matches the target walk to it again;
            // ordinary workers are left alone.
            foreach (WorkerObject wod in this.workerObjList)
            {
                if (!wod.IsCarpenter)
                {
                    continue;
                }

                CarpenterCtrl ctrl = wod.CarpenterCtrl;

                // 対象の建物であれば建造を開始する.
                if (ctrl.CheckTargetBuilding(targetBuilding))
                {
                    ctrl.Change((int)CarpenterCtrl.Mode.GoTarget, true);
                } 
            }

            return;
        }

        /// <summary>大工を召喚.</summary>
        /// <param name="civId">文明ID.</param>
        /// <param name="targetBuilding">Target building.</param>
        /// <param name="startPosIndex">Start position index.</param>
        /// <param name="compCallback">Comp callback.</param>
        public void CreateCarpenter(int civId, IBuilding targetBuilding, int startPosIndex = 0, 
                                    System.Action compCallback = null)
        {
            // Unity's integer Range excludes its maximum, so this returns 0 or 1, making a man or
            // a woman equally likely.
            bool bMan = false;
            if (UnityEngine.Random.Range(0, 2) > 0)
            {
                bMan = true;
            }

            // Create runs as a coroutine of this component with bCarpenter true and bFriend false.
            // The new object therefore carries a CarpenterCtrl and no WorkerCtrl.
            StartCoroutine(
                WorkerObject.Create(
                    civId, 
                    (wo) =>
                    {
                        var ctrl = wo.CarpenterCtrl;
                        // The shutdown callback is the route by which this object later leaves
                        // workerObjList and has its model destroyed.
                        ctrl.shutDownCallBack = this.CtrlFinishCallback;
                        
                        // Carpenters go into workerObjList next to ordinary workers. Code that
                        // walks the list checks IsCarpenter to choose the right controller.
                        this.workerObjList.Add(wo);            
                        ctrl.LinkTargetBuilding(targetBuilding);
                        // The target and start position are linked before GoTarget starts, so the
                        // first walk already heads to the building.
                        ctrl.SetStartPosition(startPosIndex);
                        ctrl.Change((int)CarpenterCtrl.Mode.GoTarget, false);

                        // コールバック
                        if (compCallback != null)
                        {
                            compCallback();
                        }

                        return;
                    }, 
                    bMan, 
                    true, 
                    false));
        }

        /// <summary>ワーカーを生成.</summary>
        /// <param name="civId">文明ID.</param>
        /// <param name="compCallback">生成後のコールバック.</param>
        /// <param name="targetBuilding">Target building.</param>
        /// <param name="bFriend">フレンドかどうか.</param>
        /// <param name="bMan">男かどうか.</param>
        public void CreateWorker(int civId, System.Action compCallback, 
                                 IBuilding targetBuilding = null, bool bFriend = false,
                                 bool bMan = true)
        {
            // This follows the same flow as CreateCarpenter, but with bCarpenter false, so
            // WorkerCtrl is set. A building is linked only when one is given, before GoTarget
            // starts.
            StartCoroutine(WorkerObject.Create(
                               civId, 
                               (wo) =>
                                {
                                    var ctrl = wo.WorkerCtrl;
                                    ctrl.shutDownCallBack = this.CtrlFinishCallback;

                                    this.workerObjList.Add(wo);            
                                    if (targetBuilding != null)
                                    {
                                        ctrl.LinkTargetBuilding(targetBuilding);
                                    }
               
                                    ctrl.Change((int)WorkerCtrl.Mode.GoTarget, false);

                                    // コールバック
                                    if (compCallback != null)
                                    {
                                        compCallback();
                                    }

                                    return;
                                }, bMan, false, bFriend));
        }

        /// <summary>キャラクター生成関数.</summary>
        /// <param name="visitor">ビジター.</param>
        /// <param name="compCallback">Comp callback.</param>
        public void CreateVisitor(ICityVisitor visitor, System.Action compCallback)
        {
            // Visitors are kept in their own list. Most bulk calls reach them, but ChangeModels
            // and OnBuild do not.
            StartCoroutine(VisitorObject.Create(
            visitor, (vo) =>
                {
                    VisitorCtrl ctrl = vo.Ctrl;
                    ctrl.shutDownCallBack = this.CtrlFinishCallback;
                    
                    this.visitorObjList.Add(vo);            
                    ctrl.Change((int)VisitorCtrl.Mode.GoTarget, false);

                    // コールバック
                    if (compCallback != null)
                    {
                        compCallback();
                    }
                    return;
                }));
        }

        /// <summary>文明を変更する.</summary>
        public void ChangeCivilization()
        {
            // The coroutine runs on this component, so it stops if this component's GameObject is
            // disabled or destroyed.
            StartCoroutine(ChangeCivilizationCore());
        }

        /// <summary>文明を変更して、AssetBundleのDownloadも行う.</summary>
        /// <returns>The civilization core.</returns>
        public IEnumerator ChangeCivilizationCore()
        {
            var weof = new WaitForEndOfFrame();

            // 文明IDを取得
            var civ = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;

            // キャッシュチェック
            var abCacheList = new List<string>();
            // For each existing worker, the model and texture bundle names are built from its
            // gender and role, with .unity3d appended for the ResourceManager lookup. Names that
            // are already loaded or already queued are skipped.
            foreach (var wo in this.workerObjList)
            {
                var assetBundleName = DMUtility.CivilizationToWorkerBundleName(civ, wo.IsMan, wo.IsCarpenter, false);
                var textureBundleName = DMUtility.CivilizationToWorkerBundleName(civ, wo.IsMan, wo.IsCarpenter, true);
                string abName = assetBundleName + ".unity3d";
                string txName = textureBundleName + ".unity3d";

                // 登録されていない場合はキャッシュに入れる
                if (!ResourceManager.Contains(abName) && !abCacheList.Contains(abName))
                {
                    abCacheList.Add(abName);
                }

                if (!ResourceManager.Contains(txName) && !abCacheList.Contains(txName))
                {
                    abCacheList.Add(txName);
                }
            }

            // 大工用のファイルも取得
            var carpenterList = new List<string>()
            {
                string.Format("{0}{1}", DMUtility.CivilizationToWorkerBundleName(civ, true, true, false),
                                        ".unity3d"),
                string.Format("{0}{1}", DMUtility.CivilizationToWorkerBundleName(civ, false, true, false),
                    ".unity3d"),
                string.Format("{0}{1}", DMUtility.CivilizationToWorkerBundleName(civ, true, false, true),
                    ".unity3d"),
                string.Format("{0}{1}", DMUtility.CivilizationToWorkerBundleName(civ, false, false, true),
                    ".unity3d"),
            };
            // The four extra names are the man and woman carpenter model bundles and the man and
            // woman non-carpenter texture bundles. They are queued whether or not such workers
            // exist now, and are dropped if already loaded or queued.
            foreach (string abName in carpenterList)
            {
                // 登録されていない場合はキャッシュに入れる
                if (!ResourceManager.Contains(abName) && !abCacheList.Contains(abName))
                {
                    abCacheList.Add(abName);
                }
            }

            if (abCacheList.Count > 0)
            {
                // isLoading turns false only after the callback has fired once for each queued
                // name. For example, three names need three callbacks, and the coroutine checks
                // once each frame until then.
                bool isLoading = true;
                int loadCount = 0;
                ResourceManager.CacheAssetBundle(
                    abCacheList, Daughters.CategoryEnum.Home, 
                    (t, n) =>
                        {
                            loadCount++;
                            if (loadCount == abCacheList.Count)
                            {
                                isLoading = false;
                            }

                            return;
                        });
                while (isLoading)
                {
                    yield return weof;
                }
            }

            // Models change only after caching finishes. When nothing needed caching, they change
            // in this same coroutine step.
            this.ChangeModels();
        }

        /// <summary>道を再読み込み.</summary>
        public void UpdateWorkerPath()
        {
            foreach (var wo in this.workerObjList)
            {
                // Only one of the two controllers is set on a worker, so the role decides which
                // one updates its path.
                if (wo.IsCarpenter)
                {
                    wo.CarpenterCtrl.UpdatePath();
                }
                else
                {
                    wo.WorkerCtrl.UpdatePath();
                }   
            }

            foreach (var vo in this.visitorObjList)
            {
                vo.Ctrl.UpdatePath();
            }
        }
        /// <summary>訪問者の頭上アイコンの深度を調整.</summary>
        /// <param name="posList">画面奥行きごとのオブジェクト一覧.</param>
        public void AdjustHeadIconDepth(SortedList<float, GameObject> posList)
        {
            foreach (VisitorObject vo in this.visitorObjList)
            {
                // The screen-space z, the depth from the camera, is the key. A visitor at a depth
                // already in the list is left out, since SortedList throws on a duplicate key.
                Vector3 screenPos = Camera.main.WorldToScreenPoint( vo.CachedTransform.localPosition );
                if ( !posList.ContainsKey( screenPos.z ) )
                {
                    posList.Add( screenPos.z ,vo.ModelObject);
                }
            }
        }

        /// <summary>Sets all the worker's character status.</summary>
        /// <param name="isShow">If set to <c>true</c> is show.</param>
        public void SetActiveHeadIcon(bool isShow)
        {
            foreach (VisitorObject vo in this.visitorObjList)
            {
                if(isShow)
                {
                    vo.HeadIconFadeIn();
                }
                else
                {
                    vo.HeadIconFadeOut();
                }
            }
        }

        /// <summary>サイズを調整.</summary>
        /// <param name="scale">Scale.</param>
        public void ChangeScale(float scale)
        {
            // One scale vector is built once and assigned to every worker and visitor.
            Vector3 scaleVec = new Vector3(scale, scale, scale);
            foreach (var worker in this.workerObjList)
            {
                worker.CachedTransform.localScale = scaleVec;
            }

            foreach (var visitor in this.visitorObjList)
            {
                visitor.CachedTransform.localScale = scaleVec;
            }
        }
        /// <summary>Base Controller on destroyed</summary>
        /// <param name="baseObject">base Object.</param>
        private void CtrlFinishCallback(BaseObject baseObject)
        {
            // The return follows the Remove at once, so the loop never steps on after the list has
            // changed. Workers are checked first, and an object in neither list is ignored. Only
            // ModelObject is destroyed.
            foreach (var worker in this.workerObjList)
            {
                if(worker == baseObject)
                {
                    this.workerObjList.Remove(worker);
                    UnityEngine.Object.Destroy(worker.ModelObject);
                    return;
                }
            }

            foreach( var visitor in this.visitorObjList)
            {
                if(visitor == baseObject)
                {
                    this.visitorObjList.Remove(visitor);
                    UnityEngine.Object.Destroy(visitor.ModelObject);
                    return;
                }
            }
        }

        /// <summary>モデルの変更.</summary>
        private void ChangeModels()
        {
            foreach (var worker in this.workerObjList)
            {
                // モデルを変更する
                int civ = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
                // Each worker gets bundles for the current civilization that match its own gender
                // and role, the same names ChangeCivilizationCore has just cached. Visitors keep
                // their models.
                string assetBundleName = DMUtility.CivilizationToWorkerBundleName(civ, worker.IsMan, worker.IsCarpenter, false);
                string textureBundleName = DMUtility.CivilizationToWorkerBundleName(civ, worker.IsMan, worker.IsCarpenter, true);

                worker.ChangeModel(assetBundleName, textureBundleName, "unit", LayerConst.Character);
            }

            return;
        }

        /// <summary>オブジェクトを出す.</summary>
        private void PopObject()
        {
            // 出現確率の範囲内であれば動物を出す.
            if (UnityEngine.Random.Range(0, 100) < ANIMAL_POP_RATE)
            {
                // SpawnAnimal returns false when no animal could appear, and then this tick falls
                // through to a worker. For example, a roll of 12 is under 30, but if the spawn
                // fails PopWorker still runs. A roll of 45 goes straight to PopWorker.
                if (Animal.AnimalManager.Instance.SpawnAnimal())
                {
                    // 動物が出現できたので、ここで処理を終える.
                    return;
                }
            }
            
            // 動物が出現しなかった場合はワーカーを出す.
            this.PopWorker();
        }

        /// <summary>ワーカーが出現する.</summary>
        private void PopWorker()
        {
            // Only the first non-carpenter hidden in Ready reappears each tick. If none is
            // hidden, nothing happens this tick.
            foreach (var wObj in this.workerObjList)
            {
                if (wObj.IsCarpenter)
                {
                    continue;
                }

                WorkerCtrl wCtrl = wObj.WorkerCtrl;

                // 待機中（非表示）でなければスキップする
                if (!wCtrl.IsMode((int)WorkerCtrl.Mode.Ready))
                {
                    continue;
                }

                // 再び出現させる
                wCtrl.Change((int)WorkerCtrl.Mode.Start, false);
                break;
            }
        }
    }
}
