/*
 * Read-only animal data: asset bundle and animation names, damage sound, move speed, rate and
 * spawn cap.
 */
namespace DataModel.Animal
{
	public interface IAnimal
	{
		int ID {get;}
		string Name {get;}
		string AssetBundleName {get;}
		string Animation {get;}
		string DamageSE {get;}
		float MoveSpeed {get;}
		int Rate {get;}
		int MaxSpawnCount {get;}
	}
}
