using System;
using System.Collections.Generic;

namespace Jackpot.Network
{
	/// <summary>
	/// What came back for a request. A reply with an HTTP error status has its status, headers and
	/// text but no ErrorText; ErrorText is set only when no reply came (no connection, timeout).
	/// </summary>
	public class HTTPResponse
	{
		internal HTTPResponse(HTTPStatus status, Dictionary<string, string> headers, string text, string errorText)
		{
			Status = status;
			Headers = headers ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			Text = text ?? string.Empty;
			ErrorText = errorText;
		}

		public HTTPStatus Status { get; private set; }

		/// <summary>
		/// Header names compare case-insensitively, as HTTP has it.
		/// </summary>
		public Dictionary<string, string> Headers { get; private set; }

		/// <summary>
		/// The body as UTF-8 text; empty for a download, whose body went to the request's FileName.
		/// </summary>
		public string Text { get; private set; }

		public string ErrorText { get; private set; }

		public bool HasErrorText {
			get { return !string.IsNullOrEmpty(ErrorText); }
		}

		internal bool IsSuccess {
			get { return (int)Status >= 200 && (int)Status < 300; }
		}
	}
}
