namespace Home
{
	/* 
	 * オブジェクトコントロールベース.
	 */
	public class ObjectCtrl : UnityEngine.MonoBehaviour
	{
		#region STRUCT

		/// <summary>
		/// A mode id with its enter, per-frame and leave actions; any may be null.
		/// </summary>
		public struct ModeParams
		{
			public int mode;
			public System.Action init;
			public System.Action exec;
			public System.Action dest;
		}

		#endregion // STRUCT


		#region MEMBER

		private ModeParams modeParam;
		private System.Collections.Generic.List<ModeParams> modeParamList = new System.Collections.Generic.List<ModeParams>();
		protected BaseObject baseObject;
		public System.Action<BaseObject> shutDownCallBack;
		protected bool isPaused;

		#endregion // MEMBER

		#region COMMON

		/// <summary>
		/// 初期化.
		/// </summary>
		protected virtual void Awake()
		{
			// -1 means no mode yet, so the first Change never matches and Update runs nothing.
			modeParam.mode = -1;
			modeParam.init = null;
			modeParam.exec = null;
			modeParam.dest = null;
			isPaused = false;
			this.baseObject = this.gameObject.GetComponent<BaseObject>();
		}

		protected virtual void Start()
		{

		}

		protected virtual void Update()
		{
			if (modeParam.mode >= 0 && modeParam.exec != null)
			{
				if (!isPaused)
				{
					modeParam.exec();
				}
			}
		}

		/// <summary>
		/// シャットダウン前の後処理
		/// </summary>
		protected virtual void ShutDown()
		{
            if (this.shutDownCallBack != null)
            {
                // Callback runs before this component is destroyed so the owner can still act on
                // baseObject.
                this.shutDownCallBack(this.baseObject);
            }
            UnityEngine.Object.Destroy(this);
        }

		/// <summary>
		/// モードの設定
		/// </summary>
		/// <param name="mode">Mode.</param>
		/// <param name="init">Init.</param>
		/// <param name="exec">Exec.</param>
		/// <param name="dest">Dest.</param>
		protected void SetMode(int mode, System.Action init, System.Action exec = null, System.Action dest = null)
		{
			ModeParams param;
			param = new ModeParams();
			param.mode = mode;
			param.init = init;
			param.exec = exec;
			param.dest = dest;
			// Duplicate ids are allowed but only the first registered is found.
			modeParamList.Add(param);
		}

		/// <summary>
		/// モードを返す
		/// </summary>
		/// <returns>The mode.</returns>
		/// <param name="mode">Mode.</param>
		protected ModeParams GetMode(int mode)
		{
			foreach (ModeParams mp in modeParamList)
			{
				if (mp.mode == mode)
				{
					return mp;
				}
			}
			// Unknown ids fall back to the first registered mode, which throws if none exist.
			return modeParamList[0];
		}

		/// <summary>
		/// モードかどうか
		/// </summary>
		/// <returns><c>true</c>, if mode was ised, <c>false</c> otherwise.</returns>
		/// <param name="mode">Mode.</param>
		public bool IsMode(int mode)
		{
			if (modeParam.mode == mode)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 現在のモードを返す
		/// </summary>
		/// <returns>The now mode.</returns>
		public int GetNowMode()
		{
			return modeParam.mode;
		}

		/// <summary>
		/// モード変更.
		/// </summary>
		/// <returns>The change.</returns>
		/// <param name="mode">Mode.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		public virtual void Change(int mode, bool force = false)
		{
			// Re-entering the current mode runs nothing unless forced.
			if (modeParam.mode == mode && !force)
			{
				return;
			}

			if (modeParam.dest != null)
			{
				// The old mode's leave action runs before the new one is entered.
				modeParam.dest();
			}

			modeParam = GetMode(mode);
			if (modeParam.init != null)
			{
				modeParam.init();
			}
		}
		#endregion // COMMON
	}
}
