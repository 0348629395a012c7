/*
 * Outcome of a text check: a status, the source and final text, and any NG word found.
 */
using Sisters;

namespace DataModel
{
	public enum TextStatus
	{
		AVAILABLE,
		SHORT,
		LONG,
		NGWORD
	}

	public interface ITextStatusResult
	{
		TextStatus Status {get;}
		string SourceText {get;}
		string FinalText {get;}
		string IncludedNgWord {get;}
	}
}
