/*
 * Routes account actions to the remote account service held in G. Creating an account starts a
 * login once the create response arrives. A transfer reports back only through its callback. A
 * login hands the response to G.composition before running the caller's action. The class also
 * serves as an event source: GetEvents yields a data-transfer event only while existTransferData
 * is set, and Save clears that flag.
 */
using System.Collections.Generic;
using Sisters;
using DataModelRemote;

namespace DataModelImplements
{
using DataModel;

public class AccountService : IAccountService, IEventTriggerable
{
    bool existTransferData = false;

    public int IntervalSeconds {
        get {
            return 1;
        }
    }
    public AccountService()
    {
    }

    #region IAccountService implementation

    public List<CityEvent> GetEvents()
    {
        // When nothing is pending this returns null rather than an empty list, so callers must
        // check for null.
        if (existTransferData)
            return new List<CityEvent>()
            {
                new DataTransferEvent("1234567890", "person name HOGE", 32),
            };
        return null;
    }

    public void Save(CityEvent cityEvent)
    {
        existTransferData = false;
    }

    public void Create(System.Action onLoginResponse, string name, int civId, int lang, PersonDataLink dataLink)
    {
        G.accountServiceRemote.AccountCreate(new AccountCreateRequest(name, civId, lang, dataLink),
        (AccountCreateResponse creRes) => {
            // A newly created account is logged in at once with shouldCountForUserReview set to
            // true. The caller's onLoginResponse runs only after that second response arrives.
            Login(onLoginResponse, true);
        }, new Dictionary<ErrorCode, System.Action> { });
    }

    public void Transfer(System.Action onTransferResponse, PersonDataLink dataLink, LinkedPerson linkedPerson)
    {
        G.accountServiceRemote.AccountTransfer(dataLink, linkedPerson,
        (AccountTransferResponse response) => {
            onTransferResponse();
        }, new Dictionary<ErrorCode, System.Action> { });
    }

    public void Login(System.Action onLoginResponse, bool shouldCountForUserReview)
    {
        G.accountServiceRemote.Login(new LoginRequest(shouldCountForUserReview), (AccountLoginResponse response) => {
            // The response is applied to G.composition first, so by the time onLoginResponse runs
            // the new account state is already in place.
            Deserialize(response);
            onLoginResponse();
        } );
    }

    private void Deserialize(AccountLoginResponse response)
    {
        G.composition.ApplyAccountLoginResponse(response);
    }

    #endregion
}
} // namespace DataModelImplements
