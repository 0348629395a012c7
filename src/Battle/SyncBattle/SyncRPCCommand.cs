/*
 * Defines read-only value structs that bundle the state of a hero buff, a weapon, a harvester and
 * a worker, plus an abstract Photon component that relays instant messages between clients. Each
 * struct takes all its values through one constructor, and every field is exposed only through a
 * getter, so a value cannot change after it is built. The harvester and worker constructors take
 * their status as an int and cast it to the model's enum. PhotonRpcCommand keeps the PhotonView
 * handed to Initialize. SendInstantMessage calls OnInstantMessage on the other clients, and they
 * pass the id on to the InstantMessageManager singleton.
 */
using System;
using BattleModel;
using DataModel;
using Sisters;
using UnityEngine;
using Battle.SyncBattle.Message;

namespace Battle.SyncBattle {
	/// <summary>
	/// Buff snapshot for a hero. It has no setters, so a changed buff needs a new value.
	/// </summary>
	public struct SyncHeroBuffParam {
		string userModelKey;
		string graphicName;
		bool targetIsPlayer;
		SkillStateChangeTarget target;
		SkillEffectType effectType;
		int effectValue;
		int variable1;
		int variable2;
		int variable3;
		float effectTime;
		bool isInfinity;
		bool removeFlag;
		/// <summary>
		/// Holds the array reference passed in, and the getter returns that same array, so code
		/// that changes its elements also changes what this value reports.
		/// </summary>
		object[] updateParam;


		/// <summary>
		/// The parameter order differs from the field order: effectTime comes before variable1 to
		/// variable3, and the flag named infinity fills isInfinity. Callers must match this order,
		/// because the compiler cannot catch two swapped ints.
		/// </summary>
		public SyncHeroBuffParam(string userModelKey,
								 string graphicName,
								 bool targetIsPlayer,
								 SkillStateChangeTarget target,
								 SkillEffectType effectType,
								 int effectValue,
								 float effectTime,
								 int variable1,
								 int variable2,
								 int variable3,
								 bool infinity,
								 bool removeFlag,
								 object[] updateParam) {
			this.userModelKey = userModelKey;
			this.targetIsPlayer = targetIsPlayer;
			this.graphicName = graphicName;
			this.target = target;
			this.effectType = effectType;
			this.effectValue = effectValue;
			this.effectTime = effectTime;
			this.variable1 = variable1;
			this.variable2 = variable2;
			this.variable3 = variable3;
			this.isInfinity = infinity;
			this.removeFlag = removeFlag;
			this.updateParam = updateParam;
		}

		public string UserModelKey {
			get {
				return userModelKey;
			}
		}

		public string GraphicName {
			get {
				return graphicName;
			}
		}

		public bool TargetIsPlayer {
			get {
				return targetIsPlayer;
			}
		}

		public SkillStateChangeTarget Target {
			get {
				return target;
			}
		}

		public SkillEffectType EffectType {
			get {
				return effectType;
			}
		}

		public int EffectValue {
			get {
				return effectValue;
			}
		}

		public int Variable1 {
			get {
				return variable1;
			}
		}
		public int Variable2 {
			get {
				return variable2;
			}
		}
		public int Variable3 {
			get {
				return variable3;
			}
		}

		public float EffectTime {
			get {
				return effectTime;
			}
		}

		public bool IsInfinity {
			get {
				return isInfinity;
			}
		}

		public bool RemoveFlag {
			get {
				return removeFlag;
			}
		}

		public object[] UpdateParam {
			get {
				return updateParam;
			}
		}
	}

	/// <summary>
	/// Weapon snapshot: group, model key, slot index, hit points, positions, whether it has
	/// sortied, and a view id.
	/// </summary>
	public struct SyncWeaponParam {
		int groupId;
		string modelKey;
		int index;
		float sortieTimeLimitCounter; // 出撃時間制限カウンター
		int hp;
		float lastAttackElapsedTime; // 最後の攻撃から経過した時間 (短い方が攻撃したばかりに感じる
		Vector3 position;
		Vector3 targetPosition;
		bool isSortie;
		int viewId;


		public SyncWeaponParam(int groupId,
								 string modelKey,
								 int index,
								 float sortieTimeLimitCounter,
								 int hp,
								 float lastAttackElapsedTime,
								 Vector3 position,
								 Vector3 targetPosition,
								 bool isSortie,
								 int viewId) {
			this.groupId = groupId;
			this.modelKey = modelKey;
			this.index = index;
			this.sortieTimeLimitCounter = sortieTimeLimitCounter;
			this.hp = hp;
			this.lastAttackElapsedTime = lastAttackElapsedTime;
			this.position = position;
			this.targetPosition = targetPosition;
			this.isSortie = isSortie;
			this.viewId = viewId;
		}

		public int GroupID {
			get {
				return this.groupId;
			}
		}

		public string ModelKey {
			get {
				return this.modelKey;
			}
		}

		public int Index {
			get {
				return this.index;
			}
		}

		public float SortieTimeLimitCounter {
			get {
				return sortieTimeLimitCounter;
			}
		}

		public int HP {
			get {
				return this.hp;
			}
		}

		public float LastAttackElapsedTime {
			get {
				return this.lastAttackElapsedTime;
			}
		}

		public Vector3 Position {
			get {
				return this.position;
			}
		}

		public Vector3 TargetPosition {
			get {
				return this.targetPosition;
			}
		}

		public bool IsSortie {
			get {
				return isSortie;
			}
		}

		public int ViewID {
			get {
				return viewId;
			}
		}
	}

	/// <summary>
	/// Harvester snapshot. It includes the keys of the building and the resource land it works
	/// between.
	/// </summary>
	public struct SyncHarvesterParam {
		int groupId;
		string modelKey;
		BattleHarvesterModel.HarvesterStatus status;
		int carryingResourceAmount;
		float harvestTimeCounter;
		string buildingModelKey;
		string resourceLandModelKey;
		Vector3 position;
		Vector3 targetPosition;
		int viewId;


		/// <summary>
		/// status arrives as an int and is cast with no range check, so any int is accepted, even
		/// one that matches no HarvesterStatus member.
		/// </summary>
		public SyncHarvesterParam(int groupdId,
								  string modelKey,
								  int status,
								  int carryingResourceAmount,
								  float harvestTimeCounter,
								  string buildingModelKey,
								  string resourceLandModelKey,
								  Vector3 position,
								  Vector3 targetPosition,
								  int viewId) {
			this.groupId = groupdId;
			this.modelKey = modelKey;
			this.status = (BattleHarvesterModel.HarvesterStatus)status;
			this.carryingResourceAmount = carryingResourceAmount;
			this.harvestTimeCounter = harvestTimeCounter;
			this.buildingModelKey = buildingModelKey;
			this.resourceLandModelKey = resourceLandModelKey;
			this.position = position;
			this.targetPosition = targetPosition;
			this.viewId = viewId;
		}


		public int GroupID {
			get {
				return this.groupId;
			}
		}

		public string ModelKey {
			get {
				return this.modelKey;
			}
		}

		public BattleHarvesterModel.HarvesterStatus Status {
			get {
				return this.status;
			}
		}

		public int CarryingResourceAmount {
			get {
				return this.carryingResourceAmount;
			}
		}

		public float HarvestTimeCounter {
			get {
				return this.harvestTimeCounter;
			}
		}

		public string BuildingModelKey {
			get {
				return this.buildingModelKey;
			}
		}

		public string ResourceLandModelKey {
			get {
				return this.resourceLandModelKey;
			}
		}

		public Vector3 Position {
			get {
				return this.position;
			}
		}

		public Vector3 TargetPosition {
			get {
				return this.targetPosition;
			}
		}

		public int ViewID {
			get {
				return viewId;
			}
		}
	}

	/// <summary>
	/// Worker snapshot. It holds a building key and a target building key beside the status and
	/// position.
	/// </summary>
	public struct SyncWorkerParam {
		int groupId;
		string modelKey;
		string buildingModelKey;
		string targetBuildingModelKey;
		BattleWorkerModel.WorkerStatus status;
		Vector3 position;
		int viewId;

		/// <summary>
		/// Unlike the field order, status is the third argument here, ahead of the two building
		/// keys.
		/// </summary>
		public SyncWorkerParam(int groupdId,
							   string modelKey,
							   int status,
							   string buildingModelKey,
							   string targetBuildingModelKey,
							   Vector3 position,
							   int viewId) {
			this.groupId = groupdId;
			this.modelKey = modelKey;
			this.status = (BattleWorkerModel.WorkerStatus)status;
			this.buildingModelKey = buildingModelKey;
			this.targetBuildingModelKey = targetBuildingModelKey;
			this.position = position;
			this.viewId = viewId;
		}


		public int GroupID {
			get {
				return this.groupId;
			}
		}

		public string ModelKey {
			get {
				return this.modelKey;
			}
		}

		public string BuildingModelKey {
			get {
				return this.buildingModelKey;
			}
		}

		public string TargetBuildingModelKey {
			get {
				return this.targetBuildingModelKey;
			}
		}

		public BattleWorkerModel.WorkerStatus Status {
			get {
				return status;
			}
		}

		public Vector3 Position {
			get {
				return this.position;
			}
		}

		public int ViewID {
			get {
				return viewId;
			}
		}
	}

	
	/// <summary>
	/// Base component for Photon RPC senders and receivers. Subclasses inherit the shared
	/// instant-message send and receive pair.
	/// </summary>
	public abstract class PhotonRpcCommand : MonoBehaviour
	{
		/// <summary>
		/// Stays null until Initialize runs, and SendInstantMessage checks for that.
		/// </summary>
		protected PhotonView PhotonView { get; set; }

		/// <summary>
		/// Virtual so that subclasses can add setup. The stored view is the one SendInstantMessage
		/// uses.
		/// </summary>
		public virtual void Initialize(PhotonView photonView) {
			this.PhotonView = photonView;
		}

		/// <summary>
		/// PunRPC lets a PhotonView call this method by name, so renaming it breaks the
		/// "OnInstantMessage" string used in SendInstantMessage.
		/// </summary>
		[PunRPC]
		public void OnInstantMessage(int messageId) {
			
			// If no manager exists on this client, the incoming message is dropped without error.
			if(InstantMessageManager.Instance == null)
			{
				return;
			}
			InstantMessageManager.Instance.OnInstantMessage(messageId);
		}

		public void SendInstantMessage(int messageId) {
			// Calling this before Initialize does nothing.
			if (PhotonView == null) {
				return;
			}
			// PhotonTargets.Others leaves out the sender, so the local client never gets its own
			// message through this path.
			PhotonView.RPC("OnInstantMessage", PhotonTargets.Others, messageId);
		}
		
	}
}
