/*
 * UISceneAttributes is a [Flags] set of scene options, each on a distinct bit from 0 to 20, so
 * they can be combined with OR. UIScenePanelDepth assigns panel depths in bands per group: weak 51
 * to 55, submenu 61 to 69, strong 70 to 85, transition 90 to 95, then loading, tutorial, API
 * resend and error panels at 100 and above.
 */
using System;
using ClientObject;


[Flags]
public enum UISceneAttributes
{
	/// <summary>
	/// None is 0, meaning no attributes; for example, ButtonClose | ButtonBack is 2 + 4 = 6.
	/// </summary>
	None = 0,
	AnimatedHeader = 1 << 0,
	ButtonClose = 1 << 1,
	ButtonBack = 1 << 2,
	StrongDialog = 1 << 3,
	StrongHeader = 1 << 4,
	StrongFrame = 1 << 5,
	ResourcesUI = 1 << 6,
	WeakHeader = 1 << 7,
	WeakFrame = 1 << 8,
	WeakDialog = 1 << 9,
	Animation = 1 << 10,
	SubRoot = 1 << 11,
	SmallMenu = 1 << 12,
	SubMenu = 1<<13,
	Overlay = 1 << 14,
	RemoveUntilRoot = 1 << 15,
	ErrorDialog = 1 << 16,
	NonLocalizeHeader = 1 << 17,
	SkipSleep = 1 << 18,
	SkipUIState = 1 << 19,
	WeakOverlay = 1 << 20,
}

public enum UIScenePanelDepth
{

	// weakPanelGroupを構成するPanelの深度
	WeakHeader = 	  51,
	WeakFrame = 	  52,
	WeakBack = 	  	  53,
	WeakTransitionDialog = 54,
	WeakDialog = 55,

	// SubMenuPanelGroupを構成するPanelの深度
	SubMenuHeader = 61,
	SubMenuFrame = 62,
	SubMenuBack = 63,
	SmallMenu =	69,

	// StrongPanelGroupを構成するPanelの深度
	ResourcesUI = UIScenePanelDepth.SmallMenu + 1,
	/// <summary>
	/// ResourcesUI is SmallMenu + 1 = 70, which sits below this strong band starting at 80.
	/// </summary>
	StrongHeader = 80,
	StrongFrame = 81,
	StrongBack = 82,
	LoadingIndicator = 83,
	StrongTransitionDialog = 84,
	StrongDialog = 85,

	// TransitionPanelGroupを構成するPanelの深度
	TransitionFade = 90,

	/// <summary>
	/// Derived as 90 + 5 = 95, so it moves along with TransitionFade.
	/// </summary>
	TransitionBottom = TransitionFade + 5,

	// LoadingScreenPanelGroupを構成するPanelの深度
	LoadingScreen = 100,

	// チュートリアルを構成するPanelの深度
	Tutorial = 200,

	// API再送ダイアログを構成するPanelの深度
	ApiResendDialog = 250,

	// ErrorUIGroupのPanelの深度
	ErrorTransitionDialog = 300,
	ErrorDialog = 301,
}
