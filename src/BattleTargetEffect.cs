/*
 * Treats a target marker as finished as soon as its opening animation is over. Initialize collects
 * the animators again after the base setup, and IsEnd then reports done when any animator is in a
 * transition, is in the loop state, or has played the opening state through once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ターゲットマーカー用
/// </summary>
public class BattleTargetEffect
	: BattleEffect
{
	/// <summary>
	/// 開始時に使うアニメーション名
	/// </summary>
	private const string FirstAnimationName		= "ba053-56_anim";
	/// <summary>
	/// その後ループ時に使うアニメーション名
	/// </summary>
	private const string SecondAnimationName	= "ba053-56_loop_anim";

	/// <summary>
	/// このエフェクトに持つアニメーターのリスト
	/// </summary>
	private IList<Animator>	animators;

	public BattleTargetEffect(string path, Daughters.CategoryEnum category) : base(path, category) {}

	/// <summary>
	/// エフェクト再生中か
	/// </summary>
	/// <returns>result</returns>
	public override bool	IsEnd() {
		// Unlike the base class, this reports that the effect is not finished before
		// initialization.
		if (!isInit) return false;
		
		foreach (var animator in animators)
		{
			var currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);
			if (animator.IsInTransition(0) || currentStateInfo.IsName(SecondAnimationName))
				return true;
			// A normalizedTime above 1.0, for example 1.2, means the opening state has played
			// through once.
			if (currentStateInfo.IsName(FirstAnimationName) && currentStateInfo.normalizedTime > 1.0f)
				return true;
		}
		return false;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="parent">親となるオブジェクトのTransform</param>
	protected override void	Initialize(Transform parent) {
		base.Initialize(parent);
		// This list shadows the base class's private animator list, which this class cannot reach.
		animators = new List<Animator>();
		var animatorObjs = go.GetComponentsInChildren<Animator>(true);
		foreach (var anim in animatorObjs)
		{
			animators.Add(anim);
		}
	}
}
