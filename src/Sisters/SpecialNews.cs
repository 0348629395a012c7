/*
 * Describes one news entry: a link type, an optional url, a graphic, optional term bounds, display
 * bounds and optional text, converted to and from a dictionary under the field names. The
 * dictionary constructor uses the nullable parsers for the optional fields, and Serialize writes
 * them back as null when unset. HasUrl combines the link type with the url so callers can tell
 * whether the entry links to a url.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class SpecialNews : IDLiteBase {
        public int id;
        public SpecialNewsLinkType link;
        public string url;
        public string graphic;
        /// <summary>
        /// term_start and term_end are long? and may be null, unlike the int display_start and
        /// display_end.
        /// </summary>
        public long? term_start;
        public long? term_end;
        public int display_start;
        public int display_end;
        public string message;
        public string title;

        public SpecialNews(int id, SpecialNewsLinkType link, string url, string graphic, long? term_start, long? term_end, int display_start, int display_end, string message, string title) {
            this.id = id;
            this.link = link;
            this.url = url;
            this.graphic = graphic;
            this.term_start = term_start;
            this.term_end = term_end;
            this.display_start = display_start;
            this.display_end = display_end;
            this.message = message;
            this.title = title;
        }

        public SpecialNews(Dictionary<string, object> dict) {
            id = ParseInt(GetItem(dict, "id"));
            // The int is cast to SpecialNewsLinkType without a check, so an undefined number is
            // kept as is.
            link = (SpecialNewsLinkType)ParseInt(GetItem(dict, "link"));
            url = ParseNullableString(GetItem(dict, "url"));
            // graphic is read with ParseString, while url, message and title use
            // ParseNullableString.
            graphic = ParseString(GetItem(dict, "graphic"));
            term_start = ParseNullableLong(GetItem(dict, "term_start"));
            term_end = ParseNullableLong(GetItem(dict, "term_end"));
            display_start = ParseInt(GetItem(dict, "display_start"));
            display_end = ParseInt(GetItem(dict, "display_end"));
            message = ParseNullableString(GetItem(dict, "message"));
            title = ParseNullableString(GetItem(dict, "title"));
        }

        public override string ToString() {
            return "SpecialNews(id=" + id + ", link=" + link + ", url=" + url + ", graphic=" + graphic + ", term_start=" + term_start + ", term_end=" + term_end + ", display_start=" + display_start + ", display_end=" + display_end + ", message=" + message + ", title=" + title + ")";
        }

        public override Dictionary<string, object> Serialize() {
            var serialized = new Dictionary<string, object> {
                {"id", id},
                {"link", (int)link},
                {"url", url},
                {"graphic", graphic},
                {"term_start", term_start},
                {"term_end", term_end},
                {"display_start", display_start},
                {"display_end", display_end},
                {"message", message},
                {"title", title},
			};
            return serialized;
        }

        public bool HasUrl
        {
            get
            {
                // True only when link is SpecialNewsLinkType.url and Url is neither null nor
                // empty; for example, link set to url with url "" gives false, and so does a
                // non-empty url under another link type.
                return link == SpecialNewsLinkType.url && !string.IsNullOrEmpty(Url);
            }
        }

        public string Url
        {
            get
            {
                return url;
            }
        }
    }
}
