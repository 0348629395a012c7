/*
 * Wraps an alliance bulletin-board post together with an optional assist record and exposes both
 * through read-only properties. Post properties read the post directly. Each assist property
 * yields null when no assist record was passed in.
 */
namespace DataModel {

using Sisters;

public class AllianceBbs
{
    AllianceBbsWithPersonInfo bbs;
    AllianceBbsAssistInfo assist;

    public AllianceBbs(AllianceBbsWithPersonInfo bbs, AllianceBbsAssistInfo assist)
    {
        this.bbs = bbs;
        this.assist = assist;
    }

    public long BbsID { get { return bbs.id; } }

    public OtherPerson Sender { get { return bbs.person; } }

    public string Message { get { return bbs.message; } }

    public AllianceActivity ActivityId { get { return bbs.activity_id; } }

    /// <summary>
    /// The cast to GameElementType? gives both branches of the conditional one nullable type. Null
    /// here means the post carries no assist.
    /// </summary>
    public GameElementType? ResouceType { get { return assist == null ? null : (GameElementType?) assist.game_element_type; } }

    public OtherPerson AssistedPerson { get { return assist == null ? null : assist.assisted_person; } }

    public int? Amount { get { return assist == null ? null : assist.amount; } }

    public long SentAt { get { return bbs.sent_at; } }

    public long UpdatedAt { get { return bbs.updated_at; } }
}

}
