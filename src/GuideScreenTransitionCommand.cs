/*
 * Points a tap effect at one of four home-screen buttons and succeeds when the UI transitions to
 * the screen that button opens. The constructor maps the numeric target to a Screen value, and
 * Validate rejects None. SetUp runs on UIHomeScene and calls GetSceneTarget, which both fixes
 * endNode and returns the button transform and effect rotation. CheckState then reads the base
 * transition status each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画面遷移させる系統のチュートリアルコマンド。
/// </summary>
public sealed class GuideScreenTransitionCommand : AbstractGuideObjectiveCommand
{
	/// <summary>
	/// 指示するtarget
	/// 
	/// 1	【世界地図】
	/// 2	【建物一覧】
	/// 3	【デッキ】
	/// 4	【メニュー】
	/// </summary>
	private Screen targetScreen;

	private bool isSetUpFail;

	/// <summary>
	/// Null until GetSceneTarget runs inside SetUp, so the base transition check has no end node
	/// before setup.
	/// </summary>
	private Type endNode;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="parent">親Obj</param>
	/// <param name="target">tutorial.csvから読み込んだターゲットオブジェクトID</param>
	public GuideScreenTransitionCommand(Transform parent, long? target)
		: base(parent, target)
	{
		//Tutorial:コード
		if (this.targetId < (int)Screen.Max)
		{
			// Ids from 5 upward, and a null target (which leaves targetId at 0), keep targetScreen
			// at None, so Validate returns false.
			this.targetScreen = (Screen)this.targetId;
		}

		//Tutorial:コード
		if (this.CheckNode(typeof(HomeBuildMenuUI)))
		{
			// When built while HomeBuildMenuUI is the current node, the home controller's
			// ReleaseBuliding is called first.
			Home.HomeCtrl.Instance.ReleaseBuliding();
		}
	}

	/// <summary>
	/// 開始ノードの画面設定
	/// </summary>
	private static Type[] startNodes = new Type[] { typeof(UIHomeScene) };

	/// <summary>
	/// 開始ノード
	/// </summary>
	private static Type homeNode = typeof(UIHomeScene);

	protected override Type[] StartNodes
	{
		get { return GuideScreenTransitionCommand.startNodes; }
	}

	protected override Type EndNode
	{
		get { return this.endNode; }
	}

	/// <summary>
	/// ターゲット画面の検証。
	/// </summary>
	/// <returns>true:チュートリアル要素</returns>
	public override bool Validate()
	{
		if (this.targetScreen == Screen.None)
		{
			Debug.LogWarning("screen type is none.. check targetId!! " + this.targetId);
			return false;
		}

		return true;
	}

	/// <summary>
	/// 遷移先のボタンにエフェクトを出す
	/// </summary>
	protected override void SetUp()
	{
		// やりたいことを指示するものを取得
		var sceneTarget = this.GetSceneTarget();

		if (sceneTarget == null)
		{
			throw new UnityException("ScreenTransition can not found the target..." + this.targetScreen);
		}

		Vector3 pos = sceneTarget.A.localPosition;

		// ここからルートまでを積算
		for (Transform t = sceneTarget.A; t != UISceneManager.Instance.Root.transform; t = t.parent)
		{
			// Sums local positions from the button up to the scene root, including the root's own
			// offset: a button at x 10 under a parent at x 5 under a root at 0 gives 15. The
			// button must sit under the root.
			pos = pos + t.parent.localPosition;
		}

		this.ShowEffect(pos, sceneTarget.B);
	}

	/// <summary>
	/// 無事に終わったのか。
	/// </summary>
	/// <returns></returns>
	protected override Status CheckState()
	{
		// シーケンスチュートリアルは大抵1つ前が決まる。

		var status = this.transitionStatus;

		if (status == TransStatus.WaitTrans)
		{
			return Status.Run;
		}

		if (status == TransStatus.TransWrongNode)
		{
			return Status.Fail;
		}

		var view = UISceneManager.Instance.Current.Next as HomeHorizontalListUI;
		if (view != null)
		{
			// Only the building-list screen has HomeHorizontalListUI as its end node; there
			// completion also requires the guide target list to start with a
			// HomeBuildingListContent.
			var content = view.GetGuideTarget() as IList<object>;
			if (content == null)
			{
				return AbstractGuideObjectiveCommand.Status.Fail;
			}

			return content[0] is HomeBuildingListContent ? Status.Complete : Status.Fail;
		}

		return Status.Complete;
	}

	/// <summary>
	/// Side effect: sets endNode for the chosen screen; an unmapped screen returns null, which
	/// makes SetUp throw and the base mark the command failed.
	/// </summary>
	private Daughters.Tuple<Transform, Quaternion> GetSceneTarget()
	{
		switch (this.targetScreen)
		{
			case Screen.WorldMap:
				this.endNode = typeof(WorldMapScreen);
				return new Daughters.Tuple<Transform, Quaternion>(HomeTopUI.Instance.BattleButton.transform, Quaternion.Euler(0f, 0f, 90f));

			case Screen.Deck:
				this.endNode = typeof(DeckScreen);
				return new Daughters.Tuple<Transform, Quaternion>(HomeTopUI.Instance.DeckButton.transform, Quaternion.Euler(0f, 0f, 90f));

			case Screen.BuidingList:
				this.endNode = typeof(HomeHorizontalListUI);
				return new Daughters.Tuple<Transform, Quaternion>(HomeTopUI.Instance.BuildingListButton.transform, Quaternion.Euler(0f, 0f, 180f));

			case Screen.Menu:
				this.endNode = typeof(HomeMenuDialog);
				return new Daughters.Tuple<Transform, Quaternion>(UISceneManager.Instance.ResourcesUI.MenuButton.transform, Quaternion.Euler(0f, 0f, -90f));

			default:
				return null;
		}
	}

	/// <summary>
	/// Values 1 to 4 match the numeric targets; Max bounds the constructor's range check.
	/// </summary>
	private enum Screen
	{
		/// <summary>
		/// なし。エラートラップ用バリデート。
		/// </summary>
		None = 0,

		/// <summary>
		/// 【世界地図】
		/// </summary>
		WorldMap = 1,

		/// <summary>
		/// 【建物一覧】
		/// </summary>
		BuidingList = 2,

		/// <summary>
		/// 【デッキ】
		/// </summary>
		Deck = 3,

		/// <summary> 
		/// 【メニュー】
		/// </summary>
		Menu = 4,

		/// <summary>
		/// バリデート用（０～４）
		/// </summary>
		Max = 5,
	}
}
