// The start: what the scene and prefab files would hold. Each scene is built from the root objects
// its controller code implies, each with its scripts (named as in the build); the screens that the
// start opens get their script on the root of their prefab, as UISceneManager finds it there.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public static class Scenes
	{
		// "path: scripts" per object; a path "A/B" is child B of root A; "path (inactive)" is saved
		// inactive, "path @Layer" lies on that layer of LayerConst; "scripts; field = path" sets a
		// GameObject field of the scripts to that object. "Main Camera" is tagged MainCamera, as a
		// new scene's camera is. The Opening holds no Game: its controller makes it from the prefab
		// at its start, then shows the opening's UI. The home's camera sits on a rig turned 45
		// degrees (MapCamera moves it along the rig's axes), looks 30 degrees down, and its animator
		// plays the clouds' parting as the city shows; its ground, which the screen's centre and a
		// dragged building are cast onto, lies on the Field layer under the city (40 x 40 tiles of
		// 10); its controller saves the city when the application pauses (ModelSave); its A* object
		// holds the path finder that the buildings and workers ask. A battle's controller sits under
		// the UI root, as its UI controller (a child the engine makes for its field) belongs there.
		static readonly string[] battle = { "Main Camera: Camera Battle.BattleCamera", "AmbientEffectManager: AmbientEffectManager", "World/Objects:", "World/Ground: BattleMapLoader", "World/Buildings:", "World/Units:", "A*: AstarPath AOEPathFinder", "EasyTouch: EasyTouch", "Directional light: Light" };
		static readonly Dictionary<string, string[]> scenes = new Dictionary<string, string[]> {
			{ "Opening", new[] { "UI Root/OpeningTop (inactive): OpeningTop", "OpeningCtrl: OpeningCtrl; openingUI = UI Root/OpeningTop" } },
			{ "Cleanup", new[] { "Ctrl (Cleanup): CleanupCtrl" } },
			{ "Home", new[] { "Ctrl (Home): Home.HomeCtrl ModelSave", "Camera Rig: Transform localEulerAngles=0,45,0", "Camera Rig/Main Camera: Camera Animator Transform localEulerAngles=30,0,0", "World/Ground @Field: BoxCollider center=200,-1,200 size=400,2,400", "World/Buildings:", "World/Expansion:", "World/Grid:", "World/Effect:", "World/Units:", "A*: AstarPath AOEPathFinder", "EasyTouch: EasyTouch" } },
			{ "Battle", new[] { "UI Root/Ctrl (Battle): Battle.BattleCtrl" }.Concat(battle).ToArray() },
			{ "SyncBattle", new[] { "UI Root/Ctrl (SyncBattle): Battle.SyncBattle.Core.SyncBattleCtrl" }.Concat(battle).ToArray() },
			{ "RebootTrampoline", new[] { "RebootTrampoline: RebootController" } },
		};
		static readonly string[] uiRoot = { "UI Root: UIRoot UIPanel", "UI Root/Camera: Camera UICamera" };

		// The prefabs ("prefab > child: scripts" for a child, laid out before the script whose field
		// of that name it is; "prefab > child/field: scripts" for the object a child's script made
		// for its field): each screen's root holds its panel (the terms' text list scrolls in it)
		// and the screen's script, named here where its class is not named after the prefab (the sort
		// dialog of one, two or three columns, each with its title); a manager's prefab holds the
		// manager; the home's list scrolls three levels down, in a frame about as wide as the screen
		// (the build list shows its cells side by side); the lists that sort and filter show an icon
		// for each filter (the cells after the sort's own); the header's resource buttons show its
		// labels and bars, in the order of their types (they open the shop's items), and its
		// civilization button its level's label and bar (a level reached shows its animation: the
		// civilization's levels and points before and after, a tap anywhere goes on); the placing yes
		// and no buttons click through their button, as does a building detail's level up (the first
		// of its level-up buttons); a civilization list's cell (two civilizations, top and bottom)
		// clicks through its button; the civilization detail, the age dialog and the age's
		// announcement list two effects (an effect row's values compare two labels); a technology
		// tree's cells click through their button; a deck member's hero buttons call its own handler,
		// and the deck's and the secret box's pages lie side by side in a grid that holds nothing else;
		// the copyright notices scroll down a view about the screen's size; a news cell's labels lie
		// in the parts that it places (its term's times in the term's part, its time in its foot);
		// the battle footer's auto button calls its handler, and a loss's tips menu three buttons (its
		// first three children) theirs, and a campaign scenario's difficulty buttons theirs; the
		// dominance start effect's tap area covers the screen;
		// the Game's (which a scene's controller makes when no Game lives, see BaseCtrl) Game and its
		// parts, with the runner of the scripts updated every few frames (the header's). A child
		// "(complete)" holds only the scripts listed (the civilization and home lists have no protocol
		// holder: the screen sets its own protocol); one "(inactive)" is saved inactive (a player's
		// dominance event's information holds its alliance part, whose member button leads to the
		// alliance's ranking, hidden).
		static readonly string[] prefabs = {
			"Prefabs/Common/Game: LocalizationFont CoroutineLauncher Game Model LoadDB SkippedUpdateRunner",
			"Prefabs/Startup/Joga: UIPanel Joga",
			"Prefabs/Startup/Title: UIPanel Title",
			"Prefabs/Startup/LoadingStoryScreen: UIPanel LoadingStoryScreen",
			"Prefabs/Startup/RegisterUI: UIPanel RegisterUI",
			"Prefabs/Terms/TermsUI: UIPanelMod UIScrollViewMod TermsCtrl",
			"Prefabs/Civilization/CivilizationSelectScreen > scrollArea: UIPanelMod UIScrollViewMod",
			"Prefabs/Civilization/CivilizationSelectScreen > scrollArea/jitContent (complete): UIJITContent",
			"Prefabs/Civilization/CivilizationSelectScreen: UIPanel CivilizationSelectScreen jitContent=jitContent",
			"Prefabs/Civilization/CivilizationListCell > topCell: CivilizationCell UIButtonEvent onClick=CivilizationCell.OnCellClicked",
			"Prefabs/Civilization/CivilizationListCell > bottomCell: CivilizationCell UIButtonEvent onClick=CivilizationCell.OnCellClicked",
			"Prefabs/Civilization/CivilizationListCell: UIWidget CivilizationListCell cellWidget=CivilizationListCell",
			// An effect row holds its number (its header's), from 1.
			"Prefabs/Civilization/CiviDetail > effectCtrls0: CivilizationEffectCtrl index=1",
			"Prefabs/Civilization/CiviDetail > effectCtrls1: CivilizationEffectCtrl index=2",
			"Prefabs/Civilization/CiviDetail: UIPanel CivilizationDetail",
			"Prefabs/Civilization/EvolveAgeDialog > effectCtrls0: CivilizationEffectCtrl index=1",
			"Prefabs/Civilization/EvolveAgeDialog > effectCtrls1: CivilizationEffectCtrl index=2",
			"Prefabs/Civilization/AgeAdvancedEffect > effectCtrls0: CivilizationEffectCtrl index=1",
			"Prefabs/Civilization/AgeAdvancedEffect > effectCtrls1: CivilizationEffectCtrl index=2",
			// The age's announcement: a tap anywhere on it closes it.
			"Prefabs/Civilization/AgeAdvancedEffect: UIPanel AgeAdvancedEffect",
			"Prefabs/Civilization/AgeAdvancedEffect > tapButton: BoxCollider size=1280,720,0 UIButtonEvent onClick=AgeAdvancedEffect.OnClick",
			"Prefabs/Technology/TechnologyTreeCellUpgrade: TechnologyTreeCellUpgrade UIButtonEvent onClick=TechnologyTreeCellUpgrade.OnCellClick",
			"Prefabs/Technology/TechnologyTreeCellAutoUnlock: TechnologyTreeCellAutoUnlock UIButtonEvent onClick=TechnologyTreeCellAutoUnlock.OnCellClick",
			"Prefabs/Technology/TechnologyTreeCellStrengthen: TechnologyTreeCellStrengthen UIButtonEvent onClick=TechnologyTreeCellStrengthen.OnCellClick",
			// The common dialog's buttons each hold their label and call their handler.
			"Prefabs/Dialogs/Common/CommonDialog > button0/label0: UILabel", "Prefabs/Dialogs/Common/CommonDialog > button1/label1: UILabel", "Prefabs/Dialogs/Common/CommonDialog > button2/label2: UILabel",
			"Prefabs/Dialogs/Common/CommonDialog: UIPanel UICommonDialog",
			"Prefabs/Dialogs/Common/CommonDialog > button0: UIButtonEvent onClick=UICommonDialog.OnButton0Click",
			"Prefabs/Dialogs/Common/CommonDialog > button1: UIButtonEvent onClick=UICommonDialog.OnButton1Click",
			"Prefabs/Dialogs/Common/CommonDialog > button2: UIButtonEvent onClick=UICommonDialog.OnButton2Click",
			"Prefabs/SceneBattle/BattleEffectManager: BattleEffectManager",
			"Prefabs/Common/UI/LoadingScreen: UIWidget LoadingScreen",
			"Prefabs/Common/UI/NotificationScreen: UIPanel NotificationScreen",
			"Prefabs/Help/InquiryScreen: UIPanel InquiryScreen",
			"Prefabs/Option/GraphicsQualitySettingDialog: UIPanel GraphicsQualitySettingDialog",
			"Prefabs/SceneHome/UI/HeaderUI > resourceButtons0: HeaderResourceButton type=Food category=Item labelValue=labelFood labelAoeValue=labelFood progressBar=progressFood",
			"Prefabs/SceneHome/UI/HeaderUI > resourceButtons1: HeaderResourceButton type=Wood category=Item labelValue=labelWood labelAoeValue=labelWood progressBar=progressWood",
			"Prefabs/SceneHome/UI/HeaderUI > resourceButtons2: HeaderResourceButton type=Stone category=Item labelValue=labelStone labelAoeValue=labelStone progressBar=progressStone",
			"Prefabs/SceneHome/UI/HeaderUI > resourceButtons3: HeaderResourceButton type=Gold category=Item labelValue=labelGold labelAoeValue=labelGold progressBar=progressGold",
			"Prefabs/SceneHome/UI/HeaderUI > resourceButtons4: HeaderResourceButton type=Gem labelValue=labelGem labelAoeValue=labelGem",
			"Prefabs/SceneHome/UI/HeaderUI > civExpButtons: HeaderCivExpButton labelValue=labelCiviLevel labelAoeValue=labelCiviLevel progressBar=progressCiviLevel",
			"Prefabs/SceneHome/UI/HeaderUI: HeaderUI",
			// The civilization button opens the civilization's level and next age.
			"Prefabs/SceneHome/UI/HeaderUI > civButton: UIButtonEvent onClick=HeaderUI.OnClickCiviButton",
			"Prefabs/LevelUp/CivilLevelUp > beforeLevel: UILabel UILabelAOE",
			"Prefabs/LevelUp/CivilLevelUp > afterLevel: UILabel UILabelAOE",
			"Prefabs/LevelUp/CivilLevelUp > beforePoint: UILabel UILabelAOE",
			"Prefabs/LevelUp/CivilLevelUp > afterPoint: UILabel UILabelAOE",
			"Prefabs/LevelUp/CivilLevelUp > civilizationPanel: LevelUp.CivilFieldPanel beforeLevel=beforeLevel afterLevel=afterLevel beforePoint=beforePoint afterPoint=afterPoint",
			"Prefabs/LevelUp/CivilLevelUp > backGroundPanel: LevelUp.CivilBackgroundPanel",
			"Prefabs/LevelUp/CivilLevelUp: UIPanel LevelUp.CivilLevelUpUI Animator",
			"Prefabs/LevelUp/CivilLevelUp > tapArea: UIButtonEvent onClick=LevelUp.CivilLevelUpUI.OnScreenTapped",
			// The home's top bar holds a button for each of its fields that names one (the raid's
			// and the chat's objects hold theirs) and one for each of its other handlers (the
			// notices, the presents, the enchant, the technology, the soldiers' list), each calling
			// its handler; the raid's countdown lies on the raid's button.
			"Prefabs/SceneHome/UI/HomeTopUI > battleRobButton/battleRobLabel: UILabel",
			"Prefabs/SceneHome/UI/HomeTopUI: UIWidget HomeTopUI buildingButton=buildingButton LeftBadgesUpdate",
			"Prefabs/SceneHome/UI/HomeTopUI > buildingButton: UIButtonEvent onClick=HomeTopUI.OnClickBuild",
			"Prefabs/SceneHome/UI/HomeTopUI > battleButton: UIButtonEvent onClick=HomeTopUI.OnClickBattle",
			"Prefabs/SceneHome/UI/HomeTopUI > battleRobButton: UIButtonAOE UIButtonEvent onClick=HomeTopUI.OnClickBattleRob",
			"Prefabs/SceneHome/UI/HomeTopUI > arenaMatchingButton: UIButtonEvent onClick=HomeTopUI.OnClickSyncBattle",
			"Prefabs/SceneHome/UI/HomeTopUI > arenaInfoButton: UIButtonEvent onClick=HomeTopUI.OnClickArenaInfo",
			"Prefabs/SceneHome/UI/HomeTopUI > objectiveButton: UIButtonEvent onClick=HomeTopUI.OnClickObjectiveIcon",
			"Prefabs/SceneHome/UI/HomeTopUI > deckButton: UIButtonEvent onClick=HomeTopUI.OnClickDeck",
			"Prefabs/SceneHome/UI/HomeTopUI > secretBoxButton: UIButtonEvent onClick=HomeTopUI.OnClickSecretBox",
			"Prefabs/SceneHome/UI/HomeTopUI > chatButton: UIButtonAOE UIButtonEvent onClick=HomeTopUI.OnClickChatButton",
			"Prefabs/SceneHome/UI/HomeTopUI > infoButton: UIButtonAOE UIButtonEvent onClick=HomeTopUI.OnClickInfoButton",
			"Prefabs/SceneHome/UI/HomeTopUI > rewardButton: UIButtonAOE UIButtonEvent onClick=HomeTopUI.OnClickRewardButton",
			"Prefabs/SceneHome/UI/HomeTopUI > compositionButton: UIButtonAOE UIButtonEvent onClick=HomeTopUI.OnClickComposition",
			"Prefabs/SceneHome/UI/HomeTopUI > technologyButton: UIButtonAOE UIButtonEvent onClick=HomeTopUI.OnClickTechnology",
			"Prefabs/SceneHome/UI/HomeTopUI > unitListButton: UIButtonAOE UIButtonEvent onClick=HomeTopUI.OnUnitListClick",
			"Prefabs/SceneHome/UI/BuildMenu/TownCenterMenu: UIWidget HomeTownCenterBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/DecorationMenu: UIWidget HomeDecorationBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/DecorationMenu > shortenButton: UIButtonAOE UIButtonEvent onClick=HomeDecorationBuildMenuParts.OnShortenClick",
			"Prefabs/SceneHome/UI/BuildMenu/DecorationMenu: HomeDecorationBuildMenuParts BuildingButtons=shortenButton",
			"Prefabs/SceneHome/UI/BuildMenu/SoldierTrainMenu: UIWidget HomeSoldierTrainBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/ArmyHouseMenu: UIWidget HomeArmyHouseBuildMenuParts",
			"Prefabs/SceneHome/UI/HorizontalListDialog > frame: UIWidget mWidth=1200",
			"Prefabs/SceneHome/UI/HorizontalListDialog > frame/list: UIPanelMod UIScrollViewMod",
			"Prefabs/SceneHome/UI/HorizontalListDialog > frame/list/scrollArea (complete): UIJITContent",
			"Prefabs/SceneHome/UI/HorizontalListDialog > sortSelectedIcons0: UISprite",
			"Prefabs/SceneHome/UI/HorizontalListDialog > sortSelectedIcons1: UISprite",
			"Prefabs/SceneHome/UI/HorizontalListDialog: UIPanel HomeHorizontalListUI",
			"Prefabs/SceneHome/UI/BuildingListCell: UIWidget BuildingListCell",
			"Prefabs/SceneHome/UI/SoldierListItem > statusUpIcon: StatusUpIcon",
			"Prefabs/SceneHome/UI/SoldierListItem: UIWidget SoldierListItem",
			"Prefabs/SceneHome/UI/NodeSpinner > plusButton: UIButtonAOE",
			"Prefabs/SceneHome/UI/NodeSpinner > minusButton: UIButtonAOE",
			"Prefabs/SceneHome/UI/NodeSpinner: UIPanel NodeSpinner",
			"Prefabs/SceneHome/UI/NodeSpinner > plusButton: UIButtonEvent onClick=NodeSpinner.Plus1",
			"Prefabs/SceneHome/UI/NodeSpinner > minusButton: UIButtonEvent onClick=NodeSpinner.Minus1",
			"Prefabs/SceneHome/UI/NodeSpinner > plus10Button: UIButtonEvent onClick=NodeSpinner.Plus10",
			"Prefabs/SceneHome/UI/NodeSpinner > minus10Button: UIButtonEvent onClick=NodeSpinner.Minus10",
			"Prefabs/SceneHome/UI/YesNoUI: YesNoUI",
			"Prefabs/SceneHome/UI/YesNoUI > yesButton: UIButtonAOE UIButtonEvent onClick=YesNoUI.OnYesButton",
			"Prefabs/SceneHome/UI/YesNoUI > noButton: UIButtonAOE UIButtonEvent onClick=YesNoUI.OnNoButton",
			"Prefabs/SceneHome/UI/ResourcePurchaseDialog: UIPanel ResourcePurchaseDialog",
			"Prefabs/SceneHome/UI/ShorteningConfirmDialog: UIPanel ShorteningConfirmDialog",
			"Prefabs/SceneHome/UI/BuildShortenResBuyDialog: UIPanel BuildShortenResBuyDialog",
			"Prefabs/SceneHome/UI/BuildMenu/ResourceMenu: UIWidget HomeResourceBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/StoreHouseMenu: UIWidget HomeStoreHouseBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/MarketplaceMenu: UIWidget HomeMarketplaceBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/ExpandMenu: UIWidget HomeExpandBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/ExpandMenu > goldButton: UIButtonAOE UIButtonEvent onClick=HomeExpandBuildMenuParts.ExecuteDemolishByGold",
			"Prefabs/SceneHome/UI/BuildMenu/ExpandMenu > moneyButton: UIButtonAOE UIButtonEvent onClick=HomeExpandBuildMenuParts.ExecuteDemolishByMoney",
			"Prefabs/SceneHome/UI/DetailDialog/Building/ResourceDetail > LevelUpCheckButtons0: UIButtonAOE",
			"Prefabs/SceneHome/UI/DetailDialog/Building/ResourceDetail: UIWidget HomeResourceDetailParts",
			"Prefabs/SceneHome/UI/DetailDialog/Building/ResourceDetail > LevelUpCheckButtons0: UIButtonEvent onClick=HomeResourceDetailParts.OnLevelUpClick",
			"Prefabs/SceneHome/UI/DetailDialog/Building/StoreHouseDetail > LevelUpCheckButtons0: UIButtonAOE",
			"Prefabs/SceneHome/UI/DetailDialog/Building/StoreHouseDetail: UIWidget HomeStoreHouseDetailParts",
			"Prefabs/SceneHome/UI/DetailDialog/Building/StoreHouseDetail > LevelUpCheckButtons0: UIButtonEvent onClick=HomeStoreHouseDetailParts.OnLevelUpClick",
			"Prefabs/Marketplace/MarketplaceScreen > background/root: UIWidget",
			"Prefabs/Marketplace/MarketplaceScreen: UIPanel MarketplaceScreen",
			"Prefabs/Alliance/AllyList > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/AllyList > scrollView/scrollArea: UIJITContent",
			"Prefabs/Alliance/AllyList: UIPanel AllyList",
			"Prefabs/Alliance/AllyList > applicationsButton: UIButtonEvent onClick=AllyList.OnApplicantsTapped",
			// A member's or an applicant's row shows the time since its last login or application in
			// the part that shows while it is not online.
			"Prefabs/Alliance/AllyCell > timerArea/lastLogin: UILabel",
			"Prefabs/Alliance/Applicants > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/Applicants > scrollView/scrollArea: UIJITContent",
			"Prefabs/Alliance/Applicants: UIPanel Applicants",
			"Prefabs/Alliance/AllianceBbs > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/AllianceBbs > scrollView/scrollArea: UIJITContent",
			"Prefabs/Alliance/AllianceBbs: UIPanel AllianceBbsCtrl",
			// A board's cell shows its labels and buttons in the area of its kind (a message, a
			// resource request or reply, a log line); its buttons call their handlers.
			"Prefabs/Alliance/AllianceBbsCell > playerMessageArea/sentTimeLabel: UILabel",
			"Prefabs/Alliance/AllianceBbsCell > playerMessageArea/playerNameLabel: UILabel",
			"Prefabs/Alliance/AllianceBbsCell > playerMessageArea/messageLabel: UILabel",
			"Prefabs/Alliance/AllianceBbsCell > playerMessageArea/deleteButton:",
			"Prefabs/Alliance/AllianceBbsCell > resourceActivityArea/resourceActivitySentTimeLabel: UILabel",
			"Prefabs/Alliance/AllianceBbsCell > resourceActivityArea/resourceActivityRemainTimeLabel: UILabel",
			"Prefabs/Alliance/AllianceBbsCell > resourceActivityArea/resourceActivityNameLabel: UILabel",
			"Prefabs/Alliance/AllianceBbsCell > resourceActivityArea/resourceActivityMessageLabel: UILabel",
			"Prefabs/Alliance/AllianceBbsCell > resourceActivityArea/resourceReplyButton/resourceReplyButtonLabel: UILabel",
			"Prefabs/Alliance/AllianceBbsCell > resourceActivityArea/resourceReplyButton: UIButtonAOE",
			"Prefabs/Alliance/AllianceBbsCell > resourceActivityArea/resourceActivityDeleteButton:",
			"Prefabs/Alliance/AllianceBbsCell > activityLogArea/activityLogSentTimeLabel: UILabel",
			"Prefabs/Alliance/AllianceBbsCell > activityLogArea/activityLogMessageLabel: UILabel",
			"Prefabs/Alliance/AllianceBbsCell: UIWidget AllianceBbsCellCtrl",
			"Prefabs/Alliance/AllianceBbsCell > playerMessageArea/deleteButton: UIButtonEvent onClick=AllianceBbsCellCtrl.OnDeleteClick",
			"Prefabs/Alliance/AllianceBbsCell > resourceActivityArea/resourceReplyButton: UIButtonEvent onClick=AllianceBbsCellCtrl.OnResourceReplyClick",
			"Prefabs/Alliance/AllianceBbsCell > resourceActivityArea/resourceActivityDeleteButton: UIButtonEvent onClick=AllianceBbsCellCtrl.OnDeleteClick",
			"Prefabs/Alliance/AllianceActivityLog > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/AllianceActivityLog > scrollView/scrollArea: UIJITContent",
			"Prefabs/Alliance/AllianceActivityLog: UIPanel AllianceActivityLogCtrl",
			"Prefabs/Alliance/AllianceContribution > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/AllianceContribution > scrollView/scrollArea: UIJITContent",
			"Prefabs/Alliance/AllianceContribution: UIPanel AllianceContributionCtrl",
			"Prefabs/Alliance/AllianceRanking > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/AllianceRanking > scrollView/scrollArea: UIJITContent",
			"Prefabs/Alliance/AllianceRanking: UIPanel AllianceRankingCtrl",
			"Prefabs/Alliance/AllianceScoutBoard > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/AllianceScoutBoard > scrollView/scrollArea: UIJITContent",
			"Prefabs/Alliance/AllianceScoutBoard: UIPanel AllianceScoutBoardCtrl",
			"Prefabs/Alliance/AllianceRevenge > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/AllianceRevenge > scrollView/scrollArea: UIJITContent",
			"Prefabs/Alliance/AllianceRevenge: UIPanel AllianceRevengeCtrl",
			"Prefabs/Alliance/AllianceRevengeCell > remainTimeGO/remainTimeLabel: UILabel",
			"Prefabs/Alliance/AllianceRevengeCell: UIWidget AllianceRevengeCell",
			"Prefabs/Alliance/AllianceEmblemList > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/AllianceEmblemList > scrollView/scrollArea: UIJITContent",
			"Prefabs/Alliance/AllianceEmblemList: UIPanel AllianceEmblemListCtrl",
			"Prefabs/Alliance/AllianceScoutBoardCell > AllianceEmblem: UISprite",
			"Prefabs/Alliance/AllianceScoutBoardCell > CountryFlagSprite: UISprite",
			"Prefabs/Alliance/AllianceScoutBoardCell > LevelLabel: UILabel",
			"Prefabs/Alliance/AllianceScoutBoardCell > AllianceName: UILabel",
			"Prefabs/Alliance/AllianceScoutBoardCell > LeaderName: UILabel",
			"Prefabs/Alliance/AllianceScoutBoardCell > MemberValueLabel: UILabel",
			"Prefabs/Alliance/AllianceScoutBoardCell > AutoApprovalFlag: UILabel",
			"Prefabs/Alliance/AllianceScoutBoardCell > AutoApprovalIcon: UISprite",
			"Prefabs/Alliance/AllianceScoutBoardCell > PlayFrequencyLabel: UILabel",
			"Prefabs/Alliance/AllianceScoutBoardCell > StanceLabel: UILabel",
			"Prefabs/Alliance/AllianceScoutBoardCell > RecuitCommentLabel: UILabel",
			"Prefabs/Alliance/AllianceScoutBoardCell: UIWidget AllianceScoutBoardCellCtrl",
			"Prefabs/Alliance/AllianceScoutBoard > BGSearchBox: UIInputAOE onSubmit=AllianceScoutBoardCtrl.OnInputSearchSubmit",
			"Prefabs/Alliance/OtherAlliance: UIPanel OtherAllianceProfile",
			"Prefabs/Alliance/OtherAlliance > joinRequest: UIButtonEvent onClick=OtherAllianceProfile.OnJoinTapped",
			"Prefabs/Alliance/OtherAlliance > cancelButton: UIButtonEvent onClick=OtherAllianceProfile.OnCancelTapped",
			"Prefabs/Alliance/OtherAlliance > memberButton: UIButtonEvent onClick=OtherAllianceProfile.OnMembersTapped",
			"Prefabs/Alliance/AllianceRankingCell > You: UIWidget",
			"Prefabs/Alliance/AllianceRankingCell > NameBackground: UIWidget",
			"Prefabs/Alliance/AllianceRankingCell > AllianceEmblem: UISprite",
			"Prefabs/Alliance/AllianceRankingCell > LevelLabel: UILabel",
			"Prefabs/Alliance/AllianceRankingCell > CountryFlagSprite: UISprite",
			"Prefabs/Alliance/AllianceRankingCell > AllianceName: UILabel",
			"Prefabs/Alliance/AllianceRankingCell > LeaderNameLabel: UILabel",
			"Prefabs/Alliance/AllianceRankingCell > MemberValueLabel: UILabel",
			"Prefabs/Alliance/AllianceRankingCell > AlliancePointLabel: UILabel",
			"Prefabs/Alliance/AllianceRankingCell > RankNumDecorated: UISprite",
			"Prefabs/Alliance/AllianceRankingCell > RankNum: UILabel",
			"Prefabs/Alliance/AllianceRankingCell > RankLabel: UILabel",
			"Prefabs/Alliance/AllianceRankingCell: UISprite AllianceRankingCellCtrl",
			"Prefabs/Alliance/AllianceResourceRequest > WoodAmountLabel: UILabel",
			"Prefabs/Alliance/AllianceResourceRequest > FoodAmountLabel: UILabel",
			"Prefabs/Alliance/AllianceResourceRequest > GoldAmountLabel: UILabel",
			"Prefabs/Alliance/AllianceResourceRequest > StoneAmountLabel: UILabel",
			"Prefabs/Alliance/AllianceResourceRequest > RequestButton: UIButtonEvent UIButtonAOE buttonEvent=RequestButton",
			"Prefabs/Alliance/AllianceResourceRequest > CancelButton: UIButtonEvent UIButtonAOE buttonEvent=CancelButton",
			"Prefabs/Alliance/AllianceResourceRequest > woodButton: UIButtonEvent UITab buttonEvent=woodButton",
			"Prefabs/Alliance/AllianceResourceRequest > foodButton: UIButtonEvent UITab buttonEvent=foodButton",
			"Prefabs/Alliance/AllianceResourceRequest > goldButton: UIButtonEvent UITab buttonEvent=goldButton",
			"Prefabs/Alliance/AllianceResourceRequest > stoneButton: UIButtonEvent UITab buttonEvent=stoneButton",
			"Prefabs/Alliance/AllianceResourceRequest: UIPanel AllianceResourceRequestCtrl",
			"Prefabs/Alliance/AllianceBbs > commentInput: UIInputAOE onSubmit=AllianceBbsCtrl.OnCommentSubmit onChange=AllianceBbsCtrl.OnCommentChange",
			"Prefabs/Alliance/AllianceBbs > publicCommentInput: UIInputAOE onSubmit=AllianceBbsCtrl.OnPublicCommentSubmit",
			"Prefabs/Alliance/AllianceRecruitSetting > autoJoinToggle: BoxCollider UIToggle",
			"Prefabs/Alliance/AllianceRecruitSetting > recruitToggle: BoxCollider UIToggle",
			"Prefabs/Alliance/AllianceRecruitSetting: UIPanel AllianceRecruitSetting",
			"Prefabs/Alliance/AllianceRecruitSetting > commentInput: UIInput onSubmit=AllianceRecruitSetting.OnCommentSubmit",
			"Prefabs/Alliance/CountryListDialog > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/CountryListDialog > scrollView/contentView (complete): UIJITContent",
			"Prefabs/Alliance/CountryListDialog: UIPanel CountryListDialog",
			"Prefabs/Alliance/CountryListCells: UIWidget CountryListCell",
			"Prefabs/Alliance/AllianceEmblemCell: UIWidget AllianceEmblemCell",
			"Prefabs/Profile/Profile > Background/root: UIWidget",
			"Prefabs/Profile/Profile: UIPanel Profile",
			"Prefabs/Profile/Profile > NameEditInput: UIInputAOE onSubmit=Profile.OnSubmit",
			"Prefabs/Common/UI/windowBack: UIButtonAOE UIButtonEvent WindowBackCtrl button=windowBack",
			"Prefabs/Deck/HeroDetail: UIPanel HeroDetailScreen",
			// A draw result's pay button draws again through the screen, then calls its own callback (a shortage's dialog).
			"Prefabs/Deck/HeroDetail > secretBoxButton: UIButtonAOE UIButtonEvent onClick=HeroDetailScreen.OnSecretBoxClick onClick=SecretBoxPayButton.OnButtonClick SecretBoxPayButton button=secretBoxButton",
			"Prefabs/Shop/ShopCell: UIWidget ShopCell BoxCollider UIButtonEvent onClick=ShopCell.OnCellClick UIDragScrollView",
			// The purchase dialog's second row (a pack's second item) shows its labels in its part.
			"Prefabs/Shop/ShopPurchaseDialog > contentContainer2/contentNameLabel2: UILabel",
			"Prefabs/Shop/ShopPurchaseDialog > contentContainer2/contentValueLabel2: UILabel",
			"Prefabs/Common/UI/BoostItem/BoostItemIcon: UIWidget BoostItemContentCell BoxCollider UIButtonEvent onClick=BoostItemContentCell.OnSelected",
			"Prefabs/Shop/ShopBuyHistoryCell: UIWidget ShopBuyHistoryCell UIDragScrollView",
			"Prefabs/Shop/ShopVirtualMoneyHistoryCell: UIWidget ShopVirtualMoneyHistoryCell UIDragScrollView",
			"Prefabs/Profile/ProfileTitleCell: UIWidget ProfileTitleCell",
			"Prefabs/SecretBox/SecretBoxChangeTicketCell: UIWidget SecretBoxChangeTicketCell",
			"Prefabs/SceneHome/UI/SNSPostDialog: UIPanel SNSPostDialog",
			"Prefabs/SceneHome/UI/SNSPostDialog > facebookButton: BoxCollider UIButton UIButtonEvent onClick=SNSPostDialog.OnFacebookTapped",
			"Prefabs/SceneHome/UI/SNSPostDialog > twitterButton: BoxCollider UIButton UIButtonEvent onClick=SNSPostDialog.OnTwitterTapped",
			"Prefabs/SceneHome/UI/SNSPostDialog > googlePlusButton: BoxCollider UIButton UIButtonEvent onClick=SNSPostDialog.OnGooglePlusTapped",
			"Prefabs/SceneHome/UI/SNSPostDialog > closeButton: BoxCollider UIButton UIButtonEvent onClick=SNSPostDialog.OnCloseButtonTapped",
			"Prefabs/HeroEnchant/HeroEnchantView: UIPanel HeroEnchantViewCtrl",
			"Prefabs/HeroEnchant/HeroEnchantView > costWood: UILabel", "Prefabs/HeroEnchant/HeroEnchantView > costFood: UILabel",
			"Prefabs/HeroEnchant/HeroEnchantView > costGold: UILabel", "Prefabs/HeroEnchant/HeroEnchantView > costStone: UILabel",
			"Prefabs/HeroEnchant/HeroEnchantView > goEnchantButton: UIButtonAOE UIButtonEvent onClick=HeroEnchantViewCtrl.GoEnchantClick",
			"Prefabs/HeroEnchant/HeroEnchantView: HeroEnchantViewCtrl resourcesCost=costWood,costFood,costGold,costStone goEnchantButton=goEnchantButton",
			"Prefabs/HeroEnchant/HeroEnchantItem: UIWidget HeroEnchantItemCtrl BoxCollider UIButtonEvent onClick=HeroEnchantItemCtrl.OnCellClick",
			"Prefabs/HeroEnchant/HeroEnchantConfirm: UIPanel HeroEnchantConfirm",
			"Prefabs/HeroEnchant/HeroEnchantConfirm > okButton: UIButtonEvent onClick=HeroEnchantConfirm.OnConfirm",
			"Prefabs/HeroEnchant/HeroEnchantConfirm > cancelButton: UIButtonEvent onClick=HeroEnchantConfirm.OnCancel",
			"Prefabs/HeroEnchant/SpentCell: UIWidget HeroSpentCell",
			"Prefabs/HeroEnchant/SpentResourceCell: UIWidget HeroSpentCell",
			"Prefabs/HeroEnchant/HeroLimitBreakDialog: UIPanel HeroLimitBreakDialog",
			"Prefabs/HeroEnchant/HeroLimitBreakDialog > touchArea: BoxCollider UIButtonEvent onClick=HeroLimitBreakDialog.OnTouchScreen",
			"Prefabs/SceneHome/UI/BuildMenu/EmbassyMenu: UIWidget HomeEmbassyBuildMenuParts",
			"Prefabs/SceneHome/UI/WorkerHeadIcon: UIWidget WorkerHeadIcon",
			"Prefabs/SceneHome/UI/HomeVisitorFriendDialog: UIWidget HomeVisitorFriendDialog",
			"Prefabs/SceneHome/UI/HomeVisitorSuccessDialog: UIWidget HomeVisitorSuccessDialog",
			"Prefabs/SceneHome/UI/HomeVisitorFailedDialog: UIWidget HomeVisitorFailedDialog",
			"Prefabs/SceneHome/UI/HomeVisitorExploreBar: UIWidget HomeVisitorExploreBar",
			"Prefabs/Chat/ChatTop: UIPanel ChatTop",
			"Prefabs/Chat/ChatTop > searchAllianceButton: UIButtonEvent onClick=ChatTop.OnAllianceSearch UIButtonAOE buttonEvent=searchAllianceButton",
			"Prefabs/Chat/ChatTop > establishAllianceButton: UIButtonEvent onClick=ChatTop.OnAllianceEstablish UIButtonAOE buttonEvent=establishAllianceButton",
			"Prefabs/Alliance/AllianceProfile: UIPanel AllianceProfileCtrl",
			"Prefabs/Alliance/AllianceProfile > aoeNameInput: UIInputAOE onSubmit=AllianceProfileCtrl.OnAllianceNameSubmit",
			"Prefabs/Alliance/AllianceActivityCell > ActivityContent: UILabel",
			"Prefabs/Alliance/AllianceActivityCell > TimeLabel: UILabel",
			"Prefabs/Alliance/AllianceActivityCell: UIWidget AllianceActivityCellCtrl",
			"Prefabs/Alliance/AllianceEstablishDialog: UIPanel AllianceEstablishDialog",
			"Prefabs/Alliance/AllianceEstablishDialog > nameInput: UIInputAOE onSubmit=AllianceEstablishDialog.OnSubmitName",
			"Prefabs/Alliance/AllianceEstablishDialog > commentInput: UIInputAOE onSubmit=AllianceEstablishDialog.OnSubmitComment",
			"Prefabs/Alliance/AllianceEstablishDialog > recruitToggle: BoxCollider UIToggle",
			"Prefabs/Alliance/AllianceEstablishDialog > autoJoinToggle: BoxCollider UIToggle",
			"Prefabs/Alliance/AllianceEstablishDialog > establishButton: UIButtonEvent onClick=AllianceEstablishDialog.OnPosiClick UIButtonAOE buttonEvent=establishButton",
			// A deck member shows its hero's button under the part a hero fills, the empty slot's
			// under the part an empty slot shows (Setup shows one of the two).
			"Prefabs/Deck/DeckPanel > deckMembers0: DeckMemberCtrl activeObject=activeObject0 emptyObject=emptyObject0 heroButton=activeObject0/heroButton0 emptyHeroButton=emptyObject0/emptyHeroButton0",
			"Prefabs/Deck/DeckPanel > deckMembers0/activeObject0/heroButton0: UIButtonEvent onClick=DeckMemberCtrl.OnHeroClick",
			"Prefabs/Deck/DeckPanel > deckMembers0/emptyObject0/emptyHeroButton0: UIButtonEvent onClick=DeckMemberCtrl.OnHeroClick",
			"Prefabs/Deck/DeckPanel > deckMembers1: DeckMemberCtrl activeObject=activeObject1 emptyObject=emptyObject1 heroButton=activeObject1/heroButton1 emptyHeroButton=emptyObject1/emptyHeroButton1",
			"Prefabs/Deck/DeckPanel > deckMembers1/activeObject1/heroButton1: UIButtonEvent onClick=DeckMemberCtrl.OnHeroClick",
			"Prefabs/Deck/DeckPanel > deckMembers1/emptyObject1/emptyHeroButton1: UIButtonEvent onClick=DeckMemberCtrl.OnHeroClick",
			"Prefabs/Deck/DeckPanel > deckMembers2: DeckMemberCtrl activeObject=activeObject2 emptyObject=emptyObject2 heroButton=activeObject2/heroButton2 emptyHeroButton=emptyObject2/emptyHeroButton2",
			"Prefabs/Deck/DeckPanel > deckMembers2/activeObject2/heroButton2: UIButtonEvent onClick=DeckMemberCtrl.OnHeroClick",
			"Prefabs/Deck/DeckPanel > deckMembers2/emptyObject2/emptyHeroButton2: UIButtonEvent onClick=DeckMemberCtrl.OnHeroClick",
			"Prefabs/Deck/DeckPanel > deckMembers3: DeckMemberCtrl activeObject=activeObject3 emptyObject=emptyObject3 heroButton=activeObject3/heroButton3 emptyHeroButton=emptyObject3/emptyHeroButton3",
			"Prefabs/Deck/DeckPanel > deckMembers3/activeObject3/heroButton3: UIButtonEvent onClick=DeckMemberCtrl.OnHeroClick",
			"Prefabs/Deck/DeckPanel > deckMembers3/emptyObject3/emptyHeroButton3: UIButtonEvent onClick=DeckMemberCtrl.OnHeroClick",
			"Prefabs/Deck/DeckPanel > deckMembers4: DeckMemberCtrl activeObject=activeObject4 emptyObject=emptyObject4 heroButton=activeObject4/heroButton4 emptyHeroButton=emptyObject4/emptyHeroButton4",
			"Prefabs/Deck/DeckPanel > deckMembers4/activeObject4/heroButton4: UIButtonEvent onClick=DeckMemberCtrl.OnHeroClick",
			"Prefabs/Deck/DeckPanel > deckMembers4/emptyObject4/emptyHeroButton4: UIButtonEvent onClick=DeckMemberCtrl.OnHeroClick",
			"Prefabs/Deck/DeckPanel: DeckPanelCtrl addDeckComponents.addDeck=addDeck addDeckComponents.additionalCostLabel=additionalCostLabel addDeckComponents.additionalCurrentLabel=additionalCurrentLabel",
			"Prefabs/Deck/DeckScreen > scrollView: UIPanelMod UIScrollViewMod horizontalScrollBar= UIScrollViewSetPage",
			"Prefabs/Deck/DeckScreen > scrollView/eventList (complete): UIGrid UICenterOnChild",
			"Prefabs/Deck/DeckScreen: UIPanel DeckScreen scrollViewSetPage=scrollView",
			"Prefabs/Deck/DeckScreen > leftArrowButton: UIButtonEvent onClick=DeckScreen.LeftArrowButtonClick",
			"Prefabs/Deck/DeckScreen > rightArrowButton: UIButtonEvent onClick=DeckScreen.RightArrowButtonClick",
			"Prefabs/SecretBox/SecretBoxScreen > scrollView: UIPanelMod UIScrollViewMod horizontalScrollBar= UIScrollViewSetPage",
			"Prefabs/SecretBox/SecretBoxScreen > scrollView/eventList (complete): UIGrid UICenterOnChild",
			"Prefabs/SecretBox/SecretBoxScreen: UIPanel SecretBoxScreen scrollViewPanel=scrollView scrollViewSetPage=scrollView",
			"Prefabs/SecretBox/SecretBoxScreen > leftArrowButton: UIButtonEvent onClick=SecretBoxScreen.LeftArrowButtonClick",
			"Prefabs/SecretBox/SecretBoxScreen > rightArrowButton: UIButtonEvent onClick=SecretBoxScreen.RightArrowButtonClick",
			"Prefabs/Friend/FacebookFriendBase > verticalListView/SampleDragLoadingItem: VerticalListDragLoadingItem",
			"Prefabs/Deck/HeroListScreen > sortSelectedSprite0: UISprite",
			"Prefabs/Deck/HeroListScreen > sortSelectedSprite1: UISprite",
			"Prefabs/Deck/HeroListScreen: UIPanel HeroListScreen",
			"Prefabs/Deck/HeroListScreen > sortButton: UIButtonEvent onClick=HeroListScreen.SortButtonClick",
			"Prefabs/Deck/HeroListScreen > btnArrowLeft: UIButtonEvent onClick=HeroListScreen.LeftArrowClick",
			"Prefabs/Deck/HeroListScreen > btnArrowRight: UIButtonEvent onClick=HeroListScreen.RightArrowClick",
			"Prefabs/Deck/HeroListScreen > leftButton: UIButtonEvent onClick=HeroListScreen.LeftButtonClick",
			"Prefabs/Deck/HeroListScreen > rightButton: UIButtonEvent onClick=HeroListScreen.RightButtonClick",
			"Prefabs/Deck/HeroListScreen > detailButton: UIButtonEvent onClick=HeroListScreen.StatusDetailClick",
			"Prefabs/Deck/HeroListScreen > skillButtonIcon: UIButtonEvent onClick=HeroListScreen.StatusSkillClick",
			"Prefabs/Technology/TechnologyScreen: UIPanel TechnologyTreeScreen",
			"Prefabs/Friend/IdSearch: UIPanel IdSearchScreen",
			"Prefabs/Option/PushNoticeSettingDialog: UIPanel PushNotificationSettingDialog",
			"Prefabs/Option/PushNoticeSettingDialog > cityGrowthToggle: BoxCollider UIToggle onChange=PushNotificationSettingDialog.OnChangeToggle",
			"Prefabs/Option/PushNoticeSettingDialog > produceToggle: BoxCollider UIToggle onChange=PushNotificationSettingDialog.OnChangeToggle",
			"Prefabs/Option/PushNoticeSettingDialog > okButton: UIButtonEvent onClick=PushNotificationSettingDialog.OKButtonClick",
			"Prefabs/Common/UI/SortDialog/SortDialog1 > categoryLabel0: UILabel",
			"Prefabs/Common/UI/SortDialog/SortDialog1 > dialogColumns0Panel: UIPanelMod baseClipRegion=0,0,300,620 UIScrollViewMod movement=Vertical",
			"Prefabs/Common/UI/SortDialog/SortDialog1 > dialogColumns0: UIJITContent",
			"Prefabs/Common/UI/SortDialog/SortDialog1: UIPanel SortDialog",
			"Prefabs/Common/UI/SortDialog/SortDialog2 > categoryLabel0: UILabel",
			"Prefabs/Common/UI/SortDialog/SortDialog2 > dialogColumns0Panel: UIPanelMod baseClipRegion=0,0,300,620 UIScrollViewMod movement=Vertical",
			"Prefabs/Common/UI/SortDialog/SortDialog2 > dialogColumns0: UIJITContent",
			"Prefabs/Common/UI/SortDialog/SortDialog2 > categoryLabel1: UILabel",
			"Prefabs/Common/UI/SortDialog/SortDialog2 > dialogColumns1Panel: UIPanelMod baseClipRegion=0,0,300,620 UIScrollViewMod movement=Vertical",
			"Prefabs/Common/UI/SortDialog/SortDialog2 > dialogColumns1: UIJITContent",
			"Prefabs/Common/UI/SortDialog/SortDialog2: UIPanel SortDialog",
			"Prefabs/Common/UI/SortDialog/SortDialog3 > categoryLabel0: UILabel",
			"Prefabs/Common/UI/SortDialog/SortDialog3 > dialogColumns0Panel: UIPanelMod baseClipRegion=0,0,300,620 UIScrollViewMod movement=Vertical",
			"Prefabs/Common/UI/SortDialog/SortDialog3 > dialogColumns0: UIJITContent",
			"Prefabs/Common/UI/SortDialog/SortDialog3 > categoryLabel1: UILabel",
			"Prefabs/Common/UI/SortDialog/SortDialog3 > dialogColumns1Panel: UIPanelMod baseClipRegion=0,0,300,620 UIScrollViewMod movement=Vertical",
			"Prefabs/Common/UI/SortDialog/SortDialog3 > dialogColumns1: UIJITContent",
			"Prefabs/Common/UI/SortDialog/SortDialog3 > categoryLabel2: UILabel",
			"Prefabs/Common/UI/SortDialog/SortDialog3 > dialogColumns2Panel: UIPanelMod baseClipRegion=0,0,300,620 UIScrollViewMod movement=Vertical",
			"Prefabs/Common/UI/SortDialog/SortDialog3 > dialogColumns2: UIJITContent",
			"Prefabs/Common/UI/SortDialog/SortDialog3: UIPanel SortDialog",
			"Prefabs/Common/UI/SortDialog/SortCell: UIWidget SortCell",
			// A language's cell is chosen by a click; like the shop's cells, it drags its list (UIDragScrollView).
			"Prefabs/Option/LanguageCell: UIWidget LanguageCell BoxCollider UIButtonEvent onClick=LanguageCell.OnLanguageCellSelected UIDragScrollView",
			"Prefabs/Option/OptionBase: UIPanel OptionBase",
			"Prefabs/Option/OptionBase > bgmToggle: BoxCollider UIToggle onChange=OptionBase.OnBgmChange",
			"Prefabs/Option/OptionBase > seToggle: BoxCollider UIToggle onChange=OptionBase.OnSeChange",
			"Prefabs/Option/OptionBase > voiceToggle: BoxCollider UIToggle onChange=OptionBase.OnVoiceChange",
			"Prefabs/Option/OptionBase > facebookToggle: BoxCollider UIToggle onChange=OptionBase.OnFacebookChange",
			"Prefabs/Option/OptionBase > googlePlayToggle: BoxCollider UIToggle onChange=OptionBase.OnPlatformServiceChange",
			"Prefabs/Option/OptionBase > googlePlayAchievementBtn: UIButtonEvent onClick=OptionBase.OnPlatformServiceAchievement",
			"Prefabs/Chat/ChatTop: UIPanel ChatTop",
			"Prefabs/Chat/ChatTop > tab/worldChatTab: UITab onChange=ChatTab.OnWorldChatTabClicked",
			"Prefabs/Chat/ChatTop > tab/allianceChatTab: UITab onChange=ChatTab.OnAllianceChatTabClicked",
			"Prefabs/Chat/ChatTop > tab/friendBattleTab: UITab onChange=ChatTab.OnFriendBattleTabClicked",
			"Prefabs/Chat/ChatTop > talkInput: UIInputAOE onSubmit=ChatTop.OnTalkSubmit onChange=ChatTop.OnTalkInputChange",
			"Prefabs/Chat/ChatTop > searchAllianceButton: UIButtonEvent onClick=ChatTop.OnAllianceSearch",
			"Prefabs/Chat/ChatTop > establishAllianceButton: UIButtonEvent onClick=ChatTop.OnAllianceEstablish",
			"Prefabs/Profile/Profile > NameEditInput: UIInputAOE onSubmit=Profile.OnSubmit",
			"Prefabs/Reward/RewardList: UIPanel RewardList",
			"Prefabs/Reward/RewardList > receiveAllButton: UIButtonEvent onClick=RewardList.OnReceiveAllTapped",
			"Prefabs/Ranking/HonorRankingUI: UIPanel HonorRankingUI",
			"Prefabs/Ranking/HonorRankingCell: UISprite HonorRankingCell UIButtonEvent onClick=HonorRankingCell.OnCellClicked",
			"Prefabs/WorldMap/WorldMapRevivalChangeComfirm: UIPanel WorldMapRevivalChangeComfirm",
			"Prefabs/WorldMap/WorldMapRevivalChangeComfirm > okButton: UIButtonEvent onClick=WorldMapRevivalChangeComfirm.OkButtonClick",
			"Prefabs/WorldMap/WorldMapRevivalChangeComfirm > cancelButton: UIButtonEvent onClick=WorldMapRevivalChangeComfirm.CancelButtonClick",
			"Prefabs/Startup/LoginBonus > chests0/effect/tweenScales0: TweenScale",
			"Prefabs/Startup/LoginBonus > chests0/effect: LoginBonusEffect",
			"Prefabs/Startup/LoginBonus > chests0/effect/tweenScales0: TweenScale onFinished=LoginBonusEffect.OnEffectFinished",
			"Prefabs/Startup/LoginBonus > chests0: UISprite BoxCollider Startup.LoginBonus.View.LoginBonusChest type=Left",
			"Prefabs/Startup/LoginBonus > chests1/effect/tweenScales0: TweenScale",
			"Prefabs/Startup/LoginBonus > chests1/effect: LoginBonusEffect",
			"Prefabs/Startup/LoginBonus > chests1/effect/tweenScales0: TweenScale onFinished=LoginBonusEffect.OnEffectFinished",
			"Prefabs/Startup/LoginBonus > chests1: UISprite BoxCollider Startup.LoginBonus.View.LoginBonusChest type=Center",
			"Prefabs/Startup/LoginBonus > chests2/effect/tweenScales0: TweenScale",
			"Prefabs/Startup/LoginBonus > chests2/effect: LoginBonusEffect",
			"Prefabs/Startup/LoginBonus > chests2/effect/tweenScales0: TweenScale onFinished=LoginBonusEffect.OnEffectFinished",
			"Prefabs/Startup/LoginBonus > chests2: UISprite BoxCollider Startup.LoginBonus.View.LoginBonusChest type=Right",
			"Prefabs/Startup/LoginBonus: UIPanel Startup.LoginBonus.View.LoginBonusScreen",
			"Prefabs/Startup/LoginNewsDialog > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Startup/LoginNewsDialog > scrollView/listRoot (complete): UIJITContent",
			"Prefabs/Startup/LoginNewsDialog: UIPanel LoginNewsDialog jitContent=listRoot",
			"Prefabs/Information/NewsCell > titleContainer/titleLabel: UILabel",
			"Prefabs/Information/NewsCell > bannerContainer/banner: UITexture",
			"Prefabs/Information/NewsCell > termContainer/startTime: UILabel",
			"Prefabs/Information/NewsCell > termContainer/endTime: UILabel",
			"Prefabs/Information/NewsCell > bodyContainer/body: UILabel",
			"Prefabs/Information/NewsCell > footerContainer/timeStamp: UILabel",
			"Prefabs/Information/NewsCell: UIWidget NewsCell widget=NewsCell",
			// The information screen's tabs, one for each kind of notice that its code switches to.
			"Prefabs/Information/InformationTop > newsTab: BoxCollider UIButton InformationTab type=News",
			"Prefabs/Information/InformationTop > managementTab: BoxCollider UIButton InformationTab type=Management",
			"Prefabs/Information/InformationTop > allianceTab: BoxCollider UIButton InformationTab type=Alliance",
			// A notice's detail shows a plain notice's text in its part, a news item's in its own
			// (its term in a part that shows only when the item has one, its button's label on the
			// button, which calls its handler).
			"Prefabs/Information/InformationDetail > infoDetail/infoDescription: UILabel",
			"Prefabs/Information/InformationDetail > newsDetail/newsTitle: UILabel",
			"Prefabs/Information/InformationDetail > newsDetail/newsTermsContainer/newsStartTime: UILabel",
			"Prefabs/Information/InformationDetail > newsDetail/newsTermsContainer/newsEndTime: UILabel",
			"Prefabs/Information/InformationDetail > newsDetail/newsDescription: UILabel",
			"Prefabs/Information/InformationDetail > newsDetail/newsProvideTime: UILabel",
			"Prefabs/Information/InformationDetail > newsDetail/newsButton/newsButtonLabel: UILabel",
			"Prefabs/Information/InformationDetail: UIPanel InformationDetail",
			"Prefabs/Information/InformationDetail > newsDetail/newsButton: UIButtonEvent onClick=InformationDetail.OnNewsButtonClicked",
			"Prefabs/Help/HelpDetail: UIPanel HelpDetailScreen",
			"prefabs/Help/Copyright > panel: UIPanelMod baseClipRegion=0,0,1200,600 UIScrollViewMod movement=Vertical",
			"prefabs/Help/Copyright > panel/jitContent: UIJITContent",
			"prefabs/Help/Copyright: UIPanel CopyrightScreen",
			"Prefabs/Help/CopyrightCell: UIWidget CopyrightCell cell=CopyrightCell UIDragScrollView",
			"Prefabs/Reward/RewardReceiptDialog: UIPanel RewardReceiptDialog",
			"Prefabs/Reward/RewardReceiptDialog > closeButton: UIButtonEvent onClick=RewardReceiptDialog.OnCloseButtonTap",
			"Prefabs/WorldMap/AsyncBattleTutorialUI: UIPanel AsyncBattleTutorialUI",
			"Prefabs/WorldMap/AsyncBattleTutorialUI > tapButton: UIButtonEvent onClick=AsyncBattleTutorialUI.OnScreenTapped",
			"Prefabs/WorldMap/WorldMapTreasure: UIWidget WorldMapTreasureCtrl UIButtonEvent onPress=WorldMapTreasureCtrl.OnTreasureClick",
			"Prefabs/WorldMap/WorldMapOpponent: UIWidget WorldMapOpponentCtrl",
			"Prefabs/WorldMap/WorldMapOpponent > pinButton: UIButtonEvent onClick=WorldMapOpponentCtrl.OnClickPin",
			"Prefabs/WorldMap/WorldMapOpponent > FightTag: UIButtonEvent onClick=WorldMapOpponentCtrl.OnTapBattle",
			"Prefabs/Dominance/DominanceInformationScreen > alliance/memberInfoButton: UIButtonAOE",
			"Prefabs/Dominance/DominanceInformationScreen: UIPanel DominanceInformationScreen",
			"Prefabs/Dominance/DominanceInformationScreen > alliance/memberInfoButton: UIButtonEvent onClick=DominanceInformationScreen.OnClickMemberInfoButton",
			"Prefabs/Dominance/DominanceInformationScreen > alliance (inactive):",
			"Prefabs/PreBattle/BattlePreparation > playerDeck/mainHeroItem: BattlePreparationMainHeroItem",
			"Prefabs/PreBattle/BattlePreparation > playerDeck/deckItems0: BattlePreparationDeckItem",
			"Prefabs/PreBattle/BattlePreparation > playerDeck/deckItems1: BattlePreparationDeckItem",
			"Prefabs/PreBattle/BattlePreparation > playerDeck/deckItems2: BattlePreparationDeckItem",
			"Prefabs/PreBattle/BattlePreparation > playerDeck/deckItems3: BattlePreparationDeckItem",
			"Prefabs/PreBattle/BattlePreparation > playerDeck/battleInfo: BattlePreparationInfo",
			"Prefabs/PreBattle/BattlePreparation > enemyDeck/mainHeroItem: BattlePreparationMainHeroItem",
			"Prefabs/PreBattle/BattlePreparation > enemyDeck/deckItems0: BattlePreparationDeckItem",
			"Prefabs/PreBattle/BattlePreparation > enemyDeck/deckItems1: BattlePreparationDeckItem",
			"Prefabs/PreBattle/BattlePreparation > enemyDeck/deckItems2: BattlePreparationDeckItem",
			"Prefabs/PreBattle/BattlePreparation > enemyDeck/deckItems3: BattlePreparationDeckItem",
			"Prefabs/PreBattle/BattlePreparation > enemyDeck/battleInfo: BattlePreparationInfo",
			"Prefabs/PreBattle/BattlePreparation > playerDeckDetail/deckDetailItems0: BattlePreparationDeckDetailItem",
			"Prefabs/PreBattle/BattlePreparation > playerDeckDetail/deckDetailItems1: BattlePreparationDeckDetailItem",
			"Prefabs/PreBattle/BattlePreparation > playerDeckDetail/deckDetailItems2: BattlePreparationDeckDetailItem",
			"Prefabs/PreBattle/BattlePreparation > playerDeckDetail/deckDetailItems3: BattlePreparationDeckDetailItem",
			"Prefabs/PreBattle/BattlePreparation > playerDeckDetail/deckDetailItems4: BattlePreparationDeckDetailItem",
			"Prefabs/PreBattle/BattlePreparation > enemyDeckDetail/deckDetailItems0: BattlePreparationDeckDetailItem",
			"Prefabs/PreBattle/BattlePreparation > enemyDeckDetail/deckDetailItems1: BattlePreparationDeckDetailItem",
			"Prefabs/PreBattle/BattlePreparation > enemyDeckDetail/deckDetailItems2: BattlePreparationDeckDetailItem",
			"Prefabs/PreBattle/BattlePreparation > enemyDeckDetail/deckDetailItems3: BattlePreparationDeckDetailItem",
			"Prefabs/PreBattle/BattlePreparation > enemyDeckDetail/deckDetailItems4: BattlePreparationDeckDetailItem",
			"Prefabs/PreBattle/BattlePreparation > enemyDeckDetail/victoryCondition/conditionLabels0/text: UILabel",
			"Prefabs/PreBattle/BattlePreparation > enemyDeckDetail/victoryCondition/conditionLabels0: UILabel",
			"Prefabs/PreBattle/BattlePreparation > enemyDeckDetail/victoryCondition/conditionLabels1/text: UILabel",
			"Prefabs/PreBattle/BattlePreparation > enemyDeckDetail/victoryCondition/conditionLabels1: UILabel",
			"Prefabs/PreBattle/BattlePreparation > enemyDeckDetail/victoryCondition: BattlePreparationVictoryConditions",
			"Prefabs/PreBattle/BattlePreparation > background/root: UIWidget",
			"Prefabs/BattleResult/BattleResultScreen > expResultWindow/expPanel/playerExp: BattleResult.PlayerExpUI",
			"Prefabs/BattleResult/BattleResultScreen > expResultWindow/expPanel/civilExp: BattleResult.CivilizationExpUI",
			"Prefabs/BattleResult/BattleResultScreen > expResultWindow/expPanel/heroExp: BattleResult.HeroesExpUI",
			"Prefabs/BattleResult/BattleResultScreen > expResultWindow/expPanel: BattleResult.ExpPanelUI",
			"Prefabs/BattleResult/BattleResultScreen > expResultWindow/heroesPanel: BattleResult.HeroesPanelUI",
			"Prefabs/BattleResult/BattleResultScreen > expResultWindow: BattleResult.ExpResultWindow",
			"Prefabs/BattleResult/BattleResultScreen > rewardResultWindow: BattleResult.RewardResultWindow",
			"Prefabs/BattleResult/BattleResultScreen > tierResultWindow/anim: BattleResult.HonorPointAnimator",
			"Prefabs/BattleResult/BattleResultScreen > tierResultWindow: BattleResult.TierResultWindow",
			"Prefabs/BattleResult/BattleResultScreen > arenaBattleResultWindow: BattleResult.ArenaBattleResultWindow",
			// The arena window's full-screen notice is clicked away on its root, hidden until the notice shows.
			"Prefabs/BattleResult/BattleResultScreen > arenaBattleResultWindow/fullScreenEffect/root (inactive): UIButtonEvent onClick=BattleResult.ArenaEffect.OnClickDisplay",
			"Prefabs/BattleResult/BattleResultScreen > allianceResultWindow/expPanel: BattleResult.AllianceExpPanelUI",
			"Prefabs/BattleResult/BattleResultScreen > allianceResultWindow: BattleResult.AllianceResultWindow",
			"Prefabs/BattleResult/BattleResultScreen > dominanceScoreResultWindow/scoreResults0: BattleResult.DominanceScoreResults",
			"Prefabs/BattleResult/BattleResultScreen > dominanceScoreResultWindow/scoreResults1: BattleResult.DominanceScoreResults",
			"Prefabs/BattleResult/BattleResultScreen > dominanceScoreResultWindow/scoreResults2: BattleResult.DominanceScoreResults",
			"Prefabs/BattleResult/BattleResultScreen > dominanceScoreResultWindow/scoreResults3: BattleResult.DominanceScoreResults",
			"Prefabs/BattleResult/BattleResultScreen > dominanceScoreResultWindow/scoreResults4: BattleResult.DominanceScoreResults",
			"Prefabs/BattleResult/BattleResultScreen > dominanceScoreResultWindow: BattleResult.DominanceScoreResultWindow",
			"Prefabs/BattleResult/BattleResultScreen > dominanceRankingResultWindow: BattleResult.DominanceRankResultWindow",
			"Prefabs/BattleResult/BattleResultScreen > background/root: UIWidget",
			"Prefabs/BattleResult/BattleResultScreen: UIPanel BattleResult.BattleResultScreen",
			"Prefabs/BattleResult/BattleRobLoseResultUI: UIPanel BattleResult.BattleRobLoseResultScreen",
			// The raid's loss goes at a tap anywhere, keeping the intercept's preparation under it (its surrender) out of reach.
			"Prefabs/BattleResult/BattleRobLoseResultUI > tapButton: BoxCollider size=1280,720,0 UIButtonEvent onClick=BattleResult.BattleRobLoseResultScreen.OnScreenTapped",
			"Movies/NGUI_eff/BattleText/bt001_prefab > text: UIWidget TweenAlpha",
			"Movies/NGUI_eff/BattleText/bt001_prefab (complete): UIPanel",
			"Movies/NGUI_eff/BattleText/bt002_prefab > text: UIWidget TweenAlpha",
			"Movies/NGUI_eff/BattleText/bt002_prefab (complete): UIPanel",
			"Movies/NGUI_eff/BattleText/bt003_prefab > text: UIWidget TweenAlpha",
			"Movies/NGUI_eff/BattleText/bt003_prefab (complete): UIPanel",
			"Movies/NGUI_eff/BattleText/bt017/bt017_prefab > text: UIWidget TweenAlpha",
			"Movies/NGUI_eff/BattleText/bt017/bt017_prefab (complete): UIPanel",
			"Movies/NGUI_eff/BattleText/bt015/bt015_prefab: UIPanel DominanceEffectUI",
			"Movies/NGUI_eff/BattleText/bt015/bt015_prefab > tapButton: BoxCollider size=1280,720,0 UIButtonEvent onClick=DominanceEffectUI.OnScreenTapped",
			"Prefabs/SceneBattle/UI/BattleUIPause > winConditionLabels0: BattleConditionLabel",
			"Prefabs/SceneBattle/UI/BattleUIPause > winConditionLabels1: BattleConditionLabel",
			"Prefabs/SceneBattle/UI/BattleUIPause > winConditionLabels2: BattleConditionLabel",
			"Prefabs/SceneBattle/UI/BattleUIPause > loseConditionLabels0: BattleConditionLabel",
			"Prefabs/SceneBattle/UI/BattleUIPause > loseConditionLabels1: BattleConditionLabel",
			"Prefabs/SceneBattle/UI/BattleUIPause > loseConditionLabels2: BattleConditionLabel",
			"Prefabs/SceneBattle/UI/BattleUIConditionCount > countImages0: UISprite",
			"Prefabs/SceneBattle/UI/BattleUIConditionCount > countImages1: UISprite",
			"Prefabs/SceneBattle/UI/BattleUIConditionCount > countImages2: UISprite",
			"Prefabs/SceneBattle/UI/BattleUIConditionCount > countImages3: UISprite",
			"Prefabs/SceneBattle/UI/BattleUIConditionCount > countImages4: UISprite",
			"Prefabs/SceneBattle/UI/BattleUIConditionCount > countImages5: UISprite",
			"Prefabs/SceneBattle/UI/BattleUIConditionCount > countImages6: UISprite",
			"Prefabs/SceneBattle/UI/BattleUIConditionCount: UIWidget Battle.UI.BattleUIConditionCount",
			"Prefabs/SceneBattle/UI/BattleUITipsMenu > buttonComponents0:", "Prefabs/SceneBattle/UI/BattleUITipsMenu > buttonComponents1:", "Prefabs/SceneBattle/UI/BattleUITipsMenu > buttonComponents2:",
			"Prefabs/SceneBattle/UI/BattleUITipsMenu: BattleUITipsMenu",
			"Prefabs/SceneBattle/UI/BattleUITipsMenu > buttonComponents0/Button: UIButtonEvent onClick=BattleUITipsMenu.OnClickButton1",
			"Prefabs/SceneBattle/UI/BattleUITipsMenu > buttonComponents1/Button: UIButtonEvent onClick=BattleUITipsMenu.OnClickButton2",
			"Prefabs/SceneBattle/UI/BattleUITipsMenu > buttonComponents2/Button: UIButtonEvent onClick=BattleUITipsMenu.OnClickButton3",
			"Prefabs/SceneBattle/UI/BattleUIFooter: Battle.UI.BattleUIFooter",
			"Prefabs/SceneBattle/UI/BattleUIFooter > autoChangeButton: UIButtonEvent onClick=Battle.UI.BattleUIFooter.OnClickAutoButton",
			"Prefabs/PreBattle/BattlePreparation: UIPanel BattlePreparationScreen Animator",
			"Prefabs/PreBattle/BattlePreparation > contentsNode: Animator ContentsBattleIn>OnDeckBattleInAnimationEnd ContentsBattleOut>OnDeckBattleOutAnimationEnd ContentsBattleDetailOut>OnDeckDetailBattleOutAnimationEnd ContentsDetailIn>OnDeckDetailInAnimationEnd ContentsDetailOut>OnDeckDetailOutAnimationEnd BattlePreparationContentsAnimation",
			// The preparation's surrender and expect buttons lie in the raid's button content (the object
			// the screen made for its field), which shows only on a raid's intercept.
			"Prefabs/PreBattle/BattlePreparation > battleRobButtonContent/surrenderButton: UIButtonEvent onClick=BattlePreparationScreen.OnClickSurrender",
			"Prefabs/PreBattle/BattlePreparation > battleRobButtonContent/expectButton: UIButtonEvent onClick=BattlePreparationScreen.OnClickExpect",
			// The raid's expected loss, which the intercept's first preparation shows over it, goes at a tap anywhere.
			"Prefabs/PreBattle/BattleRobExpectUI: UIPanel BattleRobExpectUI",
			"Prefabs/PreBattle/BattleRobExpectUI > tapButton: BoxCollider size=1280,720,0 UIButtonEvent onClick=BattleRobExpectUI.OnScreenTapped",
			"Prefabs/WorldMap/WorldMapScenarioDetailScreen: UIPanel WorldMapScenarioDetailScreen easyObjects=easyCleared,easyLocked normalObjects=normalCleared,normalLocked hardObjects=hardCleared,hardLocked",
			"Prefabs/WorldMap/WorldMapScenarioDetailScreen > easyButton: UIButtonEvent onClick=WorldMapScenarioDetailScreen.OnEsayClick",
			"Prefabs/WorldMap/WorldMapScenarioDetailScreen > normalButton: UIButtonEvent onClick=WorldMapScenarioDetailScreen.OnNormalClick",
			"Prefabs/WorldMap/WorldMapScenarioDetailScreen > hardButton: UIButtonEvent onClick=WorldMapScenarioDetailScreen.OnHardClick",
		};

		// What the assets of the bundles hold, by asset name, or "bundle|asset" for the asset of the
		// bundles whose names begin so ("asset > child @Layer (x y z): scripts" for a child on a
		// layer of LayerConst, at a place): a building's model its mesh, the collider that a tap hits
		// and the path collider (whose bounds the A* grid updates), over the building's tiles from
		// its corner (a town centre 4 x 4, a statue, the production buildings, the barracks, the army
		// house, the storehouse, the marketplace and the rock 2 x 2, the tree 1 x 1, the models under
		// construction as their names say); a unit's its mesh and animator; the map's object placement
		// the two sides' bases (and the
		// point where reinforcements come out, the player's resource building and the resource lands),
		// a garrison's and a resource building's model also its animator (which its collapse plays);
		// the AI of the player's auto mode its heroes' sortie, a hero's in attack mode (its first) the
		// attack on the nearest enemy.
		static readonly string[] assets = {
			"model: MeshRenderer BoxCollider", "model > path @PathCollision: BoxCollider", "unit: MeshRenderer Animator",
			"building-garrison|model: MeshRenderer BoxCollider Animator", "building-garrison|model > path @PathCollision: BoxCollider",
			"ai-player-auto: BehaviorDesigner.Runtime.BehaviorTree tree=BehaviorDesigner.AoE.SortieHero", "ai-hero: BehaviorDesigner.Runtime.BehaviorTree Group=1 tree=BehaviorDesigner.AoE.AttackToTarget",
			"battle-map-object040 > player_home_base (40 0 40):", "battle-map-object040 > enemy_home_base (240 0 240):", "battle-map-object040 > sally_point_1 (240 0 160):",
			"battle-map-object040 > building_player_resource_building (40 0 160):", "battle-map-object040 > resources_point (140 0 160):", "battle-map-object040 > resources_point (160 0 40):",
			"building-resource-building|model: MeshRenderer BoxCollider Animator", "building-resource-building|model > path @PathCollision: BoxCollider",
			"building-town-center|model: MeshRenderer BoxCollider center=20,15,20 size=40,30,40", "building-town-center|model > path @PathCollision: BoxCollider center=20,15,20 size=40,30,40",
			"building-statue|model: MeshRenderer BoxCollider center=10,10,10 size=20,20,20", "building-statue|model > path @PathCollision: BoxCollider center=10,10,10 size=20,20,20",
			"building-mill|model: MeshRenderer BoxCollider center=10,10,10 size=20,20,20", "building-mill|model > path @PathCollision: BoxCollider center=10,10,10 size=20,20,20",
			"building-lumber-camp|model: MeshRenderer BoxCollider center=10,10,10 size=20,20,20", "building-lumber-camp|model > path @PathCollision: BoxCollider center=10,10,10 size=20,20,20",
			"building-mining-camp|model: MeshRenderer BoxCollider center=10,10,10 size=20,20,20", "building-mining-camp|model > path @PathCollision: BoxCollider center=10,10,10 size=20,20,20",
			"building-gold-mine|model: MeshRenderer BoxCollider center=10,10,10 size=20,20,20", "building-gold-mine|model > path @PathCollision: BoxCollider center=10,10,10 size=20,20,20",
			"building-barracks|model: MeshRenderer BoxCollider center=10,10,10 size=20,20,20", "building-barracks|model > path @PathCollision: BoxCollider center=10,10,10 size=20,20,20",
			"building-army-house|model: MeshRenderer BoxCollider center=10,10,10 size=20,20,20", "building-army-house|model > path @PathCollision: BoxCollider center=10,10,10 size=20,20,20",
			"building-storehouse|model: MeshRenderer BoxCollider center=10,10,10 size=20,20,20", "building-storehouse|model > path @PathCollision: BoxCollider center=10,10,10 size=20,20,20",
			"building-marketplace|model: MeshRenderer BoxCollider center=10,10,10 size=20,20,20", "building-marketplace|model > path @PathCollision: BoxCollider center=10,10,10 size=20,20,20",
			"building-expand-rock|model: MeshRenderer BoxCollider center=10,10,10 size=20,20,20", "building-expand-rock|model > path @PathCollision: BoxCollider center=10,10,10 size=20,20,20",
			"building-expand-tree|model: MeshRenderer BoxCollider center=5,10,5 size=10,20,10", "building-expand-tree|model > path @PathCollision: BoxCollider center=5,10,5 size=10,20,10",
			"building-under-construction-1x1.|model: MeshRenderer BoxCollider center=5,5,5 size=10,10,10", "building-under-construction-1x1.|model > path @PathCollision: BoxCollider center=5,5,5 size=10,10,10",
			"building-under-construction-2x2.|model: MeshRenderer BoxCollider center=10,5,10 size=20,10,20", "building-under-construction-2x2.|model > path @PathCollision: BoxCollider center=10,5,10 size=20,10,20",
			"building-under-construction-4x4.|model: MeshRenderer BoxCollider center=20,5,20 size=40,10,40", "building-under-construction-4x4.|model > path @PathCollision: BoxCollider center=20,5,20 size=40,10,40",
			"battle-map-object001 > player_home_base (40 0 40):", "battle-map-object001 > enemy_home_base (240 0 240):",
		};

		// The animator controllers that the code loads ("path: State>Function"): a clip of each whose
		// end calls Function on the animator's object (a building's collapse destroys it).
		static readonly string[] controllers = { "Motions/Collapse/destroy-building-con: destroy>OnDestroyFromMotionEvent" };

		public const float FrameTime = 1f / 30f;

		/// <summary>Selects the server stand-in and registers the scenes and prefabs.</summary>
		public static void Register()
		{
			ApiEndPoint.server = ApiEndPoint.Server.Localhost;
			foreach (var scene in scenes) {
				string name = scene.Key;
				string[] objects = scene.Value.Concat(uiRoot).ToArray();
				EngineHost.RegisterScene(name, () => Build(name, objects), (int)Enum.Parse(typeof(SceneName), name));
			}
			foreach (string line in prefabs) {
				string[] parts = line.Split(':'), path = parts[0].Replace(" (complete)", "").Replace(" (inactive)", "").Split('>');
				GameObject go = Resources.Load<GameObject>(path[0].Trim());
				if (path.Length > 1) go = go.transform.Find(path[1].Trim()).gameObject;
				if (parts[0].EndsWith(" (complete)")) EngineHost.Complete(go);
				if (parts[0].EndsWith(" (inactive)")) go.SetActive(false);
				AddScripts(go, parts[1], parts[0]);
			}
			foreach (string[] line in controllers.Select(l => l.Split(':', '>')))
				EngineHost.AddClip(Resources.Load<RuntimeAnimatorController>(line[0]), line[1].Trim(), line[2]);
			foreach (IGrouping<string, string> asset in assets.GroupBy(l => l.Split(':', '>')[0].Trim()))
				EngineHost.RegisterAsset(asset.Key, go => { foreach (string line in asset) Fill(go, line); });
		}

		// Scripts by name: the game's (with NGUI and the plug-ins) or the engine's.
		static Type Script(string name)
		{
			return typeof(UIRoot).Assembly.GetType(name) ?? typeof(Camera).Assembly.GetType("UnityEngine." + name);
		}

		// "field=value" after a script is what the prefab holds in that script's field (or in a field
		// of the class it holds: "field.inner=value"): a number's, a text's or an enum's value, a
		// vector "x,y,z" (of a field or property: a collider's centre and size, a transform's
		// localEulerAngles), or the prefab's object of that name (a child of the script's object where
		// there is none yet), with a component of the field's type where it holds one (the blank one
		// made for the field goes: its scripts would run beside the prefab's); for an event
		// list, "Script.Method" of the prefab that the event calls (the script on the object or the
		// nearest above it, else the prefab's first); for a list of objects (or of their scripts), their names "a,b";
		// "field=" where the prefab holds none (the blank one made for it goes). "State>Function"
		// after an Animator is a clip of its controller whose end calls Function (an animation event).
		static void AddScripts(GameObject go, string scripts, string where)
		{
			Component last = null;
			foreach (string script in scripts.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
				string[] set = script.Split('='), clip = script.Split('>');
				if (clip.Length == 2) {
					EngineHost.AddClip((Animator)last, clip[0], clip[1]);
					continue;
				}
				if (set.Length == 2) {
					object holder = last;
					FieldInfo f = null;
					foreach (string name in set[0].Split('.')) {
						if (f != null) holder = f.GetValue(holder);
						f = holder.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					}
					if (set[1].Length == 0) {
						Object.DestroyImmediate(((Component)f.GetValue(holder)).gameObject);
						f.SetValue(holder, null);
						continue;
					}
					if (f == null || f.FieldType == typeof(Vector3)) {
						float[] v = set[1].Split(',').Select(float.Parse).ToArray();
						object vector = v.Length == 4 ? (object)new Vector4(v[0], v[1], v[2], v[3]) : new Vector3(v[0], v[1], v[2]);
						if (f != null) f.SetValue(holder, vector);
						else holder.GetType().GetProperty(set[0]).SetValue(holder, vector);
						continue;
					}
					if (f.FieldType == typeof(List<EventDelegate>)) {
						int dot = set[1].LastIndexOf('.');
						Type owner = Script(set[1].Substring(0, dot));
						Component target = null;
						for (Transform t = go.transform; t != null && target == null; t = t.parent) target = t.GetComponents(owner).FirstOrDefault();
						((List<EventDelegate>)f.GetValue(holder)).Add(new EventDelegate((MonoBehaviour)(target ?? Tree(go.transform.root).SelectMany(g => g.GetComponents(owner)).First()), set[1].Substring(dot + 1)));
						continue;
					}
					if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) {
						Type item = f.FieldType.GetGenericArguments()[0];
						var list = (System.Collections.IList)Activator.CreateInstance(f.FieldType);
						foreach (GameObject g in set[1].Split(',').Select(n => Tree(go.transform.root).FirstOrDefault(g => g.name == n) ?? go.transform.Find(n).gameObject))
							list.Add(item == typeof(GameObject) ? (object)g : g.GetComponent(item));
						f.SetValue(holder, list);
						continue;
					}
					if (f.FieldType == typeof(string) || f.FieldType.IsPrimitive) {
						f.SetValue(holder, Convert.ChangeType(set[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
						continue;
					}
					GameObject held = f.FieldType.IsEnum ? null : Tree(go.transform.root).FirstOrDefault(g => g.name == set[1]) ?? go.transform.Find(set[1]).gameObject;
					object blank = f.FieldType.IsEnum ? null : f.GetValue(holder);
					GameObject stray = blank is Component ? ((Component)blank).gameObject : blank as GameObject;
					f.SetValue(holder, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, set[1]) : f.FieldType == typeof(GameObject) ? (object)held : held.GetComponents(f.FieldType).FirstOrDefault() ?? held.AddComponent(f.FieldType));
					if (stray != null && stray != held && stray.name == f.Name) Object.DestroyImmediate(stray);
					continue;
				}
				Type type = Script(script);
				if (type == null) UnityEngine.Debug.LogError(where + ": no script " + script + " in the build");
				else last = go.GetComponents(type).FirstOrDefault() ?? go.AddComponent(type);
			}
		}

		static void Fill(GameObject go, string line)
		{
			string[] parts = line.Split(':'), path = parts[0].Split('>');
			if (path.Length > 1) {
				string[] words = path[1].Split(new[] { ' ', '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
				Transform made = words[0].Contains("/") ? go.transform.Find(words[0]) : null;	// a script's field's object, by its path
				GameObject child = made != null ? made.gameObject : new GameObject(words[0]);
				child.transform.SetParent(made != null ? made.parent : go.transform, false);
				foreach (string layer in words.Where(w => w.StartsWith("@")))
					child.layer = (int)typeof(LayerConst).GetField(layer.Substring(1)).GetValue(null);
				float[] at = words.Skip(1).Where(w => !w.StartsWith("@")).Select(float.Parse).ToArray();
				if (at.Length == 3) child.transform.localPosition = new Vector3(at[0], at[1], at[2]);
				go = child;
			}
			AddScripts(go, parts[1], parts[0]);
		}

		static void Build(string scene, string[] objects)
		{
			Console.WriteLine("[scene] " + scene);
			var roots = new List<GameObject>();
			var links = new List<KeyValuePair<GameObject, string>>();
			foreach (string line in objects) {
				string[] parts = line.Split(':'), scripts = parts[1].Split(';');
				string[] layer = parts[0].Replace(" (inactive)", "").Split(new[] { " @" }, StringSplitOptions.None);
				string path = layer[0];
				GameObject go = null;
				foreach (string name in path.Split('/')) {
					Transform t = go == null ? roots.Select(r => r.transform).FirstOrDefault(r => r.name == name) : go.transform.Find(name);
					if (t != null) { go = t.gameObject; continue; }
					var child = new GameObject(name);
					if (name == "Main Camera") child.tag = "MainCamera";
					if (go == null) { child.SetActive(false); roots.Add(child); } else child.transform.SetParent(go.transform, false);
					go = child;
				}
				if (parts[0].Contains(" (inactive)")) go.SetActive(false);
				if (layer.Length > 1) go.layer = (int)typeof(LayerConst).GetField(layer[1]).GetValue(null);
				AddScripts(go, scripts[0], scene);
				if (scripts.Length > 1) links.Add(new KeyValuePair<GameObject, string>(go, scripts[1]));
			}
			foreach (KeyValuePair<GameObject, string> link in links) {
				string[] field = link.Value.Split('=');
				foreach (MonoBehaviour mb in link.Key.GetComponents<MonoBehaviour>()) {
					FieldInfo f = mb.GetType().GetField(field[0].Trim(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (f != null) f.SetValue(mb, Made(roots, field[1].Trim()));
				}
			}
			// The UI root wakes first (cameras and screens look it up when they wake).
			foreach (GameObject root in roots.OrderBy(r => r.name == "UI Root" ? 0 : 1).ToList()) root.SetActive(true);
		}

		static GameObject Made(List<GameObject> roots, string path)
		{
			string[] names = path.Split(new[] { '/' }, 2);
			GameObject root = roots.First(r => r.name == names[0]);
			return names.Length == 1 ? root : root.transform.Find(names[1]).gameObject;
		}

		/// <summary>Runs frames of FrameTime, paced to the clock as the engine is (replies come in real time).</summary>
		public static void Run(int frames)
		{
			var clock = Stopwatch.StartNew();
			for (int i = 0; i < frames && !EngineHost.QuitRequested; i++) {
				EngineHost.Frame(FrameTime);
				ReportScreens();
				int wait = (int)((i + 1) * FrameTime * 1000 - clock.ElapsedMilliseconds);
				if (wait > 0) Thread.Sleep(wait);
			}
		}

		/// <summary>Suspends the application as the device does when the player leaves it (its focus lost, then paused), or brings it back (unpaused, then focused).</summary>
		public static void Suspend(bool paused)
		{
			if (paused) EngineHost.Focus(false);
			EngineHost.Pause(paused);
			if (!paused) EngineHost.Focus(true);
		}

		static HashSet<UISceneNode> shown = new HashSet<UISceneNode>();

		// Prints each screen as it opens.
		static void ReportScreens()
		{
			var now = new HashSet<UISceneNode>(Object.FindObjectsOfType<UISceneNode>().Where(n => n.Status != BasicUIState.Undefined));
			foreach (UISceneNode node in now) if (!shown.Contains(node)) Console.WriteLine("[screen] " + node.Name);
			shown = now;
		}

		/// <summary>The open screens, the current one first.</summary>
		public static IEnumerable<UISceneNode> Screens()
		{
			UISceneNode current = UISceneManager.Instance.Current;
			return Object.FindObjectsOfType<UISceneNode>().Where(n => n.Status != BasicUIState.Undefined).OrderBy(n => n == current ? 0 : 1);
		}

		// The bars beside the screens under the UI root (the header, the home top UI): its active
		// children that are no screen.
		static IEnumerable<GameObject> Bars()
		{
			return Object.FindObjectsOfType<UIRoot>().SelectMany(r => Enumerable.Range(0, r.transform.childCount).Select(i => r.transform.GetChild(i).gameObject))
				.Where(g => g.activeInHierarchy && g.GetComponents<UISceneNode>().Length == 0 && g.GetComponents<Camera>().Length == 0);
		}

		static IEnumerable<MethodInfo> Handlers(MonoBehaviour mb)
		{
			return mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.Where(m => m.Name.StartsWith("On") && (m.Name.Contains("Click") || m.Name.EndsWith("Button")) && m.GetParameters().Length == 0 && m.ReturnType == typeof(void));
		}

		// A handler that only disabled or hidden buttons call is out of a finger's reach (the city's
		// buttons while a building is placed, the battle's auto button while its mode is locked).
		static bool Disabled(MonoBehaviour mb, string handler)
		{
			var buttons = Object.FindObjectsOfType<UIButtonEvent>().Union(mb.transform.root.GetComponentsInChildren<UIButtonEvent>(true)).Where(b => b.onClick.Any(d => d.target == mb && d.methodName == handler)).ToList();
			return buttons.Count > 0 && buttons.All(b => !b.isEnabled || !b.gameObject.activeInHierarchy);
		}

		/// <summary>
		/// Clicks the named object of the open screens (or of the scene, or the city's building of
		/// that name) as a finger would, the one that shows (see InView), so its button or toggle acts (an object of the world is
		/// tapped where it shows on the screen, unless it is a button of a view of its own, a
		/// technology tree's cell); else calls the click handler of that name on an open screen or
		/// bar (or on a part of one, a list's first cell for instance, or with "HANDLER TEXT" the
		/// part that shows that text); else clicks what shows that text on an open screen.
		/// </summary>
		public static bool Tap(string name)
		{
			GameObject go = Screens().SelectMany(n => Tree(n.transform)).Concat(new[] { GameObject.Find(name) }).FirstOrDefault(g => g != null && g.name == name && g.activeInHierarchy && InView(g) && !Covered(g))
				?? Buildings().Where(b => b.BuildData.Name == name).Select(b => b.gameObject).FirstOrDefault();
			Vector3? at = go != null && !Under<UIRoot>(go.transform) && go.GetComponents<UIButtonEvent>().Length == 0 ? Shown(go) : null;
			if (at != null) {
				EngineHost.Touch(at.Value);
				EasyTouch.Raise(EasyTouch.EventType.On_SimpleTap, new Gesture { position = at.Value, startPosition = at.Value });
				return true;
			}
			if (go != null) {
				EngineHost.Touch(Input.mousePosition);
				UICamera.Click(go);
				return true;
			}
			// "HANDLER TEXT": the handler of the part that shows that text (one cell of a list).
			string[] handler = name.Split(new[] { ' ' }, 2);
			foreach (GameObject panel in Screens().Select(n => n.gameObject).Concat(Bars()))
				foreach (MonoBehaviour mb in panel.GetComponentsInChildren<MonoBehaviour>()) {
					MethodInfo m = Handlers(mb).FirstOrDefault(h => h.Name == handler[0]);
					if (m == null || handler.Length == 2 && !mb.GetComponentsInChildren<UILabel>().Any(l => l.text == handler[1]) || Disabled(mb, m.Name) || !InView(mb.gameObject) || Covered(mb.gameObject)) continue;
					try { m.Invoke(mb, null); } catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
					return true;
				}
			// Else what shows that text (one cell of a list, one choice of a dialog): the nearest of
			// its label and the label's parents that a click reaches.
			UILabel shown = Screens().SelectMany(n => n.GetComponentsInChildren<UILabel>()).FirstOrDefault(l => l.text == name && l.gameObject.activeInHierarchy && InView(l.gameObject) && !Covered(l.gameObject));
			for (Transform t = shown != null ? shown.transform : null; t != null; t = t.parent)
				if (t.GetComponents<MonoBehaviour>().Any(mb => mb.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null)) {
					UICamera.Click(t.gameObject);
					return true;
				}
			return false;
		}

		// A finger reaches only what shows: an object (a widget's rectangle) wholly outside the visible
		// area of a scroll view above it (a page or a cell scrolled away) is out of its reach.
		static bool InView(GameObject go)
		{
			UIWidget widget = go.GetComponents<UIWidget>().FirstOrDefault();
			Vector3[] at = widget != null ? widget.worldCorners : Enumerable.Repeat(go.transform.position, 4).ToArray();
			for (Transform t = go.transform.parent; t != null; t = t.parent) {
				UIPanel panel = t.GetComponents<UIScrollView>().Length > 0 ? t.GetComponents<UIPanel>().FirstOrDefault() : null;
				if (panel == null) continue;
				Vector3 min = t.InverseTransformPoint(at[0]), max = t.InverseTransformPoint(at[2]);
				Vector4 area = panel.finalClipRegion;
				if (max.x < area.x - area.z / 2 || min.x > area.x + area.z / 2 || max.y < area.y - area.w / 2 || min.y > area.y + area.w / 2) return false;
			}
			return true;
		}

		// A finger reaches nothing that a collider sized to its whole panel covers (one that the
		// code so sizes: a dialog's backdrop, the overlay that its transition's fade leaves over the
		// screens under it while the dialog shows; an easy tutorial's; the maintenance notice's; or
		// the prefab: the dominance start effect's, the raid's expected loss's and loss's tap areas,
		// over the host's screen of 1280 x 720) while the screen it belongs to (a backdrop's: its dialog)
		// is current and active, or the age's announcement's tap area (which lies beside the screens)
		// while it shows: what lies in another screen or a bar at that collider's depth or below (the
		// notice, which no depth band lifts, lies at that of the screens and bars under it). A
		// notification banner, which goes by itself, lets the tap through (as the README's first run
		// taps the civilization under the banner that asks for one). A full screen's frame (its
		// background, which its code anchors across the whole root at its band's depth) covers
		// likewise, while its screen is current and active, the bars under it (the home's top bar
		// under a notice's detail), but the resources' header, whose band lies above a weak frame's
		// and a sub-menu's.
		static bool Covered(GameObject go)
		{
			int depth = Depth(go.transform);
			UISceneNode own = Node(go.transform), current = UISceneManager.Instance.Current;
			Transform frame = current != null && current.hasFrame && !current.isDialog ? Enumerable.Range(0, current.transform.childCount).Select(i => current.transform.GetChild(i)).FirstOrDefault(t => t.name == "frame") : null, bar = go.transform;
			while (bar.parent != null && bar.parent.GetComponents<UIRoot>().Length == 0) bar = bar.parent;
			if (frame != null && frame.gameObject.activeInHierarchy && current.Status == BasicUIState.Active && Bars().Contains(bar.gameObject)
				&& Depth(frame) >= (Under<HeaderUI>(go.transform) ? (int)UIScenePanelDepth.ResourcesUI : depth)) return true;
			return Object.FindObjectsOfType<BoxCollider>().Any(c => {
				TransitionFadeCtrl fade = c.GetComponents<TransitionFadeCtrl>().FirstOrDefault();
				UISceneNode screen = fade != null ? (fade.parent != null ? fade.parent.B : null) : Node(c.transform);
				UIPanel panel = null;
				for (Transform t = c.transform; t != null && panel == null; t = t.parent) panel = t.GetComponents<UIPanel>().FirstOrDefault();
				return c.enabled && c.gameObject.activeInHierarchy && panel != null && c.size.x >= panel.width && c.size.y >= panel.height && (Under<AgeAdvancedEffect>(c.transform) ? !Under<AgeAdvancedEffect>(go.transform)
					: screen == UISceneManager.Instance.Current && screen != own && screen.Status == BasicUIState.Active && !(screen is NotificationBanner)) && Depth(c.transform) >= depth;
			});
		}

		// The screen that an object belongs to: the nearest above it (the home's, on the UI root, for a bar).
		static UISceneNode Node(Transform t)
		{
			for (; t != null; t = t.parent)
				foreach (UISceneNode node in t.GetComponents<UISceneNode>()) return node;
			return null;
		}

		// The depth that an object is drawn at, as NGUI orders touches: that of the panels it lies
		// in, the deepest of them (a dialog's list panel lies in the dialog's).
		static int Depth(Transform t)
		{
			int depth = 0;
			for (; t != null; t = t.parent)
				foreach (UIPanel panel in t.GetComponents<UIPanel>()) depth = Math.Max(depth, panel.depth);
			return depth;
		}

		// Where an object of the world shows for a finger: the first point of its colliders (centre,
		// then near each corner) that no other object covers (or, for the building being moved, which
		// alone a finger picks then, that shows at all). The colliders that a building is moved by
		// count only then (a finger picks them only while a building is moved).
		static Vector3? Shown(GameObject go, bool alone = false)
		{
			Collider[] own = go.GetComponentsInChildren<Collider>().Where(c => alone || c.gameObject.layer != LayerConst.BuildingMove).ToArray();
			if (Camera.main == null) return null;
			foreach (Bounds b in own.Select(c => c.bounds))
				foreach (Vector3 p in new[] { b.center }.Concat(Enumerable.Range(0, 8).Select(i => b.center + 0.9f * Vector3.Scale(b.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))))) {
					Vector3 s = Camera.main.WorldToScreenPoint(p);
					Ray ray = Camera.main.ScreenPointToRay(s);
					RaycastHit[] hits = Physics.RaycastAll(ray).Where(h => h.distance <= (p - ray.origin).magnitude && (alone || h.collider.gameObject.layer != LayerConst.BuildingMove)).ToArray();
					if (s.z > 0f && hits.Any(h => own.Contains(h.collider)) && (alone || hits.All(h => own.Contains(h.collider)))) return s;
				}
			return null;
		}

		/// <summary>
		/// Drags the city's building that is being placed or moved by dx, dy tiles, as a finger
		/// does: pressed where it shows, slid to where that ground point lies dx, dy tiles on.
		/// </summary>
		public static bool Drag(int dx, int dy)
		{
			GameObject moving = Home.HomeCtrl.Instance != null ? Home.HomeCtrl.Instance.ObjManager.GetMoveTargetObject() : null;
			Vector3? from = moving != null ? Shown(moving, true) : null;
			if (from == null) return false;
			Ray ray = Camera.main.ScreenPointToRay(from.Value);
			Vector3 to = Camera.main.WorldToScreenPoint(ray.GetPoint(-ray.origin.y / ray.direction.y) + new Vector3(dx, 0f, dy) * Home.Util.TILE_LENGTH);
			EngineHost.Touch(from.Value);
			EasyTouch.Raise(EasyTouch.EventType.On_SwipeStart, new Gesture { position = from.Value, startPosition = from.Value });
			EngineHost.Touch(to);
			EasyTouch.Raise(EasyTouch.EventType.On_Swipe, new Gesture { position = to, startPosition = from.Value });
			EasyTouch.Raise(EasyTouch.EventType.On_SwipeEnd, new Gesture { position = to, startPosition = from.Value });
			return true;
		}

		/// <summary>
		/// A finger's swipe of dx, dy screen pixels (y upwards) over the current screen's list: it
		/// goes down on the first part that drags the list (a cell's UIDragScrollView), moves in
		/// steps and lifts; the list's scroll view follows it (and its momentum, over the next
		/// frames) and builds the cells that come into view.
		/// </summary>
		public static bool Swipe(int dx, int dy)
		{
			UIDragScrollView on = Screens().Take(1).SelectMany(n => n.GetComponentsInChildren<UIDragScrollView>()).FirstOrDefault();
			if (on == null) return false;
			UICamera.Drag(on.gameObject, new Vector2(dx, dy), 10);
			return true;
		}

		/// <summary>
		/// Types text on the host's keyboard into the selected input of the open screens (else
		/// selects their first input, as a tap on it would) and ends it with the keyboard's return.
		/// </summary>
		public static bool Type(string text)
		{
			UIInput input = Screens().SelectMany(n => n.GetComponentsInChildren<UIInput>()).OrderBy(i => i.isSelected ? 0 : 1).FirstOrDefault();
			if (input == null) return false;
			input.isSelected = true;
			UICamera.Type(text + "\n");
			return true;
		}

		static IEnumerable<GameObject> Tree(Transform t)
		{
			yield return t.gameObject;
			for (int i = 0; i < t.childCount; i++) foreach (GameObject g in Tree(t.GetChild(i))) yield return g;
		}

		// Queries that add nothing: on a placeholder, GetComponentInParent would add what it asks for.
		static bool Under<T>(Transform t)
		{
			for (; t != null; t = t.parent) if (t.GetComponents<T>().Length > 0) return true;
			return false;
		}

		/// <summary>Each open screen and bar: its labels and buttons with their text, its toggles, and its click handlers (but those that only disabled or hidden buttons call); the city's buildings by name, or the visited city's.</summary>
		public static void Print(System.IO.TextWriter w)
		{
			foreach (UISceneNode screen in Screens())
				Print(w, screen.gameObject, "screen " + screen.Name + (screen == UISceneManager.Instance.Current ? " (current)" : ""));
			foreach (GameObject bar in Bars()) Print(w, bar, "bar " + bar.name);
			if (Buildings().Any()) w.WriteLine("world " + string.Join(", ", Buildings().Select(b => b.BuildData.Name)));
			Home.BuildingOtherObject[] visited = Object.FindObjectsOfType<Home.BuildingOtherObject>().Where(b => b.OtherBuildData != null).ToArray();
			if (visited.Any()) w.WriteLine("visited city " + string.Join(", ", visited.Select(b => b.OtherBuildData.Name)));
		}

		// The city's buildings (the objects that hold a building's data).
		static IEnumerable<Home.BuildingObject> Buildings()
		{
			return Object.FindObjectsOfType<Home.BuildingObject>().Where(b => b.BuildData != null);
		}

		static void Print(System.IO.TextWriter w, GameObject node, string title)
		{
			w.WriteLine(title);
			// A UIButtonAOE lists as a UIButton does, with the first label under it that shows text, which then
			// lists as no plain label (a cell's other labels still do); not the blank one made for a UIButtonEvent's buttonRef.
			MonoBehaviour[] scripts = node.GetComponentsInChildren<MonoBehaviour>();
			var buttons = scripts.Where(b => b is UIButton || b is UIButtonAOE && b.name != "buttonRef").ToList();
			var shown = buttons.Select(b => b.GetComponentsInChildren<UILabel>().FirstOrDefault(l => !string.IsNullOrEmpty(l.text))).ToList();
			foreach (UILabel label in node.GetComponentsInChildren<UILabel>())
				if (!string.IsNullOrEmpty(label.text) && !Under<UIButton>(label.transform) && !shown.Contains(label))
					w.WriteLine("  label " + label.name + ": " + label.text.Replace("\n", " / "));
			for (int i = 0; i < buttons.Count; i++) w.WriteLine("  button " + buttons[i].name + (shown[i] != null ? ": " + shown[i].text : ""));
			foreach (UIToggle toggle in node.GetComponentsInChildren<UIToggle>()) w.WriteLine("  toggle " + toggle.name + ": " + (toggle.value ? "on" : "off"));
			var handlers = scripts.SelectMany(mb => Handlers(mb).Where(m => !Disabled(mb, m.Name) && !Covered(mb.gameObject))).Select(m => m.Name).Distinct().ToList();
			if (handlers.Count > 0) w.WriteLine("  tap " + string.Join(", ", handlers));
		}
	}
}
