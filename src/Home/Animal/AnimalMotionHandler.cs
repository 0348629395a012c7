/*
 * Gives animation events named OnDestroyFromMotionEvent an empty receiver on animal motion
 * objects.
 */
using UnityEngine;
using Daughters;
using DataModel;
using DataModel.Animal;

namespace Home.Animal {
    public class AnimalMotionHandler : MonoBehaviour {
        #region モーションイベント
        // destroyイベントが発生するようにしておく
        public void OnDestroyFromMotionEvent() { }
        #endregion モーションイベント
    }
}
