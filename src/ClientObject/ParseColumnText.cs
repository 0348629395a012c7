/*
 * Turns a ParseColumn value into its enum member name string.
 */
using System;

namespace ClientObject
{
    internal static class ParseColumnText
    {
        public static string ColumnName(this ParseColumn parseColumn)
        {
            return Enum.GetName(typeof(ParseColumn), parseColumn);
        }
    }
}
