/*
 * Shows a rival player's pin on the world map for two kinds of data. A dominance event rival is
 * checked first; any other Data is handled as an arena rival with a tier badge. Setup fills the
 * name, civilization, age, thumbnail and frame from whichever kind Data is. A tap selects the pin
 * or makes it current and pans the map above it. The battle button checks event conditions before
 * opening battle preparation. SetCurrentState and ResetState pop the fight and description tags
 * open or closed after completing earlier tweens in currentAnim.
 */
using System.Collections.Generic;
using DataModel;
using Sisters;
using UnityEngine;

/// <summary>
/// 世界地図の敵プレイヤー関係の表示を担当とするコントローラです。
/// </summary>
public class WorldMapOpponentCtrl : WorldMapOverlayPartBaseCtrl
{
	/// <summary>
	/// Added to the pin's y when panning: a pin at y 500 moves the map to 590.
	/// </summary>
	private const float PinYDiff = 90f;

	[SerializeField]
	private UIDoubleSprite heroThumb; // リーダーのthumbnail image

	#region 新型アリーナ関係

	[SerializeField]
	private UIButtonAOE pinButton;
	[SerializeField]
	private UILabel tierLabel;
	[SerializeField]
	private UISprite tierSprite;
	[SerializeField]
	private UISprite tierIconSprite;
	[SerializeField]
	private UIWidget tierWidget;
	[SerializeField]
	private UISmartGrid tierGrid;

	#endregion

	[SerializeField]
	private UIWidget FightTagWidget;
	[SerializeField]
	private GameObject FightTag;
	[SerializeField]
	private UILabel playerName;
	[SerializeField]
	private UISprite civIcon;
	[SerializeField]
	private UILabel civName;
	[SerializeField]
	private UILabel age;
	[SerializeField]
	private UIWidget descriptionWidget;
	[SerializeField]
	private GameObject descriptionTag;

	[SerializeField]
	private GameObject asyncFrameObj;

	[SerializeField]
	private UISprite dominanceFrameSprite;
	[SerializeField]
	private UILabel dominanceLabel;

	/// <summary>
	/// Pop tweens from the state changes, completed and destroyed by ResetAnimation.
	/// </summary>
	private IList<GoTween> currentAnim = new List<GoTween>();
	private float popUpPosition = 16f;

	/// <summary>
	/// このコントローラに登録してあるデータを取得します。
	/// </summary>
	private IWorldMapRival opponentData { get { return this.Data as IWorldMapRival; } }

	/// <summary>
	/// このコントローラに登録してあるデータを取得します。
	/// </summary>
	private IDominanceWorldMapRivalPin dominanceData { get { return this.Data as IDominanceWorldMapRivalPin; } }

	/// <summary>
	/// 表示データを登録します。
	/// </summary>
	/// <param name="info">対戦相手のデータ</param>
	/// <param name="pinCtrl">owner</param>
	/// <param name="mapCtrl">owner</param>
	/// <param name="listCtrl">owner</param>
	/// <param name="isFirstAnim">初回アニメーションかどうか</param>
	public override void Setup(IWorldMapPin info, WorldMapPinCtrl pinCtrl, WorldMapCtrl mapCtrl, WorldMapListCtrl listCtrl, bool isFirstAnim = true)
	{
		base.Setup(info, pinCtrl, mapCtrl, listCtrl, isFirstAnim);

		string thumbnail;
		string name;
		string civilizationName;
		int civilizationId;
		int age;

		// Dominance data is tested first, so the dominance branch wins when Data matches both
		// kinds.
		if (this.dominanceData != null)
		{
			thumbnail = this.dominanceData.IconGraphic;
			name = this.dominanceData.Name;
			civilizationName = this.dominanceData.CivilizationName;
			civilizationId = this.dominanceData.CivilizationId;
			age = this.dominanceData.Age;

			this.asyncFrameObj.SetActive(false);
			this.dominanceFrameSprite.spriteName = this.GetDominanceFrameSpriteName();
			this.dominanceFrameSprite.cachedGameObject.SetActive(true);
			var rank = this.dominanceData.GetRank(Sisters.DominanceRankingAwardType.total);
			// A total rank of 0 is shown as "----".
			this.dominanceLabel.text = rank == 0 ? "----" : rank.ToString();
		}
		else
		{
			thumbnail = this.opponentData.IconGraphic;
			civilizationName = this.opponentData.CivilizationName;
			name = this.opponentData.Name;
			civilizationId = this.opponentData.CivilizationId;
			age = this.opponentData.Age;

			this.asyncFrameObj.SetActive(true);
			this.dominanceFrameSprite.cachedGameObject.SetActive(false);

			//新型アリーナのTier用文字列
			this.tierLabel.text = this.opponentData.TierClassNumber;
			this.tierSprite.spriteName = this.opponentData.TierSpriteName;
			this.tierIconSprite.spriteName = this.opponentData.TierIconSpriteName;
			// The tier widget is as wide as the icon plus the label and as tall as the tier
			// sprite; the grid is repositioned afterwards to lay them out.
			var tierLabelWidth = this.tierIconSprite.width + this.tierLabel.width;
			this.tierWidget.SetDimensions(tierLabelWidth, this.tierSprite.height);
			this.tierGrid.Reposition();
		}

		// Clones the material for this pin before the second atlas is assigned, so the changes go
		// to the copy rather than the shared asset.
		this.heroThumb.material = Instantiate(this.heroThumb.material);
		this.heroThumb.atlasB = LoadThumbnailHelper.Get(thumbnail, Daughters.CategoryEnum.PreBattle);
		this.heroThumb.spriteNameB = thumbnail;

		// Both tags start hidden and are shown by SetCurrentState.
		this.FightTag.SetActive(false);
		this.descriptionTag.SetActive(false);
		this.playerName.text = name;
		this.civIcon.spriteName = DMUtility.CivilizationToIconName(civilizationId,0);
		this.civName.text = civilizationName;
		this.age.text = DMUtility.AgeToRomanNum(age);
	}

	/// <summary>
	/// ピンがタッチされた時に呼び出されます。
	/// </summary>
	public void OnClickPin()
	{
		// Unlike the category pin, there is no press-or-release filter here.
		if (!this.IsCurrentWorldMap)
		{
			return;
		}
		this.OnPress();

		SoundManager.Instance.PlaySE("Play_UI_DECIDE");
		this.listCtrl.Close();

		// A pin that is already current is selected; otherwise it becomes the current pin.
		if (this.state == WorldMapOverlayPartBaseCtrl.State.Current)
		{
			if (this.dominanceData != null)
			{
				this.pinCtrl.SelectPin(this.dominanceData);
			}
			else
			{
				this.pinCtrl.SelectPin(this.opponentData);
			}
		}
		else
		{
			if (this.dominanceData != null)
			{
				this.pinCtrl.SetCurrentPin(this.dominanceData);
			}
			else
			{
				this.pinCtrl.SetCurrentPin(this.opponentData);
			}
		}
		var posX = this.dominanceData != null ? this.dominanceData.PinX : this.opponentData.PinX;
		var posY = this.dominanceData != null ? this.dominanceData.PinY : this.opponentData.PinY;
		// Pans to a point PinYDiff above the pin.
		this.mapCtrl.Move(posX, posY + PinYDiff, false);
	}

	/// <summary>
	/// 戦闘ボタンをタッチした時に呼ばれます。
	/// </summary>
	public void OnTapBattle()
	{
		if (!this.IsCurrentWorldMap)
		{
			return;
		}

		// Without arena rival data, the else branch handles Data as a dominance rival.
		if (this.opponentData != null)
		{
			var dominanceService = Model.Instance.D.DominanceService;
			var myAlliance = Model.Instance.D.AllianceService.MyAlliance;
			bool isAsyncBattle = Model.Instance.D.BattleService.IsAsyncBattleTutorial;
			// Blocks the battle while an alliance dominance event is open and the player has an
			// alliance, except during the async battle tutorial.
			if(!isAsyncBattle &&dominanceService.IsOpen && dominanceService.Dominance.IsAllianceDominance && myAlliance != null)
			{
				string messageTxt = DMUtility.GetDicMappedString("DOMINANCE_ERROR_ALLIANCE_EVENT_START_BEFORE_BATTLE_DIALOG_DES");
				string buttonLabel = DMUtility.GetDicMappedString("DOMINANCE_ERROR_ALLIANCE_EVENT_START_BEFORE_BATTLE_DIALOG_DES_OK");

				UICommonDialog.Show(
					messageTxt,
					UICommonDialog.ButtonStyle.Positive,
					buttonLabel);
				return;
			}
			// Stores the focused rival before the preparation screen opens.
			Model.Instance.D.CampaignService.SetFocusAasynBattleRival(this.opponentData);
			BattlePreparationScreen.Show(this.opponentData.PersonId, this.opponentData.IsNPC);
		}
		else
		{
			// When the dominance event has closed, a dialog appears and its button returns to the
			// home screen.
			if (!Model.Instance.D.DominanceService.IsOpen)
			{
				string messageTxt = DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_END_WORLD_MAP_DIALOG_DES");
				string buttonLabel = DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_END_WORLD_MAP_DIALOG_OK");

				UICommonDialog.Show(
						messageTxt,
						UICommonDialog.ButtonStyle.Positive,
						buttonLabel,
						(int index) => Utility.MoveTopHome());
				return;
			}

			Model.Instance.D.CampaignService.SetFocusDominanceRival(this.dominanceData);

			// The total rank is passed as the second argument, with 0 as the third.
			var impact = this.dominanceData.GetRank(Sisters.DominanceRankingAwardType.total);
			BattlePreparationScreen.Show(this.dominanceData.PersonId, impact, 0);
		}
	}

	/// <summary>
	/// 自分の居るマップのピン状態になる時に呼び出されます。
	/// </summary>
	public override void SetCurrentState()
	{
		// Guards against restarting the pop animations when the pin is already current.
		if (this.state == WorldMapOverlayPartBaseCtrl.State.Current)
		{
			return;
		}

		base.SetCurrentState();
		this.ResetAnimation();

		this.currentAnim.Add(UIAnimationUtil.OpenPop(this.FightTagWidget, this.popUpPosition, AnimDuration, true));
		this.currentAnim.Add(UIAnimationUtil.OpenPop(this.descriptionWidget, this.popUpPosition, AnimDuration, false));
		this.FightTag.SetActive(true);
		// The description tag is shown only for arena rivals.
		if (this.opponentData != null)
		{
			this.descriptionTag.SetActive(true);
		}
	}

	/// <summary>
	/// 自分が居ないマップのピン状態になる時に呼び出されます。
	/// </summary>
	public override void ResetState()
	{
		base.ResetState();
		this.ResetAnimation();

		// Both widgets are closed with 0f, but only the arena rival's description tag is
		// deactivated.
		this.currentAnim.Add(UIAnimationUtil.ClosePop(this.FightTagWidget, 0f));
		this.currentAnim.Add(UIAnimationUtil.ClosePop(this.descriptionWidget, 0f));
		this.FightTag.SetActive(false);
		if (this.opponentData != null)
		{
			this.descriptionTag.SetActive(false);
		}
	}

	#region 画面遷移時のアニメーション

	private void ResetAnimation()
	{
		if (this.currentAnim == null || this.currentAnim.Count == 0)
		{
			return;
		}

		foreach (var tween in this.currentAnim)
		{
			tween.complete();
			tween.destroy();
		}
		this.currentAnim.Clear();
	}

	#endregion

	private string GetDominanceFrameSpriteName()
	{
		// Alliance dominance events use their own frame sprite.
		if (Model.Instance.D.DominanceService.Dominance.IsAllianceDominance)
		{
			return "img-pin-dominance-alliance-frame";
		}

		return "img-pin-dominance-frame";
	}
}
