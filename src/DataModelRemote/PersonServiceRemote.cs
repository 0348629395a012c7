/*
 * Deck request objects: one holds the decks to set, and the other is an empty request for enabling
 * a deck page purchase.
 */
using Sisters;
using System.Collections.Generic;

namespace DataModelRemote
{
	public class DeckSetRequest
	{
		public readonly List<PersonBattleDeck> Decks;

		public DeckSetRequest(List<PersonBattleDeck> decks)
		{
			Decks = decks;
		}
	}

	public class DeckBuyEnablePageRequest
	{
	}
}
