using DataModel;
using Sisters;
using System;
using System.Collections.Generic;
using DataStorage;

/// <summary>
/// Pre data model.
/// </summary>
public class PreDataModel : IPreDataModel
{
   
    /// <summary>
    /// Gets or sets the type of the civilization.
    /// </summary>
    /// <value>The type of the civilization.</value>
    public CivilizationType CivilizationType
    {
        // Stored in PlayerPrefs so the choice survives a restart before the account exists; unset
        // reads as 0 cast to CivilizationType.
        get { return (CivilizationType)PlayerPrefs.GetInt(PrefKey.PREDM_CIVILIZATION); }
        private set
        {
            PlayerPrefs.SetInt(PrefKey.PREDM_CIVILIZATION, (int)value);
            // Saved at once so the choice is written to disk, not only kept in memory.
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
        get { return PlayerPrefs.GetString(PrefKey.PREDM_NAME); }
        private set
        {
            PlayerPrefs.SetString(PrefKey.PREDM_NAME, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Sets the name.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <exception cref="Exception">Thrown when NamingCheck fails</exception>
    /// <remarks>When NamingCheckStatus has a value other than Ok, an exception is thrown</remarks>
    public void SetName(string name)
    {
        var status = DataModelImplements.G.textService.GetNamingStatus(name);
        // Any status other than AVAILABLE throws, and Name keeps its old value.
        if(status.Status != TextStatus.AVAILABLE) throw new Exception(status.ToString());
        this.Name = name;
    }

    /// <summary>
    /// Gets the init civilization list.
    /// </summary>
    /// <returns>The init civilization list.</returns>
    /// <param name="getAll">If set to <c>true</c> get all.</param>
    public IList<ICivilization> GetInitCivilizationList(bool getAll)
    {
        List<ICivilization> result = new List<ICivilization>();

        IEnumerable<CivilizationMaster> repoOfTechMaster = DataModelImplements.G.technologyMRepos.GetCivilizationMaster();
        foreach (var v in repoOfTechMaster)
        {
            result.Add(new PreCivilizationData((CivilizationType)v.civilization_m_id));
        }

        // Ordered by the master sort value, which means one master read per comparison.
        result.Sort((x, y) => x.SortNum.CompareTo(y.SortNum));

        return result;
    }

    /// <summary>
    /// Selects the civilization.
    /// </summary>
    /// <param name="type">Type.</param>
    public void SelectCivilization(CivilizationType type)
    {
		CivilizationType = type;
	}

	/// <summary>
	/// Gets the hero list.
	/// </summary>
	/// <value>The hero list.</value>
	public IList<IHero> HeroList
	{
		get
		{
			List<IHero> result = new List<IHero>();

			// Read again on every access, following the civilization currently stored in
			// PlayerPrefs.
			IEnumerable<InitialHeroesMaster> repo = DataModelImplements.G.unitMRepos.GetInitialHeroesMaster(this.CivilizationType);

			foreach (var v in repo)
			{
				// Hero built with level 0 and null for its last two arguments, as before the
				// account exists.
				result.Add(new DataModelImplements.Hero(v.hero_m_id, 0, null, null));
			}
			return result;
		}
	}

	/// <summary>
	/// Creates the account.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void CreateAccount(Action callback)
	{
        // All values come from PlayerPrefs and the device, so SetName and SelectCivilization must
        // run before this.
        Model.Instance.CreateAccount(this.Name, this.CivilizationType, DeviceInfo.Instance.LanguageCode, SocialServiceManager.PlatformGameService.LinkedData, callback);
	}
}
