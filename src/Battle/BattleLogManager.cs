/*
 * Shows battle log entries from BattleLogModel using a fixed pool of three BattleUILogObject
 * instances. Initialize creates the singleton and spawns the pool into a stack. OnUpdate takes at
 * most one queued log per frame while fewer than three are shown, updates the shown ones, returns
 * finished ones to the stack and moves the rest up into the slot positions. OnDestroy releases
 * every object and clears both this singleton and BattleLogModel.
 */
using BattleModel;
using Daughters;
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
    public class BattleLogManager
    {
        /// <summary>
        /// This is both the pool size and the number of visible slots, and must not exceed
        /// logPosition's length, since the slot index comes from list position.
        /// </summary>
        const int ShowMaxCount = 3;
        int showCount;

        Stack<BattleUILogObject> objectStack;
        List<BattleUILogObject> showObjectList;
        /// <summary>
        /// Slot offsets passed to MoveStart by index in showObjectList.
        /// </summary>
        readonly int[] logPosition = { 0, 230, 460 };

        private BattleLogManager() {}
        public static BattleLogManager Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Replaces Instance with a new manager and spawns its pool under logRoot.
        /// </summary>
        public static void Initialize(Transform logRoot)
        {
            Instance = new BattleLogManager();
            Instance.Setup(logRoot);
        }

        /// <summary>
        /// Destroys both stacked and shown objects, also unspawning those the pool manages.
        /// Afterwards Instance is null, and this instance's GetCurrentLogObject returns null.
        /// </summary>
        public void OnDestroy()
        {
            while (objectStack.Count > 0)
            {
                BattleUILogObject logObj = objectStack.Pop();
                logObj.Destroy();

                if (logObj.CachedObject != null && ResourceManager.IsPoolManaged(logObj.CachedObject))
                {
                    ResourceManager.Unspawn(logObj.CachedObject);
                }
            }
            objectStack = null;

            for (int i = showObjectList.Count - 1; i >= 0; i--)
            {
                showObjectList[i].Destroy();

                if (showObjectList[i].CachedObject != null && ResourceManager.IsPoolManaged(showObjectList[i].CachedObject))
                {
                    ResourceManager.Unspawn(showObjectList[i].CachedObject);
                }

                showObjectList.RemoveAt(i);
            }
            showObjectList = null;

            Instance = null;
            BattleLogModel.OnDestroy();
        }

        public void OnUpdate(float deltaTime)
        {
            var logModel = BattleLogModel.Instance;
            // The stack cannot be empty here, because shown and stacked objects always total
            // three.
            if (showObjectList.Count < ShowMaxCount && logModel.LogCount > 0)
            {
                ShowLog(logModel.Dequeue());
            }

            if (showObjectList.Count == 0)
            {
                return;
            }

            bool bShowLogEnd = false;
            for (int i = showObjectList.Count - 1; i >= 0; i--)
            {
                var showLog = showObjectList[i];
                showLog.OnUpdate(deltaTime);

                if (showLog.IsShowEnd == true)
                {
                    showLog.SetActive(false);
                    objectStack.Push(showLog);
                    showObjectList.RemoveAt(i);

                    bShowLogEnd = true;
                }
            }

            // Example: with logs in slots 0, 230 and 460, if the middle one ends, the other two
            // move to 0 and 230.
            if (bShowLogEnd == true)
            {
                for (int i = 0, count = showObjectList.Count; i < count; i++)
                {
                    showObjectList[i].MoveStart(null, logPosition[i]);
                }
            }
        }

        /// <summary>
        /// Returns the GameObject of the earliest shown log still on screen, or null when none is
        /// shown or after OnDestroy.
        /// </summary>
        public GameObject GetCurrentLogObject()
        {
            if (showObjectList == null || showObjectList.Count == 0)
            {
                return null;
            }
            return showObjectList[0].gameObject;
        }

        /// <summary>
        /// Requests the prefab synchronously only when ReserveIfContains reports it is not already
        /// held, then spawns and initializes ShowMaxCount instances.
        /// </summary>
        private void Setup(Transform logRoot)
        {
            showCount = 0;
            if (!ResourceManager.ReserveIfContains("Prefabs/SceneBattle/UI/BattleUILogObject"))
            {
                ResourceManager.AddLoadRequest(
                    "Prefabs/SceneBattle/UI/BattleUILogObject",
                    PriorityEnum.Synchronous,
                    LifeTimeEnum.OnLevelChange
                );
            }

            objectStack = new Stack<BattleUILogObject>(ShowMaxCount);
            for (int i = 0; i < ShowMaxCount; i++)
            {
                var logObject = ResourceManager.Spawn(
                    "Prefabs/SceneBattle/UI/BattleUILogObject",
                    logRoot,
                    CategoryEnum.Battle,
                    false
                ).GetComponent<BattleUILogObject>();

                logObject.Initialize();
                objectStack.Push(logObject);
            }
            showObjectList = new List<BattleUILogObject>();
        }

        /// <summary>
        /// The new object takes the slot matching its list index, so the first shown log goes to 0
        /// and the third to 460.
        /// </summary>
        private void ShowLog(BattleLogModel.LogInfo info)
        {
            BattleUILogObject logObj = objectStack.Pop();

            showObjectList.Add(logObj);

            logObj.MoveStart(info, this.logPosition[showObjectList.Count - 1]);
        }
    }
}
