/*
 * Plays the skill cut-in banner: a background, a hero texture and name and detail labels, in
 * either the player or the enemy layout. SetSkillInfo fills one layout, hides the other, rewinds
 * the child tweens and assigns draw depths. Play then starts the tweens and the cut-in sound. When
 * the background tween finishes, OnCutinEnd runs the caller's callback, rewinds the tweens and
 * hands the object back to ResourceManager if it holds it. A shared static counter raises depths
 * so cut-ins shown close together draw over earlier ones.
 */
using UnityEngine;
using System;

namespace Battle
{
	/// <summary>
	/// スキル再生演出クラス
	/// </summary>
	public class Skill : MonoBehaviour
	{
		#region Inspector

		[SerializeField]
		private UISprite backGround;

		[SerializeField]
		private UILabel playerSkillNameLabel;
		[SerializeField]
		private UILabel playerSkillDetailLabel;
		[SerializeField]
		private UITextureAdvance playerHeroTexture;

		[SerializeField]
		private UILabel enemySkillNameLabel;
		[SerializeField]
		private UILabel enemySkillDetailLabel;
		[SerializeField]
		private UITextureAdvance enemyHeroTexture;

		#endregion Inspector

		#region Field

		System.Action onCutinEnd;
		UITweener[] allTweens;
		private GameObject mGameObject;
		private float duration;
		private static int depth;
		private static readonly int depthIncrement = 2;
		private static readonly float resetTime = 5f;
		private static readonly object lockObj = new object();
		private static float elapsedTime = 0f;

		#endregion Field

		#region Property
		
		public GameObject CachedGameObject
		{
			get
			{
				return this.mGameObject ?? (this.mGameObject = this.gameObject);
			}
		}

		public float Duration
		{
			get
			{
				// The value is the longest duration plus delay among all child tweens, inactive
				// ones included, computed on first read and kept. Zero means not yet computed. For
				// example, tweens of 0.3+0.1 and 0.5+0 give 0.5.
				if (duration == 0f)
				{
					var tweens = this.CachedGameObject.GetComponentsInChildren<UITweener>(true);
					for (int i = 0, cnt = tweens.Length; i < cnt; ++i)
					{
						var tween = tweens[i];
						float tweenDuration = tween.duration + tween.delay;
						if (duration < tweenDuration) duration = tweenDuration;
					}
				}
				return duration;
			}
		}

		#endregion Property

		#region Public method

		public void SetSkillInfo(string bundleName, string spriteName, string skillName, string skillDetail, bool player, Action onCutinEnd = null)
		{
			this.onCutinEnd = onCutinEnd;

			var bgTween = backGround.GetComponent<UITweener> ();
			// The end hook is wired only when a callback is given, and onFinished is cleared first
			// so a reused object does not call OnCutinEnd twice.
			if (bgTween != null && onCutinEnd != null)
			{
				bgTween.onFinished.Clear ();
				EventDelegate.Add (bgTween.onFinished, OnCutinEnd);
			}

			// Unlike Duration, this skips inactive children; Play, Pause and Resume act on this
			// array.
			allTweens = CachedGameObject.GetComponentsInChildren<UITweener> ();
			for (int i = 0, max = allTweens.Length; i < max; ++i)
			{
				allTweens [i].ResetToBeginning ();
			}

			// The load is synchronous so the texture is ready for ResourceManager.Get below.
			ResourceManager.AddLoadRequest(bundleName, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.Short);

			int dep = GetDepth();
			backGround.depth = dep;
			// The children sit one above the background, and the step of 2 in GetDepth leaves room
			// for this pair.
			int childrenDepth = dep + 1;
			if (player)
			{
				playerSkillNameLabel.enabled = true;
				playerSkillDetailLabel.enabled = true;
				playerHeroTexture.enabled = true;
				enemySkillNameLabel.enabled = false;
				enemySkillDetailLabel.enabled = false;
				enemyHeroTexture.enabled = false;

				backGround.spriteName = "bg-skill-cutin-player";
				playerHeroTexture.Category = UITextureAdvance.Type.CutIn;
				playerHeroTexture.mainTexture = ResourceManager.Get<Texture2D>(bundleName, Daughters.CategoryEnum.Default);

				playerHeroTexture.Key = spriteName;
				playerSkillNameLabel.text = skillName;
				playerSkillDetailLabel.text = skillDetail;
				playerHeroTexture.depth = childrenDepth;
				playerSkillNameLabel.depth = childrenDepth;
				playerSkillDetailLabel.depth = childrenDepth;
			}
			else
			{
				playerSkillNameLabel.enabled = false;
				playerSkillDetailLabel.enabled = false;
				playerHeroTexture.enabled = false;
				enemySkillNameLabel.enabled = true;
				enemySkillDetailLabel.enabled = true;
				enemyHeroTexture.enabled = true;

				backGround.spriteName = "bg-skill-cutin-enemy";
				enemyHeroTexture.Category = UITextureAdvance.Type.CutIn;
				enemyHeroTexture.mainTexture = ResourceManager.Get<Texture2D>(bundleName, Daughters.CategoryEnum.Default);

				enemyHeroTexture.Key = spriteName;
				enemySkillNameLabel.text = skillName;
				enemySkillDetailLabel.text = skillDetail;
				enemyHeroTexture.depth = childrenDepth;
				enemySkillNameLabel.depth = childrenDepth;
				enemySkillDetailLabel.depth = childrenDepth;
			}
		}

		public void Play()
		{
			for (int i = 0, max = allTweens.Length; i < max; i++)
			{
				allTweens [i].PlayForward ();
			}
			BattleSound.PlaySE ("Play_SE_CUTIN_SKILL");
		}

		public void Pause()
		{
			// allTweens is null before SetSkillInfo and after OnCutinEnd, so pausing or resuming
			// an idle cut-in is ignored.
			if (allTweens == null) return;

			for (int i = 0, max = allTweens.Length; i < max; i++)
			{
				// Disabling a tween stops it from advancing without resetting it; Resume continues
				// from the same point.
				allTweens[i].enabled = false;
			}
		}

		public void Resume()
		{
			if (allTweens == null) return;

			for (int i = 0, max = allTweens.Length; i < max; i++)
			{
				allTweens[i].enabled = true;
			}
		}

		#endregion Public method

		#region Private method

		void OnCutinEnd()
		{
			if (onCutinEnd != null)
			{
				onCutinEnd ();
			}

			for (int i = 0; i < allTweens.Length; i++)
			{
				allTweens [i].ResetToBeginning ();
			}
			// Clearing the array marks the cut-in idle for Pause and Resume until the next
			// SetSkillInfo.
			allTweens = null;
			
			// Only objects that ResourceManager reports as in use are returned to it.
			if ( ResourceManager.IsContainsUsed ( CachedGameObject ) )
			{
				ResourceManager.Unspawn ( CachedGameObject );
			}

		}

		/// <summary>
		/// Returns 60 plus a counter that grows by 2 per call and restarts after a gap of more than
		/// resetTime seconds of battle time. For example, calls at 1 s, 2 s and 10 s return 62, 64,
		/// then 60 because the 8 second gap resets the counter. A stored time of zero counts as
		/// unset.
		/// </summary>
		private static int GetDepth()
		{
			lock (lockObj)
			{
				if (elapsedTime == 0f)
				{
					elapsedTime = BattleModel.BattleTimer.elapsedTime;
				}

				float diff = BattleModel.BattleTimer.elapsedTime - elapsedTime;

				if (diff > resetTime)
				{
					depth = -depthIncrement;
				}

				depth += depthIncrement;
				elapsedTime = BattleModel.BattleTimer.elapsedTime;
			}
			return depth + 60;
		}
		#endregion Private method
	}
}
