/*
 * Builds random OtherPerson values and picks random hero sprite names. All of it draws from one
 * lazily created System.Random shared by the static members.
 */
using System;
using Sisters;

public class RemoteDummyUtil
{
    public RemoteDummyUtil()
    { }

	/// <summary>
	/// Next id for RandomPerson(): the first call uses 3000000, the next 3000001, and so on.
	/// </summary>
	static int lastRandomPersonId = 3000000;
	static string[] heroSprites = {
		"hero-0133-date-masamune",
		"hero-0113-tokugawa-ieyasu",
		"hero-0107-xuanzang",
		"hero-0103-lu-bu",
		"hero-0028-matilda-of-boulogne",
		"hero-0039-brian-boru",
		"hero-0044-christina",
		"hero-0096-sun-quan",
		"hero-0132-hojo-masako",
	};

	public static int RndNext(int minValue, int maxValue){
		return rnd.Next (minValue, maxValue);
	}
	public static string RandomHeroSprite(){
		return heroSprites [rnd.Next (0, heroSprites.Length)];
	}
	public static OtherPerson RandomPerson() {
		return RandomPerson (lastRandomPersonId++);
	}
	/// <summary>
	/// The name is "name" plus the id, e.g. name3000000. Each RndNext upper bound is exclusive, so
	/// RndNext(1, 15) yields 1 to 14.
	/// </summary>
	public static OtherPerson RandomPerson(int id) {
		return new OtherPerson (
			id,
			string.Format("name{0}", id),
			RndNext(1, 15),
			RndNext(1, 7),
			RndNext(1, 9),
			RndNext(1, 5),
			RndNext(1, 1000),
			1,
			SnsType.no_sns,
		    3,
			0,
			1
		);
	}

	static System.Random rndCache;
	private static System.Random rnd{
		get {
			if(rndCache == null){
				rndCache = new System.Random ();
			}
			return rndCache;
		}
	}
}
