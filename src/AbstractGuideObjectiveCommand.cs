using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガイドタスクの処理を行うCommand抽象クラス
/// このクラスを継承した独自Commandや、Command内でハードコードして使用する場合もあります。
/// </summary>
public abstract class AbstractGuideObjectiveCommand
{
	/// <summary>
	/// ステータスシーケンス
	/// </summary>
	protected enum Status
	{
		/// <summary>
		/// セットアップ開始待ち
		/// </summary>
		WaitStart = 0,

		/// <summary>
		/// セットアップ開始待ちタイムオーバー
		/// </summary>
		WaitStartOverLimit = 1,

		/// <summary>
		/// 演出を開始した。
		/// </summary>
		Run = 2,

		/// <summary>
		/// 演出中に失敗した
		/// </summary>
		Fail = 3,

		/// <summary>
		/// すべての条件を満たした状態
		/// </summary>
		Complete = 4
	}

	/// <summary>
	/// 画面名称とタスクシーケンスの正常有無を指定する。
	/// </summary>
	protected enum TransStatus
	{
		/// <summary>
		/// 何にも当てはまっていない。
		/// </summary>
		WaitTrans = 0,

		/// <summary>
		/// CheckBack を行った場合。
		/// </summary>
		CheckBack = 1,

		/// <summary>
		/// 遷移が起こったが予期しない画面Nodeに遷移が起こった。
		/// </summary>
		TransWrongNode = 3,

		/// <summary>
		/// 指定された終了Nodeに遷移が起こった。
		/// </summary>
		TransEndNode = 4
	}

	/// <summary>
	/// エフェクトのRoot
	/// </summary>
	protected Transform effectRoot;

	/// <summary>
	/// ターゲットIndex
	/// </summary>
	protected int targetId;

	/// <summary>
	/// 継続を絶った時の中止確認用
	/// </summary>
	protected bool IsAlreadyHide;

	/// <summary>
	/// タップエフェクト管理ユーティリティ
	/// </summary>
	protected Effect tapEffect;

	/// <summary>
	/// ステータス
	/// </summary>
	private Status currentStatus;

	/// <summary>
	/// ターゲットエフェクト取得用Transformキャッシュ
	/// </summary>
	private UIWidget cachedTapEffectWidget;

	/// <summary>
	/// The seconds left to wait for a start node, reset from WaitStartTime.
	/// </summary>
	private float time;

	/// <summary>
	/// Block のテーブル。
	/// </summary>
	private static Dictionary<string, int> bob;

	/// <summary>
	/// Set once the previous screen matches ReverseNode. After that, the end check compares the
	/// current node instead of waiting for a transition.
	/// </summary>
	private bool isWaitEnd;

	/// <summary>
	/// Commandの開始時の許可Node
	/// </summary>
	protected abstract Type[] StartNodes
	{
		get;
	}

	/// <summary>
	/// Commandの終了時の許可Node
	/// </summary>
	protected abstract Type EndNode
	{
		get;
	}

	/// <summary>
	/// セットアップ。
	/// 開始Nodeに到達した時に行う処理
	/// </summary>
	protected abstract void SetUp();

	/// <summary>
	/// 状態取得するState制御をするとき
	/// </summary>
	/// <returns>現実行状態</returns>
	protected abstract Status CheckState();

	/// <summary>
	/// 起動点のパラメタのセットアップコンストラクタ
	/// 子は、何もかかずにベースをcallしても良い
	/// </summary>
	/// <param name="effectRoot">caller が持つ 特殊指示Effectを depthを配した上で配置されるTransformRoot</param>
	/// <param name="targetId">画面タスクNode</param>
	protected AbstractGuideObjectiveCommand(Transform effectRoot, long? targetId)
	{
		this.effectRoot = effectRoot;
		// When no target is given, targetId stays 0.
		if (targetId.HasValue)
		{
			this.targetId = (int)targetId.Value;
		}

		this.time = WaitStartTime;
	}

	/// <summary>
	/// 完了確認プロパティ
	/// </summary>
	public bool IsComplete
	{
		get { return this.currentStatus == Status.Complete; }
	}

	/// <summary>
	/// 失敗確認フラグ
	/// </summary>
	public bool IsFail
	{
		get
		{
			return this.currentStatus == AbstractGuideObjectiveCommand.Status.WaitStartOverLimit
				|| this.currentStatus == AbstractGuideObjectiveCommand.Status.Fail;
		}
	}

	/// <summary>
	/// ターゲットエフェクト取得用Transform取得用テンプレートプロパティ
	/// </summary>
	protected UIWidget tapEffectWidget
	{
		get
		{
			if (this.cachedTapEffectWidget == null && this.tapEffect != null && this.tapEffect.Target != null)
			{
				this.cachedTapEffectWidget = this.tapEffect.Target.GetComponent<UIWidget>();
			}
			return this.cachedTapEffectWidget;
		}
	}

	protected virtual Type ReverseNode
	{
		get { return null; }
	}

	/// <summary>
	/// transitionStatus
	/// </summary>
	protected TransStatus transitionStatus
	{
		get
		{
			// This is checked only while a transition is in progress and an EndNode exists. A next
			// node other than EndNode counts as a wrong node.
			if (EndNode != null && (UISceneManager.Instance.State & UISceneManager.StateEnum.Transition) == UISceneManager.StateEnum.Transition)
			{
				if (UISceneManager.Instance.Current.Next != null)
				{
					return UISceneManager.Instance.Current.Next.GetType() == EndNode ? TransStatus.TransEndNode : TransStatus.TransWrongNode;
				}
				else if (ReverseNode != null && UISceneManager.Instance.Current.Prev.GetType() == ReverseNode)
				{
					this.isWaitEnd = true;
					return TransStatus.WaitTrans;
				}

				return TransStatus.TransWrongNode;
			}
			else if (this.isWaitEnd)
			{
				return this.CheckNode(this.EndNode) ? AbstractGuideObjectiveCommand.TransStatus.TransEndNode : AbstractGuideObjectiveCommand.TransStatus.TransWrongNode;
			}
			else
			{
				return AbstractGuideObjectiveCommand.TransStatus.WaitTrans;
			}
		}
	}

	protected virtual float WaitStartTime
	{
		get { return 1.5f; }
	}

	private bool WaitStartTimeUp
	{
		get { return this.time <= 0f; }
	}

	/// <summary>
	/// Update
	/// </summary>
	public virtual void Update()
	{
		// Once Hide has been called, the command never updates again.
		if (this.IsAlreadyHide)
		{
			return;
		}

		if (this.currentStatus == AbstractGuideObjectiveCommand.Status.WaitStart)
		{
			return;
		}

		if (this.tapEffect != null)
		{
			this.tapEffect.Update();
		}

		if (this.currentStatus == Status.Run)
		{
			// State の制御等
			this.currentStatus = CheckState();
		}
	}

	/// <summary>
	/// LateUpdate
	/// </summary>
	public virtual void LateUpdate()
	{
		if (this.IsAlreadyHide)
		{
			return;
		}

		if (this.currentStatus == AbstractGuideObjectiveCommand.Status.WaitStart)
		{
			// When WaitStartTime is 0 or less, the wait never times out and the command waits for
			// a start node indefinitely.
			if (this.WaitStartTime > 0f)
			{
				if (!this.WaitStartTimeUp)
				{
					this.time -= Time.deltaTime;
				}
				else
				{
					// The timeout is decided before the node check, so reaching a start node on
					// the frame the time runs out still fails.
					this.currentStatus = AbstractGuideObjectiveCommand.Status.WaitStartOverLimit;
					return;
				}
			}

			if (this.CheckNodes(this.StartNodes))
			{
				// The status is set to Run before SetUp, so any exception SetUp throws turns it
				// into Fail rather than leaving it waiting.
				this.currentStatus = AbstractGuideObjectiveCommand.Status.Run;
				try
				{
					this.SetUp();
				}
				catch (System.Exception)
				{
					this.currentStatus = AbstractGuideObjectiveCommand.Status.Fail;
				}
			}
			// The tap effect is not late-updated while the command is waiting.
			return;
		}

		if (this.tapEffect != null)
		{
			this.tapEffect.LateUpdate();
		}
	}

	/// <summary>
	/// Setupの前に行われる処理。何らかの問題がある場合は行わない。
	/// </summary>
	/// <returns>問題が無い場合trueを返す</returns>
	public virtual bool Validate()
	{
		return true;
	}

	/// <summary>
	/// ガイドをクリア／失敗等の後始末をする
	/// </summary>
	public void Hide()
	{
		this.IsAlreadyHide = true;

		// This releases any tap blocking a command has set, for example in
		// GuideSelectBuildingCellCommand.Validate.
		GuideObjectiveUI.Instance.SetPrevent(false);
		this.HideEffect();
	}

	/// <summary>
	/// 継続中のエフェクトをポーズする
	/// </summary>
	public void Pause()
	{
		if (this.tapEffect != null)
		{
			this.tapEffect.Pause();
		}
	}

	/// <summary>
	/// 再生をする
	/// </summary>
	public void Resume()
	{
		if (this.tapEffect != null)
		{
			this.tapEffect.Resume();
		}
	}

	/// <summary>
	/// 逆に戻ったWaitを復帰させるReverse
	/// </summary>
	protected void ReverseStart()
	{
		// This restarts the full start timeout and the wait for a start node.
		time = WaitStartTime;
		currentStatus = AbstractGuideObjectiveCommand.Status.WaitStart;
	}

	/// <summary>
	/// 現在のNodeを調べる
	/// </summary>
	/// <param name="nodes">許可Node配列</param>
	/// <returns>false:存在しない</returns>
	protected bool CheckNodes(Type[] nodes)
	{
		return this.ExistAInB(UISceneManager.Instance.Current.GetType(), nodes);
	}

	/// <summary>
	/// Current(現在)Node の 次Nodeを調べる
	/// </summary>
	/// <param name="nodes">許可Node配列</param>
	/// <returns>false:存在しない</returns>
	protected bool CheckNextNodes(Type[] nodes)
	{
		if (UISceneManager.Instance.Current.Next == null)
		{
			return false;
		}

		return this.ExistAInB(UISceneManager.Instance.Current.Next.GetType(), nodes);
	}

	/// <summary>
	/// Node チェック (現在)
	/// </summary>
	/// <param name="node">付き合わせのノード</param>
	/// <returns>false:調べ合わなかった</returns>
	protected bool CheckNode(Type node)
	{
		return UISceneManager.Instance.Current.GetType() == node;
	}

	/// <summary>
	/// Node チェック (次)
	/// </summary>
	/// <param name="node">付き合わせのノード</param>
	/// <returns>false:調べ合わなかった</returns>
	protected bool CheckNextNode(Type node)
	{
		if (UISceneManager.Instance.Current.Next == null)
		{
			return false;
		}

		return UISceneManager.Instance.Current.Next.GetType() == node;
	}

	/// <summary>
	/// Node チェック (前)
	/// </summary>
	/// <param name="node">付き合わせのノード</param>
	/// <returns>false:調べ合わなかった</returns>
	protected bool CheckPrevNode(Type node)
	{
		if (UISceneManager.Instance.Current.Prev == null)
		{
			return false;
		}

		return UISceneManager.Instance.Current.Prev.GetType() == node;
	}

	/// <summary>
	/// タップエフェクト管理用Helperメソッド
	/// </summary>
	/// <param name="pos">位置</param>
	/// <param name="rotate">回転量</param>
	protected void ShowEffect(Vector3 pos, Quaternion rotate)
	{
		this.ShowEffect(pos, rotate, "tuto001_anim", null);
	}

	/// <summary>
	/// タップエフェクト管理用Helperメソッド(アニメーション名記入)
	/// </summary>
	/// <param name="pos">位置</param>
	/// <param name="rotate">回転量</param>
	/// <param name="animName">アニメーション名</param>
	/// <param name="animCallback">アニメーション完了時コールバック</param>
	protected void ShowEffect(Vector3 pos, Quaternion rotate, string animName, Action animCallback)
	{
		if (this.tapEffect == null)
		{
			this.tapEffect = new Effect("Prefabs/Tutorial/tuto001/tuto001", Daughters.CategoryEnum.Tutorial);
		}

		// Most animations loop forever and play ping-pong; tuto002_anim and tuto003_anim play
		// once.
		int loop = -1;
		bool ping = true;
		switch (animName)
		{
			case "tuto002_anim":
			case "tuto003_anim":
				loop = 0;
				ping = false;
				break;
		}

		// The effect is created once and reused, and each call spawns it again at the new
		// position.
		this.tapEffect.Spawn(this.effectRoot, pos, Vector3.one, rotate);
		this.tapEffect.Play(animName, ping, animCallback);
		this.tapEffect.SetLoopCount(loop);
		this.tapEffect.IsAutoDispose = true;
	}

	/// <summary>
	/// タップエフェクト破棄用Helperメソッド
	/// </summary>
	protected void HideEffect()
	{
		if (this.tapEffect == null)
		{
			return;
		}

		Effect removeEffect = this.tapEffect;
		// The field is cleared before disposing, so a second call, or Update and LateUpdate, never
		// touch the disposed effect.
		this.tapEffect = null;

		if (null != removeEffect.Target)
		{
			// 少しだけAnchorFPSの比較回数を押さえるため。
			NGUIToolsAOE.RemoveAnchor(removeEffect.Target.GetComponent<UIWidget>());
		}

		removeEffect.Dispose();
	}

	/// <summary>
	/// Aという配列がBに存在するか
	/// </summary>
	/// <param name="a">現在のコード</param>
	/// <param name="b">配列リスト</param>
	/// <returns>a is contained b</returns>
	private bool ExistAInB(Type a, Type[] b)
	{
		// A linear identity match on Type; exact types only, with no subclass match.
		for (int i = 0, l = b.Length; i < l; i++)
		{
			if (b[i] == a)
			{
				return true;
			}
		}

		return false;
	}
}
