using System;
using System.Collections.Generic;

namespace Jackpot.Network
{
	/// <summary>
	/// One HTTP call to a full URL. Send runs it on a WebClient (with RetryCount retries and the
	/// Timeout) and, once it is over, calls ResponseHandler for a 2xx reply and ErrorHandler for
	/// anything else, both from the main thread's Update. The same request may be sent again, for
	/// example from its ErrorHandler.
	/// </summary>
	public class HTTPRequest
	{
		private const int DefaultRetryCount = 3;
		private const float DefaultTimeout = 30f;

		private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		private readonly Dictionary<string, List<string>> bodies = new Dictionary<string, List<string>>();
		private byte[] rawBody;

		public HTTPRequest(string url, HTTPMethod method, HTTPRequestType type)
		{
			Uri = new Uri(url);
			Method = method;
			RequestType = type;
			RetryCount = DefaultRetryCount;
			Timeout = DefaultTimeout;
		}

		public event Action<HTTPRequest, HTTPResponse> ResponseHandler;

		public event Action<HTTPRequest, HTTPResponse> ErrorHandler;

		public Uri Uri { get; private set; }

		public HTTPMethod Method { get; private set; }

		public HTTPRequestType RequestType { get; private set; }

		/// <summary>
		/// How many times a request that got no reply (no connection, timeout) is sent again before
		/// it counts as failed.
		/// </summary>
		public int RetryCount { get; set; }

		/// <summary>
		/// Seconds to wait for each attempt, cut down to Config.MaxTimeout.
		/// </summary>
		public float Timeout { get; set; }

		/// <summary>
		/// Where a Download request writes the body.
		/// </summary>
		public string FileName { get; set; }

		internal Dictionary<string, string> Headers {
			get { return headers; }
		}

		public void SetHeader(string name, string value)
		{
			headers[name] = value;
		}

		/// <summary>
		/// Adds a form field; the same key may be given several values.
		/// </summary>
		public void AddBody(string key, string value)
		{
			List<string> values;
			if (!bodies.TryGetValue(key, out values)) {
				values = new List<string>();
				bodies.Add(key, values);
			}
			values.Add(value);
		}

		public Dictionary<string, List<string>> GetAllBodies()
		{
			return bodies;
		}

		/// <summary>
		/// A raw body is sent as it is, in place of the form fields.
		/// </summary>
		public void SetRawBody(byte[] body)
		{
			rawBody = body;
		}

		public byte[] GetRawBody()
		{
			return rawBody;
		}

		public void Send()
		{
			WebClient.Create(this);
		}

		/// <summary>
		/// Called on the main thread by the WebClient that ran this request.
		/// </summary>
		internal void OnFinished(WebClient client)
		{
			var handler = client.Error == null ? ResponseHandler : ErrorHandler;
			if (handler != null) {
				handler(this, client.Response);
			}
		}
	}
}
