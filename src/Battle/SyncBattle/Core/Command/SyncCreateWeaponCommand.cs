/*
 * Carries a request to build a weapon from a battalion's weapon deck slot at a building, so that
 * both peers run the same build. The first constructor reads the slot's siege type and cost from
 * the battalion and sends itself at once. Deserialize rebuilds the command through the second
 * constructor, which does not send. Validate checks the building, the slot index and the siege
 * count limit. ValidateExec adds an idle-building check and the siege cost check, and calls Fail
 * on rejection; Execute then hands the data to CreateWeaponCommand at the scheduled time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Sisters;

using BattleModel;
using DataModel;

/// <summary>
/// SyncCreateWeaponCommand同時実行コマンド
/// </summary>
namespace Battle.SyncBattle.Core.Command {
    // ================================================================================
    // --------------------------------------------------------------------------------
    /// <summary>
    /// 同時実行コマンド
    /// </summary>
    public sealed class SyncCreateWeaponCommand
        : SyncBaseCommand
    {
		/// <summary>
		/// Battalion resolved from GroupId in both constructors and shared by HasWeaponSlot and
		/// both validations; it may be null for an unknown group, which HasWeaponSlot tests first.
		/// </summary>
		private BattleBattalionModel battalion;
		/// <summary>
		/// Siege type of the chosen slot's weapon model. In a command built by Deserialize it keeps
		/// the enum default when the index has no slot, and Validate then rejects the command
		/// before ValidateExec reads this field.
		/// </summary>
		private WeaponSiegeType siegeType;

        /// <summary>
        /// The group and index must name an existing slot, because the siege type and expected cost
        /// are read from ValidSlots without a range check.
        /// </summary>
        public SyncCreateWeaponCommand(int groupId, int weaponIndex, Vector3 position, string modelKey, BattleBuildingModel sortieBuilding) {
            this.GroupId = groupId;
            this.WeaponIndex = weaponIndex;
            this.Position = position;
            this.ModelKey = modelKey;
            this.SortieBuilding = sortieBuilding;

			battalion = BattleBattalionModel.Get(this.GroupId);
			siegeType = battalion.activeArmy.WeaponDeck.ValidSlots[this.WeaponIndex].Model.WeaponSiegeType;

            this.expectedUseBr = ExpectedUseResource(groupId, weaponIndex);

            // Send runs last so every property and the expected cost are set when the command is
            // handed to PhotonCommand.
            this.Send();
        }

        public SyncCreateWeaponCommand(
            int id,
            int sequence,
            double generatedTime,
            double scheduledTime,
            int br,
            int groupId,
            int weaponIndex,
            Vector3 position,
            string modelKey,
            BattleBuildingModel sortieBuilding)
            : base(id, sequence, generatedTime, scheduledTime, br) {
            this.GroupId = groupId;
            this.WeaponIndex = weaponIndex;
            this.Position = position;
            this.ModelKey = modelKey;
            this.SortieBuilding = sortieBuilding;

			// These values come from Deserialize, so the slot is read only when HasWeaponSlot
			// confirms the index is in range.
			battalion = BattleBattalionModel.Get(this.GroupId);
			if (HasWeaponSlot()) {
				siegeType = battalion.activeArmy.WeaponDeck.ValidSlots[this.WeaponIndex].Model.WeaponSiegeType;
			}
        }

        private bool HasWeaponSlot() {
            // True only for a known battalion and 0 <= WeaponIndex < ValidSlots.Count(). For
            // example, with three valid slots, indices 0 to 2 pass and 3 or -1 fail.
            return battalion != null
                && this.WeaponIndex >= 0
                && this.WeaponIndex < battalion.activeArmy.WeaponDeck.ValidSlots.Count();
        }
        
        public override char CommandCode { get { return 'g'; } }
        public int GroupId {
            get;
            private set;
        }
        public int WeaponIndex {
            get;
            private set;
        }
        
        public Vector3 Position {
            get;
            private set;
        }

        public string ModelKey {
            get;
            private set;
        }

        public BattleBuildingModel SortieBuilding {
            get;
            private set;
        }

        /// <summary>
        /// Returns the Cost of the weapon model in the given slot, looking the battalion up again;
        /// being static, it needs no command instance.
        /// </summary>
        public static int ExpectedUseResource(int groupId, int weaponIndex) {
            var battalion = BattleBattalionModel.Get(groupId);
            var model = battalion.activeArmy.WeaponDeck.ValidSlots[weaponIndex].Model;
            return model.Cost;
        }

        /// <summary>
        /// 実行バリデーションです
        /// </summary>
        /// <returns></returns>
        public override bool ValidateExec() {
            // Validate runs first and guarantees a non-null SortieBuilding and a valid slot. Each
            // later check is evaluated only while success is still true, so a failed check skips
            // the rest and ProductingObject is never read on a null building.
            bool success = Validate();
            // 生産中の状態にはできない
            success = success ? SortieBuilding.ProductingObject == null : success;
            // 武器建造制限
            success = success ? battalion.CheckWeaponSiegeCost(siegeType) : success;

            // Fail is called once, whichever check rejected the command.
            if (!success) {
                Fail();
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// バリデーションです
        /// </summary>
        /// <returns></returns>
        public override bool Validate() {
            // Catches a building that Deserialize could not resolve and an index outside the deck
            // before the siege count limit is queried.
            if (SortieBuilding == null || !HasWeaponSlot()) {
                //パラメータ異常
                return false;
            }
			// 武器建造制限
			if (!battalion.CheckWeaponSiegeCountLimit(siegeType)) {
				return false;
			}
            return true;
        }

        /// <summary>
        /// 実行します
        /// </summary>
        public override void Execute() {
            // SortieBuilding comes before ModelKey here, the reverse of this command's
            // constructors.
            new CreateWeaponCommand(this.GroupId, this.WeaponIndex, this.Position, this.SortieBuilding, this.ModelKey, this.scheduledTime);
        }

        /// <summary>
        /// リモートへ送信します
        /// </summary>
        public override void Send() {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateWeaponCommand(this);
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <param name="outStream"></param>
        /// <param name="customObject"></param>
        /// <returns></returns>
        public static short Serialize(MemoryStream outStream, object customObject) {
            SyncCreateWeaponCommand command = (SyncCreateWeaponCommand)customObject;

            // Header fields go first in fixed order: ID, SequenceNo, GeneratedTime, ScheduledTime,
            // BR. The returned size is the sum of what each PhotonRegistType call reports.
            short size = 0;
            // 必須
            size += PhotonRegistType.SerializeInt32(outStream, command.ID);
            size += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            size += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            size += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            size += PhotonRegistType.SerializeInt32(outStream, command.BR);

            size += PhotonRegistType.SerializeInt32(outStream, command.GroupId);
            size += PhotonRegistType.SerializeInt32(outStream, command.WeaponIndex);
            size += PhotonRegistType.SerializeVector3(outStream, command.Position);
            size += PhotonRegistType.SerializeString(outStream, command.ModelKey);
            // The building is written as its ModelKey, not as an object; the receiver resolves it
            // back through BattleBasicModel.Get.
            size += PhotonRegistType.SerializeString(outStream, command.SortieBuilding.ModelKey);

            return size;
        }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="inStream"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static object Deserialize(MemoryStream inStream, short length) {
            // Fields are read in exactly the order Serialize wrote them; changing the order on
            // either side shifts every later field.
            int id = PhotonRegistType.DeserializeInt32(inStream);
            int sequenceNo = PhotonRegistType.DeserializeInt32(inStream);
            double generatedTime = PhotonRegistType.DeserializeDouble(inStream);
            double scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            int br = PhotonRegistType.DeserializeInt32(inStream);

            int groupId = PhotonRegistType.DeserializeInt32(inStream);
            int weaponIndex = PhotonRegistType.DeserializeInt32(inStream);
            Vector3 pos = PhotonRegistType.DeserializeVector3(inStream);
            string modelKey = PhotonRegistType.DeserializeString(inStream);
            // If the key resolves to nothing or to a model that is not a building, the as cast
            // leaves SortieBuilding null and Validate rejects the command.
            BattleBuildingModel sortieBuilding = BattleBasicModel.Get(PhotonRegistType.DeserializeString(inStream)) as BattleBuildingModel;

            return new SyncCreateWeaponCommand(id, sequenceNo, generatedTime, scheduledTime, br, groupId, weaponIndex, pos, modelKey, sortieBuilding);
        }
    }
}
