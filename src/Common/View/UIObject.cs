/*
 * A base view component that holds a BasicUIState and raises onStatusChanged only when the new
 * value differs from the current one. Show, SkipAnimation and Hide do nothing unless a subclass
 * overrides them.
 */
using System;
using UnityEngine;

namespace Common.View
{
    public class UIObject : MonoBehaviour, IStateBase, IState<BasicUIState, UIObject>
    {
        public event Action<UIObject> onStatusChanged;

        private BasicUIState status;
        public BasicUIState Status {
            get { return status; }
            set {
                if (value != status) {
                    status = value;
                    if (onStatusChanged != null) {
                        onStatusChanged(this);
                    }
                }
            }
        }

        public virtual void Show() { }
		public virtual void SkipAnimation() { }
        public virtual void Hide() { }
    }
}
