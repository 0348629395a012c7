/*
 * Carries a two-player battle's actions between this client and its peer over Photon RPCs, where
 * each [PunRPC] method runs on the receiving client under the same name string that its Send
 * method passes to PhotonView.RPC. Build, sortie, weapon and skill requests are dropped if a
 * similar command is still queued, or if resources left after queued commands cannot pay for them.
 * The Create*Command RPCs take a received command and call TryEnqueue on it, and CommandResult
 * reports how each command ended. Handlers that arrive before the battle state or target model is
 * ready retry themselves on a server-time timer. A resync handshake exchanges sequence IDs and
 * command logs and ends with SyncAllEnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sisters;
using DataModel;
using BattleModel;
using Battle.SyncBattle.Core;
using Battle.SyncBattle.Core.Command;

namespace Battle.SyncBattle.Core
{
	public class BattlePhotonCommand : PhotonRpcCommand
	{
		/// <summary>
		/// Shared by every instance because it is static; filled lazily by CalcRealResource and
		/// cleared in Awake so a new battle never reuses the previous battle's battalion.
		/// </summary>
		static BattleBattalionModel cachedMyBattalion = null;

		public BattlePhotonCommand ()
		{
		}

		/// <summary>
		/// Shortcut to the connector's shared server clock, used for the scheduled move time and
		/// for the delayed retries below.
		/// </summary>
		BattlePhotonServerTime serverTime
		{
			get {
				return PhotonConnector.Instance.ServerTime;
			}
		}

		/// <summary>
		/// Set true by SendConfirmExistInRoom and cleared only when the peer's ExistInRoom reply
		/// arrives, so while it stays true the peer has not answered.
		/// </summary>
		public bool IsConfirm { get; private set; }

		/// <summary>
		/// Unity calls this when the component is created; both resets matter because the battalion
		/// cache is static and would otherwise survive into the next battle.
		/// </summary>
		void Awake ()
		{
			cachedMyBattalion = null;
			IsConfirm = false;
		}
		
		[PunRPC]
		public void StartBattle ()
		{
		}

		/// <summary>
		/// Only one begin-build may be pending at a time, whatever the building. The cost check
		/// uses resources after queued commands, e.g. 300 held minus 100 already committed leaves
		/// 200, so a 250 building is dropped silently.
		/// </summary>
		public void SendBeginBuild (BattleBuildingType buildingType, string buildingModelKey, Vector3 position)
		{
			if (SyncBaseCommand.ExistCommandInQueue<SyncBeginBuildCommand>())
			{
				return;
			}

			int groupID = BattleCondition.MyArmy.GroupID;
			if (CalcRealResource() < SyncBeginBuildCommand.ExpectedUseResource(groupID, buildingType))
			{
				return;
			}
			new SyncBeginBuildCommand(groupID, buildingType, position, buildingModelKey);
		}

		/// <summary>
		/// These Send methods only construct the command and add no duplicate or resource check.
		/// </summary>
		public void SendBuild (string modelKey)
		{
			new SyncBuildCommand(modelKey);
		}

		public void SendBuildingDestruction (string buildingModelKey)
		{
			new SyncBuildingDemolitionCommand (buildingModelKey);
		}

		/// <summary>
		/// A sortie is a duplicate if a queued sortie uses either the same hero or the same
		/// building.
		/// </summary>
		public void SendSortieUnit (string buildingModelKey, string heroModelKey)
		{
			if (SyncBaseCommand.ExistCommandInQueue<SyncHeroSortieCommand>(c => c.HeroModelKey == heroModelKey || c.BuildingModelKey == buildingModelKey))
			{
				return;
			}

			if (CalcRealResource() < SyncHeroSortieCommand.ExpectedUseResource(heroModelKey))
			{
				return;
			}
			new SyncHeroSortieCommand (buildingModelKey, heroModelKey);
			
		}

		/// <summary>
		/// A duplicate is a queued weapon with the same model key or one leaving from the same
		/// sortie building; the cost depends on the weapon index and own group ID.
		/// </summary>
		public void SendCreateWeapon (int index, Vector3 position, string weaponModelKey, BattleBuildingModel sortieBuilding)
		{
			if (SyncBaseCommand.ExistCommandInQueue<SyncCreateWeaponCommand>(c => c.ModelKey == weaponModelKey || c.SortieBuilding.ModelKey == sortieBuilding.ModelKey))
			{
				return;
			}

			int groupID = BattleCondition.MyArmy.GroupID;
			if (CalcRealResource() < SyncCreateWeaponCommand.ExpectedUseResource(groupID, index))
			{
				return;
			}
			new SyncCreateWeaponCommand (groupID, index, position, weaponModelKey, sortieBuilding);
		}

		[PunRPC]
		public void ForceMove (string targetModelKey, Vector3 targetPosition, double scheduledTime)
		{
			BattleBasicModel targetModel = BattleBasicModel.Get (targetModelKey);
			if (targetModel == null)
			{
				Debug.LogWarning ("ForceMove fail: model(" + targetModelKey + ") is not exist...");
				return;
			}
			var command = new ForceMoveCommand (targetModel);
			command.TargetPosition = targetPosition;
		}
		
		public void SendForceMove (string modelKey, Vector3 position)
		{
			// Sent to All, including this client, so both sides create the move through the same
			// ForceMove handler together with the next scheduled server time.
			PhotonView.RPC ("ForceMove", PhotonTargets.All, modelKey, position, this.serverTime.NextScheduledTime);
		}

		/// <summary>
		/// Runs on the peer of the player who gave up; once the battle has already finished, a late
		/// give-up is ignored.
		/// </summary>
		[PunRPC]
		public void Giveup ()
		{
			if (BattleWinLoseConditionModel.IsFinish)
			{
				return;
			}
			
			BattleWinLoseConditionModel.RivalGiveup ();
			BattleBaseCtrl.SyncInstance.OnReceiveGiveup (BattleWinLoseConditionModel.FinishType);
		}
		
		public void SendGiveup ()
		{
			this.PhotonView.RPC ("Giveup", PhotonTargets.Others);
		}

		/// <summary>
		/// finishType is the sender's own result and is inverted here. For example, a sender's Lose
		/// with isGiveup becomes Win with the EnemyGiveUp dialog, and without isGiveup it becomes
		/// Win with EnemyDisconnect. A type that is neither win nor lose is kept as is, with the
		/// PlayerDisconnect dialog.
		/// </summary>
		[PunRPC]
		public void WinLose (BattleFinishType finishType, bool isConnectionError, bool isGiveup, bool isTimeup)
		{
			BattleFinishType battleFinishType = finishType;
			SyncBattleCtrl.DialogType dialog = SyncBattleCtrl.DialogType.PlayerDisconnect;
			if (DMUtility.IsWin(finishType))
			{
				battleFinishType = BattleFinishType.Lose;
			}
			else if (DMUtility.IsLose(finishType))
			{
				battleFinishType = BattleFinishType.Win;
				if (isGiveup)
				{
					dialog = SyncBattleCtrl.DialogType.EnemyGiveUp;
				}
				else
				{
					dialog = SyncBattleCtrl.DialogType.EnemyDisconnect;
				}
			}
			BattleWinLoseConditionModel.FinishType = battleFinishType;

			BattleBaseCtrl.SyncInstance.PhotonErrorHandler (dialog, battleFinishType, isConnectionError, isGiveup, isTimeup);
		}

		/// <summary>
		/// Does nothing but warn until the battle is finished. The three flags come from the finish
		/// reason, e.g. LOSE_TIME or DRAW sets isTimeup, and WIN_GIVE_UP sets isGiveup.
		/// </summary>
		public void SendWinLose ()
		{
			if (!BattleWinLoseConditionModel.IsFinish)
			{
				Debug.LogWarning ("Battle is not finished.");
				return;
			}

			var finishReason = BattleMainModel.Instance.FinishReason;
			bool isConnectionError = (finishReason == BattleFinishReason.WIN_CONNECTION_ERROR || finishReason == BattleFinishReason.LOSE_CONNECTION_ERROR);
			bool isGiveup = (finishReason == BattleFinishReason.WIN_GIVE_UP || finishReason == BattleFinishReason.LOSE_GIVE_UP);
			bool isTimeup = (finishReason == BattleFinishReason.DRAW || finishReason == BattleFinishReason.WIN_TIME || finishReason == BattleFinishReason.LOSE_TIME);
			PhotonView.RPC("WinLose", PhotonTargets.Others, BattleWinLoseConditionModel.FinishType, isConnectionError, isGiveup, isTimeup);
		}

		/// <summary>
		/// Lets the peer ask for the result; the answer goes through SendWinLose, so an unfinished
		/// local battle answers with nothing.
		/// </summary>
		[PunRPC]
		public void RequestWinLose ()
		{
			SendWinLose ();
		}

		public void SendRequestWinLose ()
		{
			PhotonView.RPC ("RequestWinLose", PhotonTargets.Others);
		}

		/// <summary>
		/// Only one pending skill per hero; skillTarget may be left null.
		/// </summary>
		public void SendUseSkill (string heroModelKey, BattleBasicModel[] skillTarget = null)
		{
			if (SyncBaseCommand.ExistCommandInQueue<SyncUseSkillCommand>(c => c.TargetHeroModelKey == heroModelKey))
			{
				return;
			}
			
			new SyncUseSkillCommand (heroModelKey, skillTarget);
		}

		public void SendAttack (string attackerModelKey, System.Collections.Generic.IList<BattleBasicModel> targets)
		{
			new SyncAttackCommand (attackerModelKey, targets);
		}

		public void SendAddDebuffByAttack (string modelKey, string attackerModelKey, string graphicName, AddEffectSkill skill)
		{
			new SyncAddDebuffCommand(modelKey, attackerModelKey, graphicName, skill);
		}
		
		public void SendDamageBySkillCommand(string modelKey, int damage)
		{
			new SyncDamageBySkillCommand(modelKey, damage);
		}
		
		public void SendHealBySkillCommand(string modelKey, int healValue, int effectType)
		{
			new SyncHealBySkillCommand(modelKey, healValue, effectType);
		}

		public void SendDead (string modelKey, Dictionary<string, int> collectBootyList, Dictionary<string, int> surrenderSoldierList)
		{
			new SyncDeadCommand(modelKey, collectBootyList, surrenderSoldierList);
		}

		public void SendUpdateBuff (string modelKey, string buffKey, SkillStateChangeTarget targetType, object[] updateParam)
		{
			new SyncUpdateBuffCommand (modelKey, buffKey, targetType, updateParam);
		}

		public void SendModelComplete (string modelKey)
		{
			new SyncModelCompleteCommand (modelKey);
		}

		/// <summary>
		/// Ends the synced state of a resource land, worker or harvester. The first matching type
		/// returns, and other model types or unknown keys are ignored.
		/// </summary>
		[PunRPC]
		public void DeleteDisp (string modelKey)
		{
			BattleBasicModel model = BattleBasicModel.Get (modelKey);
			if (model == null)
			{
				return;
			}

			BattleResourceLandModel resourceLand = model as BattleResourceLandModel;
			if (resourceLand != null)
			{
				resourceLand.SyncStatusEnd();
				return;
			}

			BattleWorkerModel worker = model as BattleWorkerModel;
			if (worker != null)
			{
				worker.SyncStatusEnd();
				return;
			}

			BattleHarvesterModel harvester = model as BattleHarvesterModel;
			if (harvester != null)
			{
				harvester.SyncStatusEnd();
				return;
			}
		}

		public void SendDeleteDisp (string modelKey)
		{
			PhotonView.RPC ("DeleteDisp", PhotonTargets.Others, modelKey);
		}

		/// <summary>
		/// Only the building's model key goes into the command, not the building object.
		/// </summary>
		public void SendCreateWorker (int groupId, string modelKey, BattleBuildingModel building)
		{
			new SyncWorkerSortieCommand (groupId, modelKey, building.ModelKey);
		}

		public void SendCreateHarvest (int groupId, string modelKey, string buildingModelKey, string resourceLandModelKey)
		{
			new SyncHarvesterSortieCommand (groupId, modelKey, buildingModelKey, resourceLandModelKey);
		}

		/// <summary>
		/// Receiving half of a command pair: the peer's matching SendCreate method sends the
		/// command to Others, and here it is offered to the local queue. The same pattern repeats
		/// for each command type below.
		/// </summary>
		[PunRPC]
		public void CreateBeginBuildCommand (SyncBeginBuildCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateBeginBuildCommand (SyncBeginBuildCommand command)
		{
			PhotonView.RPC ("CreateBeginBuildCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateBuildCommand (SyncBuildCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateBuildCommand (SyncBuildCommand command)
		{
			PhotonView.RPC ("CreateBuildCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void BuildingDemolitionCommand (SyncBuildingDemolitionCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendBuildingDemolitionCommand (SyncBuildingDemolitionCommand command)
		{
			PhotonView.RPC ("BuildingDemolitionCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateHeroSortieCommand (SyncHeroSortieCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendHeroSortieCommand (SyncHeroSortieCommand command)
		{
			PhotonView.RPC ("CreateHeroSortieCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateWeaponCommand (SyncCreateWeaponCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateWeaponCommand (SyncCreateWeaponCommand command)
		{
			PhotonView.RPC ("CreateWeaponCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateUseSkillCommand (SyncUseSkillCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateUseSkillCommand (SyncUseSkillCommand command)
		{
			PhotonView.RPC ("CreateUseSkillCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateAttackCommand (SyncAttackCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateAttackCommand (SyncAttackCommand command)
		{
			PhotonView.RPC ("CreateAttackCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateAddDebuffCommand (SyncAddDebuffCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateAddDebuffCommand (SyncAddDebuffCommand command)
		{
			PhotonView.RPC ("CreateAddDebuffCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateDamageBySkillCommand (SyncDamageBySkillCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateDamageBySkillCommand (SyncDamageBySkillCommand command)
		{
			PhotonView.RPC ("CreateDamageBySkillCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateHealBySkillCommand (SyncHealBySkillCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateHealBySkillCommand (SyncHealBySkillCommand command)
		{
			PhotonView.RPC ("CreateHealBySkillCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateDeadCommand (SyncDeadCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendDeadCommand (SyncDeadCommand command)
		{
			PhotonView.RPC ("CreateDeadCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateUpdateBuffCommand (SyncUpdateBuffCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateUpdateBuffCommand (SyncUpdateBuffCommand command)
		{
			PhotonView.RPC ("CreateUpdateBuffCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateWorkerSortieCommand (SyncWorkerSortieCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateWorkerSortieCommand (SyncWorkerSortieCommand command)
		{
			PhotonView.RPC ("CreateWorkerSortieCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateHarvesterSortieCommand (SyncHarvesterSortieCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateHarvesterSortieCommand (SyncHarvesterSortieCommand command)
		{
			PhotonView.RPC ("CreateHarvesterSortieCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CreateResourceLandSpawnCommand (SyncResourceLandSpawnCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateResourceLandSpawnCommand (SyncResourceLandSpawnCommand command)
		{
			PhotonView.RPC ("CreateResourceLandSpawnCommand", PhotonTargets.Others, command);
		}

		[PunRPC]
		public void CommandResult (int id, int sequence, double scheduleTime, bool fail)
		{
			SyncBaseCommand.AppendResult(id, sequence, scheduleTime, fail);
		}

		public void SendCommandResult (SyncBaseCommand command)
		{
			PhotonView.RPC ("CommandResult", PhotonTargets.Others, command.ID, command.SequenceNo, command.ScheduledTime, command.IsFail);
		}

		[PunRPC]
		public void CreateModelCompleteCommand (SyncModelCompleteCommand command)
		{
			command.TryEnqueue ();
		}

		public void SendCreateModelCompleteCommand (SyncModelCompleteCommand command)
		{
			PhotonView.RPC ("CreateModelCompleteCommand", PhotonTargets.Others, command);
		}


		/// <summary>
		/// The sender's first building is built here under the enemy army's group ID, because on
		/// this client it belongs to the opponent. Until the status is WaitPrestart, the call
		/// retries itself every 0.25 seconds of server time.
		/// </summary>
		[PunRPC]
		public void CreateFirstBuilding (string modelKey, int buildingType, Vector3 position)
		{
			if (BattleBaseCtrl.Instance.CurrentStatus == BattleBaseCtrl.Status.WaitPrestart)
			{
				new BeginBuildCommand(BattleCondition.EnemyArmy.GroupID, (BattleBuildingType)buildingType, position, true, modelKey);
			}
			else
			{
				serverTime.SetTimerAction(serverTime.Current + 0.25, () => {
					this.CreateFirstBuilding(modelKey, buildingType, position);
				});
			}
		}

		public void SendCreateFirstBuilding (string modelKey, BattleBuildingType buildingType, Vector3 position)
		{
			PhotonView.RPC ("CreateFirstBuilding", PhotonTargets.Others, modelKey, buildingType, position);
		}

		[PunRPC]
		public void ResourceLandSpawn (int index, string targetModelKey, Vector3 position, bool isLocated)
		{
			if (BattleBaseCtrl.Instance.CurrentStatus == BattleBaseCtrl.Status.WaitPrestart ||
				BattleBaseCtrl.Instance.CurrentStatus == BattleBaseCtrl.Status.PreStart ||
				BattleBaseCtrl.Instance.CurrentStatus == BattleBaseCtrl.Status.Battle ||
				BattleBaseCtrl.Instance.CurrentStatus == BattleBaseCtrl.Status.Pause)
			{
				new ResourceLandSpawnCommand(index, position, isLocated, targetModelKey);
			}
			else
			{
				serverTime.SetTimerAction(serverTime.Current + 0.25, () => {
					this.ResourceLandSpawn(index, targetModelKey, position, isLocated);
				});
			}
		}
		
		/// <summary>
		/// With isLocated the RPC also goes to this client, so both sides spawn when the message is
		/// received; otherwise a sync command carries the spawn.
		/// </summary>
		public void SendResourceLandSpawn (int index, string modelKey, Vector3 position, bool isLocated)
		{
			if (isLocated)
			{
				// アイテム取得を通信をして出すタイミングを合わす
				PhotonView.RPC ("ResourceLandSpawn", PhotonTargets.All, index, modelKey, position, isLocated);
			}
			else
			{
				new SyncResourceLandSpawnCommand(index, modelKey, position, isLocated);
			}
		}

		[PunRPC]
		public void SetViewID (string targetModelKey, int targetViewID)
		{
			var targetModel = BattleBasicModel.Get(targetModelKey);
			if (targetModel == null)
			{
				// モデルが未生成のため、少し待ってから再設定する
				serverTime.SetTimerAction(serverTime.Current + 1, () =>
				{
					this.SetViewID(targetModelKey, targetViewID);
				});
			}
			else
			{
				BattleBasicModel.Get(targetModelKey).ViewID = targetViewID;
			}
		}

		public void SendSetViewID (string modelKey, int viewID)
		{
			PhotonView.RPC ("SetViewID", PhotonTargets.Others, modelKey, viewID);
		}

		[PunRPC]
		public void SyncBattalion (SyncBattalionParam param)
		{
			BattleBattalionModel.Get (param.GroupID).SyncBattalion (param);
		}

		public void SendSyncBattalion (BattleBattalionModel model)
		{
			PhotonView.RPC ("SyncBattalion", PhotonTargets.Others, model.GetSyncBattalion ());
		}

		[PunRPC]
		public void SyncResourceLand (SyncResourceLandParam param)
		{
			BattleResourceLandModel model = new BattleResourceLandModel (param.PlacementIndex, param.InitialPlacement, param.ModelKey);
			model.SyncSyncResourceLand (param);
			ResourceLand.Create (model);
			BattleObjectMapInfo.AllMapAddBuilding (param.Position, 8);
		}

		public void SendSyncResourceLand (BattleResourceLandModel model)
		{
			PhotonView.RPC ("SyncResourceLand", PhotonTargets.Others, model.GetSyncResourceLand ());
		}

		[PunRPC]
		public void SyncBuilding (SyncBuildingParam param)
		{
			BattleBuildingModel model = BeginBuildCommand.CreateBuilding (param.GroupID, param.BuildingType, param.Position, param.IsInitialPlacement, param.ModelKey);
			BattleObjectMapInfo.AllMapAddBuilding (param.Position, 8);
			model.SyncBuilding (param);
		}

		public void SendSyncBuilding (BattleBuildingModel model)
		{
			SyncBuildingParam param = model.GetSyncBuilding();
			// Only the outgoing param changes; the local building keeps its Construction status.
			if (model.Status == BattleBuildingModel.BuildingStatus.Construction &&
			    !BattleWorkerModel.WorkerModels.Exists(w => w.BuildingModel != null && w.BuildingModel == model))
			{
				// ワーカーを休業中に建物の待機へ変更
				param.ChangeStatus(BattleBuildingModel.BuildingStatus.SyncCreateWorker);
			}
			PhotonView.RPC ("SyncBuilding", PhotonTargets.Others, param);
		}

		[PunRPC]
		public void SyncHero (SyncHeroParam param)
		{
			BattleHeroModel model = BattleBasicModel.Get (param.ModelKey) as BattleHeroModel;
			if (model == null)
			{
				throw new UnityEngine.UnityException ("hero model is not exist > " + param.ModelKey);
			}
			model.SyncHero (param);

			if (model.Status == BattleHeroModel.HeroStatus.Sortying ||
			    model.Status == BattleHeroModel.HeroStatus.Preparing)
			{
				Hero.Create (model, false);
			}
		}

		public void SendSyncHero (BattleHeroModel model)
		{
			PhotonView.RPC ("SyncHero", PhotonTargets.Others, model.GetSyncHero());
		}

		[PunRPC]
		public void SyncHeroBuff (string modelKey, SyncHeroBuffParam param)
		{
			BattleHeroModel model = BattleBasicModel.Get (modelKey) as BattleHeroModel;
			if (model == null)
			{
				throw new UnityEngine.UnityException ("hero model is not exist > " + modelKey);
			}

			Hero hero = DisplayObject.GetDisplayObject (model) as Hero;
			if (hero == null)
			{
				// 出撃して1秒立ってない状態なので
				serverTime.SetTimerAction(serverTime.Current + 1, () =>
				                         {
					this.SyncHeroBuff(modelKey, param);
				});
			}
			else
			{
				model.HeroParam.SyncBuffParam(param);
			}
		}

		[PunRPC]
		public void SyncHeroSkill (string modelKey, AddEffectSkill param)
		{
			BattleHeroModel model = BattleBasicModel.Get (modelKey) as BattleHeroModel;
			if (model == null)
			{
				throw new UnityEngine.UnityException ("hero model is not exist > " + modelKey);
			}

			model.HeroParam.SyncSkillParam(param);
		}

		/// <summary>
		/// Each buff and skill goes as its own RPC, buffs first, so a hero with 3 buffs and 2
		/// skills costs 5 messages.
		/// </summary>
		public void SendSyncHeroSkillsAndBuffs (BattleHeroModel model)
		{
			// sync buff
			SyncHeroBuffParam[] buffParams = model.HeroParam.GetSyncBuffParams();
			for (int i = 0, count = buffParams.Length; i < count; i++)
			{
				PhotonView.RPC ("SyncHeroBuff", PhotonTargets.Others, model.ModelKey, buffParams[i]);
			}

			// sync skill
			AddEffectSkill[] skillParams = model.HeroParam.GetSyncSkillParams();
			for (int i = 0, count = skillParams.Length; i < count; i++)
			{
				PhotonView.RPC ("SyncHeroSkill", PhotonTargets.Others, model.ModelKey, skillParams[i]);
			}
		}

		[PunRPC]
		public void SyncWeapon (SyncWeaponParam param)
		{
			BattleWeaponModel model = new BattleWeaponModel (param.GroupID, param.Index, param.ModelKey);
			model.Sortie ();
			model.SyncWeapon (param);
			Weapon.Create (model);
		}

		public void SendSyncWeapon (BattleWeaponModel model)
		{
			PhotonView.RPC ("SyncWeapon", PhotonTargets.Others, model.GetSyncWeapon ());
		}

		[PunRPC]
		public void SyncHarvester (SyncHarvesterParam param)
		{
			BattleHarvesterModel model = new BattleHarvesterModel (param.GroupID, param.ModelKey);
			model.SyncHarvester (param);
			Harvester.Create (model);
		}
		
		public void SendSyncHarvester (BattleHarvesterModel model)
		{
			PhotonView.RPC ("SyncHarvester", PhotonTargets.Others, model.GetSyncHarvester());
		}

		[PunRPC]
		public void SyncWorker (SyncWorkerParam param)
		{
			BattleWorkerModel model = new BattleWorkerModel (param.GroupID, param.ModelKey);
			model.SyncWorker (param);
			Worker.Create (model);
		}

		public void SendSyncWorker (BattleWorkerModel model)
		{
			PhotonView.RPC ("SyncWorker", PhotonTargets.Others, model.GetSyncWorker());
		}

		/// <summary>
		/// Starts the resync handshake by sending this side's last executed sequence ID and the IDs
		/// it is missing.
		/// </summary>
		public void SendSyncLastExecSequenceID ()
		{
			PhotonView.RPC ("SyncLSIDAndMissings", PhotonTargets.Others, SyncBaseCommand.LastExecSequenceID, SyncBaseCommand.GetMissingSequenceIDs());
		}
		
		[PunRPC]
		public void SyncLSIDAndMissings (int lastExecSequenceID, int[] missingIds)
		{
			SyncBaseCommand.SyncLastSequenceID(lastExecSequenceID);
			
			Daughters.Tuple<int[], SyncCommandLog[]> syncInfos = SyncBaseCommand.GetMissingSequenceIDs(missingIds);
			PhotonView.RPC ("SyncSequenceAndMissings", PhotonTargets.Others, syncInfos.A);
			for (int i = 0, count = syncInfos.B.Length; i < count; i++)
			{
				PhotonView.RPC ("SyncLog", PhotonTargets.Others, syncInfos.B[i]);
			}
		}

		[PunRPC]
		public void SyncSequenceAndMissings (int[] missingIds)
		{
			foreach (var log in SyncBaseCommand.GetLogs(missingIds))
			{
				PhotonView.RPC ("SyncLog", PhotonTargets.Others, log);
			}

			PhotonView.RPC ("SyncAllEnd", PhotonTargets.Others);
		}

		[PunRPC]
		public void SyncLog (SyncCommandLog command)
		{
			SyncBaseCommand.SyncLog(command);
		}

		[PunRPC]
		public void SyncAllEnd ()
		{
			BattleBaseCtrl.SyncInstance.SyncAllEnd (0);
		}

		[PunRPC]
		public void ExistInRoom ()
		{
			IsConfirm = false;
		}

		[PunRPC]
		public void ConfirmExistInRoom ()
		{
			PhotonView.RPC ("ExistInRoom", PhotonTargets.Others);
		}

		public void SendConfirmExistInRoom ()
		{
			IsConfirm = true;
			PhotonView.RPC ("ConfirmExistInRoom", PhotonTargets.Others);
		}

		/// <summary>
		/// Resources still free to spend: the battalion's current resources minus what queued
		/// commands are expected to use. For example, 500 held and 120 queued gives 380. The
		/// battalion is looked up once by own group ID and then cached.
		/// </summary>
		static int CalcRealResource ()
		{
			if (cachedMyBattalion == null)
			{
				int groupID = BattleCondition.MyArmy.GroupID;
				cachedMyBattalion = BattleBattalionModel.Get (groupID);
			}
			return cachedMyBattalion.BattleResources - SyncBaseCommand.ExpectedUseResourceInQueue();
		}
	}
}
