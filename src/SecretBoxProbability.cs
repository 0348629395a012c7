/*
 * Full-screen list of a secret box's drop rates and the heroes each rarity can give. Show fetches
 * the drops for the given pay item before adding the screen, Setup stores them with the box type,
 * and OnShowing builds a data source that maps flat row indices onto sections; OnHidden empties
 * the list. Rows run in this order: a rates header, one rate row per drop, a hero-list header,
 * then for each drop a count row followed by its heroes, and finally a message row. closeAction
 * replaces the close behaviour, and the change-ticket dialog uses it to reopen itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DataModel;
using System.Collections;

public class SecretBoxProbability : UISceneNode
{
	[SerializeField] UIJITContent jitContent;

	private IList<ISecretBoxDrop> secretBoxDrops;
	private SecretBoxType type;

	public override string Name
	{
		get
		{
			return "GACHA_PROBABILLITY_REALITY_TITLE";
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.ButtonBack | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
		}
	}

	protected override void OnShowing()
	{
		base.OnShowing();

		this.SetupJitContent();
	}

	protected override void OnHidden()
	{
		base.OnHidden();
		this.jitContent.Empty();
		this.jitContent.proto = null;
	}

	public static void Show(ISecretBox secretBox, int? itemMId, Action closeAction = null)
	{
		// Drops depend on the chosen pay item and are read once, when the screen is requested.
		IList<ISecretBoxDrop> drops = secretBox.GetSecretBoxDrops(itemMId);

		UISceneManager.Instance.AddScreen(
			"Prefabs/SecretBox/SecretBoxProbability",
			new TransitionFade(),
			Daughters.CategoryEnum.SecretBox,
			(go) => {
				var dialog = go.GetComponent<SecretBoxProbability>();
				dialog.Setup(drops, secretBox.Type);
				dialog.buttonCloseOverride = closeAction;
			});
	}

	public void Setup(IList<ISecretBoxDrop> secretBoxDrops, SecretBoxType type)
	{
		this.secretBoxDrops = secretBoxDrops;
		this.type = type;
	}

	private void SetupJitContent()
	{
		this.jitContent.proto = new SecretBoxProbabilityProtocol(this.jitContent.transform, this.secretBoxDrops, this.type);
		this.jitContent.Populate(0, 0, 0);
	}

	private class SecretBoxProbabilityProtocol : JITContentProtocol
	{
		private Transform container;
		private IList<ISecretBoxDrop> secretBoxDrops;
		private SecretBoxType type;
		private int maxRarity;
		private int len;

		public SecretBoxProbabilityProtocol(Transform container, IList<ISecretBoxDrop> secretBoxDrops, SecretBoxType type)
		{
			this.container = container;
			this.secretBoxDrops = secretBoxDrops;
			this.type = type;
			// Counts every row up front. Example: 3 drops with 4, 10 and 2 heroes give 1 + 3 + 1 +
			// (1+4) + (1+10) + (1+2) + 1 = 25 rows.
			this.maxRarity = 0;
			this.len = 0;


			++this.len;					// header cell (ガシャの提供割合)
			this.len += this.secretBoxDrops.Count;
			//		ガシャの提供割合
			//		★★★           3.4%
			//		★★          95.4%
			//		★            1.2%
			++this.len;					// heder cell (ガシャから提供されるガシャシンボル)
			foreach (var drop in this.secretBoxDrops)
			{
				++this.len;				// ★ 4体
				this.len += drop.Heroes.Length;
				//		★★★                              4体
				if (this.maxRarity < drop.Rarity)
				{
					// The highest rarity is kept so that count rows for lower rarities can be
					// flagged in SpawnNumHero.
					this.maxRarity = drop.Rarity;
				}
			}

			++this.len; // message cell (対象外のガシャシンボルの場合は・・・)
		}

		public override UIWidget CellAt(int index)
		{
			var spawned = this.SpawnByIndex(index);
			if (spawned == null)
			{
				return null;
			}
			return spawned.GetComponent<UIWidget>();
		}

		public override int Len
		{
			get
			{
				return this.len;
			}
		}

		public override void Retire(UIWidget cell)
		{
			ResourceManager.Unspawn(cell.gameObject);
		}

		private GameObject SpawnByIndex(int index)
		{
			if (index < 0)
			{
				return null;
			}
			// cursor is the exclusive end of the sections passed so far and comp is the start of
			// the current one, so index - comp is the offset inside that section.
			int comp = 0;
			int cursor = 0;

			++cursor; if (index < cursor) { return this.SpawnHeader(DMUtility.GetDicMappedString("GACHA_PROBABILLITY_TITLE")); }
			comp = cursor; cursor += this.secretBoxDrops.Count; if (index < cursor) { var item = this.secretBoxDrops[index - comp]; return this.SpawnRarityRate(item.Rarity, item.Probability); }
			comp = cursor; ++cursor; if (index < cursor) { return this.SpawnHeader(DMUtility.GetDicMappedString("GACHA_PROBABILLITY_HERO_LIST_TITLE"), true); }
			// The last index is always the message row, and testing it here returns it without
			// walking the drop sections.
			comp = cursor; if (index == this.len - 1) { return this.SpawnMessage(); }
			// Continuing the 25-row example: index 5 is the first drop's count row, indices 6 to 9
			// are its heroes (index 7 gives Heroes[1]), and index 10 is the second drop's count
			// row.
			foreach (var drop in this.secretBoxDrops)
			{
				++cursor; if (index < cursor) { return this.SpawnNumHero(drop.Rarity, drop.Heroes.Length); }
				comp = cursor; cursor += drop.Heroes.Length; if (index < cursor) { return this.SpawnHero(drop.Heroes[index - comp]); }
				comp = cursor;
			}
			// Only indices at or beyond the row count reach this point.
			return null;
		}

		private GameObject SpawnHeader(string headerText, bool isEnableMargin = false)
		{
			var go = ResourceManager.Spawn("Prefabs/SecretBox/SecretBoxProbabilityHeader", this.container, Daughters.CategoryEnum.SecretBox, true);
			var w = go.GetComponent<SecretBoxProbabilityHeader>();
			w.Setup(headerText, isEnableMargin);
			return go;
		}

		private GameObject SpawnRarityRate(int rarity, double rate)
		{
			var go = ResourceManager.Spawn("Prefabs/SecretBox/SecretBoxProbabilityRarityRate", this.container, Daughters.CategoryEnum.SecretBox, true);
			var w = go.GetComponent<SecretBoxProbabilityRarityRate>();
			w.Setup(rarity, rate);
			return go;
		}

		private GameObject SpawnNumHero(int rarity, int numHero)
		{
			var go = ResourceManager.Spawn("Prefabs/SecretBox/SecretBoxProbabilityNumHero", this.container, Daughters.CategoryEnum.SecretBox, true);
			var w = go.GetComponent<SecretBoxProbabilityNumHero>();
			// The flag is true for every drop whose rarity is below the highest one.
			w.Setup(rarity, numHero, rarity < this.maxRarity);
			return go;
		}

		private GameObject SpawnHero(ISecretBoxDropHero hero)
		{
			var go = ResourceManager.Spawn("Prefabs/SecretBox/SecretBoxProbabilityHero", this.container, Daughters.CategoryEnum.SecretBox, true);
			var w = go.GetComponent<SecretBoxProbabilityHero>();
			w.Setup(hero);
			return go;
		}

		private GameObject SpawnMessage()
		{
			var go = ResourceManager.Spawn("Prefabs/SecretBox/SecretBoxProbabilityMessage", this.container, Daughters.CategoryEnum.SecretBox, true);
			var w = go.GetComponent<SecretBoxProbabilityMessage>();
			// The message row's content depends on the box type.
			w.Setup(this.type);
			return go;
		}
	}
}
