/*
 * Declares honor ranking reads: a page chosen by offset and limit with a request object, and the
 * caller's own ranks.
 */
using System;
using Sisters;

namespace DataModelRemote
{
    public interface ITireServiceRemote
    {
        void GetHonorRanks(int offset, int limit, HonorRanksRequest request, Action<HonorRanksResponse> callback);
        void GetHonorMyRanks(HonorMyRanksRequest request, Action<HonorMyRanksResponse> callback);
    }
}
