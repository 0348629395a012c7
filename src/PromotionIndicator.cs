/*
 * Shows the first indicatorCount indicators and, for the first remainBattleCount of them, turns on
 * the first child and plays a looping win effect. Setup can run repeatedly: effects are created
 * lazily per slot and reused. A slot's effect is disposed when the slot falls outside
 * remainBattleCount.
 */
using System.Collections.Generic;
using Daughters;
using UnityEngine;

public class PromotionIndicator : MonoBehaviour {
    [SerializeField]
    private List<UIWidget> indicators;

    private List<Effect> winEffect;

    public void Setup(int indicatorCount, int remainBattleCount) {
        if (this.winEffect == null) {
            // Created once with room for one effect per indicator, and kept across calls.
            this.winEffect = new List<Effect>(this.indicators.Count);
        }
        for (int i = 0; i < this.indicators.Count; ++i) {
            var indicator = this.indicators[i];
            // Indicators at or beyond indicatorCount are hidden.
            indicator.gameObject.SetActive(i < indicatorCount);
            if (i < remainBattleCount) {
                indicator.transform.GetChild(0).gameObject.SetActive(true);
                // Effects are only appended in index order. A slot whose effect was disposed to
                // null and is then active again gets a new effect.
                if (i == this.winEffect.Count) {
                    this.winEffect.Add(null);
                }
                if (this.winEffect[i] == null) {
                    this.winEffect[i] = new Effect("Effects/Online/online007/online007_prefab", CategoryEnum.PreBattle);
                    this.winEffect[i].Spawn(indicator.transform, Vector3.zero, null, null);
                    this.winEffect[i].SetDepth(indicator.depth + 2);
                }
                this.winEffect[i].Play("online007_anim", true);
            } else if (i < this.winEffect.Count && this.winEffect[i] != null) {
                this.winEffect[i].Dispose();
                this.winEffect[i] = null;
            }
        }
    }
}
