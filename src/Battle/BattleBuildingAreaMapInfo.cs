/*
 * Keeps a danger score from 0 to 100 for one map cell, as seen by one group. Each Update
 * recomputes building danger from scratch and adds it to a running variation danger. Nearby enemy
 * heroes and weapons raise the variation danger on every call, and it falls by 3 per call. Both
 * values are clamped, and the total is bucketed into five levels. The score is read from the
 * static model lists of buildings, heroes and weapons, so its value depends on how often Update is
 * called.
 */
using System;

using Sisters;
using UnityEngine;
using BattleModel;

namespace Battle
{
	public class BattleBuildingAreaMapInfo
	{
		private int groupId;
		private int buildingDanger;
		private int variationDanger;
		private bool isSafety;

		public BattleBuildingAreaMapInfo( int groupId, int x, int y )
		{
			this.groupId = groupId;
			this.X = x;
			this.Y = y;
			// A fresh cell starts at 70 in both Danger and variationDanger, so it reads as level3
			// until its first Update.
			this.Danger = 70;
			this.buildingDanger = 0;
			this.variationDanger = 70;
		}

		public BattleConst.BuildingDangerType DangerType { get; private set; }
		public int Danger { get; private set; }
		public int X { get; private set; }
		public int Y { get; private set; }

		public void Update()
		{
			// Building danger replaces the previous value, but hero and weapon danger add onto
			// variationDanger, so a unit that stays near the cell pushes the score up over several
			// calls.
			this.buildingDanger = CalculateBuildingDanger();
			this.variationDanger += CalculateHeroDanger();
			this.variationDanger += CalculateWeaponDanger();
			if ( this.isSafety )
			{
				this.variationDanger += -3;
			}
			else
			{
				this.variationDanger += -3;
			}

			// isSafety is set once variationDanger drops below zero, and no shown code clears it.
			if ( !this.isSafety && this.variationDanger < 0 ) 
			{
				this.isSafety = true;
			}

			// 0以下にはなるはずないので、一応MinMaxの範囲に入ってるかチェックしておく
			this.variationDanger = this.variationDanger > 0 ? System.Math.Min( 100, this.variationDanger ) : 0; 
			// Building danger can be negative when own buildings are near. For example, an own
			// frontline gives -30, and with variation 20 the sum is -10, which the next line
			// clamps to 0. In the other direction, variation 100 plus an enemy garrison at 100
			// gives 200, which is capped at 100.
			this.Danger = this.buildingDanger + this.variationDanger;
			// 0以下にはなるはずないので、一応MinMaxの範囲に入ってるかチェックしておく
			this.Danger = this.Danger > 0 ? System.Math.Min( 100, this.Danger ) : 0; 
			this.DangerType = ConvertDangerType( this.Danger );
		}

		/// <summary>
		/// Cell coordinates are scaled by 10 into world units. Only x and z are compared, so height
		/// is ignored.
		/// </summary>
		private bool CheckDistance( BattleModel.BattleBasicModel model )
		{
			var x = this.X * 10f;
			var z = this.Y * 10f;

			// For buildings, a 300-wide square around the cell is tested against an 80-radius
			// sphere at the building position.
			if ( model is BattleModel.BattleBuildingModel )
			{
				// 建物は3x3マス分固定
				return Utility.CheckCollisionSquareToSphere( new Vector3( x, 0, z ), 300, model.Position, 80 );
			}

			x = x - model.Position.x;
			z = z - model.Position.z;
			float sqrm = x*x + z*z;
			// 90000 is 300 squared, so other units count when they are within 300 world units,
			// tested without a square root.
			float sqre = 90000f;
			return sqrm < sqre;
		}

		// AIが計算する最大建物危険度: 100
		private int CalculateBuildingDanger()
		{
			int danger = 0;
			var buildingModels = BattleModel.BattleBuildingModel.BuildingModels;
			for ( int i = 0, count = buildingModels.Count; i < count; i++ )
			{
				var buildingModel = buildingModels[ i ];
				// Unfinished buildings add nothing. An own building lowers danger, while an enemy
				// building raises it, so the sum can go below zero.
				if ( !buildingModel.IsCompletion() ) continue;
				if ( !CheckDistance( buildingModel ) ) continue;

				var isSameGroup = buildingModel.IsSameGroup( this.groupId );
				var param = buildingModel.BuildingParameter;
				switch ( param.buildingType )
				{
					case BattleBuildingType.garrison: // 本陣　
						danger += isSameGroup ? 0 : 100;
						break;
					case BattleBuildingType.frontline: // 前線基地
						danger += isSameGroup ? -30 : 60;
						break;
					case BattleBuildingType.watchtower: // 見張り塔
						danger += isSameGroup ? -10 : 20;
						break;
					case BattleBuildingType.siege_workshop: // 攻城兵器舎
						danger += isSameGroup ? -15 : 30;
						break;
				}
			}

			return danger;
		}

		// AIが計算するヒーロー危険度: 50
		private int CalculateHeroDanger()
		{
			int danger = 0;
			var heroModels = BattleModel.BattleHeroModel.HeroModels;
			for ( int i = 0, count = heroModels.Count; i < count; i++ )
			{
				var heroModel = heroModels[ i ];
				// Only sortied heroes count. Each enemy hero in range adds 10 per Update call, and
				// own heroes add nothing.
				if ( !heroModel.IsSortying() ) continue;
				if ( !CheckDistance( heroModel ) ) continue;

				var isSameGroup = heroModel.IsSameGroup( this.groupId );
				danger += isSameGroup ? 0 : 10;
			}
			return danger;
		}

		// AIが計算する最大兵器危険度: 30
		private int CalculateWeaponDanger()
		{
			int danger = 0;
			var weaponModels = BattleModel.BattleWeaponModel.WeaponModels;
			for ( int i = 0, count = weaponModels.Count; i < count; i++ )
			{
				var weaponModel = weaponModels[ i ];
				// Only sortied weapons count, and own weapons add nothing. Weapon categories
				// outside the four listed also add nothing.
				if ( !weaponModel.IsSortying() ) continue;
				if ( !CheckDistance( weaponModel ) ) continue;

				var isSameGroup = weaponModel.IsSameGroup( this.groupId );
				var param = weaponModel.WeaponParam;
				switch ( param.WeaponCategory )
				{
					case WeaponSiegeCategory.cannon: // カノン砲
						danger += isSameGroup ? 0 : 15;
						break;
					case WeaponSiegeCategory.mangonel: // マンゴネル
						danger += isSameGroup ? 0 : 15;
						break;
					case WeaponSiegeCategory.ram: // 破城槌
						danger += isSameGroup ? 0 : 15;
						break;
					case WeaponSiegeCategory.scorpion: // スコールピオン
						danger += isSameGroup ? 0 : 10;
						break;
				}
			}
			return danger;
		}

		/// <summary>
		/// Bounds are inclusive: 10 gives level1, 11 to 35 give level2, 36 to 70 give level3, 71 to
		/// 90 give level4, and 91 or more gives level5.
		/// </summary>
		private BattleConst.BuildingDangerType ConvertDangerType( int danger )
		{
			if ( danger <= 10 )
			{
				return BattleConst.BuildingDangerType.level1;
			}
			else if ( danger <= 35 )
			{
				return BattleConst.BuildingDangerType.level2;
			}
			else if ( danger <= 70 )
			{
				return BattleConst.BuildingDangerType.level3;
			}
			else if ( danger <= 90 )
			{
				return BattleConst.BuildingDangerType.level4;
			}
			else
			{
				return BattleConst.BuildingDangerType.level5;
			}
		}
	}
}
