/*
 * Declares one call that sends a SecretBoxUseRequest and reports through a callback or ErrorCode
 * handlers.
 */
using Sisters;
using System;
using System.Collections.Generic;

namespace DataModelRemote
{
    public interface ISecretBoxServiceRemote
    {
        void SecretBoxUse(SecretBoxUseRequest request, Action<SecretBoxUseResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
    }
}
