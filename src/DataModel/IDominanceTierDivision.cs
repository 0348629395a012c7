/*
 * Holds an int DivisionId and a display Name for one division.
 */
namespace DataModel
{
    // ツールで設定された、列強戦のディビジョン情報
    public interface IDominanceTierDivision
    {
        int DivisionId { get; }
        string Name { get; }
    }
}
