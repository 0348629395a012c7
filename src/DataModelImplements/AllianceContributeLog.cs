using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// What one member has given the alliance so far, as the member list reports it.
    /// </summary>
    public class AllianceContributeLog : IAllianceContributeLog
    {
        public AllianceContributeLog(AllianceMemberWithPersonInfo member)
        {
            Person = member.person;
            GiftResource = new DataModel.ResourceSet(member.food, member.wood, member.stone, member.gold);
            GainAlliancePoint = member.contributed_alliance_point;
        }

        public OtherPerson Person { get; private set; }
        public DataModel.ResourceSet GiftResource { get; private set; }
        public int GainAlliancePoint { get; private set; }
    }
}
