/**
 *  @file   TutorialModel.cs
 *  @brief  チュートリアル
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataModel;
using UnityEngine;

/// <summary>
/// Model of Tutorial Data
/// </summary>
public class TutorialModel
{

	private IList<ITutorial> tutorials;

	//初回出撃チェックのためのフラグ
	private bool isFirstBuild = false;

	private int tutorialProgress = 0; // チュートリアルの進行度


	public enum ProgressEnum {
		None               = 0,
		BattleTutorial     = 100,
		BattleTutorialEnd  = 200,
		InputPlayerInfo    = 300,
		CityTutorial       = 400,
		Finished           = 600,
	}


	public bool IsTutorialFinish {
		// Only an exact Finished counts as done; stored values are not checked against the enum.
		get { return Progress == ProgressEnum.Finished; }
	}

	public ProgressEnum Progress {
		// The stage is stored in PlayerPrefs. An unset key reads as 0, which is None.
		get { return (ProgressEnum)PlayerPrefs.GetInt(PrefKey.TUTORIAL_PROGRESS); }
		set {
			PlayerPrefs.SetInt(PrefKey.TUTORIAL_PROGRESS, (int)value);
			// Setting a stage saves it at once and reloads the step list, which resets the step
			// index to 0.
			PlayerPrefs.Save();
			UpdateProgress();
		}
	}
	
	public int[] FirstBuildPosition {
		get {
			// Returns the position only once per model instance and never after the tutorial is
			// cleared; later calls return null.
			if ( Model.Instance.D.PlayerService.IsTutorialClear || this.isFirstBuild ) {
				return null;
			}
			isFirstBuild = true;
			return new int[] { Model.Instance.D.Constant.TUTORIAL_FIRST_BUILD_POSITION_X, Model.Instance.D.Constant.TUTORIAL_FIRST_BUILD_POSITION_Y };
		}
	}

	/// <summary>
	/// Gets or sets the tutorial progress.
	/// </summary>
	/// <value>The tutorial progress.</value>
	public int TutorialProgress {
		get { return this.tutorialProgress; }
		set { this.tutorialProgress = value; }
	}

	/// <summary>
	/// Gets a value indicating whether this instance is end tutorial progress.
	/// </summary>
	/// <value><c>true</c> if this instance is end tutorial progress; otherwise, <c>false</c>.</value>
	public bool IsEndTutorialProgress {
		get { return this.CurrentTutorial == null; }
	}

	/// <summary>
	/// Gets the current tutorial progress.
	/// </summary>
	/// <value>The current tutorial progress.</value>
	public ITutorial CurrentTutorial {
		get {
			// Returns null when no list is loaded or the index is out of range, which is what
			// IsEndTutorialProgress checks.
			if ( this.tutorials == null || this.tutorialProgress < 0 || this.tutorials.Count <= this.tutorialProgress ) {
				return null;
			}
			return this.tutorials[this.tutorialProgress];
		}
	}

	/// <summary>
	/// Updates the progress.
	/// </summary>
	public void UpdateProgress() {
		this.tutorials = null;

		switch(Progress) {
			case ProgressEnum.CityTutorial: //城パート
				this.tutorials = Model.Instance.D.TutorialService.GetCitySequenceList();
				break;
			
			case ProgressEnum.BattleTutorial: //戦闘パート
				int battleTutorialid = Model.Instance.D.Constant.FIRST_BATTLE_TUTORIAL_ID;
				// Battle conditions are reset before the battle steps are loaded and the battle is
				// prepared.
				DataModel.BattleCondition.Initialize();
				
				this.tutorials = Model.Instance.D.TutorialService.GetBattleSequenceList(battleTutorialid);
				Model.Instance.D.TutorialService.BattlePreparation(battleTutorialid, null);
				
				break;
				
			case ProgressEnum.Finished: //終了して報酬GET
				//新規チュートリアルの場合
				if ( Model.Instance.D.PersonData.GuideObjectiveTutorialProgress == DataModelImplements.GuideObjectiveTutorialProgress.Started ) {
					//チュートリアルデータの準備
					this.tutorials = Model.Instance.D.TutorialService.GetGuideObjectiveSequenceList();	
				} else if ( Model.Instance.D.PersonData.TechnologyTutorialProgress == DataModelImplements.TechnologyTutorialProgress.Started ) {
					this.tutorials = Model.Instance.D.TutorialService.GetTechnologySequenceList();
				}
				break;
		}
		this.TutorialProgress = 0;
	}

	public void SetTutorialSequence(IList<ITutorial> sequenceList) {
		this.tutorialProgress = 0;
		this.tutorials = sequenceList;
	}


	/// <summary>
	/// Ends the tutorial.
	/// </summary>
	public void EndTutorial(Action<IList<ITutorialReward>> callback) {
		if(this.tutorials != null) {
			// Clears the list in place, so any other holder of this list also sees it empty.
			this.tutorials.Clear();
		}
		this.tutorialProgress = 0;
		Model.Instance.D.PlayerService.EndTutorial(rewards => {
			// The stage is set to Finished only after the server's end-of-tutorial call answers.
			Progress = ProgressEnum.Finished;
			callback(rewards);
		});
	}


	/// <summary>
	/// Applies the save data.
	/// </summary>
	public void ApplySaveData() {
		if ( Model.Instance.D.PlayerService.IsTutorialClear ) {
			// A cleared player is moved up to Finished but never moved down. An uncleared player
			// is always sent back to the city tutorial.
			if ( Progress < ProgressEnum.Finished ) Progress = ProgressEnum.Finished;
		} else {
			if ( Progress != ProgressEnum.CityTutorial ) Progress = ProgressEnum.CityTutorial;
		}
	}

}
