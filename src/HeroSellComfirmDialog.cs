/*
 * Confirmation dialog for selling heroes. Show accepts hero IDs, which it resolves through
 * DeckService, or heroes directly; it throws on a null or empty list, sorts by rarity, waits for
 * PreloadCommand, then adds the screen and calls Setup. Setup gives the list view a protocol that
 * puts a warning row first when any high-rarity hero is present. OnActive populates the list and
 * OnHidden empties it, while OK and Cancel each close the screen, then invoke and clear their
 * callback.
 */
using System.Collections.Generic;
using DataModel;
using UnityEngine;

public class HeroSellComfirmDialog : UISceneNode
{
	[SerializeField]
	UISmartGrid gridMedalArea;

	[SerializeField]
	UILabel lMedalAmmount;

	[SerializeField]
	UIJITContent contentsView;

	private System.Action onOkCallback;
	private System.Action onCancelCallback;

	/// <summary>
	/// Only the thumbnail load is counted toward isDone. The two prefabs are requested with
	/// synchronous priority, and only when ReserveIfContains reports them as not already held.
	/// </summary>
	class PreloadCommand : ILoadingIndicatorCommand
	{
		private int required = 0;
		private int done = 0;

		public bool isDone
		{
			get { return this.done == this.required; }
		}

		public void Process()
		{
			required++;
			LoadThumbnailHelper.Load(() => {
				done++;
			}, false, false);

			if (!ResourceManager.ReserveIfContains("Prefabs/HeroList/HeroSellComfirmDialog"))
			{
				ResourceManager.AddLoadRequest("Prefabs/HeroList/HeroSellComfirmDialog",
					Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/HeroList/HeroSellComfirmCell"))
			{
				ResourceManager.AddLoadRequest("Prefabs/HeroList/HeroSellComfirmCell",
					Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
			}
		}

		private void LoadComplete(System.Type type, string name)
		{
			done++;
		}
	}

#region public method
	public override string Name
	{
		get { return string.Empty; }
	}

	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.StrongDialog;
		}
	}

	/// <summary>
	/// The protocol keeps a reference to the given list, and the warning flag is computed once
	/// here.
	/// </summary>
	public void Setup(List<IHero> heros, int totalSocialPoint, System.Action onOkCallback, System.Action onCancelCallback)
	{
		// rarity 4 以上が含まれているかどうか
		bool existHighRarity = heros.Exists(h => DMUtility.IsHighRarityHero(h.Rarity));

		this.contentsView.proto = new HeroSellComfirmDialogProtocol(
			this.contentsView,
			heros,
			existHighRarity
		);

		this.lMedalAmmount.text = totalSocialPoint.ToString();
		this.onOkCallback = onOkCallback;
		this.onCancelCallback = onCancelCallback;
	}

	//決定ボタンが押されたとき実行されるメソッド
	public void OnClickOK()
	{
		// クリックしたら必ず閉じる
		UISceneManager.Instance.RemoveScreen();
		if (this.onOkCallback != null)
		{
			this.onOkCallback();
		}
		// Cleared after use, so a later call does not invoke the same callback again.
		this.onOkCallback = null;
	}

	//キャンセルボタンが押されたとき実行されるメソッド
	public void OnClickCancel()
	{
		// クリックしたら必ず閉じる
		UISceneManager.Instance.RemoveScreen();
		if (onCancelCallback != null)
		{
			onCancelCallback();
		}
		onCancelCallback = null;
	}

	protected override void OnActive()
	{
		base.OnActive();

		// Builds the rows through the protocol set in Setup, so Setup must have run before the
		// screen activates.
		contentsView.Populate(0);

		gridMedalArea.Reposition();
	}

	protected override void OnHidden()
	{
		base.OnHidden();

		// Cell objects spawned for this showing are released when the dialog is hidden.
		contentsView.Empty();
	}

	public override void OnBackKey()
	{
		OnClickCancel();
	}
#endregion

#region public static method
	public static void Show(IList<long> list, int totalSocialPoint, System.Action onOkCallback = null, System.Action onCancelCallback = null)
	{
		if (list == null || list.Count == 0) {
			throw new UnityException("hero list is empty");
		}

		var heroList = new List<IHero>(list.Count);
		var deckService = Model.Instance.D.DeckService;
		for (int index = 0, size = list.Count; index < size; index++) {
			heroList.Add(deckService.GetHeroByID(list[index]));
		}

		Show(heroList, totalSocialPoint, onOkCallback, onCancelCallback);
	}

	public static void Show(List<IHero> list, int totalSocialPoint, System.Action onOkCallback = null, System.Action onCancelCallback = null)
	{
		if (list == null || list.Count == 0) {
			throw new UnityException("hero list is empty");
		}

		// Sorts the caller's list in place, highest rarity first.
		list.Sort(SortHero);

		UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreloadCommand(), () =>
		{
			UISceneManager.Instance.AddScreen(
				"Prefabs/HeroList/HeroSellComfirmDialog",
				new TransitionDialog(),
				Daughters.CategoryEnum.Deck,
				(GameObject go) => {
					HeroSellComfirmDialog dialog = go.GetComponent<HeroSellComfirmDialog>();
					dialog.Setup(list, totalSocialPoint, onOkCallback, onCancelCallback);
				}
			);
		});
	}

	/// <summary>
	/// Descending comparison: rarity 5 against rarity 3 gives 3 - 5 = -2, so the rarity 5 hero
	/// sorts first.
	/// </summary>
	private static int SortHero(IHero h1, IHero h2)
	{
		return h2.Rarity - h1.Rarity;
	}
#endregion

#region Protocol
	class HeroSellComfirmDialogProtocol : JITContentProtocol
	{
		UIJITContent listView;
		IList<IHero> heros;
		bool existHighRarity;

		public HeroSellComfirmDialogProtocol(UIJITContent listView, List<IHero> heros, bool existHighRarity)
		{
			this.listView = listView;
			this.heros = heros;
			this.existHighRarity = existHighRarity;
		}

		public override int Len
		{
			get {
				// The warning row adds one, so three heroes including a high-rarity one make four
				// rows.
				return heros.Count + (existHighRarity ? 1 : 0);
			}
		}

		public override UIWidget CellAt(int index)
		{
			// Out-of-range indexes get null rather than a spawned cell.
			if (this.heros == null || this.Len <= index || index < 0)
			{
				return null;
			}

			GameObject go = ResourceManager.Spawn("Prefabs/HeroList/HeroSellComfirmCell", listView.transform, Daughters.CategoryEnum.Deck, true);
			HeroSellComfirmCell cell = go.GetComponent<HeroSellComfirmCell>();

			// With the warning row, index 0 becomes -1 and shows the warning, and index 1 maps to
			// hero 0; without it the index is used as is.
			int newIndex = index - (this.existHighRarity ? 1 : 0);
			if (newIndex < 0)
			{
				cell.SetupWarningText();
			}
			else
			{
				cell.SetupHeroElement(this.heros[newIndex]);
			}

			return go.GetComponent<UIWidget>();
		}

		public override void Retire(UIWidget cell)
		{
			// Returns cells spawned by CellAt.
			ResourceManager.Unspawn(cell.gameObject);
		}
	}
	#endregion
}
