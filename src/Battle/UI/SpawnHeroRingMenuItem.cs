/*
 * A ring-menu entry for one hero that a building can send out. Init resolves the hero by model
 * key, subscribes to its status events, loads the thumbnail and sets the cost, reserve badge and
 * effects, then calls OnHeroStatusChanged once so the panel layout matches the current status.
 * Update recomputes the tint, brightness, gauges, cost sprite and badge every frame. OnMenuClick
 * either ignores the tap, toggles a reservation, or issues a sortie plus a forced move. OnClose
 * destroys the tweens and the effect and unsubscribes from the hero.
 */
using System.Collections.Generic;


using UnityEngine;

using Sisters;
using Daughters;

using DataModel;
using BattleModel;
using Battle.SyncBattle.Core.Command;

namespace Battle.UI
{
	public class SpawnHeroRingMenuItem : RingMenuItemBase
	{
		/// <summary>
		/// These three are set by Init, and every other method assumes Init has already run.
		/// </summary>
		private SpawnHeroRingMenu parentMenu;
		private BattleBuildingModel ownerBuilding;
		private BattleHeroModel heroModel;

		/// <summary>
		/// Visible in every status except Preparing while the building is producing this hero, when
		/// the production gauge takes its place.
		/// </summary>
		[SerializeField]
		private GameObject heroInfoObj;

		[SerializeField]
		private BattleUIProductionGauge productionGauge;

		[SerializeField]
		private UISprite soldierTypeIcon;

		[SerializeField]
		private UIProgressBar respawnGauge;

		[SerializeField]
		private UISprite skillGauge;

		[SerializeField]
		private BadgeCtrl reserveIcon;

		// Respawn tier up begin
		// chain tween animation resource
		private GoTweenChain[] blinks = new GoTweenChain[2];

		// Effect resource
		[SerializeField]
		private GameObject respawnPowerUpObj = null;
		[SerializeField]
		private UIWidget respawnPowerUpContainer = null;
		[SerializeField]
		private UISprite respawnPowerUpPlusSprite = null;
		/// <summary>
		/// Index 0 is the units digit and index 1 is the tens digit.
		/// </summary>
		[SerializeField]
		private UISprite[] respawnPowerUpNumbers = new UISprite[2];
		[SerializeField]
		private UIWidget respawnPowerUpIcon = null;
		// Respawn tier up end

		// BRdown 帽子
		private EffectBase brDownEffect = null;
		/// <summary>
		/// Set when a tap cannot sort out the hero and creates a reservation. The badge shows its
		/// ReserveIndex while Remove is false.
		/// </summary>
		private ReserveAction reserveInfo = null;

		// ---------------- methods

		/// <summary>
		/// Initialization
		/// </summary>
		/// <param name="parentMenu">parent menu</param>
		/// <param name="heroModelKey">target hero model key</param>
		/// <param name="ownerBuilding">owner building</param>
		public void Init(SpawnHeroRingMenu parentMenu, string heroModelKey, BattleBuildingModel ownerBuilding)
		{
			this.parentMenu = parentMenu;
			// Returns null if the key is not a hero, and the lines below would then throw.
			this.heroModel = BattleBasicModel.Get( heroModelKey ) as BattleHeroModel;
			this.ownerBuilding = ownerBuilding;
			this.productionGauge.IsNoUpdateScale = true;

			// Matched by the unsubscribe in OnClose, so a closed item stops receiving status
			// changes.
			this.heroModel.OnHeroStatusChanged += OnHeroStatusChanged;
			this.SetSoldierTypeIcon();

			BattleHeroParameterModel param = this.heroModel.ParameterModel as BattleHeroParameterModel;
			SetBattleResourceSprite(param.ProductionCost);

			// サムネイル
			var heroParam = this.heroModel.HeroParam;
			// When the bundle file exists, the loaded bundle is reserved, or else a synchronous
			// load lasting until the level changes is queued, so SetThumbnail below can find the
			// graphic.
			if( ResourceManager.Contains( heroParam.HeroThumbBundleFile ) ){
				if( !ResourceManager.ReserveIfContains( heroParam.HeroThumbBundleName ) ){
					ResourceManager.AddLoadRequest<GameObject>(
							heroParam.HeroThumbBundleName,
							PriorityEnum.Synchronous,
							LifeTimeEnum.OnLevelChange
					);
				}
			}

			// This is only the starting tint. Update recomputes the colour every frame.
			if(this.heroModel.Status == BattleHeroModel.HeroStatus.Waiting)
				SetThumbnail( heroParam.HeroThumbBundleName, this.heroModel.HeroGraphicName, Color.grey);
			else
				SetThumbnail( heroParam.HeroThumbBundleName, this.heroModel.HeroGraphicName, Color.white);

			this.reserveInfo = ReserveAction.CheckReserve( this.heroModel );
			this.reserveIcon.Value = 0;
			// The badge shows 0 unless there is a live reservation. For example, a reservation
			// with ReserveIndex 2 that is not marked Remove shows 2.
			if (this.reserveIcon != null && this.reserveInfo != null && !this.reserveInfo.Remove)
			{
				this.reserveIcon.Value = this.reserveInfo.ReserveIndex;
			}

			// heroのステータスに関連する部分は全部ここ
			this.OnHeroStatusChanged(this.heroModel);
			// 状態変化 も

			// ゲージ
			this.skillGauge.color = DMUtility.GetSkillGaugeColor(param.SkillCategory);

			// The button animation's own colour change is switched off, and this item sets its
			// tint through ChangeColor.
			this.buttonAnimation.changeColor = false;

			// 出撃時帽子エフェクト
			if( heroModel.HeroParam.IsSkillEffectedSortieBR && brDownEffect == null){
				// Created only when none exists, so a repeat Init does not stack effects. OnClose
				// disposes it.
				brDownEffect = BattleEffectManager.Instance.PopNGUIEffect(
					"Effects.unity3d|Effects/Battle/ba069/ba069_prefab", transform, Vector3.zero);
			}

			// 再出撃時強化
			if (heroModel.HeroParam.HasSpecificChangeTargetSkill(SkillStateChangeTarget.respawn_power_up))
			{
				this.SetupSpawnPowerUpSkillStatus();
			}
			else
			{
				respawnPowerUpObj.SetActive(false);
			}
		}

		public override void OnClose()
		{
			// The blink tweens exist only for heroes with this skill, so the cleanup uses the same
			// check.
			if (heroModel.HeroParam.HasSpecificChangeTargetSkill(SkillStateChangeTarget.respawn_power_up))
			{
				for (int i = 0; i < blinks.Length; i++)
				{
					if (blinks[i] != null)
					{
						blinks[i].destroy();
						blinks[i] = null;
					}
				}
			}
			// effect classes
			if (brDownEffect != null)
			{
				brDownEffect.Dispose();
				brDownEffect = null;
			}
			base.OnClose();

			heroModel.OnHeroStatusChanged -= OnHeroStatusChanged;

		}

		private void Update()
		{
			// Defaults to white. Waiting goes grey and dim when CheckBR fails for the cost.
			// Sortying goes half alpha and dim. Preparing updates the gauge and goes grey and dim
			// when the building is producing something else. Dead updates the respawn gauge.
			Color color = Color.white;
			if (this.heroModel.Status == BattleHeroModel.HeroStatus.Waiting)
			{
				// BRチェック
				if (!CheckBR(this.heroModel.ParameterModel.ProductionCost))
				{
					color = Color.gray;
					// ボタン輝度
					button.SetBrightnessImmediate(false);
				}
				else
				{
					button.SetBrightnessImmediate(true);
				}
			}
			else if (this.heroModel.Status == BattleHeroModel.HeroStatus.Sortying)
			{
				color = RingMenuItemBase.halfAlpha;
				// ボタン輝度
				button.SetBrightnessImmediate(false);
			}
			else if (this.heroModel.Status == BattleHeroModel.HeroStatus.Preparing)
			{
				this.UpdateSortieGauge();
				if (this.ownerBuilding != null)
				{
					// 現在生産物ではない場合
					if (this.ownerBuilding.ProductingObject == null || this.ownerBuilding.ProductingObject != this.heroModel)
					{
						color = Color.gray;
						// ボタン輝度
						button.SetBrightnessImmediate(false);
					}
				}
			}
			else if (this.heroModel.Status == BattleHeroModel.HeroStatus.Dead)
			{
				this.UpdateRespawnGauge();
			}

			// The cost sprite is redrawn only when ProductionCost differs from CurrentBR.
			int currentBR = this.heroModel.HeroParam.ProductionCost;
			if(CurrentBR != currentBR){
				SetBattleResourceSprite(currentBR);
			}
			if (this.reserveIcon != null)
			{
				this.reserveIcon.Value = 0;
				if (this.reserveInfo != null && !this.reserveInfo.Remove)
				{
					this.reserveIcon.Value = this.reserveInfo.ReserveIndex;
				}
			}

			this.ChangeColor(color);
		}

		public override void OnMenuClick()
		{
			// Taps do nothing while the hero is sortying or preparing.
			if (this.heroModel.Status == BattleHeroModel.HeroStatus.Sortying || this.heroModel.Status == BattleHeroModel.HeroStatus.Preparing)
			{
				return; // 何もしない
			}
			// A sync sortie command already queued for this hero also blocks the tap, so repeated
			// taps do not queue a second sortie.
			bool exPresence1 = Battle.SyncBattle.Core.Command.SyncBaseCommand.ExistCommandInQueue<Battle.SyncBattle.Core.Command.SyncHeroSortieCommand>(
								(Battle.SyncBattle.Core.Command.SyncHeroSortieCommand c) => c.HeroModelKey == this.heroModel.ModelKey);
			if (exPresence1)
			{
				return;
			}
			BattleBattalionModel battalion = BattleBattalionModel.Get(this.heroModel.GroupId);
			// When the battalion refuses the sortie, the tap toggles the hero's reservation: an
			// existing one is cancelled, otherwise a new one is created and kept for the badge.
			if (!battalion.CanSortieHero(this.heroModel.ModelKey, this.ownerBuilding.ModelKey))
			{
				// 既に予約リストに入っているかをチェック
				if (ReserveAction.CheckReserve( this.heroModel) != null)
				{
					ReserveAction.Cancel( this.heroModel );
				}
				else
				{
					this.reserveInfo = new ReserveAction(heroModel, ownerBuilding);
				}
				return; // 何もしない
			}

			// In a sync battle, the sortie and the forced move to the building's SortiePosition go
			// out through PhotonCommand. Otherwise local command objects are constructed and not
			// kept here. In both cases the hero's reservation is cancelled afterwards.
			if(DataModel.BattleCondition.IsSync){
				//陣営数値
				BattleBaseCtrl.SyncInstance.PhotonCommand.SendSortieUnit(ownerBuilding.ModelKey,heroModel.ModelKey);
				BattleBaseCtrl.SyncInstance.PhotonCommand.SendForceMove(heroModel.ModelKey, ownerBuilding.SortiePosition);
			}else{
				new HeroSortieCommand( heroModel, ownerBuilding, 0d );
				var mvCmd = new ForceMoveCommand(this.heroModel);
				mvCmd.TargetPosition = this.ownerBuilding.SortiePosition;
			}

			// reserve info はクリアする
			ReserveAction.Cancel( this.heroModel );

		}

		public override void OnMenuLongTap()
		{

		}

		private void SetSoldierTypeIcon()
		{
			BattleHeroParameterModel param = this.heroModel.HeroParam;

			this.soldierTypeIcon.spriteName = param.SoldierTypeIconName;
		}

		// イベントハンドラ、もしくは状態が切り替わったら一度呼ぶメソッド
		private void OnHeroStatusChanged(BattleHeroModel aHeroModel)
		{
			// Picks which of the info panel, production gauge and respawn gauge is visible for the
			// new status, then sets a base tint.
			switch (aHeroModel.Status)
			{
				case BattleHeroModel.HeroStatus.Waiting:
					heroInfoObj.SetActive(true);
					this.productionGauge.CachedGameObject.SetActive(false);
					respawnGauge.gameObject.SetActive(false);
					this.ChangeColor(Color.white);

					// Runs the power-up setup again on return to Waiting. The setup destroys the
					// earlier tweens before creating new ones.
					if (heroModel.HeroParam.HasSpecificChangeTargetSkill(SkillStateChangeTarget.respawn_power_up))
					{
						this.SetupSpawnPowerUpSkillStatus();
					}

					break;
				case BattleHeroModel.HeroStatus.Preparing:
					// 現在生産物の場合のみプログレスバーを表示
					if (ownerBuilding != null && ownerBuilding.ProductingObject != null && ownerBuilding.ProductingObject == heroModel)
					{
						heroInfoObj.SetActive(false);
						this.productionGauge.CachedGameObject.SetActive(true);
						respawnGauge.gameObject.SetActive(false);
					}
					else
					{
						heroInfoObj.SetActive(true);
						this.productionGauge.CachedGameObject.SetActive(false);
						respawnGauge.gameObject.SetActive(false);
					}
					this.ChangeColor(Color.white);

					break;
				case BattleHeroModel.HeroStatus.Sortying:

					heroInfoObj.SetActive(true);
					this.productionGauge.CachedGameObject.SetActive(false);
					respawnGauge.gameObject.SetActive(false);
					this.ChangeColor(RingMenuItemBase.halfAlpha);
					break;
				case BattleHeroModel.HeroStatus.Dead:
					heroInfoObj.SetActive(true);
					this.productionGauge.CachedGameObject.SetActive(false);
					respawnGauge.gameObject.SetActive(true);
					this.ChangeColor(Color.white);
					break;
			}
		}


		// 出撃残り時間表示
		private void UpdateSortieGauge()
		{
			if (this.productionGauge == null)
			{
				return;
			}
			this.productionGauge.ProgressValue = this.heroModel.SortieProgress;
			// 分秒単位に丸める
			int remainingTime = Mathf.CeilToInt(this.heroModel.SortieRemainingTime);
			this.productionGauge.RemainingTimeLabel = TimeFormat.BuildingTime(remainingTime);
		}

		// 出撃残り時間表示
		private void UpdateRespawnGauge()
		{
			// The gauge empties as respawn progresses. A progress of 0.25 gives a value of 0.75.
			this.respawnGauge.value = 1 - this.heroModel.ReSortieProgress;
		}

		// リスポーン時間強化 による表示変更
		private void SetupSpawnPowerUpSkillStatus()
		{
			int powerUpValue = this.heroModel.HeroParam.RespawnPowerUpValue;
		    powerUpValue = (int)Permillion.ToEffectPercenRateRelativeMillion(powerUpValue);
			// After conversion, 15 gives "txt-num-5" for the units digit and "txt-num-1" for the
			// tens digit, and 7 gives a single digit.
			bool isTensPlace = powerUpValue >= 10;

			this.respawnPowerUpObj.SetActive(true);

			this.respawnPowerUpNumbers[0].spriteName = string.Format("txt-num-{0}", powerUpValue % 10);
			this.respawnPowerUpNumbers[1].gameObject.SetActive(isTensPlace);
			if (isTensPlace)
			{
				this.respawnPowerUpNumbers[1].spriteName = string.Format("txt-num-{0}", powerUpValue / 10);
			}

			// Two digits move the plus sprite's left anchor to 18 instead of 28 and its right
			// anchor to -52 instead of -42, making room for the extra digit.
			int power_uppPlusSpritePosOffset = (isTensPlace ? 18 : 28);
			int power_upLabelBGContainerRightAnchorOffset = (isTensPlace ? -52 : -42);
			Transform bg = this.respawnPowerUpContainer.transform;
			List<NGUIToolsAOE.AnchorSetting> settings = new List<NGUIToolsAOE.AnchorSetting>
			{
				new NGUIToolsAOE.AnchorSetting(bg, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, power_uppPlusSpritePosOffset),
				new NGUIToolsAOE.AnchorSetting(bg, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, power_upLabelBGContainerRightAnchorOffset),
				new NGUIToolsAOE.AnchorSetting(bg, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
				new NGUIToolsAOE.AnchorSetting(bg, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, -9),
			};
			NGUIToolsAOE.SetAnchors(this.respawnPowerUpPlusSprite, settings);

			// A one-digit value shifts the container 5 units left on both sides. A two-digit value
			// leaves it centred.
			int powerUpLabelBGCenterXOffset = (isTensPlace ? 0 : -5);
			Transform container = this.respawnPowerUpContainer.transform.parent;
			List<NGUIToolsAOE.AnchorSetting> anchorSettings = new List<NGUIToolsAOE.AnchorSetting>
			{
				new NGUIToolsAOE.AnchorSetting(container, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, powerUpLabelBGCenterXOffset),
				new NGUIToolsAOE.AnchorSetting(container, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, powerUpLabelBGCenterXOffset),
				new NGUIToolsAOE.AnchorSetting(container, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
				new NGUIToolsAOE.AnchorSetting(container, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0),
			};
			NGUIToolsAOE.SetAnchors(this.respawnPowerUpContainer, anchorSettings);

			// Tweens are kept in blinks so OnClose can destroy them; a repeat call destroys the
			// earlier ones before replacing them.
			if (blinks[0] != null) blinks[0].destroy();
			if (blinks[1] != null) blinks[1].destroy();
			// The container and the icon both blink on a 2 s tween and differ only in the sixth
			// argument.
			blinks[0] = UIAnimationUtil.BlinkAnimation(container.GetComponent<UIWidget>(), 2f, 0f, 1f, 0f, true, string.Empty, true);
			blinks[1] = UIAnimationUtil.BlinkAnimation(respawnPowerUpIcon, 2f, 0f, 1f, 0f, false, string.Empty, true);
		}
	}
}
