/*
 * Root of the battle screen UI, reached through the static Instance set in Awake. Init builds one
 * NGUI panel per BattleUILayer value, using the enum value as the panel depth, then spawns the
 * header, footer and camera-zoom widgets into those layers and anchors them to this object. Other
 * code places objects by naming a layer in Spawn or ChangeLayer. Battle start, battle end,
 * back-key and resource refreshes are forwarded to the header, footer and zoom changer. DestroyUI
 * unspawns what the layers hold and drops both layer dictionaries, after which InitBattleEndEffect
 * can build a fresh set of layers.
 */
using Battle;
using Battle.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleUIController : UISceneNode
{
    /// <summary>
    /// Each Awake overwrites it, so it refers to the most recently awakened controller; the Show*
    /// methods spawn through it.
    /// </summary>
    public static BattleUIController Instance { get; private set; }

    private BattleUIHeader header;
    private BattleUIFooter footer;
    private BattleCameraZoomChanger zoomChanger;

    /// <summary>
    /// Maps each layer to its panel transform. CreateUILayerPanel fills it, and it is null after
    /// DestroyUI.
    /// </summary>
    private Dictionary<BattleUILayer, Transform> layerDict;
    /// <summary>
    /// Maps each layer to its next free widget depth. UpdateLayerDepth records it and GetLayerDepth
    /// reads it.
    /// </summary>
    private Dictionary<BattleUILayer, int> layerDepthDict;

    //このスクリプトがついているオブジェクト自体のTransform
    //動的に作成しているので、事前にGetedでもらっておくのが良さそう
    private Transform mTransform;

    public Vector3 BrRootPosition { get { return this.header.BrRootPosition; } }
    public float ZoomRate { get
    {
            // Reports a neutral 1x zoom before the zoom changer exists.
            if (this.zoomChanger == null) {
                return 1f;
            }
            return this.zoomChanger.ZoomRate;
    } }
    /// <summary>
    /// Reports 0 before the footer exists.
    /// </summary>
    public int AutoButtonClickCount { get { return this.footer == null ? 0 : this.footer.AutoButtonClickCount; } }

    public enum BattleUILayer
    {
        /// <summary>
        /// Each value becomes the depth of its layer's UIPanel, so in NGUI a higher value draws
        /// above lower ones: Pause is on top of everything and None at the bottom.
        /// </summary>
        Pause = 60
        , MainEffect = 50
        , MainUI = 40
        , SubUI = 30
        , SelectedThumbnail = 20
        , PlayerHeroThumbnail = 14
        , PlayerWeaponThumbnail = 13
        , EnemyHeroThumbnail = 12
        , EnemyWeaponThumbnail = 11
        , Thumbnail = 10
        , Other = 5
        , None = 0
    }
    public enum BattleUILayerSubUI
    {
        SkillCutin = 60,    //スキルカットイン演出にて使用され、NGUIWorldのやつがここに来るようになっている
        SubWindow = 50      //タップ等でのInfo表示にて使用される、NGUIWorldのやつがここに来るようになっている
    }
    
    protected override void Awake()
    {
        base.Awake();

        Instance = this;
        this.mTransform = transform;
    }

    public void Setup()
    {
        UISceneManager.Instance.Root = this;
    }

    public void Init()
    {
        // The layers must exist before the header, footer and zoom changer spawn into them, so the
        // order of the steps below matters.
        this.layerDict = new Dictionary<BattleUILayer, Transform>();
        this.layerDepthDict = new Dictionary<BattleUILayer, int>();

        this.CreateUILayerPanel();

        this.ShowHeader();
        this.ShowFooter();
        this.ShowCameraZoomChanger();

        BattleUIThumbBase.Initialize();
    }

    public void InitBattleEndEffect()
    {
        // Dictionary.Add in CreateUILayerPanel throws when a layer is already present. If Init ran
        // earlier, DestroyUI must run first; it nulls the dictionaries so they are rebuilt.
        this.CreateUILayerPanel();
    }
    
    public void BattleStart()
    {
        // Needs Init to have run, because header, footer and zoomChanger are dereferenced without
        // checks.
        this.header.BattleStart();
        this.footer.BattleStart();
        this.zoomChanger.BattleStart();
    }

    public void BattleEnd()
    {
        this.header.BattleEnd();
        this.footer.BattleEnd();
        this.zoomChanger.BattleEnd();
    }

    public void DestroyUI()
    {
        // Closes the open build ring menu and the unit thumbnails before their parent layers are
        // unspawned.
        if (BuildRingMenu.Menu != null) {
            BuildRingMenu.Menu.Close();
        }
        Battle.DisplayObject.CloseAllUnitThumb();

        foreach (Transform parent in this.layerDict.Values)
        {
            // Walks the children from last to first so indexes stay valid if unspawning detaches a
            // child; children the pool does not manage are left in place.
            for (int i = parent.childCount - 1 ; i > -1 ;i--) {
                Transform targetObject = parent.GetChild(i);                
                if (ResourceManager.IsPoolManaged(targetObject.gameObject)) {
                    ResourceManager.Unspawn(targetObject.gameObject);
                }                    
            }

            // The layer panel itself goes back to the pool after its children.
            if (ResourceManager.IsPoolManaged(parent.gameObject))                                            
                ResourceManager.Unspawn(parent.gameObject);
        }

        this.layerDict.Clear();
        // Nulled as well as cleared, so a later CreateUILayerPanel starts with new dictionaries.
        this.layerDict = null;

        this.layerDepthDict.Clear();
        this.layerDepthDict = null;
    }

    //指定したレイヤーに紐づくTransorm配下にオブジェクトを生成する
    public GameObject Spawn(string path, BattleUILayer layer, bool isActive = true)
    {
        // When the resource manager does not already hold the path, a load is requested with
        // Synchronous priority and OnLevelChange lifetime before spawning.
        if (!ResourceManager.ReserveIfContains(path, null))
        {            
            ResourceManager.AddLoadRequest(path, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
        }
        // The new object is parented under the layer's panel, or under the fallback chosen by
        // GetLayerParent.
        return ResourceManager.Spawn(path, this.GetLayerParent(layer), Daughters.CategoryEnum.Battle, isActive);
    }

    //指定したレイヤーに親子関係を変更
    public void ChangeLayer(Transform target, BattleUILayer layer)
    {        
        target.parent = GetLayerParent(layer);

        // Each widget below is told its parent changed, so NGUI re-resolves the panel it belongs
        // to under the new layer.
        UIWidget[] widgets = target.GetComponentsInChildren<UIWidget>();

        for (int i = 0, length = widgets.Length; i < length; i++)
        {
            widgets[i].ParentHasChanged();
        }
    }

    public override void OnBackKey()
    {        
        // The back key closes an open pause menu first. Otherwise it opens pause only during
        // battle and does nothing outside it.
        if ( this.header.IsPauseMenuShow)
        {
            header.ClosePause();            
        }
        else if (Battle.BattleBaseCtrl.Instance.IsBattle)
        {
            this.header.OnPauseClick();
        }
    }

    public void Resume()
    {
        this.header.OpenPause(true);
    }

    public void UpdateLayerDepth(BattleUILayer layer)
    {
        Transform parent = this.GetLayerParent(layer);
        if (parent == null)
        {
            this.layerDepthDict[layer] = 0;
            return;
        }
        // NGUI's CalculateNextDepth gives one more than the highest widget depth under the layer,
        // which is the depth a newly added widget needs to sit on top.
        this.layerDepthDict[layer] = NGUITools.CalculateNextDepth(parent.gameObject);
    }

    public int GetLayerDepth(BattleUILayer layer)
    {
        // Layers that UpdateLayerDepth never measured report 0.
        if (this.layerDepthDict.ContainsKey(layer))
        {
            return this.layerDepthDict[layer];
        }
        return 0;
    }

    public void ForceUpdateBattleResources()
    {
        this.header.ForceUpdateBattleResource();
    }
    
    private void CreateUILayerPanel()
    {
        // These null checks serve InitBattleEndEffect after DestroyUI has nulled the dictionaries.
        if (this.layerDict == null)
        {            
            this.layerDict = new Dictionary<BattleUILayer, Transform>();
        }
        if (this.layerDepthDict == null)
        {
            this.layerDepthDict = new Dictionary<BattleUILayer, int>();
        }
        Array valueList = Enum.GetValues(typeof(BattleUILayer));
        // Spawns one pooled BattleUILayer prefab for each of the 12 enum values, each with a
        // UIPanel whose depth is the numeric value; for example, MainUI gets depth 40.
        foreach (object v in valueList)
        {
            BattleUILayer layer = (BattleUILayer)v;
            GameObject layerObject = ResourceManager.Spawn("Prefabs/SceneBattle/BattleUILayer",
                this.mTransform, Daughters.CategoryEnum.Battle);
            this.layerDict.Add(layer, layerObject.transform);
            UIPanel panel = layerObject.GetComponent<UIPanel>();
            panel.depth = (int)layer;
        }
    }

    /// <summary>
    /// 生成用親オブジェクトの取得
    /// </summary>
    /// <returns></returns>
    private Transform GetLayerParent(BattleUILayer layer)
    {
        // Falls back to the None layer, then to this object, when the requested layer has no
        // entry.
        if (this.layerDict.ContainsKey(layer))
        {
            return this.layerDict[layer];
        }
        if (this.layerDict.ContainsKey(BattleUILayer.None))
        {
            return this.layerDict[BattleUILayer.None];
        }
        return this.mTransform;
    }

    private void ShowHeader()
    {
        // A previous pooled header goes back to the pool before the new one spawns; one the pool
        // does not manage is simply replaced in the field.
        if (this.header != null)
        {
            if (ResourceManager.IsPoolManaged(this.header.gameObject))
            {
                ResourceManager.Unspawn(this.header.gameObject);
                this.header = null;
            }
        }
        GameObject spawnObject = Instance.Spawn("Prefabs/SceneBattle/UI/BattleUIHeader", BattleUILayer.MainUI);
        this.header = spawnObject.GetComponent<BattleUIHeader>();
        this.header.Initialize();
        UIRect spawnRect = spawnObject.GetComponent<UIRect>();
        // Anchors each edge to the matching edge of this object with a zero offset.
        var settingList = new List<NGUIToolsAOE.AnchorSetting>()
        {
            new NGUIToolsAOE.AnchorSetting(mTransform,NGUIToolsAOE.AnchorSlot.Left,NGUIToolsAOE.AnchorValue.Left,0),
            new NGUIToolsAOE.AnchorSetting(mTransform,NGUIToolsAOE.AnchorSlot.Right,NGUIToolsAOE.AnchorValue.Right,0),
            new NGUIToolsAOE.AnchorSetting(mTransform,NGUIToolsAOE.AnchorSlot.Bottom,NGUIToolsAOE.AnchorValue.Bottom,0),
            new NGUIToolsAOE.AnchorSetting(mTransform,NGUIToolsAOE.AnchorSlot.Top,NGUIToolsAOE.AnchorValue.Top,0)
        };
        NGUIToolsAOE.SetAnchors(spawnRect, settingList);
    }
    private void ShowFooter()
    {
        if (this.footer != null)
        {
            if (ResourceManager.IsPoolManaged(this.footer.gameObject))
            {
                ResourceManager.Unspawn(this.footer.gameObject);
                this.footer = null;
            }
        }
        GameObject spawnObject = Instance.Spawn("Prefabs/SceneBattle/UI/BattleUIFooter", BattleUILayer.MainUI);
        this.footer = spawnObject.GetComponent<BattleUIFooter>();
        this.footer.Initialize();
        UIRect spawnRect = spawnObject.GetComponent<UIRect>();
        // Same four-edge, zero-offset anchoring as the header.
        var settingList = new List<NGUIToolsAOE.AnchorSetting>()
        {
            new NGUIToolsAOE.AnchorSetting(mTransform,NGUIToolsAOE.AnchorSlot.Left,NGUIToolsAOE.AnchorValue.Left,0),
            new NGUIToolsAOE.AnchorSetting(mTransform,NGUIToolsAOE.AnchorSlot.Right,NGUIToolsAOE.AnchorValue.Right,0),
            new NGUIToolsAOE.AnchorSetting(mTransform,NGUIToolsAOE.AnchorSlot.Bottom,NGUIToolsAOE.AnchorValue.Bottom,0),
            new NGUIToolsAOE.AnchorSetting(mTransform,NGUIToolsAOE.AnchorSlot.Top,NGUIToolsAOE.AnchorValue.Top,0)
        };
        NGUIToolsAOE.SetAnchors(spawnRect, settingList);
    }

    private void ShowCameraZoomChanger()
    {
        if (this.zoomChanger != null)
        {
            if (ResourceManager.IsPoolManaged(this.zoomChanger.gameObject))
            {
                ResourceManager.Unspawn(this.zoomChanger.gameObject);
                this.zoomChanger = null;
            }
        }
        GameObject spawnObject = Instance.Spawn("Prefabs/SceneBattle/UI/CameraZoomChanger", BattleUILayer.SubUI);
        this.zoomChanger = spawnObject.GetComponent<BattleCameraZoomChanger>();
        UIRect spawnRect = spawnObject.GetComponent<UIRect>();
        // Left and Right both refer to the root's left side (offsets 35 and 67), and Bottom and
        // Top both refer to its bottom (26 and 274). The control therefore keeps a fixed 32 by 248
        // size near the lower-left corner.
        var settingList = new List<NGUIToolsAOE.AnchorSetting>()
        {
            new NGUIToolsAOE.AnchorSetting(mTransform,NGUIToolsAOE.AnchorSlot.Left,NGUIToolsAOE.AnchorValue.Left,35),
            new NGUIToolsAOE.AnchorSetting(mTransform,NGUIToolsAOE.AnchorSlot.Right,NGUIToolsAOE.AnchorValue.Left,67),
            new NGUIToolsAOE.AnchorSetting(mTransform,NGUIToolsAOE.AnchorSlot.Bottom,NGUIToolsAOE.AnchorValue.Bottom,26),
            new NGUIToolsAOE.AnchorSetting(mTransform,NGUIToolsAOE.AnchorSlot.Top,NGUIToolsAOE.AnchorValue.Bottom,274)
        };
        NGUIToolsAOE.SetAnchors(spawnRect, settingList);
    }

    public void ResetForRecreate()
    {
        // Forwards only to whichever of header and footer exist; the zoom changer is not included.
        if (this.header != null)
        {
            this.header.ResetForRecreate();
        }
        if (this.footer != null)
        {
            this.footer.ResetForRecreate();
        }
    }
}
