/// <summary>
/// Names Unity layer numbers and their bit masks for raycasts and camera culling. It also maps a
/// layer number back to a name through a 32-entry table whose index equals the layer.
/// </summary>
public static class LayerConst
{
	// Layer
	public static int Default = 0;
	/// <summary>
	/// These fields are not readonly, and the masks below are computed once at type initialization,
	/// so reassigning a layer number later leaves its mask unchanged.
	/// </summary>
	public static int TransparentFX = 1;
	public static int IgnoreRaycast = 2;
	public static int Water = 4;
	public static int Debug = 8;
	public static int GUI = 11;
	public static int MapMini = 13;
	public static int Character = 14;
	public static int Soldier = 15;
	public static int Object = 17;
	public static int Building = 19;
	public static int Field = 20;
	public static int BuildingArea = 23;
	public static int EnemyCharacter = 24;
	public static int EnemyBuilding = 25;
	public static int Technology = 27;
	public static int BuildingMove = 29;
	public static int PathCollision = 30;
	public static int Invisible = 31;
	
	// LayerMask
	public static int DefaultMask = 0;
	/// <summary>
	/// Set to 1 &lt;&lt; TransparentFX; DefaultMask is 0,
	/// unlike 1 &lt;&lt; Default.
	/// </summary>
	public static int TransparentFXMask = 1 << TransparentFX;
	public static int IgnoreRaycastMask = 1 << IgnoreRaycast;
	public static int WaterMask = 1 << Water;
	public static int DebugMask = 1 << Debug;
	public static int GUIMask = 1 << GUI;
	public static int MapMiniMask = 1 << MapMini;
	public static int CharacterMask = 1 << Character;
	public static int SoldierMask = 1 << Soldier;
	public static int ObjectMask = 1 << Object;
	/// <summary>
	/// Each mask is the single bit at its layer's position; for example, Building 19 gives 1
	/// &lt;&lt; 19, which is 524288.
	/// </summary>
	public static int BuildingMask = 1 << Building;
	public static int FieldMask = 1 << Field;
	public static int BuildingAreaMask = 1 << BuildingArea;
	public static int EnemyCharacterMask = 1 << EnemyCharacter;
	public static int EnemyBuildingMask = 1 << EnemyBuilding;
	public static int TechnologyMask = 1 << Technology;
	public static int BuildingMoveMask = 1 << BuildingMove;
	public static int PathCollisionMask = 1 << PathCollision;
	public static int InvisibleMask = 1 << Invisible;
	
	// Layer文字列
	private static string[] layerStringArray = 
	{
		"Default",
		"TransparentFX",
		"IgnoreRaycast",
		"Untagged",
		"Water",
		"Untagged",
		"Untagged",
		"Untagged",
		"Debug",
		"Untagged",
		"Untagged",
		"GUI",
		"Untagged",
		"MapMini",
		"Character",
		"Soldier",
		"Untagged",
		"Object",
		"Untagged",
		"Building",
		"Field",
		"Untagged",
		"Untagged",
		"BuildingArea",
		"EnemyCharacter",
		"EnemyBuilding",
		"Untagged",
		"Technology",
		"Untagged",
		"BuildingMove",
		"PathCollision",
		"Invisible",
	};
	
	/// <summary>
	/// layerNumber must be 0 to 31, or the array access throws IndexOutOfRangeException; layers
	/// without a constant here, such as 3 or 9, return "Untagged".
	/// </summary>
	public static string GetString(int layerNumber)
	{
		return layerStringArray[layerNumber];
	}
}
