/*
 * One deck with a long ID, a name, and accessors for its heroes, troops and hero soldiers.
 */
using System.Collections.Generic;

namespace DataModel
{
    // デッキ

    public interface IDeck
    {
        long ID { get; }
        string Name { get; }
        IHero[] GetHeroes();
        DataModel.TroopsClasses.Troop[] GetTroops();
        IList<IHeroSoldier> GetHeroSoldiers();
    }
}
