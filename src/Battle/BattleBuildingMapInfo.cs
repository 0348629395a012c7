/*
 * Decides, for one army group, whether to start a new building, which type and where, and sends
 * that request through the network command in synced battles or through BeginBuildCommand
 * otherwise. Each group's instance registers itself in a static dictionary, and the static Update
 * refreshes every registered group's building areas on a fixed timer. Execute rebuilds a per-cell
 * byte flag map from eyesight, buildings and resource lands, then runs the when/what/where checks.
 * The what step stores the chosen type and the where step stores the chosen position in instance
 * fields that Execute reads afterwards, so the steps must run in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// 地图上有关建筑的信息。
    /// </summary>
    public class BattleBuildingMapInfo
    {

        private const int RESOURCE_BUILDING_ARROUND_RESOURCE_LAND_MAX = 2; //!< 资源点上资源建筑的最大数
        private const int BUILD_SIEGE_WORKSHOP_MAX = 2; //!< 可生成攻城工坊数量限制
        private const int BUILD_FLONTLINE_MAX = 3; //!< 可生成前线数量限制
        private const int BUILD_WATCHTOWER_MAX = 5; //!< 可生成望楼数量限制
        private const int HI_RISK_REGION = 7; //!< High风险地点距离
        private const int BUILDING_REGION = 8; //!< 建筑占用范围
        /// <summary>
        /// Each flag is 1 shifted left by the matching PropertyMapValue position, so the seven
        /// flags use bits 0 to 6 of one byte: EnemyBuilding is 1, Visible is 2, and HighRisk is 1
        /// &lt;&lt; 6 = 64. Several flags can be set on the same cell at once.
        /// </summary>
        public enum PropertyMapFlag : byte
        {
            None,
            EnemyBuilding = (1 << (int) PropertyMapValue.EnemyBuilding),
            Visible = (1 << (int) PropertyMapValue.Visible),
            MyBuilding = (1 << (int) PropertyMapValue.MyBuilding),
            ResourceLand = (1 << (int) PropertyMapValue.ResourceLand),
            CantBuild = (1 << (int) PropertyMapValue.CantBuild),
            ResourceBuilding = (1 << (int) PropertyMapValue.ResourceBuilding),
            HighRisk = (1 << (int) PropertyMapValue.HighRisk),
        }

        /// <summary>
        /// Bit positions for PropertyMapFlag; inserting or reordering a member shifts every flag
        /// value built from it.
        /// </summary>
        private enum PropertyMapValue : byte
        {
            EnemyBuilding,
            Visible,
            MyBuilding,
            ResourceLand,
            CantBuild,
            ResourceBuilding,
            HighRisk,
        }

        [SerializeField]
        private int battlePoint; //!< 持有AttackResources
        [SerializeField]
        private int battlePointLimit; //!< 可生成AttackResources最大数
        [SerializeField]
        private float elapsedTime; //!< 经过时间
        [SerializeField]
        private float elapsedTimeLimit;
        private int groupId;
        private int resourceBuildingCount;
        private int frontlineCount;
        private int workshopCount;
        private int watchTowerCount;
        private int resourceLandCount;
        private BattleModel.BattleFrontlineBaseModel[] frontlines;
        /// <summary>
        /// One byte of PropertyMapFlag bits per map cell, indexed [x, z], where a cell is 10 world
        /// units (world x 235 maps to cell 23). It is zeroed and refilled on every Execute call.
        /// </summary>
        private byte[,] propertyMap;
        private Sisters.BattleBuildingType buildingType;
        private List<BattleConst.BuildingDangerType> dangerFilter;
        private int garrisonGroupId;
        private bool garrisonNear;
        [SerializeField]
        private int thresholdOfRisk = 5;
        /// <summary>
        /// Written by CanBuild each time it finds a usable spot, so it always holds the position
        /// from the most recent successful CanBuild call; Execute sends it as the build position.
        /// </summary>
        private Vector3 buildPosition = Vector3.zero;
        /// <summary>
        /// Cell offsets that CanBuild tries in this order around a candidate cell; the first entry
        /// { 0, 0 } means the candidate cell itself is always tried first.
        /// </summary>
        int[][] buildingPoints;

        /// <summary>
        /// Shared by all instances: the static Update counts this down and refreshes every
        /// registered group's areas when it reaches zero or below.
        /// </summary>
        private static float buildingAreasUpdateCounter = 0;
        public List<BattleBuildingAreaMapInfo> buildingAreas = new List<BattleBuildingAreaMapInfo>();
        public byte[,] PropertyMap
        {
            get
            {
                return this.propertyMap;
            }
        }
        /// <summary>
        /// Holds one entry per building type; SetBuildParameters overwrites the percents and
        /// re-sorts the list on each Execute call, so the order here is not kept.
        /// </summary>
        private List<BuildParameter> buildParameterList = new List<BuildParameter>();
        /// <summary>
        /// A building type paired with the chance value that EvaluateWhat compares against a random
        /// roll.
        /// </summary>
        private class BuildParameter {
            public float percent;
            public BuildParameter( Sisters.BattleBuildingType buildingType, float percent ) {
                BuildingType = buildingType;
                this.percent = percent;
            }
            public Sisters.BattleBuildingType BuildingType { get; private set; }
        }

        /// <summary>
        /// Maps a group id to its instance; filled by the constructor and emptied by Initialize.
        /// </summary>
        private static Dictionary<int, BattleBuildingMapInfo> mapInfoDictionary = new Dictionary<int, BattleBuildingMapInfo>();

        /// <summary>
        /// Sizes the flag map to the map grid and turns placement markers into building areas:
        /// first the shared BuildingArea markers, then the markers for this side only. Registering
        /// in the static dictionary is the last step, so Dictionary.Add throws ArgumentException if
        /// a second instance is built for the same group before Initialize clears it.
        /// </summary>
        public BattleBuildingMapInfo( int groupId )
        {
            this.groupId = groupId;
            this.propertyMap = new byte[ BattleModel.BattleMapModel.MapMassWidth, BattleModel.BattleMapModel.MapMassHeight ];
            this.buildParameterList.Add( new BuildParameter( Sisters.BattleBuildingType.frontline, 0f ) );
            this.buildParameterList.Add( new BuildParameter( Sisters.BattleBuildingType.watchtower, 0f ) );
            this.buildParameterList.Add( new BuildParameter( Sisters.BattleBuildingType.siege_workshop, 0f ) );
            this.buildParameterList.Add( new BuildParameter( Sisters.BattleBuildingType.resource_building, 0f ) );
            this.buildingPoints = new int[][]
            {
                new int[] { 0, 0 },
                new int[] { -4, 10 },
                new int[] { -2, 8 },
                new int[] { 2, 14 },
                new int[] { 4, 6 },
                new int[] { 10, 8 },
                new int[] { 12, 12 },
                new int[] { -6, -2 },
                new int[] { 8, 0 },
                new int[] { 12, 6 },
                new int[] { -2, -2 },
                new int[] { 10, -2 },
                new int[] { 14, -4 },
                new int[] { -4, -10 },
                new int[] { -2, -8 },
                new int[] { 0, -8 },
                new int[] { 6, -10 },
            };

            List<BattleMapObjectPlacement> placements = BattleMapObjectPlacement.GetList( BattleMapObjectPlacement.MapObjectType.BuildingArea );
            if ( placements != null )
            {
                foreach ( var placement in placements )
                {
                    // Converts world position to a cell by dividing by 10 and truncating; Min
                    // clamps only the upper edge, so a position of 2000 on a 150-cell wide map
                    // becomes cell 149.
                    int x = (int) Math.Min( placement.Position.x / 10f, BattleModel.BattleMapModel.MapMassWidth - 1 );
                    int z = (int) Math.Min( placement.Position.z / 10f, BattleModel.BattleMapModel.MapMassHeight - 1 );
                    this.buildingAreas.Add( new BattleBuildingAreaMapInfo( groupId, x, z ) );
                }
                placements.Clear();
            }

            // In a synced battle the master client counts as its own side; offline, the side is
            // decided by comparing this group with the player's army group.
            bool isOwnSide;
            if ( DataModel.BattleCondition.IsSync )
            {
                isOwnSide = PhotonNetwork.player.isMasterClient;
            }
            else
            {
                isOwnSide = DataModel.BattleCondition.MyArmy.GroupID == groupId;
            }
            BattleMapObjectPlacement.MapObjectType areaType = isOwnSide ? BattleMapObjectPlacement.MapObjectType.PlayerBuilingArea : BattleMapObjectPlacement.MapObjectType.EnemyBuildingArea;
            placements = BattleMapObjectPlacement.GetList( areaType );
            if ( placements != null )
            {
                foreach ( var placement in placements )
                {
                    int x = (int) Math.Min( placement.Position.x / 10f, BattleModel.BattleMapModel.MapMassWidth - 1 );
                    int z = (int) Math.Min( placement.Position.z / 10f, BattleModel.BattleMapModel.MapMassHeight - 1 );
                    this.buildingAreas.Add( new BattleBuildingAreaMapInfo( groupId, x, z ) );
                }
                placements.Clear();
            }
            mapInfoDictionary.Add( groupId, this );
        }

        /// <summary>
        /// Clears every registered instance and sets the counter to zero, so the next Update call
        /// refreshes areas at once.
        /// </summary>
        public static void Initialize()
        {
            mapInfoDictionary.Clear();
            buildingAreasUpdateCounter = 0f;
        }
        /// <summary>
        /// Returns null when no instance has been registered for the group.
        /// </summary>
        public static BattleBuildingMapInfo Get( int groupId )
        {
            BattleBuildingMapInfo info = null;
            mapInfoDictionary.TryGetValue( groupId, out info );
            return info;
        }

        /// <summary>
        /// With the counter at zero or below, every registered instance runs UpdateInfo and the
        /// counter is reset to 7; with per-frame calls of 0.5, for example, the refresh then runs
        /// on every 14th call.
        /// </summary>
        public static void Update( float elapsedTime )
        {
            buildingAreasUpdateCounter -= elapsedTime;
            if ( buildingAreasUpdateCounter <= 0 )
            {
                foreach ( var buildingMapInfo in mapInfoDictionary.Values )
                {
                    buildingMapInfo.UpdateInfo();
                }
                buildingAreasUpdateCounter = 7f;
            }
        }

        /// <summary>
        /// Returns true only when a build request was issued. The filter, garrison group and near
        /// flag are kept in fields because SelectPlace and SelectResourceBuildingPlace read them
        /// later in the same call.
        /// </summary>
        public bool Execute( List<BattleConst.BuildingDangerType> dangerFilter, int garrisonGroupId, bool near, float buildFlontlinePercent, float buildWatchtowerPercent, float buildSiegeworkshopPercent, float buildResourceBuildingPercent )
        {
            // Outside the Battle status nothing is stored or rebuilt.
            if ( BattleBaseCtrl.Instance.CurrentStatus != BattleBaseCtrl.Status.Battle )
            {
                return false;
            }

            this.dangerFilter = dangerFilter;
            this.garrisonGroupId = garrisonGroupId;
            this.garrisonNear = near;
            // Percents are applied and sorted before UpdateParameters so EvaluateWhat sees the new
            // order.
            SetBuildParameters( buildFlontlinePercent, buildWatchtowerPercent, buildSiegeworkshopPercent, buildResourceBuildingPercent );
            // Rebuilds the flag map and the building counts; CanBuild and the place selectors
            // depend on this fresh map.
            UpdateParameters();
            if ( Evaluate() )
            {
                // In a synced battle the request goes out as a network command keyed by this
                // group's model key; otherwise a BeginBuildCommand is created locally with the
                // same type and position.
                if ( DataModel.BattleCondition.IsSync )
                {
                    BattleBaseCtrl.SyncInstance.PhotonCommand.SendBeginBuild( this.buildingType, BattleModel.BattleBasicModel.CreateModelKey( this.groupId ), buildPosition );
                }
                else
                {
                    new BeginBuildCommand( this.groupId, this.buildingType, buildPosition, false, null );
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Refreshes each building area owned by this group; called only from the static Update.
        /// </summary>
        private void UpdateInfo()
        {
            for ( int i = 0, cnt = buildingAreas.Count; i < cnt; i++ )
            {
                var area = buildingAreas[i];
                area.Update();
            }
        }

        /// <summary>
        /// Stops at the first failing step; EvaluateWhat has to run before EvaluateWhere because
        /// EvaluateWhere switches on the buildingType field it sets.
        /// </summary>
        private bool Evaluate()
        {
            if ( !EvaluateWhen() )
            {
                return false;
            }
            if ( !EvaluateWhat() )
            {
                return false;
            }
            if ( !EvaluateWhere() )
            {
                return false;
            }
            return true;
        }

        private bool EvaluateWhen()
        {
            bool conditionalBP = UnityEngine.Random.value < (float) this.battlePoint / (float) this.battlePointLimit;
            bool conditionalTime = UnityEngine.Random.value > this.elapsedTime / this.elapsedTimeLimit;
            return true;
        }

        /// <summary>
        /// Rolls a single random value and walks the list in ascending percent order, picking the
        /// first type whose percent is above the roll and that the battalion can build. With
        /// percents 0.2, 0.5 and 0.9 and a roll of 0.3, the 0.2 entry fails and the 0.5 type is
        /// chosen. A percent of zero or less never takes part.
        /// </summary>
        private bool EvaluateWhat()
        {
            bool result = false;
            float judgeValue = UnityEngine.Random.value;
            BattleModel.BattleBattalionModel battalionModel = BattleModel.BattleBattalionModel.Get( this.groupId );
            for( int i = 0, len = this.buildParameterList.Count; i < len; i++ ) {
                BuildParameter elem = this.buildParameterList[i];
                if ( elem.percent <= 0 ) {
                    continue;
                }
                // If the roll is higher than every positive percent, or no type above it can be
                // built, buildingType keeps its earlier value and false is returned.
                if ( battalionModel.CheckCanBuild( elem.BuildingType ) && elem.percent > judgeValue ) {
                    this.buildingType = elem.BuildingType;
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Succeeds only if the candidate cell is in range and visible. It then tries each offset
        /// in buildingPoints and takes the first that the object map reports free of buildings and
        /// inviolable zones within BUILDING_REGION, whose own cell is not CantBuild or HighRisk,
        /// and whose pathfinding nodes are all enabled.
        /// </summary>
        private bool CanBuild( int x, int z )
        {
            if( !CheckPropertyMapSize( x, z ) ) {
                return false;
            }
            if ( (this.propertyMap[ x, z ] & (byte) PropertyMapFlag.Visible) == 0 ) {
               return false;
            }
            var objectMapInfo = BattleObjectMapInfo.Get( this.groupId );
            for ( int j = 0, len2 = this.buildingPoints.Length; j < len2; j++ )
            {
                var offsetPoint = this.buildingPoints[j];
                int checkX = x + offsetPoint[ 0 ];
                int checkZ = z + offsetPoint[ 1 ];
                bool hasCacheBuilding = objectMapInfo.CheckBuilding( checkX, checkZ, BattleBuildingMapInfo.BUILDING_REGION );
                bool hasCacheInviolability = objectMapInfo.CheckInviolability( checkX, checkZ, BattleBuildingMapInfo.BUILDING_REGION );
                if ( hasCacheBuilding || hasCacheInviolability )
                {
                    continue;
                }
                // The upper bound leaves BUILDING_REGION (8) cells of room, so on a 150-cell wide
                // map checkX must be 141 or less; only the offset cell's own flags are read here.
                if ( checkX >= 0 && checkX < BattleModel.BattleMapModel.MapMassWidth - BattleBuildingMapInfo.BUILDING_REGION
                    && checkZ >= 0 && checkZ < BattleModel.BattleMapModel.MapMassHeight - BattleBuildingMapInfo.BUILDING_REGION
                    && (this.propertyMap[ checkX, checkZ ] & (byte) PropertyMapFlag.CantBuild) == 0
                    && (this.propertyMap[ checkX, checkZ ] & (byte)PropertyMapFlag.HighRisk) == 0)
                {
                    // Turns the cell back into world units; cell (23, 40) becomes position (230,
                    // 0, 400).
                    Vector3 position = new Vector3(checkX * 10, 0, checkZ * 10);
                    if ( !IsEnableMapArea( position ) )
                    {
                        continue;
                    }
                    // Side effect: the chosen position is stored for Execute and for
                    // SelectResourceBuildingPlace.
                    this.buildPosition = position;
                    return true;
                }
            }
            return false;
            
        }
        private bool SelectSiegeWorkshopPlace()
        {
            return SelectPlace();
        }

        private bool SelectFrontlinePlace()
        {
            return SelectPlace();
        }

        /// <summary>
        /// Refuses when two or more resource land cells already carry the ResourceBuilding flag.
        /// Otherwise it takes the first resource land, in list order, whose cell is visible, where
        /// CanBuild finds a spot, and which is not reported dangerous for the garrison group after
        /// updating its danger with that spot.
        /// </summary>
        private bool SelectResourceBuildingPlace()
        {
            int count = 0;
            List<BattleModel.BattleResourceLandModel> list = BattleModel.BattleResourceLandModel.ResourceLands;
            for( int i = 0, cnt = list.Count; i < cnt; i++ ) {
                BattleModel.BattleResourceLandModel landModel = list[i];
                int cx = (int)( landModel.Position.x * 0.1f );
                int cz = (int)( landModel.Position.z * 0.1f );
                if( !CheckPropertyMapSize( cx, cz ) ) {
                    continue;
                }
                int flgMap = this.propertyMap[ cx, cz ];
                // A resource building's 8 by 8 footprint marks ResourceBuilding on every cell it
                // covers, so this counts lands whose own cell lies under such a footprint,
                // whatever group owns it.
                if ( (flgMap & (byte) PropertyMapFlag.ResourceBuilding) != 0 ) {
                    ++count;
                }
            }
            if( count >= RESOURCE_BUILDING_ARROUND_RESOURCE_LAND_MAX ) {
                return false;
            }
            bool isMyArmy = this.garrisonGroupId == DataModel.BattleCondition.MyArmy.GroupID;
            for ( int i = 0, cnt = list.Count; i < cnt; i++ )
            {
                BattleModel.BattleResourceLandModel landModel = list[ i ];
                int x = (int)(landModel.Position.x * 0.1f);
                int z = (int)(landModel.Position.z * 0.1f);
                if ( !CheckPropertyMapSize( x, z ) ) {
                    continue;
                }
                int checkValue = this.propertyMap[ x, z ];
                if ( ( checkValue & (byte) PropertyMapFlag.Visible ) != 0 && CanBuild( x, z ) ) 
                {
                    // Uses the buildPosition that CanBuild has just written; when the land turns
                    // out dangerous the loop moves on, and a later successful CanBuild overwrites
                    // the position.
                    landModel.UpdateDanger( this.garrisonGroupId, this.buildPosition, false );
                    if ( landModel.IsDanger( this.garrisonGroupId ) )
                    {
                        continue;
                    }
                    return true;
                }
            }
            return false;
        }
        private bool SelectWatchtowerPlace()
        {
            return SelectPlace();
        }

        /// <summary>
        /// Used for frontlines, watchtowers and siege workshops. It keeps the area that passes the
        /// danger filter and CanBuild and wins the distance comparison against the garrison center,
        /// then calls CanBuild again on that area.
        /// </summary>
        private bool SelectPlace()
        {
            BattleBuildingAreaMapInfo result = null;
            float resultDistance = 0f;
            var garrison = BattleModel.BattleGarrisonModel.Get( this.garrisonGroupId );
            for ( int i = 0, cnt = this.buildingAreas.Count; i < cnt; i++ )
            {
                var area = this.buildingAreas[ i ];
                // A null or empty filter accepts every danger type.
                if ( this.dangerFilter != null && this.dangerFilter.Count > 0 && !this.dangerFilter.Contains( area.DangerType ) )
                {
                    continue; //If the buildingAreaType is not selected buildingAreaType, skip.
                }
                if ( !CanBuild( area.X, area.Y ) )
                {
                    continue; //It doesn't satisfy the condition of building, skip.
                }
                float unitPosialMass = 10.0f;
                Vector3 position = new Vector3( area.X * unitPosialMass, 0f, area.Y * unitPosialMass );
                // Falls back to the battalion's cached garrison center when no garrison model
                // exists for the group.
                Vector3 gc = garrison != null ? garrison.CenterPosition : BattleModel.BattleBattalionModel.Get( this.garrisonGroupId ).CachedGarrisonCenterPosition;
                // Squared distance is enough to compare: a 30 by 40 unit offset gives 2500 instead
                // of 50.
                float distance = Vector3.SqrMagnitude( position - gc );
                // The first area that passes sets the starting value; after that, garrisonNear is
                // passed to Utility.MagnitudeComparison to decide whether a later area replaces
                // it.
                if ( result == null )
                {
                    result = area;
                    resultDistance = distance;
                }
                else if ( Utility.MagnitudeComparison( resultDistance, distance, this.garrisonNear ) )
                {
                    result = area;
                    resultDistance = distance;
                }
            }
            // CanBuild runs again here because the loop's calls left buildPosition set for the
            // last area that passed, which may not be the one chosen.
            if( result != null ) {
                return this.CanBuild( result.X, result.Y );
            }
            return false;
        }
        /// <summary>
        /// A building type other than the four handled here leaves the result false.
        /// </summary>
        private bool EvaluateWhere()
        {
            bool result = false;
            switch ( this.buildingType )
            {
            case Sisters.BattleBuildingType.frontline:
                result = SelectFrontlinePlace();
                break;
            case Sisters.BattleBuildingType.siege_workshop:
                result = SelectSiegeWorkshopPlace();
                break;
            case Sisters.BattleBuildingType.watchtower:
                result = SelectWatchtowerPlace();
                break;
            case Sisters.BattleBuildingType.resource_building:
                result = SelectResourceBuildingPlace();
                break;
            }
            return result;
        }

        /// <summary>
        /// Reloads the resource points, the elapsed battle time and this group's counts of resource
        /// buildings, frontlines, workshops and watchtowers from the battle models, then clears and
        /// refills the flag map.
        /// </summary>
        private void UpdateParameters()
        {
            BattleModel.BattleBattalionModel bmodel = BattleModel.BattleBattalionModel.Get(this.groupId);
            this.battlePoint = bmodel.BattleResources;
            // Each count covers only models whose GroupId equals this group.
            this.resourceBuildingCount = BattleModel.BattleResourceBuildingModel.ResourceBuildings.FindAll((BattleModel.BattleResourceBuildingModel elem) => 
            {
                return elem.GroupId == this.groupId;
            }).Count;
            this.frontlines = BattleModel.BattleFrontlineBaseModel.Frontlines.Where((BattleModel.BattleFrontlineBaseModel elem) => 
            {
                return elem.GroupId == this.groupId;
            }).ToArray();
            this.frontlineCount = this.frontlines.Length;
            this.workshopCount = BattleModel.BattleWorkshopModel.Workshops.FindAll((BattleModel.BattleWorkshopModel elem) => 
            {
                return elem.GroupId == this.groupId;
            }).Count;
            this.watchTowerCount = BattleModel.BattleWatchTowerModel.WatchTowers.FindAll((BattleModel.BattleWatchTowerModel elem) => 
            {
                return elem.GroupId == this.groupId;
            }).Count;
            this.resourceLandCount = BattleModel.BattleResourceLandModel.ResourceLands.Count;
            this.elapsedTime = BattleModel.BattleTimer.elapsedTime;
            // The map is cleared and rebuilt each call, so flags reflect only the current state.
            Array.Clear( this.propertyMap, 0, this.propertyMap.Length );
            UpdatePropertyMap();
        }

        /// <summary>
        /// True only when x is in 0 to width - 1 and z is in 0 to height - 1.
        /// </summary>
        private bool CheckPropertyMapSize( int x, int z )
        {
            if( x >= 0 && x < BattleModel.BattleMapModel.MapMassWidth && z >= 0 && z < BattleModel.BattleMapModel.MapMassHeight ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cells out of range are skipped without error, so footprints and risk squares near the
        /// map edge are simply cut off.
        /// </summary>
        private void SetPropertyMapFlag( int x, int z, byte flag )
        {
            if( !this.CheckPropertyMapSize( x, z ) ) {
                return;
            }
            // Flags are ORed, so overlapping buildings add their flags together and the map needs
            // clearing before each rebuild.
            this.propertyMap[ x, z ] |= flag;
        }

        /// <summary>
        /// For each model it works out its cell and its kind of flag. A resource land gets
        /// ResourceLand only; otherwise a same-group model gets MyBuilding and any other model gets
        /// EnemyBuilding plus a HighRisk square. It then stamps the 8 by 8 footprint and a 7 by 7
        /// CantBuild square.
        /// </summary>
        private void UpdatePropertyMapBuildings<T>( List<T> buildings ) where T : BattleModel.BattleBasicModel
        {
            int x, z;
            int ox, oz;
            for ( int i = 0, cnt = buildings.Count; i < cnt; i++ )
            {
                var instance = buildings[ i ];

                // Truncation toward zero: a position of 87.5 gives cell 8.
                x = (int) (instance.Position.x * 0.1f); // buildingPos / 10m
                z = (int) (instance.Position.z * 0.1f); // buildingPos / 10m
                var attr = BattleBuildingMapInfo.PropertyMapFlag.None;
                // The type test comes first, so a resource land is never marked as mine or enemy,
                // whatever its group.
                if (instance is BattleModel.BattleResourceLandModel )
                {//ResourceLand
                    attr |= PropertyMapFlag.ResourceLand;
                }else if ( instance.GroupId == this.groupId )
                { //MyBuilding
                    attr |= PropertyMapFlag.MyBuilding;
                }else
                {//EnemyBuilding
                    attr |= PropertyMapFlag.EnemyBuilding;
                    // HiRisk regionを記録
                    ox = x - BattleBuildingMapInfo.HI_RISK_REGION;
                    oz = z - BattleBuildingMapInfo.HI_RISK_REGION;
                    // The square is 7 * 2 + 8 = 22 cells wide starting 7 cells before the enemy
                    // cell, so an enemy at cell 20 marks cells 13 to 34 in each direction: the
                    // footprint plus a 7-cell margin.
                    for( int k = 0; k < BattleBuildingMapInfo.HI_RISK_REGION*2 + BattleBuildingMapInfo.BUILDING_REGION; k++ ) {
                        for( int j = 0; j < BattleBuildingMapInfo.HI_RISK_REGION*2 + BattleBuildingMapInfo.BUILDING_REGION; j++ ) {
                            SetPropertyMapFlag( ox + j, oz + k, (byte) PropertyMapFlag.HighRisk );
                        }
                    }
                }

                // This adds to the ownership flag rather than replacing it, so an enemy resource
                // building carries EnemyBuilding, ResourceBuilding and HighRisk.
                if ( instance is BattleModel.BattleResourceBuildingModel )
                { // BuildingType = ResourceBuilding
                    attr |= BattleBuildingMapInfo.PropertyMapFlag.ResourceBuilding;
                }

                // 建物占有map
                for( int j = 0; j < BattleBuildingMapInfo.BUILDING_REGION; j++ ) {
                    // The footprint reaches from the building's cell toward positive x and z: a
                    // building at cell (10, 20) marks x 10 to 17 and z 20 to 27.
                    this.SetPropertyMapFlag( x, z+j, (byte)attr );
                    this.SetPropertyMapFlag( x+1, z+j, (byte)attr );
                    this.SetPropertyMapFlag( x+2, z+j, (byte)attr );
                    this.SetPropertyMapFlag( x+3, z+j, (byte)attr );
                    this.SetPropertyMapFlag( x+4, z+j, (byte)attr );
                    this.SetPropertyMapFlag( x+5, z+j, (byte)attr );
                    this.SetPropertyMapFlag( x+6, z+j, (byte)attr );
                    this.SetPropertyMapFlag( x+7, z+j, (byte)attr );
                }

                // ビルド不可領域
                ox = x - 3;
                // The CantBuild square is 7 cells wide centred on the building's cell, so cell
                // (10, 20) gives x 7 to 13 and z 17 to 23.
                oz = z - 3;
                for( int j = 0; j < (BattleBuildingMapInfo.BUILDING_REGION-1); j++ ) {
                    this.SetPropertyMapFlag( ox, oz+j, (byte) BattleBuildingMapInfo.PropertyMapFlag.CantBuild );
                    this.SetPropertyMapFlag( ox+1, oz+j, (byte) BattleBuildingMapInfo.PropertyMapFlag.CantBuild );
                    this.SetPropertyMapFlag( ox+2, oz+j, (byte) BattleBuildingMapInfo.PropertyMapFlag.CantBuild );
                    this.SetPropertyMapFlag( ox+3, oz+j, (byte) BattleBuildingMapInfo.PropertyMapFlag.CantBuild );
                    this.SetPropertyMapFlag( ox+4, oz+j, (byte) BattleBuildingMapInfo.PropertyMapFlag.CantBuild );
                    this.SetPropertyMapFlag( ox+5, oz+j, (byte) BattleBuildingMapInfo.PropertyMapFlag.CantBuild );
                    this.SetPropertyMapFlag( ox+6, oz+j, (byte) BattleBuildingMapInfo.PropertyMapFlag.CantBuild );
                }
            }
        }

        /// <summary>
        /// Marks a map cell Visible when the eyesight grid cell at the same relative position is
        /// visible for this group. With 100 map columns and 50 eyesight columns, map x 37 reads
        /// eyesight x (int)(50 * 0.37) = 18.
        /// </summary>
        private void UpdatePropertyMapEyeSight()
        {
            BattleEyeSightModel.EyeSightInfo esInfo = BattleEyeSightModel.EyeSightInfos[this.groupId];
            int mapMassWidth = BattleModel.BattleMapModel.MapMassWidth;
            int mapMassHeight = BattleModel.BattleMapModel.MapMassHeight;
            int eyesightMassWidth = BattleModel.BattleMapModel.EyesightMassWidth;
            int eyesightMassHeight = BattleModel.BattleMapModel.EyesightMassHeight;
            for( int z = 0; z < mapMassHeight; z++ ) {
                for( int x = 0; x < mapMassWidth; x++ ){
                    int eyeSightX = (int)( eyesightMassWidth * ( (float)x / (float)mapMassWidth ) );
                    int eyeSightZ = (int)( eyesightMassHeight * ( (float)z / (float)mapMassHeight ) );
                    if ( esInfo.GetBlockStatus( eyeSightX, eyeSightZ, BattleEyeSightModel.EyeSightInfo.BlockStatus.Visible ) )
                    {
                        this.propertyMap[ x, z ] |= (byte) BattleBuildingMapInfo.PropertyMapFlag.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Visibility is set first; then building models and resource lands add their flags, and
        /// ORing means the order of the two building passes does not change the final bits.
        /// </summary>
        private void UpdatePropertyMap()
        {
             UpdatePropertyMapEyeSight();
             this.UpdatePropertyMapBuildings<BattleModel.BattleBuildingModel>(BattleModel.BattleBuildingModel.BuildingModels);
             this.UpdatePropertyMapBuildings<BattleModel.BattleResourceLandModel>(BattleModel.BattleResourceLandModel.ResourceLands);
        }

        /// <summary>
        /// Gives each entry the percent for its type and sorts the list in ascending order;
        /// List.Sort is not stable, so the order of entries with equal percents is not fixed.
        /// </summary>
        private void SetBuildParameters( float buildFlontlinePercent, float buildWatchtowerPercent, float buildSiegeworkshopPercent, float buildResourceBuildingPercent ) {
            for ( int i = 0, cnt = this.buildParameterList.Count; i < cnt; i++ ) {
                BuildParameter elem = this.buildParameterList[i];
                switch ( elem.BuildingType ) {
                case Sisters.BattleBuildingType.frontline:
                    elem.percent = buildFlontlinePercent;
                    break;
                case Sisters.BattleBuildingType.watchtower:
                    elem.percent = buildWatchtowerPercent;
                    break;
                case Sisters.BattleBuildingType.siege_workshop:
                    elem.percent = buildSiegeworkshopPercent;
                    break;
                case Sisters.BattleBuildingType.resource_building:
                    elem.percent = buildResourceBuildingPercent;
                    break;
                }
            }
            this.buildParameterList.Sort( BuildParameterCompare );
        }

        /// <summary>
        /// Compares by percent so the smallest value comes first.
        /// </summary>
        private static int BuildParameterCompare(BuildParameter a, BuildParameter b)
        {
            return a.percent.CompareTo( b.percent );
        }

        /// <summary>
        /// 指定した位置付近にある地面の中に指定したAreaTypeのエリアが見つかるかどうか
        /// </summary>
        private bool IsEnableMapArea( Vector3 position )
        {
            // Succeeds only when at least one node is returned and every node lies in
            // AOEPath.EnableArea; a null or empty result counts as unusable.
            List<Pathfinding.GraphNode> nodes = AOEPathFinder.Instance.GetNearNodes(position);
            if( ( nodes != null ) && ( 0 < nodes.Count ) )
            {
                for( int i=0,max=nodes.Count; i<max; i++ )
                {
                    if( nodes[i].Area != AOEPath.EnableArea )
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
