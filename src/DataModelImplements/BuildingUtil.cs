/*
 * Computes resource storage figures from master data for buildings passed in by class, level or
 * instance: a storage speed multiplier built from technology effects, hourly production scaled by
 * it, and seconds until storage is full. Callers pass the first method's multiplier into the other
 * two, and the fill-time method reuses the hourly calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace DataModelImplements
{
	public class BuildingUtil   // IBuilding以外の建物情報に関する計算をおこないます
	{
		/// <summary>
		/// 指定されたtechnologyIdのマスターが含まれる場合、ストレージ内部施設の増加を無効化した土地の貯蔵速度増加率を返却します
		/// </summary>
		/// <param name="resource_type">対象リソースの種類</param>
		/// <param name="unlocked_technologies">アンロックしている技術ID配列、Nullの場合は全てが有効である</param>
		/// <param name="ignore_technology">無効化する技術ID、Nullの場合はすべてを計算する</param>
		/// <returns>計算後の倍率</returns>
		public static double GetStorageSpeedFactor(ResourceType resource_type, IList<int> unlocked_technologies = null, int? ignore_technology = null)
		{
			// Effect rates are summed in their master units and converted to a rate only once, on
			// return.
			var ret = 0;
			foreach (var mst in G.technologyMRepos.GetTechnologyInteriorProductionMaster(resource_type))
			{
				if (mst.technology_m_id == ignore_technology && ignore_technology != null)
				{
					continue;
				}
				// A null unlock list counts every technology as unlocked.
				if (unlocked_technologies == null || unlocked_technologies.Contains(mst.technology_m_id))
				{
					ret = ret + mst.effect_rate;
				}
			}
			// With no matching technologies the factor is exactly 1.
			return 1 + DataModel.Permillion.ToRate(ret);
		}

		// 指定された条件での1時間あたりのリソース生産量を計算する
		// 存在しないbuilding_class_idだった場合0を返却する
		// ※storage_speed_factorはGetStorageSpeedFactorの結果を地震の状況に応じて与えてください
		public static double ProducePerHourCalculation(int building_class_id, int level, double storage_speed_factor)
		{
			var bm = G.buildingMRepos.GetBuildingResourceGainMaster(building_class_id, level);
			if (bm == null)
			{
				return 0;
			}
			// For example, 120 per hour with a factor of 1.5 gives 180.
			return bm.produce_per_hour * storage_speed_factor;
		}

		// 指定された条件でのリソースストレージ容量満たんまでの秒数を計算する
		// 存在しないbuilding_class_idだった場合0を返却する
		// ※storage_speed_factorはGetStorageSpeedFactorの結果を地震の状況に応じて与えてください
		// ※IBuildingが与えられた場合、現在の充足状況により充足状況を算定、Noneでstorage_poolの満たん期間を算定する
		public static int PeriodFillStorageCalculation(int building_class_id, int level, double storage_speed_factor, DataModel.IBuilding building = null)
		{
			var bm = G.buildingMRepos.GetBuildingResourceGainMaster(building_class_id, level);
			if (bm == null)
			{
				return 0;
			}
			var ts = TimeSpan.Zero;
			var one_hour_gain = ProducePerHourCalculation(building_class_id, level, storage_speed_factor);
			// Without a building the whole pool is filled from empty; with one, only the remaining
			// space counts.
			if (building == null)
			{
				ts = TimeSpan.FromHours(bm.pool_amount / one_hour_gain);
			}
			else
			{
				var remain = building.StorageCapacity - building.Storage;
				// For example, capacity 1000, storage 400 and 300 per hour give 2 hours.
				ts = TimeSpan.FromHours(remain / one_hour_gain);
			}
			// Those 2 hours become 7200 seconds, rounded to the nearest whole second.
			return (int)Math.Round(ts.TotalSeconds);
		}
	}
}
