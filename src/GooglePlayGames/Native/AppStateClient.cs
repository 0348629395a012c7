/*
 * Loads and updates state bytes for a numbered slot, both reporting through an
 * OnStateLoadedListener.
 */
namespace GooglePlayGames.Native
{
    using GooglePlayGames.BasicApi;

    internal interface AppStateClient
    {
        void LoadState(int slot, OnStateLoadedListener listener);
        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
    }
}
