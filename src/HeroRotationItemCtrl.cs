/*
 * Drives one mesh item of a circular hero carousel. Whenever the item's index changes, it fetches
 * that hero's display flags from a HeroSelectCtrl and swaps the hero texture, the new, in-deck and
 * sell-selected icons, and the grey-out tint. SetUp must be called first to store the list info,
 * the item's material and the aura material, and to load the two atlases; until then, index
 * changes are ignored. PlayHeroChangeEffect tweens the aura's progress and scale and then runs a
 * callback. Dispose hides everything and detaches from the item.
 */
using System;
using System.Collections;
using UnityEngine;

public class HeroRotationItemCtrl : MonoBehaviour
{
	#region Inspector serialized members
	[SerializeField] float effectDuration = 0.3f;
	[SerializeField] float effectScale = 1.2f;
	[SerializeField] GameObject aura;
	[SerializeField] GameObject iconSelected;
	[SerializeField] GameObject iconInDeck;
	[SerializeField] GameObject iconNew;
	[SerializeField] UIButtonAOE button;
	[SerializeField] UICircularListItem item;
	#endregion


	#region Private members
	HeroSelectCtrl heroListInfo;
	Material material;
	Material auraMaterial;
	UIAtlas deckAtlas;
	UIAtlas commonAtlas;
	Action tweenCallback;
	/// <summary>
	/// Half-brightness opaque grey, applied to the hero and in-deck icon materials for greyed-out
	/// heroes.
	/// </summary>
	readonly Color grayoutColor = new Color(0.500f, 0.500f, 0.500f, 1.000f);
	#endregion


	#region Public members
	/// <summary>
	/// Receives the item's current list index, not a hero ID.
	/// </summary>
	public Action<int> OnHeroClickCallback;
	#endregion


	#region MonoBehavior methods
	void OnEnable()
	{
		// Refreshes at once for the current index before subscribing; the old-index argument of 0
		// is not read.
		this.OnIndexChanged(this.item, 0);
		this.item.onIndexChanged += this.OnIndexChanged;
	}

	void OnDisable()
	{
		// Removing the handler again after Dispose has removed it is harmless for a C# event.
		this.item.onIndexChanged -= this.OnIndexChanged;
	}
	#endregion


	#region NGUI delegate methods
	/// <summary>
	/// ボタンクリック時コールバック.
	/// </summary>
	public void OnHeroClick()
	{
		if (this.OnHeroClickCallback == null) { return; }
		this.OnHeroClickCallback(this.item.Index);
	}
	#endregion


	#region Public methods
	/// <summary>
	/// ヒーローの表示に利用するマテリアルや、
	/// 表示切替用のヒーローリスト情報クラスを登録する初期化処理.
	/// </summary>
	/// <param name="heroListInfo">表示切替用ヒーローリスト情報クラス</param>
	public void SetUp(HeroSelectCtrl heroListInfo)
	{
		// Re-enabled here because Dispose disables the renderer. Unity's renderer.material gives
		// this object its own material instance, so texture and color changes affect only this
		// item.
		this.renderer.enabled = true;

		// ヒーローの画像が貼り付けられたマテリアルの取得・メモ
		this.material = this.renderer.material;
		// リスト情報クラスのメモ
		this.heroListInfo = heroListInfo;
		// エフェクト用オーラのマテリアル
		this.auraMaterial = this.aura.renderer.material;

		this.deckAtlas = Resources.Load<UIAtlas>("Prefabs/Atlas/ui-DeckAtlas");
		this.commonAtlas = Resources.Load<UIAtlas>("Prefabs/Atlas/ui-CommonAtlas");
	}

	public void PlayHeroChangeEffect(Action callback)
	{
		// オーラのメッシュにヒーローのイラストを割り当てる
		this.auraMaterial.mainTexture = this.material.mainTexture;
		// 終了時コールバック
		this.tweenCallback = callback;

		// The alpha tween drives the aura shader's _Progress from 0 to 1 through OnTweenAlpha,
		// called by message name, and only this tween carries the completion handler. The scale
		// tween runs over the same duration, from 1 to effectScale (1.2 by default).
		var args = new Hashtable();
		args["from"] = 0.0f;
		args["to"] = 1.0f;
		args["time"] = this.effectDuration;
		args["onupdate"] = "OnTweenAlpha";
		args["oncomplete"] = "OnTweenCompleted";
		iTween.ValueTo(this.gameObject, args);
		
		args = new Hashtable();
		args["from"] = Vector3.one;
		args["to"] = new Vector3(this.effectScale, this.effectScale, this.effectScale);
		args["time"] = this.effectDuration;
		args["onupdate"] = "OnTweenScale";
		iTween.ValueTo(this.gameObject, args);
	}

	public void Dispose()
	{
		this.renderer.enabled = false;
		this.aura.SetActive(false);
		this.iconNew.SetActive(false);
		this.iconInDeck.SetActive(false);
		this.iconSelected.SetActive(false);

		// With the list info cleared, later OnIndexChanged calls return early until SetUp runs
		// again.
		this.heroListInfo = null;
		this.item.onIndexChanged -= this.OnIndexChanged;
	}
	#endregion


	#region Private methods
	/// <summary>
	/// ヒーローを貼るメッシュのマテリアルを更新する処理.
	/// </summary>
	/// <param name="item">メッシュオブジェクト(UICircularListItem）</param>
	/// <param name="old">古いインデックス</param>
	void OnIndexChanged(UICircularListItem item, int old)
	{
		// 初期化済みならテクスチャ・アイコン等の更新
		if (this.heroListInfo == null) { return; }

		// 範囲外インデックスの場合は何もしない
		var heroData = this.heroListInfo.GetHeroData(item.Index);
		// GetHeroData returns null for an index outside the list, and the previous texture and
		// icons then stay on the mesh.
		if (heroData == null) { return; }

		// 以下更新前提（リストの範囲内の場合）
		this.aura.SetActive(true);

		// ヒーローテクスチャ更新
		this.material.mainTexture = ResourceManager.Get<Texture2D>(
			string.Format("{0}|{1}", DMUtility.HeroSpriteToAssetBundle(heroData.Hero.SpriteName), heroData.Hero.SpriteName),
			Daughters.CategoryEnum.Default);
		
		// New Soldier の表示
		if (heroData.IsNew)
		{
			this.iconNew.renderer.material.mainTexture = this.commonAtlas.texture;
			// Each icon swaps its mesh UVs to the named sprite's region of the atlas, so the icon
			// material's texture has to be that same atlas texture, which is set just above.
			this.iconNew.GetComponent<MeshFilter>().mesh.uv = NGUIToolsAOE.GetTextureUVFromAtlas(this.commonAtlas, "img-new-list-vertical");
			this.iconNew.SetActive(true);
		}
		else
		{
			this.iconNew.SetActive(false);
		}

		// In Deck中の兵士の表示
		if (heroData.IsInDeck)
		{
			this.iconInDeck.renderer.material.mainTexture = this.deckAtlas.texture;
			this.iconInDeck.GetComponent<MeshFilter>().mesh.uv = NGUIToolsAOE.GetTextureUVFromAtlas(this.deckAtlas, "img-deck-assigned");
			this.iconInDeck.SetActive(true);
		}
		else
		{
			this.iconInDeck.SetActive(false);
		}

		// 売却選択された兵士の表示
		if (heroData.IsSelectedHero)
		{
			this.iconSelected.renderer.material.mainTexture = this.deckAtlas.texture;
			this.iconSelected.GetComponent<MeshFilter>().mesh.uv = NGUIToolsAOE.GetTextureUVFromAtlas(this.deckAtlas, "img-hero-sell-check");
			this.iconSelected.SetActive(true);
		}
		else
		{
			this.iconSelected.SetActive(false);
		}

		// グレーアウト表示
		if (heroData.GrayOutInDeck)
		{
			// Only the hero material and the in-deck icon are tinted; the new and selected icons
			// keep their color.
			this.material.color = this.grayoutColor;
			this.iconInDeck.renderer.material.color = this.grayoutColor;
		}
		else
		{
			this.material.color = Color.white;
			this.iconInDeck.renderer.material.color = Color.white;
		}
	}

	void OnTweenAlpha(float value)
	{
		this.auraMaterial.SetFloat("_Progress", value);
	}

	void OnTweenScale(Vector3 value)
	{
		this.aura.transform.localScale = value;
	}

	void OnTweenCompleted()
	{
		// Sets _Progress to exactly 1 at the end, then calls the callback and clears it, so it
		// runs once per effect.
		this.auraMaterial.SetFloat("_Progress", 1f);

		if (this.tweenCallback != null)
		{
			this.tweenCallback();
			this.tweenCallback = null;
		}
	}
	#endregion
}
