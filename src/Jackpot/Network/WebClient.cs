/*
 * Sends one HTTPRequest through a shared HttpClient on a thread-pool task that Create starts. It
 * retries while the reply carries error text, making up to RetryCount extra attempts. Each attempt
 * has its own timeout capped by Config.MaxTimeout. A successful download streams its body to a
 * file; any other body is read as UTF-8 text. When done, the task sets Error and Response, marks
 * Completed and posts request.OnFinished to MainThreadDispatcher, so the request's handler runs on
 * the main thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Jackpot.Network
{
	/// <summary>
	/// Runs one request over HTTP on a background task as soon as it is created. Completed turns
	/// true when the task is over; Error is then null for a 2xx reply and describes the failure
	/// otherwise. The request's handlers are called afterwards from the main thread's Update.
	/// </summary>
	public class WebClient
	{
		/// <summary>
		/// Infinite here because each attempt cancels itself through its own
		/// CancellationTokenSource in SendOnce.
		/// </summary>
		private static readonly HttpClient http = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		private readonly HTTPRequest request;
		/// <summary>
		/// Volatile so that the main thread polling Completed sees the write made on the background
		/// task.
		/// </summary>
		private volatile bool completed;

		private WebClient(HTTPRequest request)
		{
			this.request = request;
		}

		public static WebClient Create(HTTPRequest request)
		{
			// Set up before the task starts, because Run posts its result through the dispatcher.
			MainThreadDispatcher.Initialize();
			var client = new WebClient(request);
			Task.Run(() => client.Run());
			return client;
		}

		public bool Completed {
			get { return completed; }
		}

		public Exception Error { get; private set; }

		public HTTPResponse Response { get; private set; }

		private async Task Run()
		{
			try {
				for (int attempt = 0; ; attempt++) {
					Response = await SendOnce();
					// Only replies with error text, such as timeouts and transport failures, are
					// retried; an HTTP error status is not. With RetryCount 2 there are at most
					// three attempts, numbered 0, 1 and 2.
					if (!Response.HasErrorText || attempt >= request.RetryCount) {
						break;
					}
				}
				if (Response.HasErrorText) {
					Error = new Exception(Response.ErrorText);
				} else if (!Response.IsSuccess) {
					// Gives the status as a number followed by its HTTPStatus name.
					Error = new Exception(string.Format("{0} {1}", (int)Response.Status, Response.Status));
				}
			} catch (Exception e) {
				// Failures that SendOnce does not turn into replies, such as file errors, land
				// here with status 0 and the exception's message as the error text.
				Error = e;
				Response = new HTTPResponse(0, null, null, e.Message);
			}
			completed = true;
			MainThreadDispatcher.Post(() => request.OnFinished(this));
		}

		private async Task<HTTPResponse> SendOnce()
		{
			// A timeout of zero or less means the maximum. With MaxTimeout 30, a Timeout of 5
			// gives 5 seconds and a Timeout of 60 gives 30.
			float seconds = request.Timeout > 0f ? Math.Min(request.Timeout, Config.MaxTimeout) : Config.MaxTimeout;
			using (var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(seconds)))
			using (var message = BuildMessage()) {
				try {
					// ResponseHeadersRead returns as soon as the headers arrive, so the body read
					// below is still bounded by the cancel token's timeout.
					using (var reply = await http.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancel.Token)) {
						var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						foreach (var header in reply.Headers.Concat(reply.Content.Headers)) {
							// The dictionary ignores the case of names, so Content-Type and
							// content-type share one entry. Multiple values of one header are
							// joined with commas.
							headers[header.Key] = string.Join(", ", header.Value);
						}
						string text = null;
						// A failed download keeps its body as text and never writes the file.
						if (request.RequestType == HTTPRequestType.Download && reply.IsSuccessStatusCode) {
							string directory = Path.GetDirectoryName(Path.GetFullPath(request.FileName));
							Directory.CreateDirectory(directory);
							using (var file = File.Create(request.FileName)) {
								await reply.Content.CopyToAsync(file, cancel.Token);
							}
						} else {
							text = Encoding.UTF8.GetString(await reply.Content.ReadAsByteArrayAsync(cancel.Token));
						}
						return new HTTPResponse((HTTPStatus)(int)reply.StatusCode, headers, text, null);
					}
				} catch (OperationCanceledException) {
					// Only the per-attempt token can cancel here, so this marks a timeout. It
					// carries error text and is therefore retried.
					return new HTTPResponse(HTTPStatus.RequestTimeout, null, null, "Request timeout");
				} catch (HttpRequestException e) {
					return new HTTPResponse(0, null, null, e.Message);
				}
			}
		}

		private HttpRequestMessage BuildMessage()
		{
			var method = request.Method == HTTPMethod.Get ? HttpMethod.Get : request.Method == HTTPMethod.Put ? HttpMethod.Put : HttpMethod.Post;
			var message = new HttpRequestMessage(method, request.Uri);
			var bodies = request.GetAllBodies();
			// A raw body takes precedence over form fields. For form fields, each value of a
			// multi-valued field becomes its own key=value pair.
			if (request.GetRawBody() != null) {
				message.Content = new ByteArrayContent(request.GetRawBody());
				message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
			} else if (bodies.Count > 0) {
				message.Content = new FormUrlEncodedContent(bodies.SelectMany(pair => pair.Value.Select(value => new KeyValuePair<string, string>(pair.Key, value))));
			}
			foreach (var header in request.Headers) {
				// Headers that the request headers reject, such as Content-Type, are moved onto
				// the content and replace its value. When there is no body, they are dropped.
				if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null) {
					message.Content.Headers.Remove(header.Key);
					message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			return message;
		}
	}
}
