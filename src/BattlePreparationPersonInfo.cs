/// <summary>
/// Holds one participant's display data for the battle preparation screen; a constructor fills it
/// once and it is read-only afterwards. The parameterless and rank constructors read the local
/// player from the player, city and alliance services. The OtherPerson and rival constructors copy
/// another player's fields through SetupWithOtherPerson and then set the alliance fields
/// themselves. The sync battle result constructor copies a smaller set and leaves the tier and
/// alliance properties at their defaults.
/// </summary>
public class BattlePreparationPersonInfo {
    public string Name { get; private set; }
    public int Level { get; private set; }
    public string AvatarSpriteName { get; private set; }
    public string TierSpriteName { get; private set; }
    public string TierTitle { get; private set; }
    public string TierClassNumber { get; private set; }
    public string TierIconSpriteName { get; private set; }
    public int CivilizationId { get; private set; }
    public int Age { get; private set; }
    public string TitleSpriteName { get; private set; }
    public string TitleName { get; private set; }
    public string AllianceName { get; private set; }
    public int AllianceRank { get; private set; }
    public string AllianceEmblemGraphic { get; private set; }
    public string AllianceCountryFlagGraphic { get; private set; }

    public BattlePreparationPersonInfo() {
        SetupMyPerson();
    }

    /// <summary>
    /// SetupMyPerson resets AllianceRank to 0, so the rank must be assigned after it. If these two
    /// lines were swapped, the rank would be lost.
    /// </summary>
    public BattlePreparationPersonInfo(int rank) {
        SetupMyPerson();
        this.AllianceRank = rank;
    }

    /// <summary>
    /// No alliance data is available from an OtherPerson here. The alliance strings are therefore
    /// set to empty strings and the rank to 0, so they are never left null.
    /// </summary>
    public BattlePreparationPersonInfo(Sisters.OtherPerson person) {
        SetupWithOtherPerson(person);
        this.AllianceName = string.Empty;
        this.AllianceRank = 0;
        this.AllianceEmblemGraphic = string.Empty;
        this.AllianceCountryFlagGraphic = string.Empty;
    }

    /// <summary>
    /// When no rank is passed it is 0. The alliance name, emblem and flag come from
    /// rivalInfo.rival_args.alliance, which is read with no null check.
    /// </summary>
    public BattlePreparationPersonInfo(Sisters.RivalInfoResponse rivalInfo, int rank = 0) {
        SetupWithOtherPerson(rivalInfo.rival_args.person);
        this.AllianceName = rivalInfo.rival_args.alliance.Name;
        this.AllianceRank = rank;
        this.AllianceEmblemGraphic = rivalInfo.rival_args.alliance.CurrentEmblem.graphic;
        this.AllianceCountryFlagGraphic = rivalInfo.rival_args.alliance.Country.SymbolGraphic;
    }

    /// <summary>
    /// Tier and alliance strings stay null and AllianceRank stays 0, so consumers must allow null
    /// for this source. The title sprite is derived from the title grade by DMUtility.
    /// </summary>
    public BattlePreparationPersonInfo(DataModel.ISyncBattleResultPerson resultPerson) {
        this.Name = resultPerson.Name;
        this.Level = resultPerson.Level;
        this.AvatarSpriteName = resultPerson.IconGraphic;
        this.CivilizationId = resultPerson.CivilizationID;
        this.Age = resultPerson.Age;
        this.TitleSpriteName = DMUtility.TitleGradeToSmallIconSpriteName(resultPerson.Title.grade);
        this.TitleName = resultPerson.Title.Name;
    }

    /// <summary>
    /// Values are read from the model's services when the constructor runs and are not updated
    /// afterwards.
    /// </summary>
    private void SetupMyPerson() {
        var playerService = Model.Instance.D.PlayerService;

        Name = playerService.Name;
        Level = playerService.Level;
        AvatarSpriteName = playerService.IconGraphic;
        TierSpriteName = playerService.TierSpriteName;
        TierTitle = playerService.TierText;
        TierClassNumber = playerService.TierClassNumber;
        TierIconSpriteName = playerService.TierIconSpriteName;
        TitleSpriteName = playerService.TitleIconSpriteName;
        TitleName = playerService.TitleName;

        var civilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
        this.CivilizationId = civilization.CivilizationID;
        this.Age = civilization.Age;

        // MyAlliance is null when the player belongs to no alliance. Empty strings keep the
        // alliance properties non-null in that case.
        var alliance = Model.Instance.D.AllianceService.MyAlliance;
        if (alliance != null) {
            this.AllianceName = alliance.Name;
            this.AllianceEmblemGraphic = alliance.CurrentEmblem.graphic;
            this.AllianceCountryFlagGraphic = alliance.Country.SymbolGraphic;
        } else {
            this.AllianceName = string.Empty;
            this.AllianceEmblemGraphic = string.Empty;
            this.AllianceCountryFlagGraphic = string.Empty;
        }

        // This always sets the rank to 0. The rank constructor overwrites it after this method
        // returns.
        this.AllianceRank = 0;
    }

    /// <summary>
    /// Copies the identity, tier, civilization and title fields. The alliance fields are left for
    /// the calling constructor to fill.
    /// </summary>
    private void SetupWithOtherPerson(Sisters.OtherPerson person) {
        this.Name = person.Name;
        this.Level = person.Level;
        this.AvatarSpriteName = person.IconGraphic;
        this.TierSpriteName = person.TierSpriteName;
        this.TierTitle = person.TierText;
        this.TierClassNumber = person.TierClassNumber;
        this.TierIconSpriteName = person.TierIconSpriteName;
        this.CivilizationId = person.MainCivilizationID;
        this.Age = person.Age;
        this.TitleSpriteName = person.TitleIconSpriteName;
        this.TitleName = person.TitleName;
    }
}
