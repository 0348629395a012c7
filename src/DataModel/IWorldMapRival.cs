/*
 * A rival pin on the world map: the pin position plus the rival's profile, civilization, tier
 * display data, campaign category and an NPC flag.
 */
using Sisters;



namespace DataModel{
	public interface IWorldMapRival : IWorldMapPin{

		int PersonId {get;}
		string Name {get;}
		string IconGraphic {get;}
		int Age {get;}
		int CivilizationId {get;}
		string CivilizationName {get;}
		string TierName {get;}
		string TierClassNumber {get;}
		string TierSpriteName {get;}
		string TierIconSpriteName {get;}
		int CampaignCategoryId {get;}
		bool IsNPC {get;}
	}
}
