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
		// inactive; "scripts; field = path" sets a GameObject field of the scripts to that object.
		// "Main Camera" is tagged MainCamera, as a new scene's camera is. The Opening holds no Game:
		// its controller makes it from the prefab at its start, then shows the opening's UI. A
		// battle's controller sits under the UI root, as its UI controller (a child the engine
		// makes for its field) belongs there.
		static readonly string[] battle = { "Main Camera: Camera Battle.BattleCamera", "AmbientEffectManager: AmbientEffectManager", "World/Objects:", "World/Ground: BattleMapLoader", "World/Buildings:", "World/Units:", "A*: AstarPath AOEPathFinder", "EasyTouch: EasyTouch", "Directional light: Light" };
		static readonly Dictionary<string, string[]> scenes = new Dictionary<string, string[]> {
			{ "Opening", new[] { "UI Root/OpeningTop (inactive): OpeningTop", "OpeningCtrl: OpeningCtrl; openingUI = UI Root/OpeningTop" } },
			{ "Cleanup", new[] { "Ctrl (Cleanup): CleanupCtrl" } },
			{ "Home", new[] { "Ctrl (Home): Home.HomeCtrl", "Main Camera: Camera", "World/Buildings:", "World/Expansion:", "World/Grid:", "World/Effect:", "World/Units:", "A*: AstarPath", "EasyTouch: EasyTouch" } },
			{ "Battle", new[] { "UI Root/Ctrl (Battle): Battle.BattleCtrl" }.Concat(battle).ToArray() },
			{ "SyncBattle", new[] { "UI Root/Ctrl (SyncBattle): Battle.SyncBattle.Core.SyncBattleCtrl" }.Concat(battle).ToArray() },
			{ "RebootTrampoline", new[] { "RebootTrampoline: RebootController" } },
		};
		static readonly string[] uiRoot = { "UI Root: UIRoot UIPanel", "UI Root/Camera: Camera UICamera" };

		// The prefabs of the start ("prefab > child: scripts" for a child, laid out before the script
		// whose field of that name it is): each screen's root holds its panel (the terms' text list
		// scrolls in it; the loading and name screens' backgrounds fit a widget) and the screen's
		// script; a manager's prefab holds the manager; the home's list scrolls three levels down; the
		// header's resource buttons show its labels and bars, in the order of their types; the
		// civilization detail, the age dialog and the age's announcement list two effects (an effect
		// row's values compare two labels; the announcement's background fits a widget); the Game's
		// (which a scene's controller makes when no Game lives, see BaseCtrl) Game and its parts. A
		// child "(complete)" holds only the scripts listed (the civilization list has no protocol
		// holder: the screen sets its own protocol).
		static readonly string[] prefabs = {
			"Prefabs/Common/Game: LocalizationFont CoroutineLauncher Game Model LoadDB",
			"Prefabs/Startup/Joga: UIPanel Joga",
			"Prefabs/Startup/Title: UIPanel Title",
			"Prefabs/Startup/LoadingStoryScreen: UIPanel LoadingStoryScreen",
			"Prefabs/Startup/RegisterUI: UIPanel RegisterUI",
			"Prefabs/Startup/RegisterUI > background/root: UIWidget",
			"Prefabs/Terms/TermsUI: UIPanelMod UIScrollViewMod TermsCtrl",
			"Prefabs/Civilization/CivilizationSelectScreen > scrollArea: UIPanelMod UIScrollViewMod",
			"Prefabs/Civilization/CivilizationSelectScreen > scrollArea/jitContent (complete): UIJITContent",
			"Prefabs/Civilization/CivilizationSelectScreen > background/root: UIWidget",
			"Prefabs/Civilization/CivilizationSelectScreen: UIPanel CivilizationSelectScreen jitContent=jitContent",
			"Prefabs/Civilization/CivilizationListCell: UIWidget CivilizationListCell cellWidget=CivilizationListCell",
			"Prefabs/Civilization/CiviDetail > background/root: UIWidget",
			"Prefabs/Civilization/CiviDetail > effectCtrls0: CivilizationEffectCtrl",
			"Prefabs/Civilization/CiviDetail > effectCtrls1: CivilizationEffectCtrl",
			"Prefabs/Civilization/CiviDetail: UIPanel CivilizationDetail",
			"Prefabs/Civilization/EvolveAgeDialog > effectCtrls0: CivilizationEffectCtrl",
			"Prefabs/Civilization/EvolveAgeDialog > effectCtrls1: CivilizationEffectCtrl",
			"Prefabs/Civilization/AgeAdvancedEffect > background/root: UIWidget",
			"Prefabs/Civilization/AgeAdvancedEffect > effectCtrls0: CivilizationEffectCtrl",
			"Prefabs/Civilization/AgeAdvancedEffect > effectCtrls1: CivilizationEffectCtrl",
			"Prefabs/Dialogs/Common/CommonDialog: UIPanel UICommonDialog",
			"Prefabs/SceneBattle/BattleEffectManager: BattleEffectManager",
			"Prefabs/Common/UI/LoadingScreen: UIWidget LoadingScreen",
			"Prefabs/Common/UI/LoadingScreen > background/root: UIWidget",
			"Prefabs/Common/UI/NotificationScreen: UIPanel NotificationScreen",
			"Prefabs/Help/InquiryScreen: UIPanel InquiryScreen",
			"Prefabs/Option/GraphicsQualitySettingDialog: UIPanel GraphicsQualitySettingDialog",
			"Prefabs/SceneHome/UI/HeaderUI > resourceButtons0: HeaderResourceButton type=Food category=Item labelValue=labelFood labelAoeValue=labelFood progressBar=progressFood",
			"Prefabs/SceneHome/UI/HeaderUI > resourceButtons1: HeaderResourceButton type=Wood category=Item labelValue=labelWood labelAoeValue=labelWood progressBar=progressWood",
			"Prefabs/SceneHome/UI/HeaderUI > resourceButtons2: HeaderResourceButton type=Stone category=Item labelValue=labelStone labelAoeValue=labelStone progressBar=progressStone",
			"Prefabs/SceneHome/UI/HeaderUI > resourceButtons3: HeaderResourceButton type=Gold category=Item labelValue=labelGold labelAoeValue=labelGold progressBar=progressGold",
			"Prefabs/SceneHome/UI/HeaderUI > resourceButtons4: HeaderResourceButton type=Gem labelValue=labelGem labelAoeValue=labelGem",
			"Prefabs/SceneHome/UI/HeaderUI: HeaderUI",
			"Prefabs/SceneHome/UI/HomeTopUI: UIWidget HomeTopUI buildingButton=buildingButton LeftBadgesUpdate",
			"Prefabs/SceneHome/UI/HomeTopUI > buildingButton: UIButtonEvent onClick=HomeTopUI.OnClickBuild",
			"Prefabs/SceneHome/UI/BuildMenu/TownCenterMenu: UIWidget HomeTownCenterBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/DecorationMenu: UIWidget HomeDecorationBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/SoldierTrainMenu: UIWidget HomeSoldierTrainBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/ArmyHouseMenu: UIWidget HomeArmyHouseBuildMenuParts",
			"Prefabs/SceneHome/UI/HorizontalListDialog > frame: UIWidget",
			"Prefabs/SceneHome/UI/HorizontalListDialog > frame/list: UIPanelMod UIScrollViewMod",
			"Prefabs/SceneHome/UI/HorizontalListDialog > frame/list/scrollArea: UIJITContent",
			"Prefabs/SceneHome/UI/HorizontalListDialog > sortSelectedIcons0: UISprite",
			"Prefabs/SceneHome/UI/HorizontalListDialog > sortSelectedIcons1: UISprite",
			"Prefabs/SceneHome/UI/HorizontalListDialog > sortSelectedIcons2: UISprite",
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
			"Prefabs/SceneHome/UI/ResourcePurchaseDialog: UIPanel ResourcePurchaseDialog",
			"Prefabs/SceneHome/UI/BuildShortenResBuyDialog: UIPanel BuildShortenResBuyDialog",
			"Prefabs/SceneHome/UI/BuildMenu/ResourceMenu: UIWidget HomeResourceBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/StoreHouseMenu: UIWidget HomeStoreHouseBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/MarketplaceMenu: UIWidget HomeMarketplaceBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/ExpandMenu > NormalButtons0: UIButtonAOE",
			"Prefabs/SceneHome/UI/BuildMenu/ExpandMenu > NormalButtons1: UIButtonAOE",
			"Prefabs/SceneHome/UI/BuildMenu/ExpandMenu: UIWidget HomeExpandBuildMenuParts",
			"Prefabs/SceneHome/UI/BuildMenu/ExpandMenu > NormalButtons0: UIButtonEvent onClick=HomeExpandBuildMenuParts.ExecuteDemolishByGold",
			"Prefabs/SceneHome/UI/BuildMenu/ExpandMenu > NormalButtons1: UIButtonEvent onClick=HomeExpandBuildMenuParts.ExecuteDemolishByMoney",
			"Prefabs/Marketplace/MarketplaceScreen: UIPanel MarketplaceScreen",
			"Prefabs/Alliance/AllyList > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/AllyList > scrollView/scrollArea: UIJITContent",
			"Prefabs/Alliance/AllyList: UIPanel AllyList",
			"Prefabs/Alliance/AllyList > applicationsButton: UIButtonEvent onClick=AllyList.OnApplicantsTapped",
			"Prefabs/Alliance/Applicants > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/Applicants > scrollView/scrollArea: UIJITContent",
			"Prefabs/Alliance/Applicants: UIPanel Applicants",
			"Prefabs/Alliance/AllianceBbs > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/AllianceBbs > scrollView/scrollArea: UIJITContent",
			"Prefabs/Alliance/AllianceBbs: UIPanel AllianceBbsCtrl",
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
			"Prefabs/Alliance/AllianceRecruitSetting: UIPanel AllianceRecruitSetting",
			"Prefabs/Alliance/AllianceRecruitSetting > commentInput: UIInput onSubmit=AllianceRecruitSetting.OnCommentSubmit",
			"Prefabs/Alliance/CountryListDialog > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Alliance/CountryListDialog > scrollView/contentView (complete): UIJITContent",
			"Prefabs/Alliance/CountryListDialog: UIPanel CountryListDialog",
			"Prefabs/Alliance/CountryListCells: UIWidget CountryListCell",
			"Prefabs/Alliance/AllianceEmblemCell: UIWidget AllianceEmblemCell",
			"Prefabs/Profile/Profile: UIPanel Profile",
			"Prefabs/Profile/Profile > NameEditInput: UIInputAOE onSubmit=Profile.OnSubmit",
			"Prefabs/Common/UI/windowBack: UIButtonAOE UIButtonEvent WindowBackCtrl button=windowBack",
			"Prefabs/Deck/HeroDetail: UIPanel HeroDetailScreen",
			"Prefabs/Shop/ShopBase > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Shop/ShopBase > scrollView/cellList (complete): UIJITContent",
			"Prefabs/Shop/ShopBase: UIPanel ShopBase cellList=cellList",
			"Prefabs/Shop/ShopCell: UIWidget ShopCell",
			"Prefabs/Shop/ShopBuyHistory > scrollWidget: UIPanelMod UIScrollViewMod",
			"Prefabs/Shop/ShopBuyHistory > scrollWidget/cellList (complete): UIJITContent",
			"Prefabs/Shop/ShopBuyHistory: UIPanel ShopBuyHistory cellList=cellList scrollWidget=scrollWidget",
			"Prefabs/Shop/ShopBuyHistoryCell: UIWidget ShopBuyHistoryCell",
			"Prefabs/Shop/ShopVirtualMoneyHistory > scrollWidget: UIPanelMod UIScrollViewMod",
			"Prefabs/Shop/ShopVirtualMoneyHistory > scrollWidget/cellList (complete): UIJITContent",
			"Prefabs/Shop/ShopVirtualMoneyHistory: UIPanel ShopVirtualMoneyHistory cellList=cellList scrollWidget=scrollWidget",
			"Prefabs/Profile/ProfileTitleList > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/Profile/ProfileTitleList > scrollView/jitContent (complete): UIJITContent",
			"Prefabs/Profile/ProfileTitleList: UIPanel ProfileTitleList jitContent=jitContent",
			"Prefabs/Profile/ProfileTitleCell: UIWidget ProfileTitleCell",
			"Prefabs/SecretBox/SecretBoxChangeTicketDialog > scrollView: UIPanelMod UIScrollViewMod",
			"Prefabs/SecretBox/SecretBoxChangeTicketDialog > scrollView/content (complete): UIJITContent",
			"Prefabs/SecretBox/SecretBoxChangeTicketDialog: UIPanel SecretBoxChangeTicketDialog content=content",
			"Prefabs/SecretBox/SecretBoxChangeTicketCell: UIWidget SecretBoxChangeTicketCell",
			"Prefabs/SceneHome/UI/SNSPostDialog: UIPanel SNSPostDialog",
			"Prefabs/SceneHome/UI/SNSPostDialog > facebookButton: BoxCollider UIButtonEvent onClick=SNSPostDialog.OnFacebookTapped",
			"Prefabs/SceneHome/UI/SNSPostDialog > closeButton: BoxCollider UIButtonEvent onClick=SNSPostDialog.OnCloseButtonTapped",
			"Prefabs/HeroEnchant/HeroLimitBreakDialog: UIPanel HeroLimitBreakDialog",
			"Prefabs/HeroEnchant/HeroLimitBreakDialog > touchArea: BoxCollider UIButtonEvent onClick=HeroLimitBreakDialog.OnTouchScreen",
			"Prefabs/Alliance/AllianceProfile: UIPanel AllianceProfileCtrl",
			"Prefabs/Alliance/AllianceProfile > aoeNameInput: UIInputAOE onSubmit=AllianceProfileCtrl.OnAllianceNameSubmit",
			"Prefabs/Alliance/AllianceActivityCell > ActivityContent: UILabel",
			"Prefabs/Alliance/AllianceActivityCell > TimeLabel: UILabel",
			"Prefabs/Alliance/AllianceActivityCell: UIWidget AllianceActivityCellCtrl",
			"Prefabs/Alliance/AllianceEstablishDialog: UIPanel AllianceEstablishDialog",
			"Prefabs/Alliance/AllianceEstablishDialog > nameInput: UIInputAOE onSubmit=AllianceEstablishDialog.OnSubmitName",
			"Prefabs/Alliance/AllianceEstablishDialog > commentInput: UIInputAOE onSubmit=AllianceEstablishDialog.OnSubmitComment",
			"Prefabs/Alliance/AllianceEstablishDialog > establishButton: UIButtonEvent onClick=AllianceEstablishDialog.OnPosiClick UIButtonAOE buttonEvent=establishButton",
		};

		// What the assets of the bundles hold, by asset name ("asset > child @Layer (x y z): scripts"
		// for a child on a layer of LayerConst, at a place): a building's model its mesh, the
		// collider that a tap hits and the path collider (whose bounds the A* grid updates); a
		// unit's its mesh and animator; the map's object placement the two sides' bases.
		static readonly string[] assets = {
			"model: MeshRenderer BoxCollider", "model > path @PathCollision: BoxCollider", "unit: MeshRenderer Animator",
			"battle-map-object001 > player_home_base (40 0 40):", "battle-map-object001 > enemy_home_base (240 0 240):",
		};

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
				string[] parts = line.Split(':'), path = parts[0].Replace(" (complete)", "").Split('>');
				GameObject go = Resources.Load<GameObject>(path[0].Trim());
				if (path.Length > 1) go = go.transform.Find(path[1].Trim()).gameObject;
				if (parts[0].EndsWith(" (complete)")) EngineHost.Complete(go);
				AddScripts(go, parts[1], parts[0]);
			}
			foreach (IGrouping<string, string> asset in assets.GroupBy(l => l.Split(':', '>')[0].Trim()))
				EngineHost.RegisterAsset(asset.Key, go => { foreach (string line in asset) Fill(go, line); });
		}

		// Scripts by name: the game's (with NGUI and the plug-ins) or the engine's.
		static Type Script(string name)
		{
			return typeof(UIRoot).Assembly.GetType(name) ?? typeof(Camera).Assembly.GetType("UnityEngine." + name);
		}

		// "field=value" after a script is what the prefab holds in that script's field: an enum's
		// value, or the prefab's object of that name (a child of the script's object where there is
		// none yet) with a component of the field's type; for an event list, "Script.Method" of the
		// prefab that the event calls.
		static void AddScripts(GameObject go, string scripts, string where)
		{
			Component last = null;
			foreach (string script in scripts.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
				string[] set = script.Split('=');
				if (set.Length == 2) {
					FieldInfo f = last.GetType().GetField(set[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (f.FieldType == typeof(List<EventDelegate>)) {
						string[] call = set[1].Split('.');
						Type owner = Script(call[0]);
						((List<EventDelegate>)f.GetValue(last)).Add(new EventDelegate((MonoBehaviour)Tree(go.transform.root).SelectMany(g => g.GetComponents(owner)).First(), call[1]));
						continue;
					}
					GameObject held = f.FieldType.IsEnum ? null : Tree(go.transform.root).FirstOrDefault(g => g.name == set[1]) ?? go.transform.Find(set[1]).gameObject;
					f.SetValue(last, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, set[1]) : held.GetComponents(f.FieldType).FirstOrDefault() ?? held.AddComponent(f.FieldType));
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
				var child = new GameObject(words[0]);
				child.transform.SetParent(go.transform, false);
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
				string path = parts[0].Replace(" (inactive)", "");
				GameObject go = null;
				foreach (string name in path.Split('/')) {
					Transform t = go == null ? roots.Select(r => r.transform).FirstOrDefault(r => r.name == name) : go.transform.Find(name);
					if (t != null) { go = t.gameObject; continue; }
					var child = new GameObject(name);
					if (name == "Main Camera") child.tag = "MainCamera";
					if (go == null) { child.SetActive(false); roots.Add(child); } else child.transform.SetParent(go.transform, false);
					go = child;
				}
				if (path != parts[0]) go.SetActive(false);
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

		/// <summary>
		/// Clicks the named object of the open screens (or of the scene) as a finger would, so its
		/// button or toggle acts (an object of the world is tapped where it shows on the screen);
		/// else calls the click handler of that name on an open screen or bar (or on a part of one, a
		/// list's first cell for instance). "NAME#N" names the Nth of them (a list's Nth cell).
		/// </summary>
		public static bool Tap(string name)
		{
			// "NAME#N": the Nth of the open objects or handlers of that name (a list's Nth cell).
			int nth, at = name.LastIndexOf('#');
			if (at < 1 || !int.TryParse(name.Substring(at + 1), out nth) || nth < 1) nth = 1;
			else name = name.Substring(0, at);
			GameObject go = Screens().SelectMany(n => Tree(n.transform)).Where(g => g.name == name && g.activeInHierarchy).Skip(nth - 1).FirstOrDefault()
				?? (nth == 1 ? GameObject.Find(name) : null);
			if (go != null && !Under<UIRoot>(go.transform) && Camera.main != null) {
				// An object of the world: a finger where it shows, on the first point of its colliders
				// (centre, then near each corner) that no other object covers.
				Collider[] own = go.GetComponentsInChildren<Collider>();
				foreach (Bounds b in own.Select(c => c.bounds))
					foreach (Vector3 p in new[] { b.center }.Concat(Enumerable.Range(0, 8).Select(i => b.center + 0.9f * Vector3.Scale(b.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))))) {
						Vector3 s = Camera.main.WorldToScreenPoint(p);
						Ray ray = Camera.main.ScreenPointToRay(s);
						RaycastHit[] hits = Physics.RaycastAll(ray).Where(h => h.distance <= (p - ray.origin).magnitude).ToArray();
						if (s.z <= 0f || hits.Length == 0 || !hits.All(h => own.Contains(h.collider))) continue;
						EngineHost.Touch(s);
						EasyTouch.Raise(EasyTouch.EventType.On_SimpleTap, new Gesture { position = s, startPosition = s });
						return true;
					}
			}
			if (go != null) {
				EngineHost.Touch(Input.mousePosition);
				UICamera.Click(go);
				return true;
			}
			foreach (GameObject panel in Screens().Select(n => n.gameObject).Concat(Bars()))
				foreach (MonoBehaviour mb in panel.GetComponentsInChildren<MonoBehaviour>()) {
					MethodInfo m = Handlers(mb).FirstOrDefault(h => h.Name == name);
					if (m == null || --nth > 0) continue;
					try { m.Invoke(mb, null); } catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
					return true;
				}
			return false;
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

		/// <summary>Each open screen and bar: its labels and buttons with their text, and its click handlers.</summary>
		public static void Print(System.IO.TextWriter w)
		{
			foreach (UISceneNode screen in Screens())
				Print(w, screen.gameObject, "screen " + screen.Name + (screen == UISceneManager.Instance.Current ? " (current)" : ""));
			foreach (GameObject bar in Bars()) Print(w, bar, "bar " + bar.name);
		}

		static void Print(System.IO.TextWriter w, GameObject node, string title)
		{
			w.WriteLine(title);
			foreach (UILabel label in node.GetComponentsInChildren<UILabel>())
				if (!string.IsNullOrEmpty(label.text) && !Under<UIButton>(label.transform))
					w.WriteLine("  label " + label.name + ": " + label.text.Replace("\n", " / "));
			foreach (UIButton button in node.GetComponentsInChildren<UIButton>()) {
				UILabel label = button.GetComponentsInChildren<UILabel>().FirstOrDefault(l => !string.IsNullOrEmpty(l.text));
				w.WriteLine("  button " + button.name + (label != null ? ": " + label.text : ""));
			}
			var handlers = node.GetComponentsInChildren<MonoBehaviour>().SelectMany(Handlers).Select(m => m.Name).Distinct().ToList();
			if (handlers.Count > 0) w.WriteLine("  tap " + string.Join(", ", handlers));
		}
	}
}
