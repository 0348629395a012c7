/*
 * Exposes an int ID and the name of a symbol graphic.
 */
namespace DataModel
{
    // 国・文明に関する
    public interface ICountry
    {
        int Id { get; }
        string SymbolGraphic { get; }
    }
}
