/*
 * Checks user-entered text for banned words and length before it is used as chat, bulletin or name
 * text. GetPublicTextStatus is the shared first stage: it checks the banned-word repository, then
 * the minimum length on the trimmed text. Texting masks banned words with asterisks and applies a
 * per-type maximum length. Naming also rejects newlines. Lengths are counted in text elements
 * after trimming, and results are mutable objects the later stages adjust.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DataModel;

namespace DataModelImplements
{
    public class TextService : ITextService
    {
        const int PUBLIC_TEXT_LENGTH_MIN = 1;

        /// <summary>
        /// A limit of 0 means no maximum; a TextType missing from this table makes the lookup throw
        /// KeyNotFoundException.
        /// </summary>
        Dictionary<TextType, int> TEXTING_LENGTH_MAX = new Dictionary<TextType, int> {
            { TextType.DEFAULT, 0 },
            { TextType.ALLIANCE_BBS, 140 },
            { TextType.ALLIANCE_RECRUIT_COMMENT, 120 },
            { TextType.KMS_CHAT_COMMENT, 120 },
        };
        ReadOnlyCollection<string> NAMING_NGWORD_LIST = Array.AsReadOnly(new string[]{ "\n" });

        public TextService()
        {
        }

        public int GetTextLength(string text)
        {
            // Trimming first means surrounding whitespace is not counted; text made only of
            // whitespace gives 0.
            text = text.Trim();
            var si = new System.Globalization.StringInfo(text);
            // Counts text elements, not chars, so a letter with a combining accent counts as 1.
            return si.LengthInTextElements;
        }

        public int GetMaxTextLength(TextType textType)
        {
            return TEXTING_LENGTH_MAX[textType];
        }

        public ITextStatusResult GetTextingStatus(string text, DataModel.TextType type = TextType.DEFAULT)
        {
            var result = GetPublicTextStatus(text);

            if (result.Status == TextStatus.NGWORD) {
                // Banned-word text keeps its NGWORD status but comes back with every banned word
                // masked in FinalText.
                result.FinalText = ConvertNGWordAtAsterisk(result.FinalText);
                return result;
            }
            if (result.Status != TextStatus.AVAILABLE) {
                return result;
            }

            var lenMax = TEXTING_LENGTH_MAX[type];
            if (lenMax > 0) {
                // Length is measured on the trimmed text; a 141-element ALLIANCE_BBS post becomes
                // LONG.
                var len = GetTextLength(result.FinalText);
                if (len > lenMax) {
                    result.Status = TextStatus.LONG;
                    return result;
                }
            }

            return result;
        }

        public ITextStatusResult GetNamingStatus(string name)
        {
            var result = GetPublicTextStatus(name);

            if (result.Status != TextStatus.AVAILABLE) {
                return result;
            }

            foreach (var word in NAMING_NGWORD_LIST) {
                // The check runs on the untrimmed name, so a name ending in a newline is rejected
                // even though FinalText was trimmed.
                if (name.Contains(word)) {
                    result.Status = TextStatus.NGWORD;
                    return result;
                }
            }

            return result;
        }


        private TextStatusResult GetPublicTextStatus(string text)
        {
            var sourceText = text;
            // SourceText keeps the raw input and FinalText the trimmed one; the banned-word lookup
            // uses the raw text but the reported word comes from the trimmed text.
            var takedText = text.Trim();

            if (G.ngWordMRepos.Contains(text)) {
                return new TextStatusResult(TextStatus.NGWORD, sourceText, takedText, GetNGWord(takedText));
            }

            var len = GetTextLength(text);
            // Text that is empty after trimming is reported as SHORT.
            if (len < PUBLIC_TEXT_LENGTH_MIN) {
                return new TextStatusResult(TextStatus.SHORT, sourceText, takedText, String.Empty);
            }

            return new TextStatusResult(TextStatus.AVAILABLE, sourceText, takedText, String.Empty);
        }

        private string ConvertNGWordAtAsterisk(string text)
        {
            var ngWordMasters = G.ngWordMRepos.NgWordMasters;
            var comp = StringComparison.OrdinalIgnoreCase;

            for (int i = 0; i < ngWordMasters.Length; i++) {
                // Matching ignores case, but Replace is ordinal, so only the casing actually found
                // is replaced each time.
                var sIdx = text.IndexOf(ngWordMasters[i].word, comp);
                if (sIdx >= 0) {
                    var ngWord = text.Substring(sIdx, ngWordMasters[i].word.Length);
                    text = text.Replace(ngWord, SetAsterisk(ngWordMasters[i].word));
                    // The same word is retried until it is no longer found, catching other
                    // casings. With the word bad, Bad and BAD become *** and BAD, then *** and
                    // ***.
                    i--;
                }
            }

            return text;
        }

        private string SetAsterisk(string ngword)
        {
            var asterisk = String.Empty;
            for (var i = 0; i < ngword.Length; i++) {
                // One asterisk per UTF-16 char of the word, so a three-letter word becomes three
                // asterisks.
                asterisk += "*";
            }
            return asterisk;
        }

        private string GetNGWord(string text)
        {
            var ngWordMasters = G.ngWordMRepos.NgWordMasters;
            var comp = StringComparison.OrdinalIgnoreCase;

            for (int i = 0; i < ngWordMasters.Length; i++) {
                var sIdx = text.IndexOf(ngWordMasters[i].word, comp);
                if (sIdx >= 0) {
                    // Returns the first listed word found, as it appears in the text, or an empty
                    // string when none is found.
                    return text.Substring(sIdx, ngWordMasters[i].word.Length);
                }
            }

            return String.Empty;
        }

    
        /// <summary>
        /// The setters are public so the status checks above can change Status and FinalText after
        /// the result is created.
        /// </summary>
        private class TextStatusResult : ITextStatusResult
        {
            public TextStatusResult(TextStatus status, string sourceText, string finalText, string includedNgWord)
            {
                Status = status;
                SourceText = sourceText;
                FinalText = finalText;
                IncludedNgWord = includedNgWord;
            }

            public TextStatus Status {
                get;
                set;
            }

            public string SourceText {
                get;
                set;
            }

            public string FinalText {
                get;
                set;
            }
            public string IncludedNgWord {
                get;
                set;
            }
        }
    }
}
