/*
 * Text checks for player input: length counting, a maximum length per TextType, and status results
 * for free text and for names. GetTextingStatus uses TextType.DEFAULT when no type is given.
 */
using Sisters;

namespace DataModel
{
	public enum TextType
	{
		DEFAULT,
		ALLIANCE_BBS,
		ALLIANCE_RECRUIT_COMMENT,
		KMS_CHAT_COMMENT//KMS仕様につき1コメント方式
	}

	public enum InformationSendMessageStatus
	{
		AVAILABLE,
		NG_WORD
	}
	public interface ITextService
	{
		int GetTextLength(string text);
		int GetMaxTextLength(TextType textType);
		ITextStatusResult GetTextingStatus(string text, TextType type = TextType.DEFAULT);
		ITextStatusResult GetNamingStatus(string text);
	}
}
