using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// A nationality an alliance can carry, from country_m.
    /// </summary>
    public class Country : ICountry
    {
        private readonly CountryMaster master;

        public Country(CountryMaster master)
        {
            this.master = master;
        }

        public int Id { get { return master.id; } }
        public string SymbolGraphic { get { return master.symbol_graphic; } }
    }
}
