/*
 * MonoBehaviour base for battle log managers, with one static Instance. Begin adds the concrete
 * component to a screen object, empties its registered logs and the shared Logger, then calls
 * OnBegin. Each frame, every registered BaseLog is ticked with Time.deltaTime before the
 * subclass's OnUpdate runs. End sends the data, clears the logs and destroys the component. On
 * pause the manager writes a Suspend entry and backs up; on resume it restores the backup of the
 * subclass's category and writes a Resume entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiroNia.Common;

namespace Battle.Log
{
	[AddComponentMenu( "" )]
	public abstract class BaseLogManager : MonoBehaviour
	{
		private IList<BaseLog> logList;
		public static BaseLogManager Instance { get; private set; }

		protected abstract Logger.BackupCategory logBackupCategory { get; }

		public static void Begin<T>( GameObject screen ) where T : BaseLogManager
		{
			Instance = screen.AddComponent<T>();

			// The list is created on first use and cleared, so logs registered by OnBegin are the
			// only ones ticked.
			var list = Instance.logList ?? ( Instance.logList = new List<BaseLog>() );
			list.Clear();

			// Logger is cleared before OnBegin, so anything logged before Begin is dropped.
			Logger.Clear();
			Instance.OnBegin();
		}

		public static void BackupSend()
		{
			SyncLogManager.SendBackup();
			AsyncLogManager.SendBackup();
		}

		public static void End()
		{
			// End may be called with no active manager; it then does nothing.
			if ( Instance == null )
			{
				return;
			}

			Instance.Send();
			Instance.logList.Clear();
			// Only the component is destroyed; the screen object it was added to remains.
			UnityEngine.Object.Destroy( Instance );
			Instance = null;
		}

		private void Awake()
		{
			OnAwake();
		}

		private void Start()
		{
			OnStart();
		}

		private void Update()
		{
			float deltaTime = Time.deltaTime;
			for ( int i = 0, count = this.logList.Count; i < count; i++ )
			{
				this.logList[i].Update( deltaTime );
			}
			OnUpdate();
		}

		void OnApplicationPause( bool isPause )
		{
			if ( isPause )
			{
				Logger.AddLog( Logger.LogType.Suspend, ( byte )1 );
				Backup();
			}
			else
			{
				// Recovery runs before Resume is added, so the Resume entry follows the restored
				// data.
				Logger.RecoveryBackup( logBackupCategory );
				Logger.AddLog( Logger.LogType.Resume, ( byte )1 );
			}
		}



		public abstract void Send();

		public abstract void Set( Logger.LogType type, params object[] args );

		public abstract void Backup();

		protected virtual void OnAwake() { }
		protected virtual void OnStart() { }
		protected virtual void OnUpdate() { }

		protected virtual void OnBegin() { }

		/// <summary>
		/// Only logs registered here are ticked by Update. logList exists only after Begin, so this
		/// must be called from OnBegin or later.
		/// </summary>
		protected void RegistUpdateTargetLog( BaseLog log )
		{
			this.logList.Add( log );
		}
	}
}
