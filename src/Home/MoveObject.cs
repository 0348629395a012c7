namespace Home
{

	/// <summary>
	/// Animated unit placed under World/Units whose motions play through UnitMotion.
	/// </summary>
	public class MoveObject : BaseObject
	{
		protected UnitMotion unitMotion;

		/// <summary>
		/// Static cache shared by all units; found again when it becomes null.
		/// </summary>
		private static UnityEngine.GameObject unitsRoot = null;
        public UnityEngine.GameObject UnitsRoot
        {
            get
            {
                if (unitsRoot == null)
                {
                    unitsRoot = UnityEngine.GameObject.Find("World/Units");
                }

                return unitsRoot;
            }
        }

        protected static UnitMaterialManager MaterialManager
        {
            get
            {
                return UnitMaterialManager.Instance;
            }
        }

		/// <summary>
		/// 破棄時の処理
		/// </summary>
		public override void OnDestroy()
		{
			// unitMotion must exist here, since it is not null-checked.
			base.OnDestroy();
			this.unitMotion.Destroy();
			this.unitMotion = null;
		}

		/// <summary>
		/// 親オブジェクトの設定
		/// </summary>
		/// <param name="child">Child.</param>
		/// <param name="parent">Parent.</param>
		protected override void SetParent(UnityEngine.GameObject child, UnityEngine.GameObject parent = null)
		{
			// 既定の親は、ユニット
			if (parent == null)
			{
				parent = this.UnitsRoot;
			}
			child.transform.parent = parent.transform;
		}

		/// <summary>
		/// タップ時の処理
		/// </summary>
		public override void OnSimpleTap()
		{
            
		}

		/// <summary>
		/// スリープ
		/// </summary>
		public void Sleep()
		{
		}

		/// <summary>
		/// スリープ解除
		/// </summary>
		public void WakeUp()
		{
		}

		/// <summary>
		/// アニメーション初期化.
		/// </summary>
		/// <param name="animCtrlName">Animation.</param>
		/// <param name="motionEventTarget">Motion event target.</param>
		/// <param name="motionEventData">Motion event data.</param>
		protected void InitAnimation(string animCtrlName, UnityEngine.GameObject motionEventTarget, DataModel.IMotionData motionEventData)
		{
			// A previous motion is destroyed before a new one is built from the current Animators.
			if (this.unitMotion != null)
			{
				this.unitMotion.Destroy();
				this.unitMotion = null;
			}

			this.unitMotion = new UnitMotion(
				this.GetComponentsInChildren<UnityEngine.Animator>(),
				animCtrlName,
				motionEventTarget,
				motionEventData);
		}

		/// <summary>
		/// 近くなる先頭オブジェクトを返す
		/// </summary>
		/// <returns>The first unit.</returns>
		protected UnityEngine.GameObject GetFirstMotionObject()
		{
			// Null when no motion or no animator exists yet.
			if(this.unitMotion == null || this.unitMotion.Animators == null || this.unitMotion.Animators.Length == 0)
			{
				return null;
			}
			return this.unitMotion.Animators[0].gameObject;
		}

		/// <summary>
		/// 待ち中モーションに遷移する
		/// </summary>
		public void SetMotionIdle()
		{
			this.unitMotion.PlayIdle();
		}

		/// <summary>
		/// 歩く中モーションに遷移する
		/// </summary>
		public void SetMotionWalk()
		{
			this.unitMotion.PlayWalk();
		}

		/// <summary>
		/// 走り中モーションに遷移する
		/// </summary>
		public void SetMotionRun()
		{
			this.unitMotion.PlayRun();
		}

		/// <summary>
		/// 攻撃中モーションに遷移する
		/// </summary>
		public void SetMotionAttack()
		{
			this.unitMotion.PlayAttack();
		}

		/// <summary>
		/// 建設中モーションに遷移する
		/// </summary>
		public void SetMotionBuilding()
		{
			this.unitMotion.PlayBuilding();
		}

		/// <summary>
		/// 収穫中モーションに遷移する
		/// </summary>
		public void SetMotionHarvest()
		{
			this.unitMotion.PlayHarvest();
		}

		/// <summary>
		/// 荷物運び中モーションに遷移する
		/// </summary>
		public void SetMotionCarring()
		{
			this.unitMotion.PlayCarring();
		}

		/// <summary>
		/// 挨拶中モーションに遷移する
		/// </summary>
		public void SetMotionGreeting()
		{
			this.unitMotion.PlayGreating();
		}

		/// <summary>
		/// 痛み中モーションに遷移する
		/// </summary>
		public void SetMotionPain()
		{
			this.unitMotion.PlayPain();
		}

		/// <summary>
		/// ダメージ受領中モーションに遷移する
		/// </summary>
		public void SetMotionDamage()
		{
			this.unitMotion.PlayDamage();
		}
	}
}
