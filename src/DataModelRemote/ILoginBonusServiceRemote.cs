/*
 * Declares a single call that shuffles the login bonus and returns the result in a callback.
 */
using System;
using Sisters;

namespace DataModelRemote
{
    public interface ILoginBonusServiceRemote
    {
        void Shuffle(Action<LoginBonusShuffleResponse> callback);
    }
}
