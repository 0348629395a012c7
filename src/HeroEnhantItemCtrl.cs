/*
 * Controls one enhancement item slot, either the selected item or an item choice, with an icon, a
 * count label and click forwarding. Init resets the slot through Clear, records its index and
 * role, and configures the button; Setup then fills the icon and count from the item master. For a
 * selected slot that holds items, PlayMove runs a delayed move with a shader fade, then a second
 * fade of the icon's alpha, and finally invokes the caller's callback.
 */
using UnityEngine;
using DataModel;
using System;

public class HeroEnhantItemCtrl : MonoBehaviour {
	public int ItemIndex { get; set; }

	public int ItemMID { get; set; }

	public int ItemCount { get; set; }

	public bool IsSelectedItem { get; private set; }

	/// <summary>
	/// Set by Init and invoked by OnCellClick with this slot.
	/// </summary>
	public System.Action<HeroEnhantItemCtrl> OnItemClick;

	/// <summary>
	/// 強化アイテムボタン
	/// </summary>
	[SerializeField]
	private UIButtonAOE button;

	/// <summary>
	/// アイテムアイコン
	/// </summary>
	[SerializeField]
	private UISprite itemIcon;

	/// <summary>
	/// アイテム数テキスト
	/// </summary>
	[SerializeField]
	private UILabel itemCountLabel;

	/// <summary>
	/// アイテム数背景アイコン
	/// </summary>
	[SerializeField]
	private UISprite itemCountBGIcon;

	/// <summary>
	/// アイテムのアトラス
	/// </summary>
	private UIAtlas itemAtlas;

	/// <summary>
	/// ゴートゥインフロー
	/// </summary>
	private GoTweenFlow goTweenFlow;


	/// <summary>
	/// アイテム移動時間
	/// </summary>
	[SerializeField]
	private float duration = 0.3f;

	/// <summary>
	/// アイテム移動遅延時間
	/// </summary>
	[SerializeField]
	private float delay = 0.4f;

	/// <summary>
	/// アイテムアイコン透明度移動時間
	/// </summary>
	[SerializeField]
	private float iconAlphaDuration = 0.3f;

	/// <summary>
	/// アイテムアルパ移動時間
	/// </summary>
	[SerializeField]
	private float alphaDuration = 0.4f;

	/// <summary>
	/// アイテム数上限値
	/// </summary>
	public const int ITEM_LIMIT = 99;

	/// <summary>
	/// アイテムボタンロック時間
	/// </summary>
	private const float itemButtonLockTime = 0.1f;


	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="itemIndex">アイテム番号</param>
	/// <param name="isSelectedItem">選択中アイテムかどうか</param>
	/// <param name="onItemClick">クリック処理</param>
	public void Init(int itemIndex, bool isSelectedItem, System.Action<HeroEnhantItemCtrl> onItemClick) {
		// Clear also resets IsSelectedItem and ItemCount, so the count label here shows "0" until
		// Setup runs.
		Clear(isSelectedItem);
		ItemIndex = itemIndex;
		IsSelectedItem = isSelectedItem;

		itemCountLabel.text = GetItemCountText(ItemCount);
		itemIcon.spriteName = null;
		itemIcon.alpha = 1;

		// A selected slot hides its count and accepts no clicks. Other slots re-enable click
		// events and full brightness.
		if (isSelectedItem) {
			itemCountBGIcon.gameObject.SetActive(false);
			itemCountLabel.gameObject.SetActive(false);
			itemCountLabel.enabled = false;
			button.buttonEvent.enabled = false;
			button.SetBrightnessImmediate(false);
		} else {
			button.buttonEvent.enabled = true;
			button.SetBrightnessImmediate(true);
		}
		
		OnItemClick = onItemClick;
		button.buttonEvent.SetLockTime(itemButtonLockTime);
	}

	/// <summary>
	/// アイテムセットアップ処理
	/// </summary>
	/// <param name="itemMID">アイテムマスター番号</param>
	/// <param name="itemCount">所持数</param>
	/// <param name="atlas">アイテムのアトラス</param>
	public void Setup(int itemMID = 0, int itemCount = 0, UIAtlas atlas = null) {

		// 選択中アイテム
		ItemMID = itemMID;
		itemAtlas = atlas;

		if (IsSelectedItem) {

			Sisters.ItemMaster iMaster = DataModelImplements.G.itemMRepos.GetItemMaster(itemMID);

			// For the selected slot, a zero count clears the icon and disables the button. Any
			// other count shows the master's graphic.
			if (itemCount == 0) {
				itemIcon.atlas = null;
				itemIcon.spriteName = null;
				button.isEnabled = false;
				button.SetBrightnessImmediate(false);

			} else {
				itemIcon.atlas = atlas;
				itemIcon.spriteName = iMaster.Graphic;
				button.isEnabled = true;
				button.SetBrightnessImmediate(true);
			}

			ItemCount = itemCount;
		} else {
			// 変更前アイテムの情報
			ItemCount = itemCount;

			Sisters.ItemMaster hMaster = DataModelImplements.G.itemMRepos.GetItemMaster(itemMID);

			itemIcon.atlas = atlas;
			itemIcon.spriteName = hMaster.Graphic;
			itemCountLabel.text = GetItemCountText(ItemCount);
		}
	}

	/// <summary>
	/// アイテム移動する処理
	/// </summary>
	/// <param name="toPosition">移動させる位置</param>
	/// <param name="whiteItemAtlas">白色のアトラス</param>
	/// <param name="index">表示順</param>
	/// <param name="finishedCallBack">強化アイテム合体処理</param>
	public void PlayMove(Vector3 toPosition, UIAtlas whiteItemAtlas, int index, System.Action  finishedCallBack) {

		// Only a selected slot that holds items animates. Otherwise the call does nothing and
		// finishedCallBack is never invoked.
		if (IsSelectedItem && ItemCount > 0) {

			// The start time staggers the slots. With delay 0.4, index 0 starts at 0.4 s and index
			// 2 at 0.4 × 2 + 0.4 = 1.2 s.
			float start = delay * index + delay;

			// 白色アイコン更新
			itemIcon.atlas = whiteItemAtlas;

			// アイテムアイコンの透明度を初期化する
			IconAlpha = 1;

			// 透明度変更の時間を分かりやすく分けるためにフローを変えて使用する
			GoTweenFlow itemAlpha = new GoTweenFlow();
			// Stored so that Clear can destroy a running move. The follow-up alpha flow stays
			// local.
			goTweenFlow = new GoTweenFlow();
			goTweenFlow.autoRemoveOnComplete = true;

			// アイテム移動する処理
			goTweenFlow.insert(start, new GoTween(itemIcon.transform, duration
				, new GoTweenConfig().position(toPosition).onBegin(w => {
					// ボタンの輝度を初期化する
					button.SetBrightnessImmediate(false);
				})));

			// アイテムアイコンの透明度を下げる
			goTweenFlow.insert(start, new GoTween(this, iconAlphaDuration
				, new GoTweenConfig().floatProp("IconAlpha", 0.5f)));

			// アイテム移動完了時に透明度変更する
			goTweenFlow.setOnCompleteHandler((tween) => {
				// Once the move ends the original atlas is restored. After another delay the
				// icon's alpha fades to 0 over alphaDuration, and then the callback runs.
				itemIcon.atlas = itemAtlas;

				// アイテムの透明度を下げる
				itemAlpha.autoRemoveOnComplete = true;
				itemAlpha.insert(delay, new GoTween(itemIcon, alphaDuration
						, new GoTweenConfig().floatProp("alpha", 0f)));

				itemAlpha.setOnCompleteHandler(tw => {
					// 最終処理をして終わり
					if (finishedCallBack != null) {
						finishedCallBack();
					}
				});
				itemAlpha.play();
			});

			// 開始！
			goTweenFlow.play();
		}
	}

	/// <summary>
	/// 強化アイテムの透明度
	/// </summary>
	public float IconAlpha {
		// The tween drives this property by its name string, so renaming it breaks PlayMove. The
		// getter always reports 0; only the setter has an effect.
		get { return 0; }
		set {
			// The shader value can be written only once the widget has a draw call. Before that
			// the setter does nothing.
			if (itemIcon.drawCall != null) {
				itemIcon.drawCall.dynamicMaterial.SetFloat("_Progress", value);
			}
		}
	}

	/// <summary>
	/// アイテム情報をクリアする
	/// </summary>
	/// <param name="isSelectedItem">選択中アイテムかどうか</param>
	public void Clear(bool isSelectedItem) {
		// Stops any move still running before the slot is reused.
		if (goTweenFlow != null) {
			goTweenFlow.destroy();
			goTweenFlow = null;
		}

		// 選択中アイテム
		itemIcon.spriteName = null;

		// The count background and label are shown only for non-selected slots.
		itemCountBGIcon.gameObject.SetActive(!isSelectedItem);
		itemCountLabel.gameObject.SetActive(!isSelectedItem);
		itemCountLabel.enabled = !isSelectedItem;

		IsSelectedItem = false;
		ItemIndex = 0;
		ItemMID = 0;
		ItemCount = 0;

		// Moves the icon back to its rest position after a PlayMove.
		itemIcon.transform.localPosition = Vector3.zero;
		itemAtlas = null;
	}

	public void OnCellClick() {
		if (OnItemClick != null) {
			OnItemClick(this);
		}
	}

	/// <summary>
	/// アイテム数のテキストを取得
	/// </summary>
	private string GetItemCountText(int itemCount) {
		// Counts up to 99 are shown as they are, so 150 shows "99+".
		return (itemCount <= ITEM_LIMIT) ? itemCount.ToString() : ITEM_LIMIT.ToString() + "+";
	}
}
