/*
 * Drives the skill button of the hero ring menu. Open caches the hero parameter model, the Hero
 * and its battalion, shows the BR cost, derives lineHeight from the grey-out sprite, and draws the
 * initial view through SetIcomView. Each frame, Update disables the button during confusion or
 * escape. Otherwise it re-enables the button and calls UpdateSkillButton, which chooses the
 * display state and decides through needUpdate whether polling continues. The charged effect is
 * created lazily, and prevCanUseSkill lets it detect the frame when the skill becomes usable.
 * OnClose disposes of the effect.
 */
using UnityEngine;

namespace Battle.UI
{
	/// <summary>
	/// 指揮官が出陣している時のみ表示されるリングメニュー
	/// </summary>
	public class HeroRingMenuSkillItem : RingMenuItemBase
	{
		//---SerializeField---
		//-------------------------
		[SerializeField]
		private UISprite spSkillIcon; //!< スキルアイコン

		[SerializeField]
		private UISprite spGrayout; //!< グレー
		[SerializeField]
		private UISprite spLine; //!< リロード状態の時に表示するライン
		[SerializeField]
		private UISprite spFrame; //!< スキルアイコンの枠
	
		[SerializeField]
		private UISmartGrid numRoot; //!< スキル残り回数表示部分
		[SerializeField]
		private UISprite[] spNums; //!< スキル残り回数画像

		[SerializeField]
		private UISprite allSkillIcon; //!< 全体攻撃スキルアイコン

		[SerializeField]
		private UIWidget brRoot; //!< 消費兵站

		private readonly string ActiveSkillFrame = "btn-skill-active"; //!< スキルが発動可能な場合に見せるスプライト
		private readonly string ProgressingSkillFrame = "btn-skill-progressing"; //!< スキルカウントが減っていく場合に見せるスプライト
		private readonly string Slash = "txt-num-slash"; //!< スキル包いてい中に表示するスラッシュ

		private HeroRingMenu parentMenu; //!<親メニューへの参照
		private BattleModel.BattleHeroParameterModel param; //!< 指揮官モデル
		private Hero hero; //!< 指揮官
		private BattleModel.BattleBattalionModel battalion; //!< 部隊モデル
		/// <summary>
		/// This is the usable height of the grey-out sprite without atlas padding. The reload line
		/// moves within plus or minus half of it.
		/// </summary>
		private float lineHeight; //!< スキルのライン

		/// <summary>
		/// Set while the displayed state can still change over time. Update polls UpdateSkillButton
		/// only while it is true, or every frame for range skills.
		/// </summary>
		private bool needUpdate; //!< 更新の必要フラグ

		/// <summary>
		/// 毎フレーム行われる処理
		/// </summary>
		void Update()
		{
			// The guard on isEnabled applies the locked look once, not on every frame.
			if (parentMenu.HeroModel.IsConfuse || parentMenu.HeroModel.IsEscape)
			{
				if (button.isEnabled)
				{
					button.isEnabled = false;
					spGrayout.fillAmount = 1.0f;
					spLine.cachedGameObject.SetActive(false);
				}
				return;
			}

			if(!button.isEnabled)
			{
				button.isEnabled = true;
			}

			// Range skills are refreshed every frame, whatever needUpdate holds.
			if (needUpdate || param.IsRangeSkill)
			{
				UpdateSkillButton();
			}
		}

		/// <summary>
		/// 初期化時に呼ばれる
		/// </summary>
		/// <param name="parentMenu">親メニュー</param>
		public void Open(HeroRingMenu parentMenu)
		{
			this.parentMenu = parentMenu;
			param = parentMenu.HeroModel.ParameterModel as BattleModel.BattleHeroParameterModel;
			hero = Hero.GetHeroGameObject(parentMenu.HeroModel);
			battalion = BattleModel.BattleBattalionModel.Get(parentMenu.HeroModel.GroupId);
			// Polling starts only if the skill is not yet usable.
			needUpdate = !param.CanUseSkill;

			numRoot.cachedGameObject.SetActive(false);
			// Seeding this with the current value means a skill that is already usable when the
			// menu opens plays the loop animation, not the start animation and sound.
			prevCanUseSkill = param.CanUseSkill;

			// A cost of zero or less hides the BR display.
			if (param.CostBR > 0)
			{
				SetBattleResourceSprite(param.CostBR);
				brRoot.cachedGameObject.SetActive(true);
			}
			else
			{
				brRoot.cachedGameObject.SetActive(false);
			}

			int padding = 0;

			UISpriteData atlasSprite = spGrayout.GetAtlasSprite();
			if(atlasSprite.hasPadding)
			{
				padding += atlasSprite.paddingBottom + atlasSprite.paddingTop;
			}

			// Example: a height of 100 with a top padding of 4 and a bottom padding of 6 gives a
			// lineHeight of 90.
			lineHeight = spGrayout.height - padding;

			SetIcomView();
		}

		/// <summary>
		/// メニュー閉じるときに呼ばれる
		/// </summary>
		public override void OnClose()
		{
			DisposeSkillChargedEffect();
			base.OnClose();
		}

		/// <summary>
		/// メニュー選択時に呼ばれるコールバック
		/// </summary>
		public override void OnMenuClick()
		{
			// Passive skills, and skills the hero model reports as unusable, ignore the click.
			if (!parentMenu.HeroModel.CanUseSkill() || param.SkillType == Sisters.HeroSkillType.passive)
			{
				return;
			}

			// In a synced battle the use is sent through the Photon command together with the
			// skill target. Otherwise a UseSkillCommand is constructed locally, and its
			// constructor does the work. In both cases the menu is closed afterwards.
			if (DataModel.BattleCondition.IsSync)
			{
				BattleBaseCtrl.SyncInstance.PhotonCommand.SendUseSkill(hero.HeroModel.ModelKey, hero.HeroModel.GetSkillTarget());
			}
			else
			{
				new UseSkillCommand(parentMenu.HeroModel);
			}

			if (parentMenu != null)
			{
				parentMenu.Close();
			}
		}

		/// <summary>
		/// ロングタップ時に呼ばれるコールバック
		/// </summary>
		public override void OnMenuLongTap()
		{
			return;
		}

		//アイコンの表示状態の認識と変更
		void SetIcomView()
		{
			// スキルを持っていない場合は非表示
			if (!param.HasSkill)
			{
				// The skill icon sprite is left unchanged here. Only the frame and the grey-out
				// show that there is no skill.
				spFrame.spriteName = ProgressingSkillFrame;
				spGrayout.cachedGameObject.SetActive(true);
				numRoot.cachedGameObject.SetActive(false);
			}
			else
			{
				spSkillIcon.spriteName = param.SkillGraphicName;

				//パッシブスキルは常に表示
				if (param.SkillType == Sisters.HeroSkillType.passive)
				{
					spFrame.spriteName = ProgressingSkillFrame;
					spGrayout.cachedGameObject.SetActive(false);
					numRoot.cachedGameObject.SetActive(false);
				}
				else if(param.SkillType == Sisters.HeroSkillType.active)
				{
					// スキル残り回数表示

					//回数
					int remJ = 1;
					// Sprites are filled from the last element of spNums leftwards: first the
					// limit digits, then the slash, then the remaining-count digits. Example: a
					// limit of 3 and 12 remaining give index Length-1 '3', Length-2 '/', Length-3
					// '2' and Length-4 '1', which reads "12/3". spNums must be long enough for
					// both numbers and the slash.
					int rem = param.SkillCountLimit;
					while (rem != 0)
					{
						spNums[spNums.Length - remJ].spriteName = string.Format("txt-num-{0}", rem % 10);
						spNums[spNums.Length - remJ].cachedGameObject.SetActive(true);
						rem /= 10;
						remJ++;
					}

					// スラッシュ
					spNums[spNums.Length - remJ].spriteName = Slash;
					spNums[spNums.Length - remJ].cachedGameObject.SetActive(true);
					remJ++;

					// 残り回数表示
					if (param.SkillRemainCount == 0)
					{
						spNums[spNums.Length - remJ].spriteName = string.Format("txt-num-{0}", 0);
						spNums[spNums.Length - remJ].cachedGameObject.SetActive(true);
						remJ++;
					}
					else
					{
						rem = param.SkillRemainCount;
						do
						{
							spNums[spNums.Length - remJ].spriteName = string.Format("txt-num-{0}", rem % 10);
							spNums[spNums.Length - remJ].cachedGameObject.SetActive(true);
							rem /= 10;
							remJ++;
						}
						while (rem != 0);
					}

					// remJ now points to the first unused slot. That slot and every slot to its
					// left are hidden. With 5 sprites and "12/3", remJ is 5, so only index 0 is
					// hidden.
					for (int j = spNums.Length - remJ; j >= 0; --j)
					{
						spNums[j].cachedGameObject.SetActive(false);
					}

					numRoot.cachedGameObject.SetActive(true);
	
					allSkillIcon.cachedGameObject.SetActive(param.HasAllTargetSkill);

					// アクティブスキルの場合はスキルボタンの更新
					spGrayout.cachedGameObject.SetActive(true);
					UpdateSkillButton();
				}
			}
		}

		/// <summary>
		/// スキルボタンの表示/更新をする(Update内で呼ばれる)
		/// </summary>
		void UpdateSkillButton()
		{
			// The branches are checked in order and the first match wins. Only the usable state,
			// the "no uses left" state and the final fallback stop polling. The in-progress,
			// reloading, insufficient-BR and range states keep needUpdate true so the button keeps
			// updating.
			if (param.CanUseSkill)
			{
				spGrayout.fillAmount = 0.0f;
				spLine.cachedGameObject.SetActive(false);
				spFrame.spriteName = ActiveSkillFrame;
				ShowSkillChargedEffect();

				needUpdate = false;
			}
			else if (param.SkillRemainCount == 0)
			{
				UpdateSkillGaugeDeactive();

				needUpdate = false;
			}
			else if (param.SkillEndTimeLimit > 0.0f)
			{
				UpdateSkillGaugeDeactive();

				needUpdate = true;
			}
			else if (param.SkillReloadTimeLimit > 0.0f)
			{
				UpdateReloadingSkill();

				needUpdate = true;
			}
			else if (battalion.BattleResources < param.CostBR )
			{
				UpdateSkillGaugeDeactive();

				needUpdate = true;
			}
			else if (param.IsRangeSkill)
			{
				UpdateSkillGaugeDeactive();

				needUpdate = true;
			}
			else
			{
				UpdateSkillGaugeDeactive();

				needUpdate = false;
			}

			// Updated after ShowSkillChargedEffect has compared against it, so the start effect
			// fires only on the frame of the transition.
			prevCanUseSkill = param.CanUseSkill;
		}

		/// <summary>
		/// スキルボタンをリロード状態にして表示する
		/// </summary>
		void UpdateSkillGaugeDeactive()
		{
			spGrayout.fillAmount = 1.0f;
			spLine.cachedGameObject.SetActive(false);

			// While the skill is running (SkillEndTimeLimit > 0), the progressing frame is shown.
			// Otherwise the active frame is shown.
			string spriteName = param.SkillEndTimeLimit > 0.0f
								? ProgressingSkillFrame
								: ActiveSkillFrame;
			spFrame.spriteName = spriteName;

		}

		/// <summary>
		/// リロード中のスキルボタンを更新する
		/// </summary>
		void UpdateReloadingSkill()
		{
			// Example: a progress of 0.25 gives a fill of 0.75. The line sits at
			// lineHeight*(0.25-0.5), which is -22.5 for a lineHeight of 90. Lerp gives 0.5, Asin
			// gives 30°, and Cos gives about 0.866. The line width is therefore about 86.6% of the
			// grey-out width: the chord of a circle at that height.
			spGrayout.fillAmount = 1f - param.GetSkillReloadProgress();

			spLine.cachedGameObject.SetActive(true);
			spLine.cachedTransform.localPosition = new Vector3(0f, lineHeight * (param.GetSkillReloadProgress() - 0.5f), 0f);

			float angle = Mathf.Asin(Mathf.Lerp(-1.0f, 1.0f, spGrayout.fillAmount));
			spLine.width = (int)(Mathf.Cos(angle) * spGrayout.width);

			spFrame.spriteName = ActiveSkillFrame;
		}
		/// <summary>
		/// Only the press is forwarded here, not the release.
		/// </summary>
		void OnPress(bool isPress)
		{
			if (isPress)
			{
				BattleCamera.EnableNgui(isPress);
			}
		}

		#region スキルアイコンチャージエフェクト
		void ShowSkillChargedEffect()
		{
			if (skillChargedEffect == null)
			{
				// Created once per item and parented to this item. With IsAutoDispose off, it
				// lives until DisposeSkillChargedEffect runs from OnClose.
				skillChargedEffect = BattleEffectManager.Instance.PopEffect(
					"Effects.unity3d|Effects/Battle/ba071/ba071_prefab",
					this.CachedTransform,
					Vector3.zero);
				skillChargedEffect.IsAutoDispose = false;
			}
			string effectName = "ba071_loop";
			// The start animation and the filled sound play only when the skill has just become
			// usable. Later calls play the loop.
			if (param.CanUseSkill && !prevCanUseSkill) 
			{
				effectName = "ba071_start";
				SoundManager.Instance.PlaySE("Play_SE_BATTLE_HERO_SKILL_FILLED");
			}
			skillChargedEffect.Play(effectName);
		}

		void DisposeSkillChargedEffect()
		{
			if (skillChargedEffect != null)
			{
				skillChargedEffect.Dispose();
				skillChargedEffect = null;
			}
		}

		private EffectBase skillChargedEffect;
		private bool prevCanUseSkill;
		#endregion
	}
}
