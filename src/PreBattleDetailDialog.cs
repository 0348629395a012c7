/*
 * Dialog that shows a stage description and, when a reward list is given, a localized reward
 * title. It fades its panel alpha in when opened and out when closed, then calls the close
 * callback after the fade-out. SetDialogData must run first, because it caches the panel that the
 * fade writes to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sisters;
using UnityEngine;

public class PreBattleDetailDialog : MonoBehaviour {
    public struct Reward {
        public GameElementType Type;
        public string SpriteName;
        public int Amount;

        public Reward(GameElementType type, string spriteName, int amount) {
            this.Type = type;
            this.SpriteName = spriteName;
            this.Amount = amount;
        }
    }

    [SerializeField]
    private UILabel stageDescription;

    [SerializeField]
    private GameObject rewardWindow;

    [SerializeField]
    private UILabel rewardLabel;

    private Action closeCallback;

    private const float tweenDuration = 0.3f;

    private bool isOpen;

    private UIPanel mainPanel;

    public void SetDialogData(
            string stageDescription, 
            IList<Reward> rewardList,
            string rewardTitleKey,
            int mapNo,
            Vector3 playerBasePos, 
            Vector3 enemyBasePos, 
            Action closeCallback
            ) {
        this.mainPanel = this.GetComponent<UIPanel>();

        this.closeCallback = closeCallback;

        this.stageDescription.text = stageDescription;

        // A null list hides the reward window. Any non-null list, even an empty one, shows it with
        // the title looked up by rewardTitleKey.
        if (rewardList == null) {
            this.rewardWindow.SetActive(false);
        } else {
            this.rewardWindow.SetActive(true);
            this.rewardLabel.text = Model.Instance.D.UIDicMapping.Get(rewardTitleKey);
        }

        this.isOpen = true;
        this.StartCoroutine(this.FadeDialog(true));
    }

    public void OnCloseClick() {
        // Ignores repeated close clicks once a fade-out has started.
        if (!this.isOpen) {
            return;
        }
        this.isOpen = false;
        // Stops a running fade-in so that two coroutines do not both write the alpha.
        this.StopAllCoroutines();
        this.StartCoroutine(this.FadeDialog(false));
    }

    /// <summary>
    /// Alpha follows time / 0.3 s in unscaled time, so a fade-in is at 0.5 after 0.15 s. Mathf.Lerp
    /// clamps the rate, so the last pass sets the alpha exactly to the target.
    /// </summary>
    private IEnumerator FadeDialog(bool isFadeIn) {
        WaitForEndOfFrame weof = new WaitForEndOfFrame();
        float time = 0f;
        float rate = 0f;
        int from = isFadeIn ? 0 : 1;
        int to = isFadeIn ? 1 : 0;

        while (rate < 1f) {
            rate = time / tweenDuration;
            float alpha = Mathf.Lerp(from, to, rate);
            this.mainPanel.alpha = alpha;
            yield return weof;
            time += RealTime.deltaTime;
        }

        if (!isFadeIn && this.closeCallback != null) {
            this.closeCallback();
        }
    }
}
