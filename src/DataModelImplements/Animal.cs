/*
 * Immutable record of one animal's settings: the constructor copies eight values into readonly
 * fields, and each IAnimal property returns its field unchanged, so an instance cannot change
 * after it is built.
 */
using DataModel.Animal;

namespace DataModelImplements
{
  public class Animal : IAnimal
  {

    private readonly int id;

    private readonly string name;

    private readonly string assetBundleName;

    private readonly string animation;

    private readonly string damageSe;

    private readonly float moveSpeed;

    private readonly int rate;

    private readonly int maxSpawnCount;

    /// <summary>
    /// Arguments are stored exactly as given, with no checks. Null strings, or zero and negative
    /// speed, rate or spawn counts, reach the getters unchanged.
    /// </summary>
    public Animal(int id, string name, string assetBundleName, string animation, string damageSe, float moveSpeed, int rate, int maxSpawnCount)
    {
      this.id = id;
      this.name = name;
      this.assetBundleName = assetBundleName;
      this.animation = animation;
      this.damageSe = damageSe;
      this.moveSpeed = moveSpeed;
      this.rate = rate;
      this.maxSpawnCount = maxSpawnCount;
    }

    public int ID
    {
      get { return id; }
    }

    public string Name
    {
      get { return name; }
    }

    public string AssetBundleName
    {
      get { return assetBundleName; }
    }

    public string Animation
    {
      get { return animation; }
    }

    public string DamageSE
    {
      get { return damageSe; }
    }

    public float MoveSpeed
    {
      get { return moveSpeed; }
    }

    public int Rate
    {
      get { return rate; }
    }

    public int MaxSpawnCount
    {
      get { return maxSpawnCount; }
    }
  }
}
