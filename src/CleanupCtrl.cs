/*
 * Runs between scenes. After checking that the game and resource manager are ready, it stops
 * leftover tweens, releases the cached resources tied to the scene being left, forces garbage
 * collection, unloads unused assets and then moves to the next scene. If the check fails, it logs
 * an error and loads the Opening scene instead. The work runs as a coroutine so that asset
 * unloading can be awaited frame by frame.
 */
using Daughters;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CleanupCtrl : BaseCtrl
{
	private void Start()
	{
		if (this.ValidateScene())
		{
			StartCoroutine(Cleanup());
		}
		else
		{
			Debug.LogError("cannot next scene...");
			Application.LoadLevel(SceneName.Opening.ToString());
		}
	}

	private bool ValidateScene()
	{
		if (object.ReferenceEquals(Game.Instance, null))
		{
			return false;
		}
		if (object.ReferenceEquals(ResourceManagerImpl.Instance, null))
		{
			return false;
		}
		if (!ResourceManagerImpl.Instance.IsReady)
		{
			return false;
		}

		return true;
	}

	private IEnumerator Cleanup()
	{
		// Tweens under both animation ids are destroyed and their lists cleared before any
		// resources are released.
		var tweens = Go.tweensWithId(UIAnimationUtil.AnimationId);
		if (!object.ReferenceEquals(tweens, null))
		{
			var lp = 0;
			var len = tweens.Count;
			while(lp < len) {
				tweens[lp].destroy();
				lp++;
			}
			tweens.Clear();
		}

		tweens = Go.tweensWithId(GoKitTweenExtensions.AnimationId);
		if (!object.ReferenceEquals(tweens, null))
		{
			var lp = 0;
			var len = tweens.Count;
			while(lp < len) {
				tweens[lp].destroy();
				lp++;
			}
			tweens.Clear();
		}

		tweens = null;

		PridaDor.MotionEvent.MotionEventUtility.Dispose();

		// Only the categories of the scene just left are killed; any other previous scene releases
		// no category before the pool cleanup.
		switch (Game.Instance.PrevSceneName)
		{
			case SceneName.Opening:
				ResourceManager.KillByCategory(CategoryEnum.Opening);
				break;

			case SceneName.Home:

				#region ホームのカテゴリー（Home シーンのキャッシュ不要な物をここへ追加）
				ResourceManager.KillByCategory(CategoryEnum.Technology |
				                               CategoryEnum.Deck |
				                               CategoryEnum.Alliance |
				                               CategoryEnum.Objective |
				                               CategoryEnum.Civilization |
				                               CategoryEnum.Reward |
				                               CategoryEnum.BattleResult |
				                               CategoryEnum.Home |
				                               CategoryEnum.Friend |
				                               CategoryEnum.Information |
				                               CategoryEnum.SecretBox |
				                               CategoryEnum.Item |
				                               CategoryEnum.PreBattle |
				                               CategoryEnum.Shop |
				                               CategoryEnum.LoginBonus |
				                               CategoryEnum.Option |
				                               CategoryEnum.Help);
				#endregion ホームのカテゴリー（Home シーンのキャッシュ不要な物をここへ追加）
				break;

			case SceneName.Battle:
			case SceneName.SyncBattle:
				ResourceManager.KillByCategory(CategoryEnum.Battle);
				break;
		}

		ResourceManager.CleanupPool();

		// Collect, wait for finalizers, then collect again: the second pass reclaims objects
		// released by the finalizers that just ran.
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();

		var ao = Resources.UnloadUnusedAssets();
		var woef = new WaitForEndOfFrame();

		// Yields one end-of-frame per loop until UnloadUnusedAssets reports that it is done.
		while (!ao.isDone)
		{
			yield return woef;
		}

		// 画面遷移に1フレーム必要。ここで2フレーム待たないとローディング時に操作できてしまう．
		yield return woef;

		Game.Instance.MoveNextScene();
	}
}
