/*
 * Fills one row of a friend battle result list: the host's name, the time since the battle
 * finished, and each player's name, level, civilization icon, age and civilization level. The
 * first player is shown on the left and the second on the right. OnCellClick hands the stored
 * result to battle preparation.
 */
using System;
using DataModel;
using Daughters;
using UnityEngine;
using Sisters;
using BattleFinishType = BattleModel.BattleFinishType;


public class FriendBattleResultCell : JITContentCell
{
	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel timeLabel;

	[SerializeField]
	private GameObject drawObject;

	[SerializeField]
	private UILabel leftPlayerName;

	[SerializeField]
	private UILabel leftPlayerLevel;

	[SerializeField]
	private UISprite leftCivIcon;

	[SerializeField]
	private UILabel leftCivAgeLabel;

	[SerializeField]
	private UILabel leftCivLevel;

	[SerializeField]
	private GameObject leftResultObject;

	[SerializeField]
	private GameObject leftWinObject;

	[SerializeField]
	private GameObject leftLoseObject;

	[SerializeField]
	private UILabel rightPlayerName;

	[SerializeField]
	private UILabel rightPlayerLevel;

	[SerializeField]
	private UISprite rightCivIcon;

	[SerializeField]
	private UILabel rightCivAgeLabel;

	[SerializeField]
	private UILabel rightCivLevel;

	[SerializeField]
	private GameObject rightResultObject;

	[SerializeField]
	private GameObject rightWinObject;

	[SerializeField]
	private GameObject rightLoseObject;

	/// <summary>
	/// Kept by Setup so that OnCellClick can pass it on.
	/// </summary>
	private ISyncBattleResult result;

	public override int Index { get; set; }

	public void Setup(ISyncBattleResult result)
	{
		this.result = result;
		ISyncBattleResultPerson firstPlayer = result.FirstPlayer;
		ISyncBattleResultPerson secondPlayer = result.SecondPlayer;
		nameLabel.text = result.HostPlayer.Name;
		timeLabel.text = TimeFormat.BeforeTime(result.FinishedBeforeTime);
		// The draw mark shows only when both players finished with Draw, and both sides' result
		// containers are then hidden by reading drawObject back. Each side's win or lose mark
		// follows that player's own FinishType, so a type other than Win or Lose shows neither
		// mark.
		drawObject.SetActive(firstPlayer.FinishType == BattleFinishType.Draw && secondPlayer.FinishType == BattleFinishType.Draw);
		leftPlayerName.text = firstPlayer.Name;
		leftPlayerLevel.text = firstPlayer.Level.ToString();
		leftCivIcon.spriteName = DMUtility.CivilizationToIconName(firstPlayer.CivilizationID, 0);
		leftCivAgeLabel.text = DMUtility.AgeToRomanNum(firstPlayer.Age);
		leftCivLevel.text = firstPlayer.CivilizationLevel.ToString();
		leftResultObject.SetActive(!drawObject.activeSelf);
		leftWinObject.SetActive(firstPlayer.FinishType == BattleFinishType.Win);
		leftLoseObject.SetActive(firstPlayer.FinishType == BattleFinishType.Lose);
		rightPlayerName.text = secondPlayer.Name;
		rightPlayerLevel.text = secondPlayer.Level.ToString();
		rightCivIcon.spriteName = DMUtility.CivilizationToIconName(secondPlayer.CivilizationID, 0);
		rightCivAgeLabel.text = DMUtility.AgeToRomanNum(secondPlayer.Age);
		rightCivLevel.text = secondPlayer.CivilizationLevel.ToString();
		rightResultObject.SetActive(!drawObject.activeSelf);
		rightWinObject.SetActive(secondPlayer.FinishType == BattleFinishType.Win);
		rightLoseObject.SetActive(secondPlayer.FinishType == BattleFinishType.Lose);
	}

	public void OnCellClick()
	{
		BattlePreparationScreen.ShowFriendBattleResult(result);
	}
}
