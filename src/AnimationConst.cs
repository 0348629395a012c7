/*
 * Shared tuning values for UI animation, scrolling, camera range and battle effects, gathered as
 * constants on one class with no state or methods. Most are const, so the compiler copies each
 * value into every place that reads it, and a change takes effect only in code rebuilt against it.
 * Many values come in groups, such as min/default/max triplets and start/end pairs, that are best
 * edited together.
 */
using UnityEngine;
public class AnimationConst
{
	public const float MoveDuration = 0.4f;
	public const float TransitionBottomDuration = 0.2f;
	public const float BuildMenuTransitionDuration = 0.15f;
	public const float TransitionFadeDuration = 0.25f;
	public const float TransitionDialogDuration = 0.3f;
	public const float TransitionOverlayDuration = 0f;
	public const float TransitionOverlayFadeDuration = 0.5f;
	public const float LoadingIndicatorShowTime = 1f;
	public const float LoadingIndicatorFadeTime = 0.25f;
	public const float WorldMapSelectCellDelayTime = 0.1f;
	public const float WorldMapShowBulkPinDelayTime = 0.2f;
	public const float WorldMapPinFadeTime = 0.25f;
	public const float WorldMapListPinSwitchPartsFadeTime = 0.2f;
	public const float WorldMapOpenCategoryDelayTime = 1.5f;
	public const float WorldMapOpenCategoryPinCloseTime = 1f;
	public const float WorldMapOpenCategoryMoveDelayTime = 1.2f;
	public const float WorldMapOpenCategoryFadeTime = 1f;
	public const float WorldMapOpenCategoryFadeDelayTime = 1.5f;
	public const float WorldMapOpenCategoryPinDelayTime = 1.5f;
	public const bool WorldMapOpenCategoryCategoryView = false;
	public const float WorldMapMoveEasingDuration = 1f;
	public const float WorldMapCategoryClearEffectDelay = 4f;
	public const int MomentumAmount = 35;
	/// <summary>
	/// Scroll resistances rise from 0.4 for reverse scrolling through 2 for plain scrolling to 10
	/// for circular lists, so the circular value is 25 times the reverse one.
	/// </summary>
	public const float ReverseScrollResistance = 0.4f;
	public const float ScrollResistance = 2f;
	public const float CircularScrollResistance = 10f;
	public const float DialogStartScale = 0.8f;
	public const float DialogGrayoutAlpha = 0.8f;
	public const float PagedHorizontalListMomentum = 6f;
	public const float PagedHorizontalListNextMoveDragAmount = 20f;
	public const float PageMoveDuration = 0.8f;
	public const GoEaseType PageMoveEase = GoEaseType.QuintOut;
	public const float PageMoveDragAmount = 2500f;
	public const float SpringStrength = 7f;
	public const float AddSpringStrength = 16f;
	public const float NotificationOpenDuration = 0.2f;
	public const float NotificationCloseDuration = 0.25f;
	/// <summary>
	/// Home camera distances keep min ≤ default ≤ max, here 200 ≤ 350 ≤ 500; keep the default
	/// inside that range when editing any of the three.
	/// </summary>
	public const float HomeDefaultDistance = 350f;
	public const float HomeMinDistance = 200f;
	public const float HomeMaxDistance = 500f;
	/// <summary>
	/// Shadow distances follow the same order, 300 ≤ 500 ≤ 700, and each sits above its matching
	/// camera distance by 100, 150 and 200 respectively.
	/// </summary>
	public const float HomeDefaultShadowDistance = 500f;
	public const float HomeMinShadowDistance = 300f;
	public const float HomeMaxShadowDistance = 700f;
	public const float HomeCameraSpeedDown = 0.875f;
	/// <summary>
	/// Left -155 plus width 310 gives a horizontal span of -155 to 155, centred on zero; the height
	/// of 310 is measured from top 15.
	/// </summary>
	public const float HomeMovableLeft = -155f;
	public const float HomeMovableTop = 15f;
	public const float HomeMovableWidth = 310f;
	public const float HomeMovableHeight = 310f;
	public const float HomeMax2DObjectScale = 0.55f;
	/// <summary>
	/// The battle default of 2500 equals the maximum, so the battle camera starts at the far end of
	/// its 750 to 2500 range.
	/// </summary>
	public const float BattleDefaultDistance = 2500f;
	public const float BattleMinDistance = 750f;
	public const float BattleMaxDistance = 2500f;
	/// <summary>
	/// The battle shadow range of 2400 to 3000 also has its default at the top.
	/// </summary>
	public const float BattleDefaultShadowDistance = 3000f;
	public const float BattleMinShadowDistance = 2400f;
	public const float BattleMaxShadowDistance = 3000f;
	public const float BattleCameraSpeedDown = 0.875f;
	public const float BattleMovableSettingBaseMapSize = 1280f;
	/// <summary>
	/// Left -1000 plus width 2000 gives a span of -1000 to 1000, centred on zero like the home
	/// area.
	/// </summary>
	public const float BattleMovableLeft = -1000f;
	public const float BattleMovableTop = 0f;
	public const float BattleMovableWidth = 2000f;
	public const float BattleMovableHeight = 2000f;
	/// <summary>
	/// Offsets are larger at minimum distance than at maximum: buildings 60 against 30 and units
	/// 130 against 100, a drop of 30 in both cases.
	/// </summary>
	public const float BattleMinDistanceBuildingOffset = 60f;
	public const float BattleMaxDistanceBuildingOffset = 30f;
	public const float BattleMinDistanceUnitOffset = 130f;
	public const float BattleMaxDistanceUnitOffset = 100f;
	public const float BattleBuildAreaScrollAreaRate = 0.3f;
	public const float BattleBuildAreaAutoScrollSpeed = 0.05f;
	/// <summary>
	/// The world map scale runs from 1 to 1.8 and starts at its maximum of 1.8, while the
	/// technology tree runs from 1 to 3 and starts at its minimum of 1.
	/// </summary>
	public const float WorldMapDefaultScale = 1.8f;
	public const float WorldMapMaxScale = 1.8f;
	public const float WorldMapMinScale = 1f;
	public const float WorldMapInertiaAnimDuration = 2f;
	public const float TechnologyTreeDefaultScale = 1f;
	public const float TechnologyTreeMaxScale = 3f;
	public const float TechnologyTreeMinScale = 1f;
	public const float TechnologyTreeInertiaAnimDuration = 2f;
	public const float TechnologyTreeWidthMargin = 590f;
	public const float TechnologyTreeHeightMargin = 192f;
	public const float TechnologyTreeInitWidthMargin = 120f;
	public const float TechnologyTreeInitHeightMargin = 64f;
	public const float TechnologyResetDelayUpdatePoint = 1f;
	/// <summary>
	/// Unlike most timings here, this one is an int with its unit in the name: 1000 milliseconds.
	/// </summary>
	public const int BattleLastEffectCameraZoomMilSec = 1000;
	/// <summary>
	/// 640 is half of BattleMovableSettingBaseMapSize, which is 1280.
	/// </summary>
	public const float BattleLastEffectEyesightCameraBaseMapSize = 640f;
	public const int BattleLastEffectCameraZoomInDistance = 600;
	public const int BattleLastEffectCameraZoomInHero = 300;
	public const int BattleLastEffectCameraShakeMag = 5;
	public const float BattleLastEffectUnitDeadMotionSpeed = 0.4f;
	public const int BattleLastEffectCameraEndureZoomInDistance = 600;
	public const float BattleTimerBlinkFadeInSpeed = 0.3f;
	public const float BattleTimerBlinkFadeOutSpeed = 0.3f;
	public const float BattleHPGaugeTweenSpeed = 20f;
	public const float BattleHPGaugeTweenOverwriteTime = 1f;
	public const float BattleThumbHPGaugeTweenSpeed = 0.05f;
	public const int BattleEnableEffectShineLoopFrame = 24;
	public const float BattleEnableEffectShineMaxAlpha = 0.5f;
	public const float BattleRobButtonSlideDuration = 1f;
	public const float BattleRobButtonFadeDuration = 0.5f;
	public const int BattleRobButtonEffectLoopCount = 3;
	public const float HomeExpandObjectEffectHideTime = 0.2f;
	public const float HomeBuildingObjectEffectHideTime = 2f;
	public const float HomeBuildingBaseProgressBarOffset = 2f;
	public const float HomeBuildingSoldierTrainProgressBarOffset = 2f;
	public const float HomeBuildingAgeEvolveProgressBarOffset = -12f;
	public const float HomeIconFadeDuration = 0.2f;
	public const float BattlePreparationWaitCloseDialogDuration = 0.2f;
	public const float EmptyAnimationMainHeroDuration = 0.75f;
	/// <summary>
	/// Each empty-animation pair raises alpha over 0.75: the main hero goes from 0.6 to 1 and
	/// thumbnails go from 0.2 to 0.7.
	/// </summary>
	public const float EmptyAnimationMainHeroAlphaStart = 0.6f;
	public const float EmptyAnimationMainHeroAlphaEnd = 1f;
	public const float EmptyAnimationThumbnailDuration = 0.75f;
	public const float EmptyAnimationThumbnailAlphaStart = 0.2f;
	public const float EmptyAnimationThumbnailAlphaEnd = 0.7f;
	/// <summary>
	/// Dominance evaluated alpha spans 0.2 to 1, wider than either empty-animation pair, over the
	/// same 0.75.
	/// </summary>
	public const float DominanceEvaluatedAnimationDuration = 0.75f;
	public const float DominanceEvaluatedAnimationAlphaStart = 0.2f;
	public const float DominanceEvaluatedAnimationAlphaEnd = 1f;
	public const float BoostItemSelectSaleFrameAlphaStart = 0f;
	public const float BoostItemSelectSaleFrameAlphaEnd = 0.6f;
	public const float BoostItemSelectSaleFrameAnimationDuration = 0.8f;
	public const float BattleTipsFadeinDuration = 0.5f;
	public const int BattleResultExpIncreaseSpeed = 5;
	public const int BattleResultResourceIncreaseSpeed = 50;
	public const int BattleResultAllianceIncreaseSpeed = 2;
	public const float BattleResultPanelFadeInDuration = 0.2f;
	public const float BattleResultPanelFadeInDelayTime = 0f;
	public const float ArenaGuageFullProgressSeconds = 3f;
	public const float ArenaFadeBasicSeconds = 0.25f;
	public const float DominanceHighScoreBlinkSeconds = 0.5f;
	public const float BattleProgressGaugeCameraMinScale = 1f;
	public const float BattleProgressGaugeCameraMaxScale = 0.5f;
	public const float SKILL_CUTIN_MINIMUM_INTERVAL = 1.8f;
	public const float LoadingTipFadeOutDuration = 0.3f;
	public const float LoadingTipFadeOutDelay = 0f;
	public const float LoadingTipFadeInDuration = 0.3f;
	public const float LoadingTipFadeInDelay = 0f;
	/// <summary>
	/// Color is a struct and cannot be const, so it is static readonly instead; it is read at run
	/// time rather than copied in at compile time.
	/// </summary>
	public static readonly Color ALLIANCE_ONLINE_ANIM_CHANGE_COLOR = Color.white;
	public const float BattleSpawnHeroSortieBrFactorBlinkTime = 0.5f;
	public const float DominanceStartEffectAutoCloseTime = 15f;
	/// <summary>
	/// The alliance online animation has a 0.6 start delay, 0.2 in and out durations, and alpha
	/// that runs from 1 at the first step to 0 at the end.
	/// </summary>
	public const float ALLIANCE_ONLINE_ANIM_START_DELAY = 0.6f;
	public const float ALLIANCE_ONLINE_ANIM_IN_DURATION = 0.2f;
	public const float ALLIANCE_ONLINE_ANIM_COLOR_ANIM_DELTA_DURATION = 0.13f;
	public const float ALLIANCE_ONLINE_ANIM_OUT_DURATION = 0.2f;
	public const float ALLIANCE_ONLINE_ANIM_FIRST_ALPHA = 1f;
	public const float ALLIANCE_ONLINE_ANIM_END_ALPHA = 0f;
}
