/*
 * Steers the player to the header menu button. SetUp turns off object picking, shows the effect on
 * a clone of the menu button, and disables the home top buttons together with the header's
 * MenuButton and CivButton. Complete restores picking and those two header buttons, then invokes
 * the menu button's click handlers.
 */
using UnityEngine;

using Home;

public sealed class TutorialSelectMenuCommand : AbstractTutorialCommand
{
	#region 初期化
	public TutorialSelectMenuCommand( ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
	}
	#endregion /* 初期化 */
	
	#region ITutorialCommandの実装

	public override bool NeedPreventDefault {
		get{
			// MENUが押されたら動作する必要があるためFalse
			return false;
		}
	}

	public override bool IsComplete{
		get{return true;}
	}
	
	public override bool IsChangeSceen{
		get{return true;}
	}

	//--------- 起動制御

	/// <summary>
	/// 設定
	/// </summary>
	public override void SetUp() {
		base.SetUp();

        // Picking stays off from here until Complete turns it back on.
        HomeCtrl.Instance.IsPickObjectEnable = false;
        UIButtonAOE target = UISceneManager.Instance.ResourcesUI.MenuButton;

		Vector3 position = target.transform.localPosition;
        // Sums ancestor localPositions up to and including the scene root to place the effect in
        // root space.
        for (Transform temp = target.transform; temp != UISceneManager.Instance.Root.transform; temp = temp.parent) {
			position += temp.parent.localPosition;
        }

		CloneTarget(target);

		ShowEffect(position, Quaternion.Euler(0.0f, 0.0f, 270.0f));

        // The real buttons are disabled only after CloneTarget has copied the menu button.
        HomeTopUI.ButtonAllDisable();
        HeaderUI header = UISceneManager.Instance.ResourcesUI;
        header.MenuButton.isEnabled = false;
        header.CivButton.isEnabled = false;
    }

    /// <summary>
    /// コマンドが終了しているか判断する
    /// 終了した場合は終了ステートの処理を行う
    /// </summary>
    public override bool Complete() {
        if (base.Complete()) {
            // Only picking and the two header buttons are restored; the HomeTopUI buttons stay as
            // ButtonAllDisable left them.
            HomeCtrl.Instance.IsPickObjectEnable = true;
            HeaderUI header = UISceneManager.Instance.ResourcesUI;
            header.MenuButton.isEnabled = true;
            header.CivButton.isEnabled = true;
            // メニューボタンをクリックしてメニュー画面に移行
            EventDelegate.Execute(header.MenuButton.buttonEvent.onClick);
            return true;
        }
        return false;
    }
    #endregion /* ITutorialCommandの実装 */

}
