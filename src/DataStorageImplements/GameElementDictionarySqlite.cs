/*
 * Maps game element types to localized display names and to icon asset names using two fixed
 * tables of strings. The constructor ignores its connection, so nothing is read from the database.
 * Names pass a dictionary key through Localizer.Translate, while graphics return the icon name as
 * is. Types outside the nine handled throw ArgumentException, and GetDescription throws for every
 * type.
 */
using System;
using Sisters;
using DataStorage;

namespace DataStorageImplements
{
	/// <summary>
	/// マスター.
	/// </summary>
	public class GameElementDictionarySqlite : GameElementDictionaryBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataStorageImplements.GameElementDictionarySqlite"/> class.
		/// </summary>
		public GameElementDictionarySqlite(SqliteConnection conn)
		{
			
		}
		
		/// <summary>
		/// 名前辞書キー
		/// </summary>
		private static string DIC_FOOD = "DIC_TERM_FOOD";
		/// <summary>
		/// GetName passes each key to Localizer.Translate. Money uses the gem key and civilization
		/// point uses the technology-point key, so the enum name and the key do not always match.
		/// </summary>
		private static string DIC_GOLD = "DIC_TERM_GOLD";
		private static string DIC_WOOD = "DIC_TERM_WOOD";
		private static string DIC_STONE = "DIC_TERM_STONE";
		private static string DIC_SOCIAL_POINT = "DIC_TERM_SOCIAL_POINTS";
		private static string DIC_PROOF_POINT = "DIC_TERM_PROOF_POINTS";
		private static string DIC_MONEY = "DIC_TERM_GEM";
		private static string DIC_ALLIANCE_POINT = "DIC_TERM_ALLIANCE_POINTS";
		private static string DIC_CIVILIZATION_POINT = "DIC_TERM_TECHNOLOGY_POINT";
		
		/// <summary>
		/// アイコン名
		/// </summary>
		private static string GRAPHIC_FOOD = "item-food-1";
		/// <summary>
		/// GetGraphic returns these names untranslated. The declaration order does not matter
		/// because the switch matches by case.
		/// </summary>
		private static string GRAPHIC_WOOD = "item-wood-1";
		private static string GRAPHIC_GOLD = "item-gold-1";
		private static string GRAPHIC_STONE = "item-stone-1";
		private static string GRAPHIC_MONEY = "item-gem";
		private static string GRAPHIC_SOCIAL_POINT = "item-point-social";
		private static string GRAPHIC_PROOF_POINT = "item-point-exchange";
		private static string GRAPHIC_ALLIANCE_POINT = "item-point-alliance";
		private static string GRAPHIC_CIVILIZATION_POINT = "item-point-tech";
		
		/// <summary>
		/// 名前を取得する。
		/// </summary>
		/// <returns>The name.</returns>
		/// <param name="type">Type.</param>
		public override string GetName(GameElementType type)
		{
			// Nine types are mapped here. Any other value falls out of the switch to the throw
			// below.
			switch(type)
			{
				case GameElementType.food : 			return Localizer.Translate(DIC_FOOD);
				case GameElementType.gold : 			return Localizer.Translate(DIC_GOLD);
				case GameElementType.wood : 			return Localizer.Translate(DIC_WOOD);
				case GameElementType.stone : 			return Localizer.Translate(DIC_STONE);
				case GameElementType.social_point : 	return Localizer.Translate(DIC_SOCIAL_POINT);
				case GameElementType.proof_point : 		return Localizer.Translate(DIC_PROOF_POINT);
				case GameElementType.civilization_point: return Localizer.Translate(DIC_CIVILIZATION_POINT);
				case GameElementType.money :			return Localizer.Translate(DIC_MONEY);
				case GameElementType.alliance_point :	return Localizer.Translate(DIC_ALLIANCE_POINT);
			}
			// Thrown without a message, so unlike GetGraphic the unhandled type is not named.
			throw new System.ArgumentException();
		}
		
		/// <returns>The description.</returns>
		/// <param name="type">Type.</param>
		public override string GetDescription(GameElementType type)
		{
			// Every type throws here, including those GetName handles.
			throw new System.ArgumentException();
		}
		
		/// <summary>
		/// 画像名を取得する。
		/// </summary>
		/// <returns>The graphic.</returns>
		/// <param name="type">Type.</param>
		public override string GetGraphic(GameElementType type)
		{
			// Covers the same nine types as GetName, so a new enum member needs a case in both
			// switches to avoid an exception.
			switch(type)
			{
				case GameElementType.food : 			return GRAPHIC_FOOD;
				case GameElementType.gold : 			return GRAPHIC_GOLD;
				case GameElementType.wood : 			return GRAPHIC_WOOD;
				case GameElementType.stone : 			return GRAPHIC_STONE;
				case GameElementType.social_point : 	return GRAPHIC_SOCIAL_POINT;
				case GameElementType.proof_point : 		return GRAPHIC_PROOF_POINT;
				case GameElementType.money : 			return GRAPHIC_MONEY;
				case GameElementType.alliance_point : 	return GRAPHIC_ALLIANCE_POINT;
				case GameElementType.civilization_point:return GRAPHIC_CIVILIZATION_POINT;
			}
			// The message carries the type's name to identify which value was not mapped.
			throw new System.ArgumentException("GameElementType is invalid : " + type.ToString());
		}
	}
}
