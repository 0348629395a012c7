/*
 * Forms the base of each ring menu item. Awake finds the UIButtonEvent in the children, takes the
 * button and the animation from the same object, and routes click and long tap to the abstract
 * OnMenuClick and OnMenuLongTap. An item without a UIButtonEvent keeps a null button.
 * SetBattleResourceSprite draws a cost into the fixed digit sprites. SetThumbnail installs a
 * per-instance material, which OnClose destroys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle.UI
{
	/// <summary>
	/// リングメニューのベース（フィールドシーン上に配置されている、対象をぐるぐる囲むメニュー）
	/// </summary>
	public abstract class RingMenuItemBase : MonoBehaviour
	{
		/// <summary>
		/// リングメニュー内で使われるアイテムの基本クラス
		/// </summary>
		protected UIButtonAOE button;
		protected UIButtonAnimation buttonAnimation;
		protected UIButtonEvent buttonEvent;
		[SerializeField]
		private UISprite[] spriteBR = new UISprite[3];　//!< BR(もしくはCP)の値を他UIコンポーネントと切り分けて更新を行う
		private UIDoubleSprite doubleSprite;

		private GameObject mGameObject;
		/// <summary>
		/// Both accessors look up the component on first use and reuse it afterwards.
		/// </summary>
		protected GameObject CachedGameObject { get { return mGameObject ?? (mGameObject = gameObject); } }

		private Transform mTransform;
		protected Transform CachedTransform { get { return mTransform ?? (mTransform = transform); } }

		protected int CurrentBR { get; private set; }

		protected static readonly Color halfAlpha = new Color(1, 1, 1, 0.5f);

		/// <summary>
		/// メニュー選択時に呼ばれるコールバック
		/// </summary>
		public abstract void OnMenuClick();

		/// <summary>
		/// ロングタップ時に呼ばれるコールバック
		/// </summary>
		public abstract void OnMenuLongTap();

		/// <summary>
		/// 解放時に呼ばれる
		/// </summary>
		public virtual void OnClose()
		{
			// This destroys the material instance that SetThumbnail created through GetMaterial,
			// so each item frees its own copy.
			if(doubleSprite != null && doubleSprite.material != null)
			{
				Destroy(doubleSprite.material);
				doubleSprite.material = null;
			}
		}

		protected virtual void Awake()
		{
			buttonEvent = GetComponentInChildren<UIButtonEvent>();

			if (buttonEvent != null)
			{
				button = buttonEvent.GetComponent<UIButtonAOE>();
				buttonAnimation = buttonEvent.GetComponent<UIButtonAnimation>();

				// Because the interval is infinite, a long tap fires once per press after one
				// second. Clearing both lists drops any handlers set on the prefab, so each event
				// reaches only this item's overrides.
				buttonEvent.longTapDelay			= 1.0f;
				buttonEvent.longTapInterval			= Mathf.Infinity;
				buttonEvent.onClick					.Clear();
				buttonEvent.onLongTap				.Clear();
				buttonEvent.SetLockTime				(0.1f);
				EventDelegate.Add(buttonEvent.onClick,   OnMenuClick);
				EventDelegate.Add(buttonEvent.onLongTap, OnMenuLongTap);
			}
		}

		protected virtual void OnDestroy() {}

		/// <summary>
		/// BRの表示を更新する
		/// </summary>
		/// <param name="aCost">表示するBR</param>
		protected void SetBattleResourceSprite(int aCost)
		{
			// 3桁分の桁数数える
			int nCost = aCost;
			// Counts the decimal digits, with a minimum of one. For example, 0 gives 1, 45 gives 2
			// and 123 gives 3.
			int cnt = 1;
			while ((nCost = nCost / 10) != 0) { cnt++; }

			nCost = aCost;

			// 固定3桁文のアイコンに下二桁分セットしていく
			for (int i = 0;i < spriteBR.Length;i++)
			{
				// カウント開始位置を下二桁から3桁に変更する
				if (i < spriteBR.Length - cnt)
				{
					spriteBR[i].enabled = false;
				}
				else
				{
					spriteBR[i].enabled = true;

					// 10の値をとって10で割る
					int numAnswer = nCost % 10;
					spriteBR [i].spriteName = string.Format ("txt-num-{0}", numAnswer);

					nCost /= 10;
				}
			}

			CurrentBR = aCost;

			if(spriteBR.Length == 3 && spriteBR[2] != null)
			{
				Transform parent = spriteBR[2].cachedTransform.parent;
				// The right anchor of the last sprite to its parent is 34 for a single digit and
				// 14 otherwise.
				int right = cnt == 1 ? 34 : 14;

				List<NGUIToolsAOE.AnchorSetting> settings = new List<NGUIToolsAOE.AnchorSetting>
				{
	            new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Right, -7),
	            new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, right),
	            new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, -5),
	            new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 5)
				};
				NGUIToolsAOE.SetAnchors(spriteBR[2], settings);
			}
		}

		/// <summary>
		/// 所持済みのサムネ画像を設定する
		/// </summary>
		/// <param name="atlasName">アトラスのパス</param>
		/// <param name="spriteName">スプライト名</param>
		protected void SetThumbnail(string atlasName, string spriteName, Color setColor)
		{
			// The item must contain a UIDoubleSprite, because its material is set directly below.
			doubleSprite = CachedGameObject.GetComponentInChildren<UIDoubleSprite>();

			GameObject atlasPrefab = ResourceManager.Get<GameObject>(atlasName);
			UIAtlas thumbnailAtlas = atlasPrefab.GetComponent<UIAtlas>();

			Material material = GetMaterial();
			material.SetTexture("_TexB", thumbnailAtlas.texture);
			doubleSprite.material = material;
			doubleSprite.atlasB = thumbnailAtlas;
			doubleSprite.spriteNameB = spriteName;
			ChangeColor(setColor);
		}

		protected Material GetMaterial()
		{
			// Each call creates a new material instance. The one assigned in SetThumbnail is
			// destroyed in OnClose.
			return Instantiate(Resources.Load("Materials/ThumbnailDoubleSprite")) as Material;
		}

		protected bool CheckBR(int br)
		{
			// The check is against the player's own army battalion, not the item's owner.
			var battalion = BattleModel.BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID);
			return battalion.HaveEnoughResources(br);
		}

		/// <summary>
		/// 色変更
		/// </summary>
		/// <param name="changeColor">変更色</param>
		protected void ChangeColor(Color changeColor)
		{
			if (doubleSprite != null)
			{
				// Alpha is copied from the colour before the colour itself is applied.
				doubleSprite.alpha = changeColor.a;
				doubleSprite.ChangeColor(changeColor);
			}
		}


	}
}
