/*
 * Builds HMAC-signed HTTP requests to the game's API server and turns the replies into callbacks.
 * Most calls go through Call, which uses SendAPI to send a form POST (CustomizedPost). On a reply,
 * SendAPI checks the response signature, parses the JSON and reads error_code. Call then runs the
 * success callback, a shared error handler, a per-code callback, or throws. Byte uploads instead
 * use a signed PUT (CustomizedPut) whose result is only logged. AccountCreate and AccountTransfer
 * fetch the per-device common key that signs later requests, and keep it in DeviceInfo along with
 * the token and person id.
 */
using System;
using System.Collections.Generic;
using Jackpot.Network;
using MiniJSON;
using System.Linq;
using System.Text;
using UnityEngine;
using Jackpot;
using DataModelImplements;
using DataModelRemote;
using System.Security.Cryptography;
using Sisters;

public class APIServerConnection : IAPIServerConnection
{
	/// <summary>
	/// When false, responses never reset RuntimeClock, even for calls that ask for time sync.
	/// </summary>
	private bool mSetClockToResponse;
	public APIServerConnection(bool setClockToResponse = true)
	{
		this.mSetClockToResponse = setClockToResponse;
	}

	/// <summary>
	/// Form POST whose headers are added only for non-null or non-zero values, so a field left
	/// unset produces no header at all. The signature header is added last so that it covers every
	/// body field.
	/// </summary>
	private class CustomizedPost : Post
	{
		/// <summary>
		/// Holds the exact string that was fed to the HMAC, and is set only when a common key is
		/// given.
		/// </summary>
		public string raw { get; private set; }

		public CustomizedPost(string path, Dictionary<string, string> payload, string token, int personId, string platform, string appversion, LanguageCode language, string osversion, byte[] commonKey, int dbversion)
			: base(path)
		{
			foreach (var param in payload) {
				AddBody(param.Key, param.Value);
			}

			// Added before signing, so updated_at is part of the signed fields alongside the
			// caller's payload.
			AddBody("updated_at", dbversion.ToString());

			if (token != null) {
				SetHeader("X-AUTH-TOKEN", token);
			}

			if (personId != 0) {
				SetHeader("X-PERSON-ID", personId.ToString());
			}

			if (platform != null) {
				SetHeader("X-PLATFORM", platform);
			}

			if (appversion != null) {
				SetHeader("X-APP-VERSION", appversion);
			}

			if (language != LanguageCode.Undefined) {
				SetHeader("X-LANGUAGE", ((int)language).ToString());
			}

			if (osversion != null) {
				SetHeader("X-OS-VERSION", osversion);
			}

			if (commonKey != null) {
				// Uri.AbsolutePath excludes the query string, so the request_id appended by
				// SendAPI is not covered by the signature.
				SetHeader("X-AUTH-SIGNATURE", GenerateRequestSigniture(GetAllBodies(), base.Uri.AbsolutePath, commonKey));
			}
		}

		/// <summary>
		/// Signs the request path plus each body field, sorted by key and joined as key:value with
		/// "_". For example, body {name:a, uuid:x, updated_at:5} at path /api/account/create gives
		/// "name:a_request_path:/api/account/create_updated_at:5_uuid:x". That string is then
		/// passed through Hmac.
		/// </summary>
		string GenerateRequestSigniture(Dictionary<string,List<string>> param, string path, byte[] commonKey)
		{
			string itemSeparator = "_";
			string keyValueSeparator = ":";

			SortedDictionary<string, string> strSigStruct = new SortedDictionary<string, string>();

			strSigStruct.Add("request_path",path);

			//body
			foreach (var item in param) {
				// Each body key must carry exactly one value. Keys are lowercased, so two keys
				// that differ only in case, or a body key named request_path, make Add throw.
				if (item.Value.Count != 1) {
					throw new System.Exception ("invalid body");
				}
				strSigStruct.Add (item.Key.ToLower (), item.Value [0]);
			}

			raw = string.Empty;

			foreach(var item in strSigStruct)
			{
				// The separator goes only between items, never before the first one.
				raw += (raw.Length == 0) ? "" : itemSeparator;
				raw += string.Format("{0}{1}{2}", item.Key, keyValueSeparator, item.Value);
			}

			return Hmac(Encoding.UTF8.GetBytes(raw), commonKey);
		}
	}

	/// <summary>
	/// PUT with a raw byte body. Its signature covers the request path and a SHA-1 hex digest of
	/// the body, not the body bytes themselves.
	/// </summary>
	private class CustomizedPut : HTTPRequest
	{
		public CustomizedPut(string path, byte[] payload, string token, int personId, string platform, string appversion, LanguageCode language, string osversion, byte[] commonKey)
			: base(path, HTTPMethod.Put, HTTPRequestType.Text)
		{
			SetRawBody(payload);
			if (token != null) {
				SetHeader("X-AUTH-TOKEN", token);
			}

			if (personId != 0) {
				SetHeader("X-PERSON-ID", personId.ToString());
			}

			if (platform != null) {
				SetHeader("X-PLATFORM", platform);
			}

			if (appversion != null) {
				SetHeader("X-APP-VERSION", appversion);
			}

			if (language != LanguageCode.Undefined) {
				SetHeader("X-LANGUAGE", ((int)language).ToString());
			}

			if (osversion != null) {
				SetHeader("X-OS-VERSION", osversion);
			}
			if (commonKey != null) {
				SetHeader("X-AUTH-SIGNATURE", GenerateRequestSigniture(GetRawBody(), base.Uri.AbsolutePath, commonKey));
			}
		}

		/// <summary>
		/// The signed string has exactly two items, sorted as "payload_hash:&lt;40 hex
		/// chars&gt;_request_path:&lt;path&gt;".
		/// </summary>
		string GenerateRequestSigniture(byte[] payload, string path, byte[] commonKey)
		{
			string itemSeparator = "_";
			string keyValueSeparator = ":";

			SortedDictionary<string, string> strSigStruct = new SortedDictionary<string, string>();

			strSigStruct.Add("request_path",path);
			string payloadStr = string.Empty;
			using (SHA1CryptoServiceProvider cryptoProvider = new SHA1CryptoServiceProvider()) {
				// Each of the 20 digest bytes becomes two lowercase hex digits, giving 40
				// characters.
				string    hash = string.Join(string.Empty, cryptoProvider.ComputeHash(payload).Select(s => s.ToString("x2")).ToArray());
				payloadStr = hash;
			}
			strSigStruct.Add ("payload_hash", payloadStr);

			string raw = string.Empty;

			foreach(var item in strSigStruct)
			{
				raw += (raw.Length == 0) ? "" : itemSeparator;
				raw += string.Format("{0}{1}{2}", item.Key, keyValueSeparator, item.Value);
			}
			return Hmac(Encoding.UTF8.GetBytes(raw), commonKey);
		}
	}

	#region Error Handling
	/// <summary>
	/// Value sent as X-PLATFORM. The editor reports the Google code, and an unrecognised runtime
	/// platform reports 0.
	/// </summary>
	static public int PlatformCode
	{
		get {
			if (Application.isEditor) {
				return EditorPlatformCode;
			}
			else {
				switch (Application.platform) {
					case RuntimePlatform.IPhonePlayer: return (int)Platform.Apple;
					case RuntimePlatform.Android: return (int)Platform.Google;
					case RuntimePlatform.WindowsPlayer: return (int)Platform.DMM1Chome;
                    case RuntimePlatform.WP8Player: return (int)Platform.DMM1Chome;
					default: return (int)Platform.InvalidPlatform;
				}
			}
		}
	}
	
	static public int EditorPlatformCode
	{
		get { return (int)Platform.Google; }
	}

	/// <summary>
	/// Platform codes sent to the server, numbered as Sisters.PlatformType.
	/// </summary>
	public enum Platform { InvalidPlatform = 0, Apple = 1, Google = 2, DMM1Chome = 3 }

	/// <summary>
	/// The last two members are numbered implicitly, so FailedOnReQuery is 20007 and
	/// InvalidOperation is 20008.
	/// </summary>
	public enum PlatformServiceErrorCode
	{
		BillingNotSupportedErrorCode = 20001,
		FailedOnPrePurchase = 20002,
		DeferredOnPlatformPurchase = 20003,
		FailedOnPlatformPurchase = 20004,
		FailedOnPurchasedRequest = 20005,
		FailedOnPlatformFinishPurchase = 20006,
		FailedOnReQuery,
		InvalidOperation,
	}

	/// <summary>
	/// SendAPI uses the timeout and no-connection codes as the codes for its error dialogs.
	/// </summary>
	public enum HTTPConnectionErrorCode
	{
		/// <summary>
		/// APIと通信ができない
		/// </summary>
		HTTPTimeoutErrorCode = 10001,
		/// <summary>
		/// 通信ができない
		/// </summary>
		HTTPNoConnectionErrorCode = 10002,
		DataDownloadErrorCode = 10003,
		DataInconsistencyErrorCode = 10004,
	}
	#endregion

	/// <summary>
	/// Returns a deferred action for errors that every Call treats the same way, or null so the
	/// caller falls back to its own handling. The data casts assume the server's shape, so a
	/// missing explanation key or a wrong type throws here.
	/// </summary>
	System.Action TryHandleCommonError(ErrorCode errorCode, Dictionary<string, object> data)
	{
		System.Action handled = null;

		switch(errorCode)
		{
		case ErrorCode.FORCE_UPDATE:
			{
				var explanation0 = (Dictionary<string, object>)data["explanation"];
				var description0 = (string)explanation0["description"];

				handled = () => {
					NotificationScreen.ShowForceUpdate(description0);
				};
			}
			break;

		case ErrorCode.MAINTENANCE:
			{
				var explanation1 = (Dictionary<string, object>)data["explanation"];
				var description1 = (string)explanation1["description"];
				// Unboxing to long? gives null when the JSON value is null.
				var endat1 = (long?)explanation1["end_at"];
				handled = () => {
					NotificationScreen.ShowMaintenance(description1, endat1);
				};
			}
			break;

		case ErrorCode.USER_BANNED:
			{
				var explanation2 = (Dictionary<string, object>)data["explanation"];
				var description2 = (string)explanation2["description"];
				var endat2 = (long?)explanation2["end_at"];
				// A dateless ban drops the end time, so the limitation is shown with no end.
				if ((bool)explanation2["is_dateless"])
				{
					endat2 = null;
				}
				handled = () => {
					NotificationScreen.ShowAccessLimitation(description2, endat2);
				};
			}
			break;

		case ErrorCode.INVALID_MASTERDATA:
			{
				var explanation3 = (Dictionary<string, object>)data["explanation"];
				// MiniJSON boxes integers as long, so this goes through (long) first. Unboxing the
				// value directly as int would throw InvalidCastException.
				var mastarDataVersion = (int)(long)explanation3["version"];

				// A reboot is scheduled only when the local master data needs an update. Otherwise
				// the method throws instead of returning a handler.
				if (LoadDB.Instance.CheckDBUpdateDemand(mastarDataVersion))
				{
					handled = () => {
						Game.Instance.ShowFatalErrorDialogAndReboot((int)errorCode, Model.Instance.D.UIDicMapping.Get("ERROR_DIALOG_INVALID_MASTERDATA_DES"));
					};
				}
				// server mastar data is older than or equal to local's
				else 
				{
					throw new System.Exception("shouldn't happen: server mastar data is older than or equal to local's");
				}
			}
			break;

		case ErrorCode.INVALID_AUTH_COUNT:
			{
				var explanation4 = (Dictionary<string, object>)data["explanation"];
				var authCount = (int)(long)explanation4["auth_count"];

				// This is stored immediately rather than inside the deferred action, so the next
				// Login sends the server's count plus one.
				DeviceInfo.Instance.AuthCount = authCount;
				handled = () => {
					Game.Instance.ShowFatalErrorDialogAndReboot((int)errorCode, Model.Instance.D.UIDicMapping.Get("ERROR_DIALOG_INVALID_AUTH_COUNT_DES"));
				};
			}
			break;

		case ErrorCode.INVALID_TOKEN:
			{
				handled = () => {
					Game.Instance.ShowFatalErrorDialogAndReboot((int)errorCode, Model.Instance.D.UIDicMapping.Get("ERROR_DIALOG_INVALID_TOKEN_DES"));
				};
			}
			break;

		case ErrorCode.NO_CONTENT:
			{
				handled = () => {
					Game.Instance.ShowFatalErrorDialogAndReboot((int)errorCode, Model.Instance.D.UIDicMapping.Get("ERROR_DIALOG_BAD_REQUEST_DES"));
				};
			}
			break;

		case ErrorCode.CONFLICT_CHANGES:
			{
				handled = () => {
					Game.Instance.ShowFatalErrorDialogAndReboot((int)errorCode, Model.Instance.D.UIDicMapping.Get("ERROR_DIALOG_CONFLICT_CHANGES"));
				};
			}
			break;

		case ErrorCode.INVALID_ARGS:
		case ErrorCode.BAD_REQUEST:
			{
				// Before login PlayerService can be null, in which case the log shows person id 0.
				var personID = Model.Instance.D.PlayerService != null ? Model.Instance.D.PlayerService.ID : 0;
				var nowTime = G.Clock.Now;
				Debug.LogError(string.Format(
					"[PersonID]:{0} Time:{1} ({2})\n[Server]:{3}\n\n<color=#777777ff>{4}</color>\n",
					personID,
					new LocalDateTime(nowTime).ToString(), nowTime, 
					data["description"], 
					data["payload"]
				));
				handled = () => {
					Game.Instance.ShowFatalErrorDialogAndReboot((int)errorCode, Model.Instance.D.UIDicMapping.Get("ERROR_DIALOG_BAD_REQUEST_DES"));
				};
			}
			break;
		}

		return handled;
	}

	/// <summary>
	/// A new request id is made per Call. A resend reuses the same request object, so retries carry
	/// the same id. Error dispatch order is: shared handler first, then errorCallback for that
	/// code, then an exception. Both handlers run only after the loading indicator is force-closed.
	/// </summary>
	public void Call(string apipath, Dictionary<string, string> payload, Action<Dictionary<string, object>> callback, Dictionary<ErrorCode, Action> errorCallback, bool secure = false, bool syncTime = false, bool retryable = true, int retryCount = 3, float timeout = 10f)
	{
		string requestUid = Guid.NewGuid().ToString();

		SendAPI(
			apipath,
			payload,
			new Action<ErrorCode, Dictionary<string,object>>(
				(errorCode, data) => {
					bool isOK = ErrorCode.OK == errorCode;

					if (isOK) {
						callback.Invoke(data);
					}
					else {
						System.Action handled = TryHandleCommonError(errorCode, data);

						if (handled != null) {
							Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(handled));
						}
						else if (errorCallback != null && errorCallback.ContainsKey(errorCode)) {
							Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(new Action(() => {
								errorCallback[errorCode].Invoke();
							})));
						}
						else {
							string description = data.ContainsKey("description") ? data["description"] as string : string.Empty;
							// Any code that neither the shared handler nor the caller handles
							// escapes as an exception from inside the response callback.
							throw new System.NotImplementedException(errorCode + " : " + description);
						}
					}
				}
			),
			new Action<HTTPRequest, HTTPResponse>(
				(sender, response) => {
					// Reached only for HTTP failures that are not the first-route fallback, a
					// timeout, or a failure with error text.
					Debug.LogError("API error: " + sender.Uri.AbsoluteUri);
					Debug.LogError("Status: " + response.Status);
					Debug.LogError("Headers:");
					foreach (var headerElement in response.Headers) {
						Debug.LogError(headerElement.Key + ":" + headerElement.Value);
					}
					throw new System.NotImplementedException(response.Status + " : " + response.ErrorText);
				}
			),
			secure,
			syncTime,
			retryCount,
			timeout,
			requestUid,
			retryable
		);
	}

	/// <summary>
	/// Fire-and-forget upload variant: both of its handlers only log, so a failure never shows a
	/// dialog or throws.
	/// </summary>
	public void Call(
		string apipath, 
		Dictionary<string, string> request_params,
		byte[] payload,
		int retryCount = 3,
		float timeout = 10f
	)
	{
		SendAPI(
			apipath, 
			request_params,
			payload,
			new Action<ErrorCode, Dictionary<string,object>>(
				(errorCode, data) => {
					if (errorCode != ErrorCode.OK) {
						Debug.LogWarning ("Warning: receive error_code " + errorCode.ToString ());
					}
				}
			),
			new Action<HTTPRequest, HTTPResponse>(
				(sender, response) => {
					// timeout or no response
					if (response.Status == HTTPStatus.RequestTimeout) {
						Debug.LogWarning("Warning: TIMEOUT! @" + sender.Uri.AbsoluteUri + " : response recieving timeout");
					}
					// Somehow HTTP error
					else if (response.HasErrorText) {
						Debug.LogError("Warning: CONNECTION ERROR! @" + sender.Uri.AbsoluteUri + " : [StatusCode " + response.Status + "] " + response.ErrorText);
					}
					// Other HTTP error
					else {
						Debug.LogError("API error: " + sender.Uri.AbsoluteUri);
						Debug.LogError("Status: " + response.Status);
						Debug.LogError("Headers:");
						foreach (var headerElement in response.Headers) {
							Debug.LogError(headerElement.Key + ":" + headerElement.Value);
						}
					}
				}
			),
			retryCount,
			timeout
		);
	}

	#region Helper functions
	void SendAPI(
		string path, 
		Dictionary<string, string> payload, 
		Action<ErrorCode, Dictionary<string,object>> onReceive, 
		Action<HTTPRequest, HTTPResponse> onHttpRequestError,
		bool secure, 
		bool syncTime, 
		int retryCount, 
		float timeout,
		string request_id,
		bool retryable)
	{
		// Remove prefixed / for Url builder
		while (path.StartsWith("/")) {
			// Strips every leading slash so the path joins the base URL cleanly; for example,
			// "//account/login" becomes "account/login".
			path = path.Substring(1);
		}

		if (secure) {
			path = ApiEndPoint.BaseUrlSSL + path;
		} else {
			path = ApiEndPoint.BaseUrl + path;
		}

		// CommonKey is read at send time, so requests made before a key is stored are signed with
		// whatever DeviceInfo holds then.
		var api = new CustomizedPost(
			path + "?request_id=" + request_id,
			payload,
			DeviceInfo.Instance.Token,
			DeviceInfo.Instance.PersonId,
			PlatformCode.ToString(),
			AppConfig.version,
			DeviceInfo.Instance.LanguageCode,
			DeviceConfig.OSVersion,
			Encoding.UTF8.GetBytes(DeviceInfo.Instance.CommonKey),
			LoadDB.Instance.Version
		);

		if (retryable) {
			// For retryable calls, the library's automatic retries are turned off, and resends
			// happen only through the dialog in ErrorHandler. Otherwise RetryCount keeps the
			// request's default.
			api.RetryCount = 0;
		}

		api.Timeout = timeout;
		// Checks run in a fixed order: signature header present, HMAC of the body under the
		// response key, JSON parse, optional clock sync, then a readable error_code. Any failure
		// is logged and shows the API exception dialog.
		api.ResponseHandler += (sender, response) => {
			Dictionary<string, object> responseDict = null;
			long? errorCode = null;

			try {
				//Check signature
				if (!response.Headers.ContainsKey("X-AUTH-SIGNATURE")) {
					throw new System.Exception ("no auth signature");
				}

				var signature = Hmac(Encoding.UTF8.GetBytes(response.Text), Encoding.UTF8.GetBytes(APIConfig.responseCommonKey));

				// This is an exact string comparison, so the header must be lowercase hex without
				// dashes, as Hmac produces.
				if (signature != response.Headers["X-AUTH-SIGNATURE"]) {
					throw new System.Exception ("signature mismatch");
				}

				responseDict = Json.Deserialize(response.Text) as Dictionary<string, object>;

				if (responseDict == null) {
					throw new System.Exception ("json deserialize failure");
				}

				// 通信応答に時間を同期させる
				if(syncTime && mSetClockToResponse){
					// A missing or non-integer timestamp throws here and is caught below like any
					// other check failure.
					RuntimeClock.Instance.SetTime((long)responseDict["timestamp"]);
				}
				
				if (!responseDict.ContainsKey("error_code")) {
					throw new System.Exception ("error_code not found in the response");
				}

				// The as-cast yields null for a non-integer value such as a string, which the next
				// check rejects.
				errorCode = responseDict["error_code"] as long?;

				if(errorCode == null){
					throw new System.Exception ("could not parse error_code");
				}
			}
			catch (System.Exception ex){
				Debug.LogError("[Response]".Red() + ex.Message);
				Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(new Action(UICommonDialog.ShowAPIExceptionError)));
			}

			onReceive((ErrorCode)(int)errorCode.Value, responseDict);
		};
		// The first failure while the shared IsCloudFrontAvailable flag is set clears the flag and
		// resends the same request once. A second failure then reaches the timeout and connection
		// branches below.
		api.ErrorHandler += (sender, response) => {
			// 第一通信に失敗したら（経由先など）迂回ルートを使用する
			if (ApiEndPoint.IsCloudFrontAvailable) {
				ApiEndPoint.IsCloudFrontAvailable = false;
				api.Send ();
			}

			// timeout or no response
			else if (response.Status == HTTPStatus.RequestTimeout) {
				Debug.LogWarning("Warning: TIMEOUT! @" + sender.Uri.AbsoluteUri + " : response recieving timeout");
				if (retryable) {
					// The resend dialog re-sends the same object, so the request id, body and
					// signature are unchanged.
					Game.Instance.ShowFatalErrorDialogAndResend((int)HTTPConnectionErrorCode.HTTPTimeoutErrorCode,
						() =>
						{
							api.Send();
						}
					);
				} else {
					Game.Instance.ShowFatalErrorDialogAndReboot((int)HTTPConnectionErrorCode.HTTPTimeoutErrorCode,
						Model.Instance.D.UIDicMapping.Get("ERROR_DIALOG_TIME_OUT_DES"), 
						response.Status + " - " + response.ErrorText);
				}
			}
			// Somehow HTTP error
			else if (response.HasErrorText) {
				Debug.LogError("Warning: CONNECTION ERROR! @" + sender.Uri.AbsoluteUri + " : [StatusCode " + response.Status + "] " + response.ErrorText);
				if (retryable) {
					Game.Instance.ShowFatalErrorDialogAndResend((int)HTTPConnectionErrorCode.HTTPNoConnectionErrorCode,
						() =>
						{
							api.Send();
						}
					);
				} else {
					Game.Instance.ShowFatalErrorDialogAndReboot((int)HTTPConnectionErrorCode.HTTPNoConnectionErrorCode, 
						Model.Instance.D.UIDicMapping.Get("ERROR_DIALOG_CONNECT_DES"), 
						response.Status + " - " + response.ErrorText);
				}
			} else {
				// Failures that are neither timeouts nor error-text failures go to the caller's
				// handler.
				onHttpRequestError(sender, response);
			}
		};
		api.Send ();
	}

	void SendAPI(
		string path,
		Dictionary<string, string> request_params,
		byte[] payload,
		Action<ErrorCode, Dictionary<string,object>> onReceive, 
		Action<HTTPRequest, HTTPResponse> onHttpRequestError,
		int retryCount,
		float timeout
	)
	{
		// Remove prefixed / for Url builder
		while (path.StartsWith("/")) {
			path = path.Substring(1);
		}

		// There is no secure option here, so uploads always use the plain base URL.
		path = ApiEndPoint.BaseUrl + path;

		var param_items = string.Empty;


		// Parameters are joined without URL escaping and keep a trailing "&"; for example,
		// {battle_type:1, battle_id:5} becomes "?battle_type=1&battle_id=5&". This query is not
		// signed, because only AbsolutePath is.
		if (request_params.Count > 0) {
			param_items = "?";
			foreach (var item in request_params) {
				param_items += string.Format ("{0}={1}&", item.Key, item.Value);
			}
		}

		var api = new CustomizedPut(
			path + param_items, 
			payload,
			DeviceInfo.Instance.Token,
			DeviceInfo.Instance.PersonId,
			PlatformCode.ToString(),
			AppConfig.version,
			DeviceInfo.Instance.LanguageCode,
			DeviceConfig.OSVersion,
			Encoding.UTF8.GetBytes(DeviceInfo.Instance.CommonKey)
		);

		// Unlike the POST path, the caller's retry count is passed straight to the request.
		api.RetryCount = retryCount;

		api.Timeout = timeout;
		api.ResponseHandler += (sender, response) => {
		};
		api.ErrorHandler += (sender, response) => {
			onHttpRequestError(sender, response);
		};
		api.Send ();
	}

	/// <summary>
	/// Clears the stored token, person id and uuid before sending. A 40-byte random mask goes to
	/// the server RSA-encrypted, and the server's common_key is XOR-unmasked with that same mask.
	/// The new uuid is saved only on success. The call is secure, does not sync time, is not
	/// retryable and allows 0 retries.
	/// </summary>
	public void AccountCreate(Action<Dictionary<string, object>> onAccountCreateResponse, AccountCreateRequest request, Dictionary<ErrorCode, Action> errorCallback)
	{
		DeviceInfo.Instance.Token = string.Empty;
		DeviceInfo.Instance.PersonId = 0;
		DeviceInfo.Uuid.Clear();

		byte[] mask = GenerateMask();
		var payload = new Dictionary<string, string>{
			{ "mask", RsaEncrypt(mask, APIConfig.rsaPublicKey) },
			{ "uuid", DeviceInfo.Uuid.Generate() },
			{ "name", request.Name },
			{ "main_civilization_id", request.CivId.ToString() },
			{ "locale_identifer", DeviceConfig.LocaleIdentifier },
			{ "device_id", DeviceConfig.DeviceIdentifer },
			{ "device_model", DeviceConfig.DeviceModel },
		};

		// Linking an existing service account adds three fields to the same signed payload.
		if (request.DataLink != null) {
			PersonDataLink dataLink = request.DataLink;
			payload ["service_type"] = ((int)dataLink.service_type).ToString ();
			payload ["service_id"] = dataLink.service_id;
			payload ["passcode"] = dataLink.passcode;
		}
		
		Call("account/create", payload, (data)=>{
			DeviceInfo.Instance.PersonId = (int)(long)data ["person_id"];
			// The recovered key is stored as a UTF-8 string, and SendAPI turns it back into bytes
			// when signing.
			DeviceInfo.Instance.CommonKey = Encoding.UTF8.GetString(Unmask ((string)data ["common_key"], mask));

			DeviceInfo.Uuid.Save();
			onAccountCreateResponse.Invoke(data);

		}, errorCallback, true, false, false, 0, 10f);
	}

	/// <summary>
	/// Sends the stored auth count plus one. Success stores the token and increments the local
	/// count, keeping it in step with what was sent. This call syncs the clock to the response and
	/// passes no errorCallback, so only the shared errors are handled.
	/// </summary>
	public void Login(Action<Dictionary<string, object>> onLoginResponse, bool shouldCountForUserReview)
	{
		// Builds a JSON object of the device properties reported as invalid, keyed by name. A
		// duplicate key makes ToDictionary throw.
		var propJson = Json.Serialize(
			Jackpot.Platform.GetInvalidDeviceProperties()
				.Where(x => !x.IsValid)
				.Select(x => new KeyValuePair<string, string>(x.Key, x.Value))
				.ToDictionary(x => x.Key, x => x.Value)
		);

		Call(
			"account/login", 
			new Dictionary<string, string>{
				{ "auth_count", (DeviceInfo.Instance.AuthCount+1).ToString() },
				{ "uuid", DeviceInfo.Uuid.Get() },
				{ "should_count_for_user_review", shouldCountForUserReview ? "1" : "0" },
				{ "is_emulator", Jackpot.Platform.IsEmulator () ? "1" : "0" },
				{ "device_property", propJson },
			}, 
			(data)=>{

				DeviceInfo.Instance.Token = (string)data ["token"];
				DeviceInfo.Instance.IncrementAuthCount();

				onLoginResponse.Invoke(data);

			}, 
			null, 
			true, 
			true,
			false,
			0,
			10f
		);
	}

	/// <summary>
	/// Same mask exchange as AccountCreate, but the person id comes from the argument, and the call
	/// allows 3 retries.
	/// </summary>
	public void AccountTransfer(Action<Dictionary<string, object>> onDeviceLinkResponse, int personId, Sisters.PersonDataLink dataLink, Dictionary<ErrorCode, Action> errorCallback)
	{
		byte[] mask = GenerateMask();
		Call("account/transfer", new Dictionary<string, string>{
			{ "mask", RsaEncrypt(mask, APIConfig.rsaPublicKey) },
			{ "uuid", DeviceInfo.Uuid.Generate() },
			{ "service_type", ((int)dataLink.service_type).ToString() },
			{ "service_id", dataLink.service_id},
			{ "passcode", dataLink.passcode },
			{ "person_id", personId.ToString() },
			{ "device_id", DeviceConfig.DeviceIdentifer },
			{ "device_model", DeviceConfig.DeviceModel },
		}, (data)=>{
			DeviceInfo.Instance.PersonId = personId;
			DeviceInfo.Instance.CommonKey = Encoding.UTF8.GetString(Unmask ((string)data ["common_key"], mask));

			DeviceInfo.Uuid.Save ();
			onDeviceLinkResponse.Invoke(data);

		}, errorCallback, true, false, false, 3, 10f);
	}

	/// <summary>
	/// Uploads the log bytes as a signed PUT, with the battle identifiers sent only as query
	/// parameters.
	/// </summary>
	public void SendBattleLog(byte[] logData, BattleType battle_type, long battle_id, bool is_backup = false)
	{
		Call("battle/send_log", new Dictionary<string, string>{
			{ "battle_type", ((int)battle_type).ToString() },
			{ "battle_id", battle_id.ToString() },
			{ "is_backup", is_backup ? "1" : "0" }
		}, logData, 3, 10f);
	}

	/// <summary> 通信用ランダムバイト生成 </summary>
	static byte[] GenerateMask()
	{
		// 40 bytes from a cryptographic random generator; Unmask cycles through them by index.
		var key = new byte[40];
		using (var rng = new RNGCryptoServiceProvider()) {
			rng.GetBytes(key);
		}
		return key;
	}

	/// <summary> マスクを解除 </summary>
	static byte[] Unmask(string str, byte[] maskByte)
	{
		// Decodes the base64 text and XORs byte i with mask[i % mask length]. For example, with a
		// 40-byte mask, bytes 40 to 49 reuse mask bytes 0 to 9.
		var bytes = Convert.FromBase64String(str);
		for (var i = 0; i < bytes.Length; i++) {
			bytes[i] ^= maskByte[i % maskByte.Length];
		}
		return bytes;
	}

	/// <summary> シグネチャ生成 </summary>
	static string Hmac(byte[] data, byte[] keyData)
	{
		var sign = new HMACSHA1(keyData);
		var hash = sign.ComputeHash(data);
		sign.Clear();

		// HMAC-SHA1 gives 20 bytes. BitConverter renders them as "AB-CD-...", which is lowercased
		// with the dashes removed, giving 40 hex characters.
		return BitConverter.ToString(hash).ToLower().Replace("-", string.Empty);
	}

	static string RsaEncrypt(byte[] data, string publicKey)
	{
		var provider = new RSACryptoServiceProvider();
		// The public key must be in the XML key format that RSACryptoServiceProvider reads.
		// Passing true selects OAEP padding, and the ciphertext is returned as base64.
		provider.FromXmlString(publicKey);
		var enc = provider.Encrypt(data, true);
		return Convert.ToBase64String(enc);
	}
	#endregion
}
