/*
 * Read-only views of another player's city. IOtherCity pairs that player's OtherPerson with
 * buildings fetched one by one through IDs from GetBuildingIds. Each building carries a
 * CivilizationId that GetCivilization resolves.
 */
using System.Collections.Generic;
using Sisters;

namespace DataModel
{
    //  他プレイヤーの城
    public interface IOtherCity
    {
        /// <summary> 他プレイヤーの人データ</summary>
        OtherPerson Person { get; }

        /// <summary> 施設を取得</summary>
        IOtherBuilding GetBuilding(int buildingId);

        /// <summary> 施設ID一覧を取得</summary>
        IList<int> GetBuildingIds();

        /// <summary> 文明を取得</summary>
        IOtherCivilization GetCivilization(int civilizationId);
    }

    // 他プレイヤーの施設データ
    public interface IOtherBuilding
    {
        /// <summary>
        /// BuildingId picks this building out within the city, while BuildingClassId gives its
        /// kind.
        /// </summary>
        int BuildingId { get; }
        int BuildingClassId { get; }
        int X { get; }
        int Y { get; }
        string Name { get; }
        string Description { get; }
        string ShortDescription { get; }
        BuildingCategory BuildingCategory { get; }
        string SelectSE { get; }
        string AmbientSE { get; }
        BuildingStatus Status { get; }
        int Level { get; }
        int CivilizationId { get; }
        int CivilizationGraphicId { get; }
    }

    // 他プレイヤーの文明データ
    public interface IOtherCivilization
    {
        /// <summary>
        /// Matches IOtherBuilding.CivilizationId, so a building's civilization can be looked up
        /// through IOtherCity.GetCivilization.
        /// </summary>
        int CivilizationId { get; }

        /// <summary> 文明の進化段階</summary>
        int Age { get; }
    }
}
