/*
 * Holds the icon sprite and amount label for a reward entry.
 */
using UnityEngine;

public class PreBattleDetailReward : MonoBehaviour {
    [SerializeField]
    public UISprite Icon;

    [SerializeField]
    public UILabel Amount;
}
