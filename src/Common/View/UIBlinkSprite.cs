/*
 * Makes one sprite pulse its alpha in a loop by running iTween value tweens on this object. Play
 * shows the sprite, sets state to Enabled and starts one fade-out and fade-in cycle. The last
 * tween of each cycle calls OnEffectFinished by name, and that method starts another cycle only
 * while state is still Enabled. Stop clears state and stops the tweens.
 */
using UnityEngine;
using System.Collections;

namespace Common.View
{   
    public class UIBlinkSprite : UIObject
    {

        public enum EffectState
        {
            Disabled = 0,
            Enabled = 1 << 0,
        };

        /// <summary>
        /// iTween finds these handlers by their string names on this object, so renaming
        /// OnUpdateAlpha or OnEffectFinished needs the matching constant changed too.
        /// </summary>
        private const string UpdateMethod = "OnUpdateAlpha";
        private const string CompleteMethod = "OnEffectFinished";

        [SerializeField]
        private UISprite blinkSprite;
        [SerializeField]
        private float minAlpha;
        [SerializeField]
        private float maxAlpha = 1.0f;
        [SerializeField]
        private float blinkTime = 0.6f;
        [SerializeField]
        private EffectState state;

        public void Play()
        {
            // Returning here stops a second Play from scheduling another pair of tweens on top of
            // the pair already running.
            if (state == EffectState.Enabled)
            {
                return;
            }

            blinkSprite.gameObject.SetActive(true);
            state = EffectState.Enabled;
            Blink();
        }

        /// <summary>
        /// The flag is cleared and the running tweens are stopped before the sprite hides, so
        /// OnEffectFinished does not restart the loop.
        /// </summary>
        public void Stop()
        {
            state = EffectState.Disabled;
            iTween.Stop(this.gameObject, "value");
            blinkSprite.gameObject.SetActive(false);
        }

        void Blink()
        {
            // Each fade takes half of blinkTime. With the default 0.6, the fade-out and the
            // fade-in each run for 0.3 seconds.
            float time = this.blinkTime * 0.5f;

            Hashtable headToTailArgs = new Hashtable();
            headToTailArgs["from"] = this.maxAlpha;
            headToTailArgs["to"] = this.minAlpha;
            headToTailArgs["time"] = time;
            headToTailArgs["onupdate"] = UpdateMethod;
            iTween.ValueTo(this.gameObject, headToTailArgs);

            Hashtable tailToHeadArgs = new Hashtable();
            tailToHeadArgs["from"] = this.minAlpha;
            tailToHeadArgs["to"] = this.maxAlpha;
            tailToHeadArgs["time"] = time;
            tailToHeadArgs["onupdate"] = UpdateMethod;
            // The fade-in is delayed by the length of the fade-out, so the two tweens run one
            // after the other rather than at the same time.
            tailToHeadArgs["delay"] = time;
            // Only the second tween reports completion, so the loop restarts once per full cycle.
            tailToHeadArgs["oncomplete"] = CompleteMethod;
            iTween.ValueTo(this.gameObject, tailToHeadArgs);
        }

        void OnUpdateAlpha(float value)
        {
            blinkSprite.alpha = value;
        }

        void OnEffectFinished()
        {
            if (state == EffectState.Enabled)
            {
                Blink();
            }
        }
    }
}
