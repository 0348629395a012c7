/// <summary>
/// ヒーロー強化画面の状態
/// </summary>
public enum HeroEnchantViewState
{
	/// <summary>
	/// The values are set explicitly from 0 to 3, so each state keeps a stable integer.
	/// </summary>
	ENCHANT_STATE_ITEM_SELECT = 0,
	ENCHANT_STATE_INDICATOR = 1,
	ENCHANT_STATE_ANI = 2,
	ENCHANT_STATE_RESULT = 3,
}
