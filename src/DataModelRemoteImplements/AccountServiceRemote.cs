/*
 * Adapts account calls onto the shared connection held by DataModelImplements.G. Each method
 * forwards its arguments, then wraps the raw response in the matching response type before passing
 * it to the caller's callback. Error callbacks, where given, pass through unchanged and are keyed
 * by ErrorCode.
 */
using DataModelRemote;
using System.Collections.Generic;
using Sisters;

namespace DataModelRemoteImplements
{
    public class AccountServiceRemote : IAccountServiceRemote
    {
        public AccountServiceRemote()
        {
        }

        public void AccountCreate(AccountCreateRequest request, 
            System.Action<AccountCreateResponse> callback,
            Dictionary<ErrorCode, System.Action> errorCallback)
        {
			DataModelImplements.G.connection.AccountCreate(
				(response) => callback(new AccountCreateResponse(response)),
                request,
                errorCallback);
        }

        public void Login(LoginRequest request, 
            System.Action<AccountLoginResponse> callback)
        {
			// Only shouldCountForUserReview is taken from the request, and no error callbacks are
			// passed here.
			DataModelImplements.G.connection.Login(
				(response) => callback(new AccountLoginResponse(response)), request.shouldCountForUserReview);
        }

		public void AccountTransfer(PersonDataLink dataLink, LinkedPerson linkedPerson, System.Action<AccountTransferResponse> callback, Dictionary<ErrorCode, System.Action> errorCallback)
		{
			DataModelImplements.G.connection.AccountTransfer(
			(data) => callback(new AccountTransferResponse(data)),
				linkedPerson.id,
				dataLink,
				errorCallback);
		}

        public void GetMasterDataVersion(AssetBundlePlatformType type, System.Action<GetMasterVersionResponse> callback)
        {
			// The platform is sent as the enum's integer value, and a new GUID is generated on
			// every call, so no two requests carry the same uuid.
			DataModelImplements.G.CallAPI("/account/get_master_version", new Dictionary<string, string>() { { "platform", ((int)type).ToString() }, { "uuid", System.Guid.NewGuid().ToString() } }, (data) =>
			{
				callback(new GetMasterVersionResponse(data));
			}, null, false, true, true);
        }
    }
}
