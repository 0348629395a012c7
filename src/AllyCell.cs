/*
 * Fills one list row with a person's avatar, level, name, title, civilization and age, plus either
 * an online marker or a time-ago label. Both SetUp overloads choose a profile mode, a time format
 * and an elapsed-time value, then share Setup; member rows can be online, while applicant rows
 * never are. An online row runs a looping colour and fade flow on its label, which ClearAnimation
 * stops when the row goes offline, is rebound or is disabled. Tapping raises OnPersonSelected with
 * the person's ID before opening the profile.
 */
using System;
using DataModel;
using Sisters;
using UnityEngine;

/// <summary>
/// 盟の目サブ画面のリストセルを制御するクラス
/// </summary>
public class AllyCell : MonoBehaviour
{
		[SerializeField]
		private	UISprite	heroSprite			= null;

		[SerializeField]
		private	UILabel		lvNum				= null;

		[SerializeField]
		private	UILabel		nameLabel			= null;	

		[SerializeField]
		private	UISprite	honorSprite			= null;

		[SerializeField]
		private	UILabelAOE	honorLabel			= null;

		[SerializeField]
		private	UISprite	honorIconSprite		= null;

		[SerializeField]
		private	UISprite	civSprite			= null;

		[SerializeField]
		private	UILabel		ageNum				= null;

		[SerializeField]
		private	UILabel		civLv				= null;

		[SerializeField]
		private	UILabel		lastLogin			= null;

		[SerializeField]
		private	GameObject	selfBackground		= null;

		[SerializeField]
		private	GameObject	timerArea			= null;

		[SerializeField]
		private	GameObject	onlineArea			= null;

		[SerializeField]
		private	UILabelAOE	onlineLabel			= null;


        //プロフィールに遷移した際に利用する
        private OtherPerson person;

        //文字列モード
        private string timeFormat;

        //プロフィール遷移に利用
        private Profile.Mode mode;

        //オンラインの文字列アニメーション用
        private AbstractGoTween currentAnimation = null;

		/// <summary>
		/// Raised before the profile opens so that the owning list can record which row was tapped.
		/// </summary>
		public event Action<int> OnPersonSelected;

		/// <summary>
		/// ログイン中のキャラクターかどうか
		/// </summary>
		private bool IsSelf
		{
			get { return person.ID == Model.Instance.D.PlayerService.ID; }
		}

		void OnDisable()
		{
			ClearAnimation();
		}

		/// <summary>
		/// 自分の盟に参加している状態のセットアップ
		/// リーダー判定等の情報も取得する
		/// </summary>
		public void SetUp(AllianceMemberWithPersonInfo memberDat, bool isLeader, UIAtlas heroThumbAtlas)
		{
			if (isLeader)
			{
				mode = Profile.Mode.ALLIANCE_LEADER;
			}
			else
			{
				mode = Profile.Mode.ALLIANCE_MEMBER;
			}

			person = memberDat.person;

			//表示データ
			timeFormat = Model.Instance.D.UIDicMapping.Get("ALLIANCE_MEMBER_LIST_AGO");
			long now = RuntimeClock.Instance.Now;
			long diff = now - person.LastLoginAt;
			// Online when the last login is no older than the configured threshold, e.g. 120 ago
			// against a threshold of 300; the viewer's own row counts as online regardless.
			bool isOnline = diff <= Model.Instance.D.Constant.ALLIANCE_MEMBER_LIST_ONLINE || IsSelf;
			Setup(heroThumbAtlas, diff, isOnline);
		}

		public void SetUp(AllianceJoinAppWithPersonInfo applicantDat, UIAtlas heroThumbAtlas)
		{
			mode = Profile.Mode.ALLIANCE_PENDING;
			person = applicantDat.person;

			timeFormat = Model.Instance.D.UIDicMapping.Get("ALLIANCE_PENDING_LIST_AGO_APPLY");
			long now = RuntimeClock.Instance.Now;
			// Applicant rows measure the time since the application was sent, and the omitted
			// isOnline makes them always show the timer area.
			long diff = now - applicantDat.SentAt;
			Setup(heroThumbAtlas, diff);
		}

		public void OnCellClick()
		{
			if (OnPersonSelected != null)
			{
				OnPersonSelected(person.ID);
			}

			Profile.Show(person.id, false, mode);
		}

		/// <summary>
		/// The honour icon sprite is disabled in the hidden-title branch and enabled again in the
		/// shown branch, along with its sprite name.
		/// </summary>
		private void Setup(UIAtlas heroThumbAtlas, long timeSec, bool isOnline = false)
		{
			heroSprite.atlas = heroThumbAtlas;
			heroSprite.spriteName = person.IconGraphic;
			lvNum.text = person.Level.ToString();
			nameLabel.text = person.Name;

			//盟関連
			if (person.title_m_id == 0) //非表示
			{
				// A title ID of 0 hides the label, plate and icon. Both branches rewrite every
				// title field because cells are reused for different people.
				honorLabel.Label.text = string.Empty;
				honorSprite.enabled = false;
				honorIconSprite.enabled = false;
			}
			else
			{
				honorLabel.Label.text = person.Title.Name;
				honorLabel.FontColor = DMUtility.TitleGradeToFontColor(person.Title.grade);
				honorSprite.enabled = true;
				honorSprite.spriteName = person.TitleBackgroundSpriteName;
				honorIconSprite.spriteName = person.TitleIconSpriteName;
				honorIconSprite.enabled = true;
			}

			// Set on every bind so that a recycled cell does not keep the highlight from a
			// previous row of the viewer's own.
			selfBackground.SetActive(IsSelf);


			civSprite.spriteName = DMUtility.CivilizationToIconName(person.MainCivilizationID);
			ageNum.text = DMUtility.AgeToRomanNum(person.Age);
			civLv.text = person.main_civilization_level.ToString();

			SetUpOnlineDisplay(timeSec, isOnline);
		}

		/// <summary>
		/// ログイン中なのか、最後のログインからどれぐらい経ってるのか
		/// </summary>
		private void SetUpOnlineDisplay(long timeSec, bool isOnline)
		{
			if (isOnline)
			{
				onlineArea.SetActive(true);
				timerArea.SetActive(false);
				SetOnlineAnimation();
			}
			else
			{
				onlineArea.SetActive(false);
				timerArea.SetActive(true);
				lastLogin.text = string.Format(timeFormat, TimeFormat.BeforeTime(timeSec));
				// Stops any flow left over from an earlier online binding of this reused cell.
				ClearAnimation();
			}
		}

		/// <summary>
		/// オンライン表記アニメーションセットアップ
		/// </summary>
		private void SetOnlineAnimation()
		{
			// Prevents two flows from driving the same label when the cell is rebound while
			// online.
			ClearAnimation();

			// Iterations of -1 make the flow repeat endlessly, restarting from its beginning on
			// each cycle.
			var config = new GoTweenCollectionConfig()
				.setId(UIAnimationUtil.AllianceOnlineAnimationId)
				.setIterations(-1,
					GoLoopType.RestartFromBeginning);

			var flow = new GoTweenFlow(config);
			Color originColor = UILabelAOE.GetColorByType(onlineLabel.FontColor);
			var colorTmp = originColor;

			var tween1Config = new GoTweenConfig();
			tween1Config.onBegin(tw =>
			{
				colorTmp = originColor;
				colorTmp.a = 1.0f;
				onlineLabel.Label.color = colorTmp;
			});
			// The colour reaches the target 0.13 s before the tween ends. For the 0.2 s tween, at
			// 0.035 s elapsed the colour is halfway (0.035 / 0.07) and alpha is 0.825.
			tween1Config.onUpdate(tw =>
			{
				// 指定秒以降でロストソースの色指定を開始する
				float lerp = Mathf.Clamp01(tw.totalElapsedTime / (tw.totalDuration - 0.13f));
				colorTmp = Color.Lerp(
					originColor,
					AnimationConst.ALLIANCE_ONLINE_ANIM_CHANGE_COLOR,
					lerp);

				colorTmp.a = Mathf.Lerp(
					1.0f,
					0.0f,
					tw.totalElapsedTime / tw.totalDuration);
				onlineLabel.Label.color = colorTmp;
			});
			tween1Config.onComplete(tw =>
			{
				colorTmp = AnimationConst.ALLIANCE_ONLINE_ANIM_CHANGE_COLOR;
				colorTmp.a = 0.0f;
				onlineLabel.Label.color = colorTmp;
			});
			tween1Config.setId(UIAnimationUtil.AllianceOnlineAnimationId);

			var tween2Config = new GoTweenConfig();
			tween2Config.onBegin(tw =>
			{
				colorTmp = originColor;
				colorTmp.a = 0.0f;
				onlineLabel.Label.color = colorTmp;
			});
			tween2Config.onUpdate(tw =>
			{
				// Keeps the original hue set in onBegin and only raises alpha from 0 to 1.
				colorTmp = onlineLabel.Label.color;
				colorTmp.a = Mathf.Lerp(
					0.0f,
					1.0f,
					tw.totalElapsedTime / tw.totalDuration);
				onlineLabel.Label.color = colorTmp;
			});
			tween2Config.onComplete(tw =>
			{
				onlineLabel.Label.color = originColor;
			});
			tween2Config.setId(UIAnimationUtil.AllianceOnlineAnimationId);

			// In each cycle the label tints and fades out between 0.6 s and 0.8 s, then fades back
			// in with its original hue by 1.0 s.
			flow.insert(0.6f, Go.to(onlineLabel, 0.2f, tween1Config));
			flow.insert(0.8f, Go.to(onlineLabel, 0.2f, tween2Config));
			
			// When tweens under the shared ID already exist, the new flow starts at the first
			// one's elapsed time instead of from zero, which aligns its phase with that tween.
			var tweenList = Go.tweensWithId(UIAnimationUtil.AllianceOnlineAnimationId);
			if (tweenList == null || tweenList.Count == 0)
			{
				//初めて起動の場合
				flow.play();
			}
			else
			{
				//2回目以降はリソースを使いまわす為シーク移動する
				flow.goToAndPlay(tweenList[0].totalElapsedTime, true);
			}

			currentAnimation = flow;
		}

		/// <summary>
		/// オンライン表記アニメーション削除
		/// </summary>
		private void ClearAnimation()
		{
			if(currentAnimation == null)
			{
				return;
			}
			// Stops and releases the flow, then resets the label to its font colour, because the
			// flow may have left it tinted or faded.
			currentAnimation.complete();
			currentAnimation.destroy();
			currentAnimation = null;
			onlineLabel.Label.color = UILabelAOE.GetColorByType(onlineLabel.FontColor);
		}
}
