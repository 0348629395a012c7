/*
 * A player's technology tree: civilization points, technology IDs, lookup of technologies and
 * grids, and per-category counts of unlockable and recommended entries. It also handles age-driven
 * automatic unlocks with their follow-on technologies, and tree reset. Reset data covers the cost
 * by money or item, the points regained, and a flags reason that blocks reset. In that reason,
 * Valid is 1 rather than 0, so compare against Valid instead of zero.
 */
using System.Collections.Generic;
using Sisters;
using DataModel.TechnologyClasses;

namespace DataModel{
	public interface ITechnologyTree
	{
		int CivilizationPoint {get;}
		IList<int> Technologies {get;}
		ITechnology GetTechnology(int technologyId);
		ITechnologyGrid GetGrid(TechnologyTileMeshCategory category);
		int GetUnlockableNumber(TechnologyTileMeshCategory category);
		bool HasRecommendTechnology(TechnologyTileMeshCategory category);
		bool HasAnyUnlockableTechnology();
		/// <summary>
		/// 技術ツリーの開放解除中は状態が古く取得できないので
		/// </summary>
		List<int> UnlockedTechnologies { get; }
		List<int> EverUnlockedTechnologies { get; }
		bool HasNewBuildingsInNextAge(ICivilization civilization);
		bool HasNewBuildingsInAgeEvolve(ICivilization civilization);
		void AutoUnlockTechnoloiesByAge();
		/// <summary>
		/// 自動解放された建物が建設条件に設定されている他の建物解放の技術の取得
		/// </summary>
		List<ITechnology> GetAutoUnlockBuildingLevelLimitTechnologies(int age);
		/// <summary>
		/// 自動解放された建物が駐屯地の建設条件に設定されている地間物解放の技術の取得
		/// </summary>
		ITechnology GetAutoUnlockGarrisonLevelTechnology(int age);
		int ResetRegainPoint { get; }
		int ResetItemAmount { get; }
		/// リセットの操作自体が可能かどうかを表すフラグ。
		/// 下記の項目から一つでも引っかかっている場合はリセット不可
		TechnologyResetInvalidReason ResetInvalidReason { get; }
		TechnologyResetType ResetType { get; }
		int GetResetCost(TechnologyResetType resetType);
		void Reset();
		void TutorialEnd();
	}
}
