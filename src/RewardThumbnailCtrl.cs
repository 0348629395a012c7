/*
 * Builds and configures one reward icon from a shared prefab. Each static CreateRewardThumbnail
 * overload spawns the prefab and calls the matching Setup, and the overloads that take a direction
 * then call SetupBalloon. Every Setup copies the reward's sprite, amount, building civilization
 * and technology into fields and dispatches through SetupByElementType. That method first resets
 * the icon with Initialize, then fills either the normal node or the technology node and sizes and
 * shows it. The balloon setup stores a click handler that opens or closes a text or hero balloon
 * under balloonRoot. SetupBalloon re-enables the collider that Initialize disabled, so it must run
 * after Setup.
 */
using UnityEngine;
using System;

/// <summary>
/// 報酬（Resource, Character, Technology, Building, Item etc...) UI コンポーネント
/// </summary>
public class RewardThumbnailCtrl : MonoBehaviour
{
    // 報酬が電池 / ソーシャルポイント / 交換ポイント / 文明戦歴ポイントの場合に
    // アセットバンドルから指定して読み込むSpriteの名前
    private const string GemSpriteName = "item-gem";
    private const string SocialPointSpriteName = "item-point-social";
    private const string ProofPointSpriteName = "item-point-exchange";
    private const string CivilizationPointSpriteName = "item-point-tech";

    /// <summary>
    /// Widgets for the normal layout, which shows a main sprite and a quantity label; used by every
    /// element type except technology.
    /// </summary>
    [SerializeField] UIWidget normalNode;
    [SerializeField] BoxCollider normalCollider;
    [SerializeField] UISprite normalMainSprite;
    [SerializeField] UILabel quantityLabel;

    /// <summary>
    /// Widgets for the technology layout, which layers a background, a backlight, the main sprite
    /// and a class icon, with optional age or level labels.
    /// </summary>
    [SerializeField] UIWidget technologyNode;
    [SerializeField] BoxCollider technologyCollider;
    [SerializeField] UISprite techBackgroundSprite;
    [SerializeField] UISprite techLightSprite;
    [SerializeField] UISprite techMainSprite;
    [SerializeField] UISprite classIcon;
    [SerializeField] UILabel ageLabel;
    [SerializeField] UILabel levelLabel;

    /// <summary>
    /// Parent for the balloon; its height also sets the balloon's vertical offset.
    /// </summary>
    [SerializeField] UIWidget balloonRoot;

    /// <summary>
    /// The reward data copied in by Setup and read later by the SetupXxxThumbnail methods,
    /// including from load callbacks that may run after Setup has returned.
    /// </summary>
    Daughters.CategoryEnum category;
    string spriteName;
    int quantity;
    int? civilizationId; // if ElementType is Building
    DataModel.ITechnology technology;
    Vector2 iconSize;
    /// <summary>
    /// Depth already added to the child widgets; Setup shifts them only by the difference from this
    /// value, so calling Setup again on the same icon does not stack depths.
    /// </summary>
    int addedDepth;

    /// <summary>
    /// Set only by SetupRewardBalloon or SetupRewardHeroBalloon; stays null for element types that
    /// get no balloon, so a click then does nothing.
    /// </summary>
    System.Action onThumbnailClick;
    /// <summary>
    /// The balloon last opened by this icon, kept so that a second click or CloseBalloon can close
    /// it.
    /// </summary>
    BalloonBase balloon;

    #region Setup From Data

    /// <summary>
    /// 報酬 IRewardData からタイプ別に報酬アイコン（プレハブ）を生成して返す（戦歴画面などで使用）
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="parent">親Transform</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    public static GameObject CreateRewardThumbnail(
        IRewardData reward,
        Transform parent,
        Daughters.CategoryEnum category,
        Vector2 size,
        int depth
    )
    {
        // Spawn first, then Setup on the spawned component; the prefab is expected to carry a
        // RewardThumbnailCtrl.
        GameObject go = CreateRewardObject(parent, category);
        go.GetComponent<RewardThumbnailCtrl>().Setup(reward, category, size, depth);
        return go;
    }

    public static GameObject CreateRewardThumbnail(DataModel.IObjectiveRewardPack reward, Transform parent, Daughters.CategoryEnum category, Vector2 size, int depth)
    {
        GameObject go = CreateRewardObject(parent, category);
        go.GetComponent<RewardThumbnailCtrl>().Setup(reward, category, size, depth);
        return go;
    }
    #endregion Setup From Data

    #region Setup From Data with Balloon

    /// <summary>
    /// 報酬 IRewardData からタイプ別に報酬アイコン（プレハブ）を生成して返す（戦歴画面などで使用）
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="parent">親Transform</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    /// <param name="direction">吹き出しの位置</param>
    public static GameObject CreateRewardThumbnail(
        IRewardData reward,
        Transform parent,
        Daughters.CategoryEnum category,
        Vector2 size,
        int depth,
        CommonBalloonBase.ArrowDirection direction
    )
    {
        // Build the plain icon first, then add the balloon; reversed, the Initialize call inside
        // Setup would turn the collider that SetupBalloon enabled back off.
        GameObject go = CreateRewardThumbnail(reward, parent, category, size, depth);
        go.GetComponent<RewardThumbnailCtrl>().SetupBalloon(reward, direction);
        return go;
    }

    public static GameObject CreateRewardThumbnail(
        DataModel.IObjectiveRewardPack reward,
        Transform parent,
        Daughters.CategoryEnum category,
        Vector2 size,
        int depth,
        CommonBalloonBase.ArrowDirection direction
    )
    {
        GameObject go = CreateRewardThumbnail(reward, parent, category, size, depth);
        go.GetComponent<RewardThumbnailCtrl>().SetupBalloon(reward, direction);
        return go;
    }

    /// <summary>
    /// 報酬 ISyncReward からタイプ別に報酬アイコン（プレハブ）を生成して返す（戦歴画面などで使用）
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="parent">親Transform</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    /// <returns></returns>
    public static GameObject CreateRewardThumbnail(DataModel.ISyncReward reward, Transform parent, Daughters.CategoryEnum category, Vector2 size, int depth)
    {
        var go = CreateRewardObject(parent, category);
        go.GetComponent<RewardThumbnailCtrl>().Setup(reward, category, size, depth);
        return go;
    }

    /// <summary>
    /// 報酬 ISyncReward からタイプ別に報酬アイコン（プレハブ）を生成して返す（戦歴画面などで使用）
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="parent">親Transform</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    /// <param name="direction">吹き出しの位置</param>
    public static GameObject CreateRewardThumbnail(
        DataModel.ISyncReward reward,
        Transform parent,
        Daughters.CategoryEnum category,
        Vector2 size,
        int depth,
        CommonBalloonBase.ArrowDirection direction
    )
    {
        GameObject go = CreateRewardThumbnail(reward, parent, category, size, depth);
        go.GetComponent<RewardThumbnailCtrl>().SetupBalloon(reward, direction);
        return go;
    }

    /// <summary>
    /// 報酬 ICampaignReward からタイプ別に報酬アイコン（プレハブ）を生成して返す（戦歴画面などで使用）
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="parent">親Transform</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    public static GameObject CreateRewardThumbnail(DataModel.ICampaignReward reward, Transform parent, Daughters.CategoryEnum category, Vector2 size, int depth)
    {
        var go = CreateRewardObject(parent, category);
        go.GetComponent<RewardThumbnailCtrl>().Setup(reward, category, size, depth);
        return go;
    }

    /// <summary>
    /// 報酬 ICampaignReward からタイプ別に報酬アイコン（プレハブ）を生成して返す（戦歴画面などで使用）
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="parent">親Transform</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    /// <param name="direction">吹き出しの位置</param>
    public static GameObject CreateRewardThumbnail(
        DataModel.ICampaignReward reward,
        Transform parent,
        Daughters.CategoryEnum category,
        Vector2 size,
        int depth,
        CommonBalloonBase.ArrowDirection direction
    )
    {
        GameObject go = CreateRewardThumbnail(reward, parent, category, size, depth);
        go.GetComponent<RewardThumbnailCtrl>().SetupBalloon(reward, direction);
        return go;
    }

    /// <summary>
    /// 報酬 BattleResult.OtherReward からタイプ別に報酬アイコン（プレハブ）を生成して返す（戦歴画面などで使用）
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="parent">親Transform</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    public static GameObject CreateRewardThumbnail(BattleResult.OtherReward reward, Transform parent, Daughters.CategoryEnum category, Vector2 size, int depth)
    {
        // BattleResult.OtherReward has no balloon overload, so its icons never get a click
        // handler.
        var go = CreateRewardObject(parent, category);
        go.GetComponent<RewardThumbnailCtrl>().Setup(reward, category, size, depth);
        return go;
    }
    #endregion Setup From Data with Balloon


    #region Setup From Data without Balloon

    /// <summary>
    /// 技術データ ITechnology からタイプ別に報酬アイコン（プレハブ）を生成して返す（ブーストポップアップなどで使用）
    /// </summary>
    /// <param name="reward">技術情報</param>
    /// <param name="parent">親Transform</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    public static GameObject CreateRewardThumbnail(DataModel.ITechnology reward, Transform parent, Daughters.CategoryEnum category, Vector2 size, int depth)
    {
        // Used for technology icons that do not come from a reward, so only the technology,
        // category, size and depth are set.
        var go = CreateRewardObject(parent, category);
        go.GetComponent<RewardThumbnailCtrl>().Setup(reward, category, size, depth);
        return go;
    }

    /// <summary>
    /// 報酬 IRewardData を設定してアイコンを生成する
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    public void Setup(IRewardData reward, Daughters.CategoryEnum category, Vector2 size, int depth)
    {
        this.category = category;
        this.spriteName = reward.SpriteName;
        this.quantity = reward.Amount;
        // civilizationId stays null when the reward carries no building; only the building layout
        // reads it, to choose the atlas.
        this.civilizationId = (reward.Building != null) ? reward.Building.civilization_m_id : null;
        this.technology = reward.Technology;
        this.iconSize = size;
        // The layout is chosen and built before the depth shift, so the shift also covers widgets
        // that this call has just activated.
        SetupByElementType(reward.ElementType);

        // Example: the first Setup with depth 10 shifts by 10 - 0 = 10; a later Setup with depth
        // 15 shifts by only 15 - 10 = 5, leaving the total at 15.
        NGUIToolsAOE.IncrWidgetDepthsBy(transform, depth - addedDepth);
        addedDepth = depth;
    }

    public void Setup(DataModel.IObjectiveRewardPack reward, Daughters.CategoryEnum category, Vector2 size, int depth)
    {
        this.category = category;
        this.spriteName = reward.Graphic;
        this.quantity = reward.Amount;
        this.civilizationId = (reward.Building != null) ? reward.Building.civilization_m_id : null;
        this.technology = reward.Technology;
        this.iconSize = size;
        SetupByElementType(reward.GameElementType);

        NGUIToolsAOE.IncrWidgetDepthsBy(transform, depth - addedDepth);
        addedDepth = depth;
    }

    /// <summary>
    /// 報酬 ISyncReward を設定してアイコンを生成する
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    public void Setup(DataModel.ISyncReward reward, Daughters.CategoryEnum category, Vector2 size, int depth)
    {
        this.category = category;
        this.spriteName = reward.SpriteName;
        this.quantity = reward.Amount;
        this.civilizationId = (reward.Building != null) ? reward.Building.civilization_m_id : null;
        this.technology = reward.Technology;
        this.iconSize = size;
        SetupByElementType(reward.ElementType);

        NGUIToolsAOE.IncrWidgetDepthsBy(transform, depth - addedDepth);
        addedDepth = depth;
    }

    /// <summary>
    /// 報酬 ICampaignReward を設定してアイコンを生成する
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    public void Setup(DataModel.ICampaignReward reward, Daughters.CategoryEnum category, Vector2 size, int depth)
    {
        this.category = category;
        this.spriteName = reward.SpriteName;
        this.quantity = reward.Amount;
        this.civilizationId = (reward.Building != null) ? reward.Building.civilization_m_id : null;
        this.technology = reward.Technology;
        this.iconSize = size;
        SetupByElementType(reward.ElementType);

        NGUIToolsAOE.IncrWidgetDepthsBy(transform, depth - addedDepth);
        addedDepth = depth;
    }

    /// <summary>
    /// 報酬 BattleResult.OtherReward を設定してアイコンを生成する
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    public void Setup(BattleResult.OtherReward reward, Daughters.CategoryEnum category, Vector2 size, int depth)
    {
        this.category = category;
        this.quantity = reward.Amount;
        this.technology = reward.Technology;
        this.iconSize = size;

        // OtherReward has no element type of its own, so this switch maps each reward type to a
        // sprite name and a GameElementType.
        Sisters.GameElementType type;
        switch (reward.Type)
        {
            case BattleResult.OtherReward.RewardType.Gem:
                // Currency-like rewards (gem, social, exchange, civilization point) use the fixed
                // sprite names declared at the top of the class.
                spriteName = GemSpriteName;
                type = Sisters.GameElementType.money;
                break;

            case BattleResult.OtherReward.RewardType.SocialPoint:
                spriteName = SocialPointSpriteName;
                type = Sisters.GameElementType.social_point;
                break;

            case BattleResult.OtherReward.RewardType.ProofPoint:
                spriteName = ProofPointSpriteName;
                type = Sisters.GameElementType.proof_point;
                break;

            case BattleResult.OtherReward.RewardType.CivilizationPoint:
                spriteName = CivilizationPointSpriteName;
                type = Sisters.GameElementType.civilization_point;
                break;
                
            case BattleResult.OtherReward.RewardType.Hero:
                spriteName = reward.Hero.SpriteName;
                type = Sisters.GameElementType.hero;
                break;

            case BattleResult.OtherReward.RewardType.Technology:
                // spriteName is left untouched because the technology layout takes its sprite from
                // technology.Graphic instead.
                type = Sisters.GameElementType.technology;
                break;

            case BattleResult.OtherReward.RewardType.Item:
                spriteName = reward.Item.Graphic;
                type = Sisters.GameElementType.item;
                break;

            case BattleResult.OtherReward.RewardType.Title:
                spriteName = reward.TitleReward.Graphic;
                type = Sisters.GameElementType.person_title;
                break;

            default:
                // An unknown type hides both layouts and returns before the depth shift, so
                // addedDepth keeps its previous value.
                Initialize();
                Debug.LogError("invalid reward type. OtherReward.RewardType=" + reward.Type);
                return;
        }

        SetupByElementType(type);

        NGUIToolsAOE.IncrWidgetDepthsBy(transform, depth - addedDepth);
        addedDepth = depth;
    }

    /// <summary>
    /// 技術データ ITechnology を設定してアイコンを生成する
    /// </summary>
    /// <param name="tech">技術情報</param>
    /// <param name="category">Daughters用Category</param> 
    /// <param name="size">ワールド空間でのサイズ</param>
    /// <param name="depth">depth（子要素のdepthを調整する基準値。親以下の子要素すべてに対してdepthに足して調整する）</param>
    public void Setup(DataModel.ITechnology tech, Daughters.CategoryEnum category, Vector2 size, int depth)
    {
        // spriteName and quantity are not set here; the technology layout does not read them.
        this.category = category;
        this.technology = tech;
        this.iconSize = size;
        SetupByElementType(Sisters.GameElementType.technology);

        NGUIToolsAOE.IncrWidgetDepthsBy(transform, depth - addedDepth);
        addedDepth = depth;
    }
    #endregion Setup From Data without Balloon


    /// <summary>
    /// 吹き出し付きで報酬を設定してアイコンを生成する
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="direction">吹き出しの位置</param>
    public void SetupBalloon(DataModel.ICampaignReward reward, CommonBalloonBase.ArrowDirection direction)
    {
        // Only hero, person title, alliance emblem and technology rewards get a balloon. For any
        // other type the collider stays disabled and no handler is stored.
        switch (reward.ElementType)
        {
            case Sisters.GameElementType.hero:
                normalCollider.enabled = true;
                SetupRewardHeroBalloon(reward.Hero, direction);
                break;
            case Sisters.GameElementType.person_title:
                normalCollider.enabled = true;
                // The balloon text comes from a dictionary format string, with the reward name
                // filled into its placeholder.
                SetupRewardBalloon(string.Format(DMUtility.GetDicMappedString("REWARD_BALLOON_PERSON_TITLE"), reward.Name), direction);
                break;
            case Sisters.GameElementType.alliance_emblem:
                normalCollider.enabled = true;
                SetupRewardBalloon(string.Format(DMUtility.GetDicMappedString("REWARD_BALLOON_ALLIANCE_EMBLEM"), reward.Name), direction);
                break;
            case Sisters.GameElementType.technology:
                // Technology icons use the technology node, so its collider is the one that must
                // receive the click.
                technologyCollider.enabled = true;
                SetupRewardBalloon(DMUtility.GetTechnologyFullName(reward.Technology.TechnologyListLVDown()), direction);
                break;
        }
    }

    /// <summary>
    /// 吹き出し付きで報酬を設定してアイコンを生成する
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="direction">吹き出しの位置</param>
    public void SetupBalloon(IRewardData reward, CommonBalloonBase.ArrowDirection direction)
    {
        switch (reward.ElementType)
        {
            case Sisters.GameElementType.hero:
                normalCollider.enabled = true;
                SetupRewardHeroBalloon(reward.Hero, direction);
                break;
            case Sisters.GameElementType.person_title:
                normalCollider.enabled = true;
                SetupRewardBalloon(string.Format(DMUtility.GetDicMappedString("REWARD_BALLOON_PERSON_TITLE"), reward.Name), direction);
                break;
            case Sisters.GameElementType.alliance_emblem:
                normalCollider.enabled = true;
                SetupRewardBalloon(string.Format(DMUtility.GetDicMappedString("REWARD_BALLOON_ALLIANCE_EMBLEM"), reward.Name), direction);
                break;
            case Sisters.GameElementType.technology:
                technologyCollider.enabled = true;
                SetupRewardBalloon(DMUtility.GetTechnologyFullName(reward.Technology.TechnologyListLVDown()), direction);
                break;
        }
    }

    /// <summary>
    /// 吹き出し付きで報酬を設定してアイコンを生成する
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="direction">吹き出しの位置</param>
    public void SetupBalloon(DataModel.IObjectiveRewardPack reward, CommonBalloonBase.ArrowDirection direction)
    {
        switch (reward.GameElementType)
        {
            case Sisters.GameElementType.hero:
                normalCollider.enabled = true;
                SetupRewardHeroBalloon(reward.Hero, direction);
                break;
            case Sisters.GameElementType.person_title:
                normalCollider.enabled = true;
                SetupRewardBalloon(string.Format(DMUtility.GetDicMappedString("REWARD_BALLOON_PERSON_TITLE"), reward.Name), direction);
                break;
            case Sisters.GameElementType.alliance_emblem:
                normalCollider.enabled = true;
                SetupRewardBalloon(string.Format(DMUtility.GetDicMappedString("REWARD_BALLOON_ALLIANCE_EMBLEM"), reward.Name), direction);
                break;
            case Sisters.GameElementType.technology:
                technologyCollider.enabled = true;
                SetupRewardBalloon(DMUtility.GetTechnologyFullName(reward.Technology.TechnologyListLVDown()), direction);
                break;
        }
    }

    /// <summary>
    /// 吹き出し付きで報酬を設定してアイコンを生成する
    /// </summary>
    /// <param name="reward">報酬情報</param>
    /// <param name="direction">吹き出しの位置</param>
    public void SetupBalloon(DataModel.ISyncReward reward, CommonBalloonBase.ArrowDirection direction)
    {
        switch (reward.ElementType)
        {
            case Sisters.GameElementType.hero:
                normalCollider.enabled = true;
                SetupRewardHeroBalloon(reward.Hero, direction);
                break;
            case Sisters.GameElementType.person_title:
                normalCollider.enabled = true;
                SetupRewardBalloon(string.Format(DMUtility.GetDicMappedString("REWARD_BALLOON_PERSON_TITLE"), reward.Name), direction);
                break;
            case Sisters.GameElementType.alliance_emblem:
                normalCollider.enabled = true;
                SetupRewardBalloon(string.Format(DMUtility.GetDicMappedString("REWARD_BALLOON_ALLIANCE_EMBLEM"), reward.Name), direction);
                break;
            case Sisters.GameElementType.technology:
                technologyCollider.enabled = true;
                SetupRewardBalloon(DMUtility.GetTechnologyFullName(reward.Technology.TechnologyListLVDown()), direction);
                break;
        }
    }


    /// <summary>
    /// クリック時に呼び出す
    /// </summary>
    public void OnThumbnailClick()
    {
        // Does nothing until a balloon setup has stored a handler.
        if (onThumbnailClick != null)
        {
            onThumbnailClick();
        }
    }

    /// <summary>
    /// 吹き出しを閉じる
    /// </summary>
    public void CloseBalloon()
    {
        // Nothing to do when no balloon has been opened or the balloon has already been detached
        // from a parent.
        if (balloon == null || balloon.ParentTransform == null)
        {
            return;
        }

        // 同じアイコンを開いている吹き出しだと表示の修正ができないので吹き出しを閉じる
        if (balloon.ParentTransform == balloonRoot.transform)
        {
            // Only a balloon still parented to this icon's balloonRoot is closed; a balloon that
            // has moved to another parent is left alone.
            balloon.Close(true, true);
            balloon = null;
        }
    }

    #region Private methods
    static GameObject CreateRewardObject(Transform parent, Daughters.CategoryEnum cate)
    {
		// Registers a synchronous load request only when ResourceManager.ReserveIfContains reports
		// the prefab missing, so the Spawn below always finds it loaded.
		if ( ! ResourceManager.ReserveIfContains("Prefabs/Common/UI/CommonRewardIcon"))
		{
	        ResourceManager.AddLoadRequest(
	            "Prefabs/Common/UI/CommonRewardIcon",
	            Daughters.PriorityEnum.Synchronous,
	            Daughters.LifeTimeEnum.OnLevelChange);
		}

        // The spawned object lives under parent and is tracked with the caller's category.
        return ResourceManager.Spawn("Prefabs/Common/UI/CommonRewardIcon", parent, cate);
    }

    /// <summary>
    /// ElementType に応じたセットアップ処理
    /// </summary>
    void SetupByElementType(Sisters.GameElementType type)
    {
        // Resetting first means that setting up an icon again, for example switching from
        // technology to item, does not leave the previous layout visible.
        Initialize();

        switch (type)
        {
            case Sisters.GameElementType.alliance_emblem:
                SetupEmblemThumbnail();
                break;
            case Sisters.GameElementType.building:
                SetupBuildingThumbnail();
                break;
            case Sisters.GameElementType.hero:
                SetupHeroThumbnail();
                break;
            case Sisters.GameElementType.technology:
                SetupTechnologyThumbnail();
                break;
            // Every type without its own case (items, currencies, person titles and so on) uses
            // the item atlas layout.
            default:
                SetupStandardThumbnail();
                break;
        }
    }

    /// <summary>
    /// SetupByElementType 前に呼び出す共通の初期化処理
    /// </summary>
    void Initialize()
    {
        // Both technology labels start hidden; SetupTechnologyThumbnail turns back on at most one
        // of them.
        ageLabel.gameObject.SetActive(false);
        levelLabel.gameObject.SetActive(false);
        // Unit scale is restored before SetupSizeAndActivate computes a new scale, so scales from
        // earlier setups or from outside code do not compound.
        technologyNode.transform.localScale = Vector3.one; // 外からLocalScaleを変えていることがあるので1に戻す

        technologyNode.gameObject.SetActive(false);
        normalNode.gameObject.SetActive(false);
        // Both colliders start disabled; only SetupBalloon enables one, so an icon without a
        // balloon takes no clicks.
        normalCollider.enabled = false;
        technologyCollider.enabled = false;
    }

    /// <summary>
    /// メインとなるスプライトに Atlas と SpriteName を設定する
    /// convenience UISprite SetAtlasSprite に渡したかったが、 SpriteName の正常化ができないので
    /// Load方法は最適化されていないが、ロードから生成までしてしまいメインスプライトにはSpriteNameの正常化をかけておく
    /// </summary>
    /// <param name="bundlePath">アセットバンドルのパス</param>
    /// <param name="spName">スプライト名</param>
    /// <param name="isTech">テクノロジーのメインスプライトか</param>
    void SetupMainSprite(string bundlePath, string spName, bool isTech)
    {
        // isTech picks which main sprite receives the atlas; the normal and technology layouts
        // each have their own.
        UISprite target = isTech ? techMainSprite : normalMainSprite;

		// When the atlas bundle is already available, the atlas and sprite are assigned at once.
		if (ResourceManager.ReserveIfContains(bundlePath))
        {
            target.atlas = ResourceManager.Get<GameObject>(bundlePath, category).GetComponent<UIAtlas>();
            target.spriteName = spName;
        }
        else
        {
            // While the atlas loads, the sprite is cleared so it does not keep a previous reward's
            // image.
            target.atlas = null;
            target.spriteName = string.Empty;
            ResourceManager.AddLoadRequest<GameObject>(
                bundlePath,
                Daughters.PriorityEnum.Asynchronous,
                Daughters.LifeTimeEnum.OnLevelChange,
                (type, name) => {
                    // Once the load finishes, the method runs again; the bundle is then found and
                    // the atlas is assigned in the first branch.
                    SetupMainSprite(bundlePath, spName, isTech);
                });
        }
    }

    /// <summary>
    /// 報酬数ラベルをセットアップする
    /// </summary>
    void SetupQuantityLabel(int q)
    {
        // The quantity is shown as a plain integer with no formatting; a zero amount shows "0".
        quantityLabel.text = q.ToString();
    }

    /// <summary>
    /// メインノードのサイズを設定しメインノードをアクティブにする
    /// </summary>
    void SetupSizeAndActivate(bool isTechnology)
    {
        if (isTechnology)
        {
            // The technology node keeps its designed size and is scaled instead. Example: iconSize
            // (100, 100) on a 200x200 node gives a local scale of (0.5, 0.5, 1).
            Vector2 currentSize = technologyNode.localSize;
            // A zero-sized node would divide by zero, so its scale is left at the unit value set
            // by Initialize.
            if (currentSize.x > 0 && currentSize.y > 0)
            {
                float x = iconSize.x / currentSize.x;
                float y = iconSize.y / currentSize.y;
                technologyNode.transform.localScale = new Vector3(x, y, 1);
            }

            normalNode.gameObject.SetActive(false);
            technologyNode.gameObject.SetActive(true);
        }
        else
        {
            // The normal node is resized in whole pixels; the float size is truncated, so 99.7
            // becomes 99.
            normalNode.SetDimensions((int)iconSize.x, (int)iconSize.y);

            technologyNode.gameObject.SetActive(false);
            normalNode.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 標準的なアイコンをセットアップする
    /// </summary>
    void SetupStandardThumbnail()
    {
        // Standard rewards draw from the item atlas by sprite name.
        SetupMainSprite("Prefabs/Atlas/ui-ItemAtlas", spriteName, false);
        SetupQuantityLabel(quantity);
        SetupSizeAndActivate(false);
    }
    /// <summary>
    /// 同盟シンボルのアイコンをセットアップする
    /// </summary>
    void SetupEmblemThumbnail()
    {
        // Emblems use the same layout as standard rewards but draw from the emblem atlas.
        SetupMainSprite("Prefabs/Atlas/ui-EmblemAtlas", spriteName, false);
        SetupQuantityLabel(quantity);
        SetupSizeAndActivate(false);
    }

    /// <summary>
    /// 建物アイコンのセットアップをする
    /// </summary>
    void SetupBuildingThumbnail()
    {
        // The bundle and atlas names depend on civilizationId, so buildings from different
        // civilizations load different atlases.
        string assetBundleName = DMUtility.GetBuildingAssetBundleName(civilizationId);
        string atlasName = DMUtility.GetBuildingAtlasName(civilizationId);
        string bundlePath = DMUtility.AssetBundlePathOf(assetBundleName, atlasName);
        SetupMainSprite(bundlePath, spriteName, false);

        SetupQuantityLabel(quantity);
        SetupSizeAndActivate(false);
    }
    
    /// <summary>
    /// 将軍アイコンのセットアップをする
    /// </summary>
    void SetupHeroThumbnail()
    {
        // Hero thumbnails load through LoadThumbnailHelper. The callback reads the fields when it
        // runs, and the atlas is looked up by the same spriteName that is then set on the sprite.
        LoadThumbnailHelper.Load(() => {
            normalMainSprite.gameObject.SetActive(true);
            normalMainSprite.atlas = LoadThumbnailHelper.Get(spriteName, category);
            normalMainSprite.spriteName = spriteName;
        });

        SetupQuantityLabel(quantity);
        SetupSizeAndActivate(false);
    }

    /// <summary>
    /// 技術アイコンのセットアップをする
    /// </summary>
    void SetupTechnologyThumbnail()
    {
        // Background, backlight, main sprite and class icon all come from the technology's own
        // data and are set on every call.
        var graphics = technology.GetTechnologyGridGraphics();
        techBackgroundSprite.spriteName = graphics.BackgroundGraphic;
        techLightSprite.spriteName = Sisters.EnumExtension.GetTechnologyBacklightName(technology.Category, technology.Level);
        SetupMainSprite(DMUtility.TechnologyAtlasBundlePath(technology.Category, technology.CommonBundle), technology.Graphic, true);
        classIcon.spriteName = graphics.ClassIconGraphic;
        
        // Age-unlock technologies in the building_level_unlock category show EffectFactor as a
        // level number, truncated toward zero, so 3.0 shows "3".
        if (technology.IsAgeUnlockTechnology && technology.Category == Sisters.TechnologyCategory.building_level_unlock)
        {
            levelLabel.text = ((int)technology.EffectFactor).ToString();
            levelLabel.gameObject.SetActive(true);
        }
        else if (technology.Level > 0)
        {
            // Other technologies with a level above zero show the dictionary's age word, a space
            // and the age as a Roman numeral. Level 0 shows neither label.
            ageLabel.gameObject.SetActive(true);
            ageLabel.text = DMUtility.GetDicMappedString("COMMON_AGE") + " " + DMUtility.AgeToRomanNum(technology.Age);
        }

        SetupSizeAndActivate(true);
    }


    /// <summary>
    /// アイコンに吹き出しを表示する報酬をセットアップする
    /// </summary>
    void SetupRewardBalloon(string text, CommonBalloonBase.ArrowDirection direction)
    {
        // ボタンクリック時に呼び出す
        onThumbnailClick = delegate() {

            // クリック時に吹き出しを閉じる
            if (balloon != null && balloon.ParentTransform == balloonRoot.transform)
            {
                // A click while this icon's own balloon is open closes it and clears the field, so
                // clicks toggle the balloon.
                balloon.Close(true, false);
                balloon = null;
                return;
            }

            // The balloon opens under balloonRoot, offset down by half its height; a root 80 units
            // tall gives an offset of (0, -40, 0).
            balloon = CommonBalloonBase.ShowReward(
                text,
                balloonRoot.transform,
                direction,
                new Vector3(0, -balloonRoot.localSize.y / 2, 0)
            );
            balloon.Open();
        };
    }

    /// <summary>
    /// アイコンに吹き出しを表示する将軍の報酬をセットアップする
    /// </summary>
    void SetupRewardHeroBalloon(DataModel.IHero hero, CommonBalloonBase.ArrowDirection direction)
    {
        // ボタンクリック時に呼び出す
        onThumbnailClick = delegate() {

            // クリック時に吹き出しを閉じる
            if (balloon != null && balloon.ParentTransform == balloonRoot.transform)
            {
                // Same toggle as the text balloon: a second click closes the balloon that is still
                // parented here.
                balloon.Close(true, false);
                balloon = null;
                return;
            }

            // The balloon is built from the hero object captured at setup time rather than from
            // text.
            balloon = CommonBalloonBase.ShowRewardHero(
                hero,
                balloonRoot.transform,
                direction,
                new Vector3(0 , -balloonRoot.localSize.y / 2)
            );
            balloon.Open();
        };
    }
    #endregion Private methods
}
