/*
 * Positions and animates a popup for one technology in a tree view, and its detail button opens a
 * detail dialog for the building, soldier or weapon that technology unlocks. SetDialogData stores
 * the technology, fills the name, shows the detail button only for the three unlock categories and
 * places the popup; it must run before OnTechnologyDetailClick, which reads the stored technology.
 * OpenDialog fades and scales the popup in and subscribes to scene state changes, and CloseDialog
 * unsubscribes, fades and shrinks it out, then runs the callback given to OpenDialog. The three
 * tween fields are shared, and ResetAnim finishes and destroys any left over before a new open or
 * close.
 */
using DataModel;
using Sisters;
using UnityEngine;


public class TechnologyTreeDialogBase : MonoBehaviour {

	[SerializeField] protected UILabel			nameLabel;
	[SerializeField] protected GameObject		detailButton;

	[SerializeField] private UIWidget			animWidget;

	protected ITechnology techInfo;

	private readonly float OpenAnimDuration = 0.2f;
	private System.Action closeCallback;

	private GoTween scaleAnim = null;
	private GoTween alphaAnim = null;

	private GoTweenFlow tweenFlow;

	public virtual void SetDialogData(Transform techIconTransform, int yOffset, ITechnology tech) {
		techInfo = tech;

		nameLabel.text = DMUtility.GetTechnologyFullName(tech.TechnologyListLVDown());

		switch (tech.Category) {
			case TechnologyCategory.battle_building_unlock:
			case TechnologyCategory.soldier_unlock:
			case TechnologyCategory.weapon_unlock:
				detailButton.SetActive(true);
				break;
			default:
				detailButton.SetActive(false);
				break;
		}

		// Adds the icon's offset to its parent's offset, then lifts by yOffset; e.g. icon (10,20),
		// parent (100,-50), yOffset 30 gives (110,0).
		Vector3 pos = techIconTransform.localPosition;
		pos += techIconTransform.parent.transform.localPosition;
		pos.y += yOffset;
		transform.localPosition = pos;
	}

	/// <summary>
	/// Runs when the opening scale tween completes, so the name appears only once the popup is full
	/// size.
	/// </summary>
	public virtual void OnDialogScaleFinish() {
		nameLabel.gameObject.SetActive(true);
	}

	public void OpenDialog(System.Action closeCallback) {
		// Closes the popup automatically on a matching scene state change; CloseDialog and Reset
		// remove this handler again.
		UISceneManager.Instance.onStateChanged += OnTechnologyStateChanged;
		// Finishes any open or close tweens still running so they don't fight the new ones over
		// scale and alpha.
		ResetAnim();
		nameLabel.gameObject.SetActive(false);
		animWidget.alpha = 0f;
		animWidget.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

		GoTweenConfig sconfig = new GoTweenConfig()
			.onBegin(tw => {
				SoundManager.Instance.PlaySE("Play_UI_BALLOON", null);
			})
			.scale(Vector3.one)
			.setEaseType(GoEaseType.CubicInOut)
			.onComplete(tw => {
				OnDialogScaleFinish();
			});

		GoTweenConfig aconfig = new GoTweenConfig()
			.setEaseType(GoEaseType.CubicInOut)
			.onUpdate(tw => {
				// Alpha follows elapsed time over duration; onComplete pins it to exactly 1 in
				// case the last update stops short.
				animWidget.alpha = Mathf.Lerp(0f, 1f, tw.totalElapsedTime / tw.totalDuration);
			})
			.onComplete(tw => {
				animWidget.alpha = 1f;
			});

		scaleAnim = new GoTween(animWidget.transform, OpenAnimDuration, sconfig);
		alphaAnim = new GoTween(animWidget.transform, OpenAnimDuration, aconfig);

		tweenFlow = new GoTweenFlow();
		// Both tweens sit at 0.4 s in the flow, so they start together after a 0.4 s delay and run
		// for OpenAnimDuration.
		tweenFlow.insert(0.4f, scaleAnim);
		tweenFlow.insert(0.4f, alphaAnim);
		tweenFlow.autoRemoveOnComplete = true;
		tweenFlow.play();

		// Invoked only from the closing alpha tween's completion, through CloseDialogCallback.
		this.closeCallback = closeCallback;
	}

	public void CloseDialog() {
		UISceneManager.Instance.onStateChanged -= OnTechnologyStateChanged;
		ResetAnim();
		animWidget.alpha = 1f;
		animWidget.transform.localScale = Vector3.one;

		GoTweenConfig sconfig = new GoTweenConfig()
			.scale(new Vector3(0.5f, 0.5f, 1f))
			.setEaseType(GoEaseType.CubicInOut);

		GoTweenConfig aconfig = new GoTweenConfig()
			.onUpdate(tw => {
				animWidget.alpha = Mathf.Lerp(1f, 0f, tw.totalElapsedTime / tw.totalDuration);
			})
			.onComplete(tw => {
				animWidget.alpha = 0f;
				CloseDialogCallback();
			})
			.setEaseType(GoEaseType.CubicInOut);

		// Unlike opening, these start at once with no delay; they are kept in the fields so
		// ResetAnim can stop them.
		scaleAnim = Go.to(animWidget.transform, OpenAnimDuration, sconfig);
		alphaAnim = Go.to(animWidget.transform, OpenAnimDuration, aconfig);
	}

	/// <summary>
	/// Jumps straight to the hidden state without tweens and without running the close callback;
	/// running tweens are left as they are.
	/// </summary>
	public void Reset() {
		UISceneManager.Instance.onStateChanged -= OnTechnologyStateChanged;
		animWidget.alpha = 0f;
		animWidget.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		nameLabel.gameObject.SetActive(false);
	}

	//防御施設の技術LVDownを取得
	BattleBuildingBasic FindBattleBuildingLVDown(BattleBuildingBasic building) {
		// Returns null when there is no building or its required technology is already unlocked,
		// since there is then no LVDown entry to show.
		if (building == null || building.RequiredTechnology.IsUnlocked)
			return null;

		ITechnology technology = building.RequiredTechnology.FindUnlockedTechnologyLVDown();
		if (technology == null)
			return null;

		return technology.GetTechnologyUnlockBattleBuilding();
	}

	//兵士の技術LVDownを取得
	int FindSoldierLVDown(int soldierId) {
		ISoldier soldier = Model.Instance.D.DeckService.GetSoldierBasic(soldierId);
		ITechnology technology = soldier.Technology;
		if (technology == null || technology.IsUnlocked)
			return -1;

		ITechnology technologyLVDown = technology.FindUnlockedTechnologyLVDown();
		if (technologyLVDown == null)
			return -1;

		// -1 means no LVDown soldier; the other two helpers use null for the same case.
		return technologyLVDown.GetTechnologyUnlockSoldierId();
	}

	//兵器の技術LVDownを取得
	WeaponSiegeBasic FindWeaponLVDown(WeaponSiegeBasic weapon) {
		if (weapon == null || weapon.RequiredTechnology.IsUnlocked)
			return null;

		ITechnology technology = weapon.RequiredTechnology.FindUnlockedTechnologyLVDown();
		if (technology == null)
			return null;

		return technology.GetTechnologyUnlockWeaponSiege();
	}

	public void OnTechnologyDetailClick() {
		switch (techInfo.Category) {
			case TechnologyCategory.battle_building_unlock:
				BattleBuildingBasic battleBuilding = techInfo.GetTechnologyUnlockBattleBuilding();
				BattleBuildingBasic battleBuildingLVDown = FindBattleBuildingLVDown(battleBuilding);
				// The LVDown value may be null or -1; the detail dialog opens only when this
				// technology actually unlocks something.
				if (battleBuilding != null)
					DetailDialog.ShowBattleBuilding(battleBuilding, battleBuildingLVDown);
				break;

			case TechnologyCategory.soldier_unlock:
				int soldierId = techInfo.GetTechnologyUnlockSoldierId();
				int soldierIdLVDown = FindSoldierLVDown(soldierId);
				if (soldierId != 0)
					DetailDialog.ShowSoldier(soldierId, SoldierDetailDialogItem.Mode.None, true, soldierIdLVDown);
				break;

			case TechnologyCategory.weapon_unlock:
				WeaponSiegeBasic weapon = techInfo.GetTechnologyUnlockWeaponSiege();
				WeaponSiegeBasic weaponLVDown = FindWeaponLVDown(weapon);
				if (weapon != null)
					DetailDialog.ShowWeapon(weapon, weaponLVDown);
				break;
		}
	}

	void CloseDialogCallback() {
		if (closeCallback != null)
			closeCallback();
	}

	void OnTechnologyStateChanged(UISceneManager.StateEnum state) {
		// Tests the Node bit as a flag, so the popup closes whenever that bit is set, whatever
		// other bits are present.
		if ((state & UISceneManager.StateEnum.Node) == UISceneManager.StateEnum.Node) {
			CloseDialog();
		}
	}

	void ResetAnim() {
		if (scaleAnim != null) {
			scaleAnim.complete();
			scaleAnim.destroy();
			scaleAnim = null;
		}

		if (alphaAnim != null) {
			alphaAnim.complete();
			alphaAnim.destroy();
			alphaAnim = null;
		}

		if (tweenFlow != null) {
			tweenFlow.complete();
			tweenFlow.destroy();
			tweenFlow = null;
		}
	}
}
