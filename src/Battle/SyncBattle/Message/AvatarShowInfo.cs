using ClientObject;
using UnityEngine;

namespace Battle.SyncBattle.Message
{
	/// <summary>
	/// アバター表示会内部データ
	/// </summary>
	struct AvatarShowInfo
	{
		/// <summary>
		/// This is a struct, so edits made on a copy leave the stored value unchanged.
		/// </summary>
		public bool IsOpen; //表示フラグ
		public float CloseTimer; //打鍵からの時間
		public GoTweenFlow Tween; //トゥイーン
	}
}
