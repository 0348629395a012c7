/*
 * Shows the scenarios of one chronicle as a just-in-time list whose rows share one countdown. Show
 * preloads the background and thumbnails, adds the screen and calls Setup, which builds a
 * ListProtocol that spawns a ChronicleScenarioCell per requested index and unspawns it on Retire.
 * Update polls the chronicle's remaining seconds each frame and pushes the value to the live cells
 * only when it changes. When a click finds the chronicle closed, the protocol's callback sets
 * isCloseStatus, and the screen removes itself the next time it becomes active.
 */
using Daughters;
using UnityEngine;
using System;
using DataModel;

public class ChronicleScenarioListScreen : UISceneNode
{
    [SerializeField]
    private UITextureBackground background;

    [SerializeField]
    private UIJITContent jitContent;

    private IChronicle chronicle;
    private long remainingSeconds;
    private bool isCloseStatus;

    public override string Name { get; set; }

    public override UISceneAttributes Attributes
    {
        get
        {
            return UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.NonLocalizeHeader;
        }
    }

    public static void Show(DataModel.IChronicle chronicle)
    {
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreloadCommand(chronicle.BackgroundGraphic), () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/Chronicle/ChronicleScenarioListScreen", new TransitionBottom(), CategoryEnum.PreBattle, (go) =>
            {
                var screen = go.GetComponent<ChronicleScenarioListScreen>();
                screen.Setup(chronicle);
            }, false, false);
        }, true);
    }

    protected override void OnActive()
    {
        base.OnActive();
        if (isCloseStatus)
        {
            UISceneManager.Instance.RemoveScreen(false);
        }
    }

    private void Setup(IChronicle chronicle)
    {
        this.chronicle = chronicle;
        // MinValue cannot match a real countdown here, so the first Update always pushes the time
        // to the cells.
        this.remainingSeconds = long.MinValue;
        this.isCloseStatus = false;

        Name = chronicle.Title;
        background.mainTexture = LoadBackgroundHelper.Get(chronicle.BackgroundGraphic, CategoryEnum.PreBattle);

        SetupJitContent();
    }

    private void SetupJitContent()
    {
        jitContent.proto = new ListProtocol(jitContent.transform, chronicle, () =>
        {
            isCloseStatus = true;
        });
        jitContent.Populate(0, 0f, 0f);
    }

    void Update()
    {
        var nowTime = chronicle.EventRemainingSeconds;
        // Skips the loop while the value is unchanged: a countdown reading 120 refreshes the cells
        // once and not again until it reads 119.
        if (remainingSeconds == nowTime)
        {
            return;
        }

        remainingSeconds = nowTime;

        for (var i = 0; i < jitContent.Cells.Count; i++)
        {
            var cell = jitContent.Cells[i].GetComponent<ChronicleScenarioCell>();
            cell.SetRemainingTime(nowTime);
        }
    }

    /// <summary>
    /// Counts two loads, the background and the thumbnails, and isDone holds once both callbacks
    /// have raised done to match required.
    /// </summary>
    class PreloadCommand : ILoadingIndicatorCommand
    {
        private int required;
        private int done;
        private string background;

        public PreloadCommand(string background)
        {
            this.background = background;
        }

        public bool isDone
        {
            get
            {
                return required == done;
            }
        }

        public void Process()
        {
            ++required;
            LoadBackgroundHelper.Load(background, () =>
            {
                ++done;
            });

            ++required;
            LoadThumbnailHelper.Load(() =>
            {
                ++done;
            }, false, false);
        }
    }

    class ListProtocol : JITContentProtocol
    {
        private Transform container;
        private IChronicle chronicle;
        private Action onChronicleEnd;
        /// <summary>
        /// Starts true and is cleared once a click finds the chronicle closed; after that, every
        /// click is ignored.
        /// </summary>
        private bool isPeriod;

        public ListProtocol(Transform container, IChronicle chronicle, Action onChronicleEnd)
        {
            this.container = container;
            this.chronicle = chronicle;
            this.onChronicleEnd = onChronicleEnd;
            this.isPeriod = true;
        }

        public override int Len
        {
            get
            {
                return chronicle.Scenarios.Count;
            }
        }

        public override UIWidget CellAt(int index)
        {
            // An out-of-range index yields no cell.
            if (index < 0 || Len <= index)
            {
                return null;
            }

            var go = ResourceManager.Spawn("Prefabs/Chronicle/ChronicleScenarioCell", container, CategoryEnum.Profile, true);
            var cell = go.GetComponent<ChronicleScenarioCell>();
            // The lambda captures index so each cell reports its own position; the countdown
            // starts from the chronicle's current value and Update refreshes it later.
            cell.Setup(chronicle.Scenarios[index], chronicle.EventRemainingSeconds, () =>
            {
                OnCellClick(index);
            });

            return go.GetComponent<UIWidget>();
        }

        public override void Retire(UIWidget cell)
        {
            // Cleanup runs before the unspawn so that the cell's reward thumbnails are returned as
            // well.
            cell.GetComponent<ChronicleScenarioCell>().Cleanup();
            ResourceManager.Unspawn(cell.gameObject);
        }

        private void OnCellClick(int index)
        {
            if (!isPeriod)
            {
                return;
            }

            // The lock check comes before the period check, so a locked scenario shows the unlock
            // dialog even after the chronicle has closed. The closed-chronicle dialog calls
            // onChronicleEnd from its button callback.
            if (chronicle.Scenarios[index].Status == CampaignLevelStatus.LOCKED)
            {
                UICommonDialog.Show(DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_UNLOCK_DES"),
                    UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_UNLOCK_OK"), null, true);
                return;
            }

            if (chronicle.IsClose)
            {
                isPeriod = false;
                UICommonDialog.Show(DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_PERIOD_DES"),
                    UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_PERIOD_OK"),
                    (i) =>
                    {
                        onChronicleEnd();
                    }, true);
                return;
            }

            ChronicleScenarioDetailScreen.Show(chronicle.Scenarios[index]);
        }
    }
}
