/*
 * Plays a camera Animator forward (ZoomIn) or backward (ZoomOut) while a transition effect is
 * shown under the UI root, and returns to Idle when the clip ends. Play must supply the animator
 * and the optional callback before changing mode, because both Init methods use the animator at
 * once. At the clip's end the animator is disabled, the effect unspawned and the mode set to Idle;
 * only then is the callback invoked.
 */
using UnityEngine;
using System;

namespace Home
{
	public class CloudEffectCtrl : ObjectCtrl
	{
		public enum Mode
		{
			Idle,
			ZoomIn,
			ZoomOut,
		}

		Animator		cameraAnimator;
		GameObject		cloudObject;
		Action			eventFinishCallback;

		protected override void Awake()
		{
			base.Awake();

			this.SetMode((int)Mode.Idle,		InitIdle);
			this.SetMode((int)Mode.ZoomIn,		InitZoomIn, ExecZoomIn);
			this.SetMode((int)Mode.ZoomOut,		InitZoomOut, ExecZoomOut);
		}
		
		protected override void Start()
		{
			base.Start();
		}

		protected override void Update()
		{
			base.Update();
		}

		protected override void ShutDown()
		{
			base.ShutDown();
		}

		public void Play(int mode, Animator animator, Action callback = null)
		{
			cameraAnimator = animator;
			eventFinishCallback = callback;
			this.Change(mode);
		}

		// ---------------------------------------

		void InitIdle()
		{
		}

		void InitZoomIn()
		{
			cameraAnimator.enabled = true;
			cameraAnimator.speed = 1.0f;	// 再生を戻す
			AnimatorStateInfo info = cameraAnimator.GetCurrentAnimatorStateInfo(0);
			// Restarts the current state from time 0 on layer 0, so ExecZoomIn finishes once
			// normalizedTime reaches 1.
			cameraAnimator.Play(info.nameHash, 0, 0.0f);

			cloudObject = ResourceManager.Spawn("Prefabs/SceneHome/UI/TransitionEffect", NGUIToolsAOE.GetUIRoot().transform);
			cloudObject.GetComponent<TransitionEffect>().Show(false);
		}

		void ExecZoomIn()
		{
			if (cameraAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
				cameraAnimator.enabled = false;
				ResourceManager.Unspawn(cloudObject);
				this.Change((int)Mode.Idle);

				if (eventFinishCallback != null) {
					eventFinishCallback();
				}
			}
		}

		void InitZoomOut()
		{
			DataModel.IOtherBuilding tc = Util.SearchTownCenter();
			int x = tc.X;
			int y = tc.Y;
			HomeCamera hc = HomeCtrl.Instance.CameraCtrl;
			// Before rewinding, the home camera moves to the tile offset by two in x and y from
			// the town centre's tile and returns to its default zoom.
			hc.MoveForTarget(Util.ConvTileToWorldPos(x + 2, y + 2));
			hc.ChangeZoom(hc.DefaultDistance);

			cameraAnimator.enabled = true;
			cameraAnimator.speed = -1.0f;	// 巻き戻し
			AnimatorStateInfo info = cameraAnimator.GetCurrentAnimatorStateInfo(0);
			// Starts at time 1 with negative speed, so ExecZoomOut finishes once normalizedTime
			// falls to 0 or below.
			cameraAnimator.Play(info.nameHash, 0, 1.0f);

			cloudObject = ResourceManager.Spawn("Prefabs/SceneHome/UI/TransitionEffect", NGUIToolsAOE.GetUIRoot().transform);
			cloudObject.GetComponent<TransitionEffect>().Show(true);
		}

		void ExecZoomOut()
		{
			if (cameraAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 0.0f) {
				cameraAnimator.enabled = false;
				ResourceManager.Unspawn(cloudObject);
				this.Change((int)Mode.Idle);

				if (eventFinishCallback != null) {
					eventFinishCallback();
				}
			}
		}
	}
}
