/*
 * A treasure pin: a long ID, element type, amount and campaign category.
 */
using Sisters;



namespace DataModel{
	public interface IWorldMapTreasure : IWorldMapPin{


		long ID {get;}
		GameElementType GameElementType {get;}
		int Amount {get;}
		int CampaignCategoryId {get;}
	}
}
