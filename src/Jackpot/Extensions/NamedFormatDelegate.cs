/*
 * Formatter signature that takes a prefix, a format string and a string dictionary and returns the
 * result.
 */
using System.Collections.Generic;

namespace Jackpot.Extensions
{
	public delegate string NamedFormatDelegate(string prefix, string formatString, Dictionary<string, string> source);
}
