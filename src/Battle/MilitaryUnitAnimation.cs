/*
 * Holds one callback, replaced on each SetOnDestroyFromMotionEvent call, and runs it when
 * OnDestroyFromMotionEvent is invoked; if none is set, nothing happens.
 */
namespace Battle
{
    public class MilitaryUnitAnimation : UnityEngine.MonoBehaviour
    {
        private System.Action onDestroyMotionEvent;
        
        public MilitaryUnitAnimation()
        {
        }

        public void SetOnDestroyFromMotionEvent(System.Action handler)
        {
            this.onDestroyMotionEvent = handler;
        }
        
        public void NewEvent(UnityEngine.AnimationEvent args)
        {
        }
        
        private void OnDestroyFromMotionEvent()
        {
            if (this.onDestroyMotionEvent != null)
            {
                this.onDestroyMotionEvent();
            }
        }
    }
}
