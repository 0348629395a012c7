/*
 * A technology node: identity, unlock cost in civilization points, age and level, display data and
 * effect values. It reports its unlock state and can unlock itself. It also names the soldier,
 * battle building or siege weapon it unlocks, and reaches lower-level technologies through
 * PrevLevelTechnology, FindUnlockedTechnologyLVDown and TechnologyListLVDown.
 */
using Sisters;
using System.Collections.Generic;

namespace DataModel{
	public interface ITechnology
	{
		int TechnologyId {get;}
		string Name {get;}
		int CivilizationPointToUnlock {get;}

		int Age {get;}
		int Level {get;}
		string Graphic {get;}

		bool CommonBundle {get;}
		TechnologyCategory Category {get;}
		string EffectDescription {get;}
		double EffectFactor {get;}//カンストを見て使う
		// 加算系の効果
		int EffectValue {get;}
		bool IsDisplayNoRate {get;}
		// 切土系の単位
		string ValueUnit {get;}
		// 所属文明. 文明をまたぐ効果の場合,2つ以上の値を返す.
		IEnumerable<int> BelongsToCivilizations {get;}
		// 所属文明のマスター
		IList<CivilizationMaster> BelongsToCivilizationMasters {get;}
		bool IsStrengthenTech {get;}
		bool IsBelongsToAllCivilizations {get;}
		bool IsUnlocked {get;}
		bool IsEverUnlocked {get;}

		bool IsCampaignTechnology {get;}
		bool IsAgeUnlockTechnology {get;}
		ICampaignScenario CampaignScenario {get;}
		/// <summary>
		/// TechnologyUnlockStatus is a flags enum, so one status can carry several reasons at once;
		/// test bits with HasFlag rather than ==.
		/// </summary>
		TechnologyUnlockStatus UnlockStatus {get;}
		void Unlock();
		ITechnologyGridGraphics GetTechnologyGridGraphics();
		/// 解放した兵種ID  0 は未開放として扱う
		int GetTechnologyUnlockSoldierId();
		BattleBuildingBasic GetTechnologyUnlockBattleBuilding();
		WeaponSiegeBasic GetTechnologyUnlockWeaponSiege();

        bool IsRecommend { get; }
        /// 前の技術の取得
        ITechnology PrevLevelTechnology { get; }
        /// 条件を満たす下げLVの技術開放状態を取得する
        /// nullの場合は使用できるものが、存在しない
        ITechnology FindUnlockedTechnologyLVDown();
        /// 指定以下の技術を下位の技術からソートして列挙で取得する
        List<ITechnology> TechnologyListLVDown();
    }
}
