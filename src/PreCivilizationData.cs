using System;
using System.Collections.Generic;

using DataModel;
using DataModelImplements;
using Sisters;
using ResourceSet = DataModel.ResourceSet;

/// <summary>
/// Pre civilization data.
/// </summary>
public class PreCivilizationData : ICivilization
{

    private CivilizationType type;


    /// <summary>
    /// Initializes a new instance of the <see cref="PreCivilizationData"/> class.
    /// </summary>
    /// <param name="type">Type.</param>
    public PreCivilizationData(CivilizationType type)
    {
        this.type = type;
    }

    /// <summary>
    /// Gets the next age unlock technology.
    /// </summary>
    /// <value>The next age unlock technology.</value>
    public int NextAgeUnlockTechnology { get { return 0; } }

    /// <summary>
    /// Gets the civilization master.
    /// </summary>
    /// <value>The civilization master.</value>
    public CivilizationMaster CivilizationMaster
    {
        get
        {
            // Read from the master repository on every access, not cached.
            return DataModelImplements.G.technologyMRepos.GetCivilizationMaster((int)this.type);
        }
    }

    /// <summary>
    /// Gets the civilization I.
    /// </summary>
    /// <value>The civilization I.</value>
    public int CivilizationID
    {
        get { return this.CivilizationMaster.civilization_m_id; }
    }


    /// <summary>
    /// Gets the effects.
    /// </summary>
    /// <returns>The effects.</returns>
    /// <param name="age">Age.</param>
    public IList<ICivilizationEffect> GetEffects(int age)
    {
        List<ICivilizationEffect> result = new List<ICivilizationEffect>();

        IEnumerable<CivilizationEffectAgeMaster> effectAgeMaster = DataModelImplements.G.technologyMRepos.GetCivilizationEffectAgeMaster(this.CivilizationID, age);
        foreach (var v in effectAgeMaster)
        {
            CivilizationEffectMaster effectMaster = DataModelImplements.G.technologyMRepos.GetCivilizationEffectMaster(v.effect_id);
            // Writes the per-age values into the master object returned by the repository; whether
            // that object is shared is up to the repository.
            effectMaster.effect_value = v.effect_value;
            effectMaster.effect_value_type = v.effect_value_type;

            result.Add(new CivilizationEffect(effectMaster));
        }

        // Effects sorted by ID so their order does not depend on the repository.
        result.Sort((a, b) => a.ID.CompareTo(b.ID));

        return result;
    }

    /// <summary>
    /// Gets the name of the civilization.
    /// </summary>
    /// <value>The name of the civilization.</value>
    public string Name { get { return this.CivilizationMaster.Name; } }

    /// <summary>
    /// Gets the civilization grapphic.
    /// </summary>
    /// <value>The civilization grapphic.</value>
    public string Graphic { get { return this.CivilizationMaster.graphic; } }

    /// <summary>
    /// Gets the civilization sort.
    /// </summary>
    /// <value>The civilization sort.</value>
    public int SortNum { get { return this.CivilizationMaster.sort; } }

    /// <summary>
    /// Sets the civilization level level max.
    /// </summary>
    /// <value>The civilization level level max.</value>
    public int MaxLevel { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Sets the level of the civilization.
    /// </summary>
    /// <value>The level of the civilization.</value>
    public int Level { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Sets the civilization age.
    /// </summary>
    /// <value>The civilization age.</value>
    public int Age { get { return 1; } }

    /// <summary>
    /// Sets the exp of the civilization.
    /// </summary>
    /// <value>The level exp of the civilization.</value>
    public int Exp { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets the current level exp.
    /// </summary>
    /// <value>The current level exp.</value>
    public int CurrentLevelExp { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets the next level exp.
    /// </summary>
    /// <value>The next level exp.</value>
    public int NextLevelExp { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Sets the increase age time.
    /// </summary>
    /// <value>The increase age time.</value>
    public long RemainingTimeIncreaseAge { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets the increase age status.
    /// </summary>
    /// <returns>The increase age status.</returns>
    public IncreaseAgeStatus GetIncreaseAgeStatus()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Increases the age.
    /// </summary>
    public void IncreaseAge()
    {
        throw new NotImplementedException();
    }




    /// <summary>
    /// Gets the cost shorten time.
    /// </summary>
    /// <value>The cost shorten time.</value>
    public int CostShortenTime { get { throw new NotImplementedException(); } }


    /// <summary>
    /// Shorten the time.
    /// </summary>
    public void ShortenTime()
    {
        throw new NotImplementedException();
    }


    /// <summary>
    /// Gets the conditions to unock.
    /// </summary>
    /// <value>The conditions to unock.</value>
    public IList<IConditionCivilizationUnlock> ConditionsToUnock { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets the increase age resource.
    /// </summary>
    /// <value>The increase age resource.</value>
    public ResourceSet IncreaseAgeResource { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets the increase age level.
    /// </summary>
    /// <value>The increase age level.</value>
    public int IncreaseAgeLevel { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets the increase age period.
    /// </summary>
    /// <value>The increase age period.</value>
    public int IncreaseAgePeriod { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets a value indicating whether this instance is now level.
    /// </summary>
    /// <value><c>true</c> if this instance is now level; otherwise, <c>false</c>.</value>
    public bool IsCurrent { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets a value indicating whether this instance is locked.
    /// </summary>
    /// <value><c>true</c> if this instance is locked; otherwise, <c>false</c>.</value>
    public bool IsLocked { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets a value indicating whether this instance is unlocked.
    /// </summary>
    /// <value><c>true</c> if this instance is unlocked; otherwise, <c>false</c>.</value>
    public bool IsUnlocked { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets a value indicating whether this instance can change.
    /// </summary>
    /// <value><c>true</c> if can change; otherwise, <c>false</c>.</value>
    public bool CanChange { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets a value indicating whether this instance can advance age.
    /// </summary>
    /// <value><c>true</c> if can advance age; otherwise, <c>false</c>.</value>
    public bool CanEvolve { get { throw new NotImplementedException(); } }


    /// <summary>
    /// Serialize this instance.
    /// </summary>
    /// <returns>The serialize.</returns>
    public Dictionary<string, object> Serialize()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Sets the civilization age.
    /// </summary>
    /// <returns>The civilization age.</returns>
    /// <param name="age">Age.</param>
    public void SetCivilizationAge(int ageValue)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Sets the increase age time.
    /// </summary>
    /// <returns>The increase age time.</returns>
    /// <param name="newTime">New time.</param>
    public void SetIncreaseAgeTime(long newTime)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Sets the civilization exp.
    /// </summary>
    /// <returns>The civilization exp.</returns>
    /// <param name="exp">Exp.</param>
    public void SetCivilizationExp(int exp)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Sets the civilization level.
    /// </summary>
    /// <returns>The civilization level.</returns>
    /// <param name="exp">Exp.</param>
    public void SetCivilizationLevel(int level)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Determines whether this instance has new technology by advancing age the specified toAge.
    /// </summary>
    /// <returns><c>true</c> if this instance has new technology by advancing age the specified toAge; otherwise, <c>false</c>.</returns>
    /// <param name="toAge">To age.</param>
    public bool HasNewTechnologyByAdvancingAge(int toAge)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Gets a value indicating whether this instance reaches level increase age.
    /// </summary>
    /// <value><c>true</c> if this instance reaches level increase age; otherwise, <c>false</c>.</value>
    public bool ReachesLevelIncreaseAge { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets a value indicating whether this instance has enough resources increase age.
    /// </summary>
    /// <value><c>true</c> if this instance has enough resources increase age; otherwise, <c>false</c>.</value>
    public bool HasEnoughResourcesIncreaseAge { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets the next CivilizationLevelMaster.
    /// </summary>
    /// <value>The next CivilizationLevelMaster.</value>
    public CivilizationLevelMaster NextCivilizationLevelMaster { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Adds the civilization exp.
    /// </summary>
    /// <param name="civ_exp">Civil exp.</param>
    public void AddCivilizationExp(int civ_exp)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="PreCivilizationData"/> is max level.
    /// </summary>
    /// <value><c>true</c> if is max level; otherwise, <c>false</c>.</value>
    public bool IsMaxLevel { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Gets the name of the jingle.
    /// </summary>
    /// <value>The name of the jingle.</value>
    public string JingleName { get { return this.CivilizationMaster.jingle; } }
}
