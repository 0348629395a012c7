/*
 * Drives a wandering home-scene animal as a mode machine registered in Awake. It waits hidden at
 * the town centre in Ready. The Start mode fades it in near the centre and sends it to random
 * targets. After each arrival it idles 2–4 seconds, then leaves with a 30% chance or walks on. A
 * tap makes it flinch and run to a new target, or with a 20% chance it plays a damage motion and
 * leaves. Leaving fades the renderers out, raises OnLeave and returns to Ready.
 */
namespace Home.Animal
{
	using System;
	using UnityEngine;

	public class AnimalCtrl : MoveCtrl
	{
		public enum Mode
		{
			GoTarget,
			Wait,
			Leave,
			Ready,
			Start,
			UpdatePath,
			Touch,
			Damage,
		}

		private static readonly Vector3 StartPositionOffset = new Vector3(1.5f, 0, 1.5f);

		private const int DeadMotionRate = 20;
		private const int MoveEndLeaveRate = 30;

		public event Action OnLeave;

		private AnimalObject animalObject;
		private float waitTime;
		private bool isTouch;

		private float moveSpeed;

		protected override void Awake()
		{
			base.Awake();

			// UpdatePath reuses ExecGoTarget with the current moveSpeed, and Touch reuses
			// ExecWait, whose countdown then branches on the current mode.
			this.SetMode((int)Mode.GoTarget, this.InitGoTarget, this.ExecGoTarget);
			this.SetMode((int)Mode.Wait, this.InitWait, this.ExecWait);
			this.SetMode((int)Mode.Leave, this.InitLeave);
			this.SetMode((int)Mode.Ready, this.InitReady);
			this.SetMode((int)Mode.Start, this.InitStart);
			this.SetMode((int)Mode.UpdatePath, this.StartUpdatePath, ExecGoTarget);
			this.SetMode((int)Mode.Touch, this.InitTouch, this.ExecWait);
			this.SetMode((int)Mode.Damage, this.InitDamage, this.ExecDamage);


			Vector3 startPos = this.GetTownCenterPosition() + StartPositionOffset;

			this.baseObject.CachedTransform.localPosition = startPos;
			this.leaveTime = 0.5f;
			this.isLeavedIdle = false;

			this.animalObject = this.baseObject as AnimalObject;

			this.Change((int)Mode.Ready);
		}

		private void InitGoTarget()
		{
			this.SetRandomMoveTarget();

			// isTouch is read here and cleared below, so only the first move after a tap runs at
			// RunSpeed.
			this.moveSpeed = isTouch ? this.animalObject.RunSpeed : this.animalObject.MoveSpeed;

			if (this.isTouch)
			{
				this.animalObject.SetMotionRun();
			}
			else
			{
				this.animalObject.SetMotionWalk();
			}
			
			this.isTouch = false;
		}

		private void ExecGoTarget()
		{
			this.MovePath(moveSpeed);
		}

		protected override void OnMoveEnd()
		{
			this.Change((int)Mode.Wait);
		}

		private void InitWait()
		{
			this.waitTime = UnityEngine.Random.Range(2.0f, 4.0f);
			this.animalObject.SetMotionIdle();
		}

		private void ExecWait()
		{
			this.waitTime -= Time.deltaTime;

			if (this.waitTime > 0.0f)
			{
				return;
			}

			if (this.GetNowMode() == (int)Mode.Touch)
			{
				this.Change((int)Mode.GoTarget);
				return;
			}

			// Integer Random.Range excludes 100, so only values 0–29 (30 of 100) lead to Leave.
			if (UnityEngine.Random.Range(0, 100) < MoveEndLeaveRate)
			{
				this.Change((int)Mode.Leave);
			}
			else
			{
				this.Change((int)Mode.GoTarget);
			}
		}

		public void OnDeadMotionComplete()
		{
			this.Change((int)Mode.Leave);
		}

		protected override void InitLeave()
		{
			var renderers = this.baseObject.GetComponentsInChildren<Renderer>();
			UnitMaterialManager.Instance.StartFadeOut(renderers, this.leaveTime, this.OnLeaveComplete);
		}
		
		private void OnLeaveComplete()
		{
			if (this.OnLeave != null)
			{
				this.OnLeave();
			}

			this.Change((int)Mode.Ready);
		}

		private void InitReady()
		{
			this.baseObject.SetVisible(false);
			this.baseObject.CachedTransform.localPosition = this.GetTownCenterPosition();
		}

		private void InitStart()
		{
			this.baseObject.SetVisible(true);
			this.baseObject.BodyObject.SetActive(true);
			var renderers = this.baseObject.GetComponentsInChildren<Renderer>();
			UnitMaterialManager.Instance.StartFadeIn(renderers, this.leaveTime);
			this.baseObject.CachedTransform.localPosition = this.GetTownCenterPosition() - StartPositionOffset;
			this.Change((int)Mode.GoTarget);
		}

		protected override void StartUpdatePath()
		{
			base.StartUpdatePath();
			this.animalObject.SetMotionWalk();
		}

		public override void UpdatePath()
		{
			this.Change((int)Mode.UpdatePath, true);
		}

		public void OnTouch()
		{
			var mode = (Mode)this.GetNowMode();
			// Taps are ignored while leaving, flinching or in the damage motion, so a tap cannot
			// restart these states.
			if (mode == Mode.Leave || mode == Mode.Touch || mode == Mode.Damage)
			{
				return;
			}
			this.Change((int)Mode.Touch, true);
		}

		private void InitTouch()
		{
			// Set before the roll; when the Damage branch is taken, InitDamage overwrites it with
			// 2.5.
			this.waitTime = 3.5f;
			if(UnityEngine.Random.Range(0, 100) < DeadMotionRate)
			{
				this.Change((int)Mode.Damage);
				return;
			}

			this.animalObject.SetMotionPain();
			SoundManager.Instance.PlaySE(animalObject.DamageSE, animalObject.CachedGameObject);
			this.isTouch = true;
		}

		private void InitDamage()
		{
			this.animalObject.SetMotionDamage();
			SoundManager.Instance.PlaySE(animalObject.DamageSE, animalObject.CachedGameObject);
			waitTime = 2.5f;
		}

		private void ExecDamage()
		{
			this.waitTime -= Time.deltaTime;

			if (this.waitTime > 0.0f)
			{
				return;
			}
			this.Change((int)Mode.Leave);
		}
	}
}
