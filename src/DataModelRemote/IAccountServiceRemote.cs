/*
 * Remote account calls: create, login, master data version per asset bundle platform, and transfer
 * through a data link. Results arrive by callback. Create and transfer also take a map from
 * ErrorCode to an Action for handling specific errors.
 */
using Sisters;
using System;
using System.Collections.Generic;

namespace DataModelRemote
{

	public interface IAccountServiceRemote
	{
		void AccountCreate(AccountCreateRequest request, Action<AccountCreateResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
		void Login(LoginRequest request, Action<AccountLoginResponse> callback);
		void GetMasterDataVersion(AssetBundlePlatformType type, Action<GetMasterVersionResponse> callback);
        void AccountTransfer(PersonDataLink dataLink, LinkedPerson linkedPerson, Action<AccountTransferResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
    }
}
