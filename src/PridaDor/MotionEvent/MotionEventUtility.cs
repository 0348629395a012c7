/*
 * Prepares animators for motion events and resolves those events when they fire. AttachMotionEvent
 * swaps in an AnimatorOverrideController whose clips are copies carrying AnimationEvents built
 * from the motion data, then adds a receiver component. Each event stores its state name, a hash
 * key into the shared container's eventData, and that container's GameObject. When an event fires,
 * GetEventData follows the GameObject to the container and the key to the data, and GetEffect,
 * GetSound and GetThrowEffect check its type. Controllers are cached by UniqName, and the shared
 * effect object, its container and the cache last until Dispose.
 */
namespace PridaDor.MotionEvent{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System;

    using Daughters;

	/// <summary>
	/// モーションイベントを利用する際の便利メソッド.
	/// </summary>
	public static class MotionEventUtility {
		// エフェクト格納用ターゲットオブジェクト.
		private static GameObject effectParent;
		/// <summary>
		/// Set only together with effectParent in the EffectParent getter, so EffectCtrl gives null
		/// until something has read EffectParent.
		/// </summary>
		private static MotionEventEffectContainer effectContainer;
		// UniqNameごとにキャッシュしたAnimatorOverrideController.
		private static IDictionary<string, AnimatorOverrideController> cacheControllers;
		public static GameObject EffectParent {
			get{
				// Unity's == null also holds for a destroyed object, so the effect object and its
				// container are rebuilt after the old one is destroyed.
				if(effectParent == null){
					effectParent = new GameObject ("Effect");
					effectContainer = effectParent.AddComponent<MotionEventEffectContainer>( );
				  }
				return effectParent;
			  }
		  }


		// エフェクト格納用ターゲットオブジェクト.
		public static MotionEventEffectContainer EffectCtrl{
			get{
				if (effectParent == null)	return null;

				return effectContainer;
			  }
		  }

		// エフェクトのみクリア(シーンの切り替わるたびに呼ぶ)
		public static void	ResetEffect(){
			// Clears effects but keeps eventData, which the cached controllers' clip events still
			// point into.
			if (EffectCtrl != null) {
				EffectCtrl.ClearEffect ();
			  }
		  }

		// バトルインスタンス破棄時の後処理
		public static void	Dispose () {
			if (EffectCtrl != null) {
				EffectCtrl.Dispose ();
			  }
			// Forgets the shared object without destroying it; the next EffectParent read makes a
			// new one, and because the cache is cleared, later attaches rebuild controllers whose
			// events go into the new container.
			effectParent = null;
			effectContainer = null;

			if(cacheControllers != null)	cacheControllers.Clear();
			cacheControllers = null;
		  }

		// モーションにエフェクト再生要素をアタッチ.
        public static MotionEventReciever AttachMotionEvent(Animator animator, DataModel.IMotionData info)
        {
			if (animator == null) {
				throw new Exception ("AttachMotionEvent : 対象のGameObjectにAnimatorが紐づいていません");
			  }

			// データがない場合はなにもセットしない.
			if(info.StatesData == null||info.StatesData.Count == 0){
				return null;
			  }

			// キャッシュから引っ張ってくる.
			// キャッシュになければ生成してキャッシュに格納.

			// アニメーターのランタイムコントローラーにセット
            animator.runtimeAnimatorController = GetCacheOrCreateAnimator( animator, info );
			// Rebind reinitializes the animator so it picks up the swapped controller.
			animator.Rebind ();
              
            GameObject animatorObject = animator.gameObject;
			MotionEventReciever uvReciver = null;

            // In battle only a BattleMotionEventReciever counts as already present, elsewhere any
            // MotionEventReciever does; null is returned when one already exists.
            if (Game.ActiveCtrl is Battle.BattleBaseCtrl)
            {
                if (animatorObject.GetComponent<BattleMotionEventReciever>() == null)
                {
                    uvReciver = animatorObject.AddComponent<BattleMotionEventReciever>();
                }
            }
            else if (animatorObject.GetComponent<MotionEventReciever>() == null)
            {
                uvReciver = animatorObject.AddComponent<MotionEventReciever>();
            }
			return uvReciver;
		}


		// モーションデータからアニメーションイベントを生成
		static AnimationEvent CreateAnimationEventFromMotionEventArgs (MotionEventEffectContainer eventContainer, DataModel.IMotionStateEventData eventData) {
			// アニメーションイベント構造体.
			AnimationEvent ev = new AnimationEvent ();
			ev.time = eventData.Time;
			ev.functionName = eventData.FunctionName;
			// アニメーションユーなんとかは色々な型が指定できるが、ハッシュ値をここに突っ込んで、
			// 本来のデータをハッシュテーブルで保持してそこから引くという手もある.
			// 今回は使わないかもしれないが上記の方法で実装。
			int hashValue = eventData.GetHashCode();
			eventContainer.eventData.Add(hashValue, eventData);
			ev.intParameter = hashValue;

			ev.stringParameter = eventData.StateName;
			// ゲームオブジェクトを指定しておけば、
			// アニメーションイベントを発生させているイベント群にも直接アクセスできるので、
			// 何らかの設定を直接変更することも可能.
			ev.objectReferenceParameter = eventContainer.gameObject;
			return ev;
		  }

		// キャッシュしてあるAnimatorOverrideControllerを取得.
		// キャッシュがない場合は作成して追加する.
        static AnimatorOverrideController GetCacheOrCreateAnimator(Animator animator, DataModel.IMotionData info)
        {
            // Reading EffectParent here creates the shared container, which the event building
            // below reaches through EffectCtrl.
            if (EffectParent == null)
            {
                return null;
            }

            if (cacheControllers == null)
            {
                cacheControllers = new Dictionary<string, AnimatorOverrideController>();
            }

			// A hit returns the controller built for the first animator seen with this UniqName,
			// whatever animator is passed now.
			if (cacheControllers.ContainsKey(info.UniqName)) {
				return cacheControllers[info.UniqName];
			}

            var cacheClips = new Dictionary<string, IList<AnimationEvent>>();
			// The animator's current controller is used as an override controller; its base
			// controller and clip pairs are the template for the new one.
			AnimatorOverrideController sourceController = animator.runtimeAnimatorController as AnimatorOverrideController;
            AnimatorOverrideController controller = new AnimatorOverrideController();
            controller.runtimeAnimatorController = sourceController.runtimeAnimatorController;

			IList<AnimationEvent> list;
			// データベースになってるのに合わせて、すべて配列に格納されているので回す.
			for (int i = 0, size = info.StatesData.Count; i < size; i++) {
				var state = info.StatesData [i];
                if (state.Validate() == false) continue;
                
				// 1ステートは複数のイベントを持つことができます。
				if(state.EventDatas.Count > 0){
					list = new List<AnimationEvent>();
					// 内容が何かしら設定されているものを入れ替え対象にする.
					for (int j = 0, size2 = state.EventDatas.Count; j < size2; j++) {
                        DataModel.IMotionStateEventData eventData = state.EventDatas [j];
						if(eventData.Validate() == false)	continue;
						
						//アニメーションイベント
						list.Add(CreateAnimationEventFromMotionEventArgs(EffectCtrl, eventData));
					}
	                // Keyed by clip name, so when two states use the same clip the later state's
	                // events replace the earlier ones; a state whose events all fail Validate
	                // still adds an empty list.
	                cacheClips[state.ClipName] = list;
				}
			}

            AnimationClip newClip;
            AnimationClipPair[] oldClips = sourceController.clips;
            for (int i = 0, size = oldClips.Length; i < size; i++)
            {
                if (oldClips[i].overrideClip != null && cacheClips.ContainsKey(oldClips[i].overrideClip.name))
                {
                    // Events are added to a copy, so the shared clip keeps its own events and
                    // other controllers using it are unaffected.
                    newClip = UnityEngine.Object.Instantiate(oldClips[i].overrideClip);
                    list = cacheClips[oldClips[i].overrideClip.name];
                    for (int j = 0, size2 = list.Count; j < size2; j++)
                    {
                        newClip.AddEvent(list[j]);
                    }
                    oldClips[i].overrideClip = newClip;
                }
            }
            controller.clips = oldClips;

            cacheControllers.Add(info.UniqName, controller);
            return controller;
		}

		/// <summary>
		/// Gets the event data.
		/// </summary>
		/// <returns>The event data.</returns>
		/// <param name="args">Arguments.</param>
		public static DataModel.IMotionStateEventData GetEventData(AnimationEvent args){
            var eventObject = args.objectReferenceParameter as GameObject;
            if (eventObject == null)
            {
                Debug.LogWarning("AnimationEventにGameObjectが紐づいていません");
                return null;
            }

			// コンテナ取得.
			MotionEventEffectContainer eventContainer = eventObject.GetComponent<MotionEventEffectContainer>();

			if(eventContainer == null){
                Debug.LogWarning("AnimationEventにモーションイベント情報が設定されていません");
				return null;
			}

			// Each failed step of the lookup (GameObject, container, dictionary, then key) logs a
			// warning and returns null.
			Dictionary<int, DataModel.IMotionStateEventData> dic = eventContainer.eventData;
			if(dic == null||dic.Count == 0){
				Debug.LogWarning("AnimationEventにモーションイベント情報リストが設定されていません");
				return null;
			}
			
			DataModel.IMotionStateEventData eventData = null;
			dic.TryGetValue(args.intParameter,out eventData);
			if(eventData == null){
				Debug.LogWarning("AnimationEventにモーションイベント情報が設定されていません");
				return null;
			}
			return eventData;
		  }

		/// <summary>
		/// Requires both the Type string "Effect" and the effect data interface; a mismatch in
		/// either logs a warning and gives null.
		/// </summary>
		public static DataModel.IMotionStateEffectEventData GetEffect(AnimationEvent args)
        {
            DataModel.IMotionStateEventData data = GetEventData(args);
            if (data == null) return null;
            // エフェクトじゃなかったらnull
            if (StringToEventType(data.Type) != EventType.Effect || !(data is DataModel.IMotionStateEffectEventData))
            {
                Debug.LogWarning("エフェクト再生のイベントではない可能性があります");
                return null;
			  }
            return data as DataModel.IMotionStateEffectEventData;
		  }

        public static DataModel.IMotionStateSoundEventData GetSound(AnimationEvent args)
        {
            DataModel.IMotionStateEventData data = GetEventData(args);
            if (data == null) return null;
            // サウンドじゃなかったらnull
            if (StringToEventType(data.Type) != EventType.Sound || !(data is DataModel.IMotionStateSoundEventData))
            {
                Debug.LogWarning("効果音再生のイベントではない可能性があります");
                return null;
			  }
            return data as DataModel.IMotionStateSoundEventData;
		  }

		public static DataModel.IMotionStateThrowEffectEventData GetThrowEffect(AnimationEvent args){
            DataModel.IMotionStateEventData data = GetEventData(args);
            if (data == null) return null;
            // 投擲エフェクトじゃなかったらnull
			if(StringToEventType(data.Type) != EventType.ThrowEffect||!(data is DataModel.IMotionStateThrowEffectEventData)){
				Debug.LogWarning("投擲エフェクト再生のイベントではない可能性があります");
				return null;
			  }
			return data as DataModel.IMotionStateThrowEffectEventData;
		  }

        public static EventType StringToEventType(string type)
        {
            // Matching is exact and case sensitive; any other string, e.g. "effect", maps to
            // Action.
            if (type.Equals("ThrowEffect"))
            {
                return EventType.ThrowEffect;
            }
            else if (type.Equals("Effect"))
            {
                return EventType.Effect;
            }
            else if (type.Equals("Sound"))
            {
                return EventType.Sound;
            }
            else
            {
                return EventType.Action;
            }
        }


        // モーションデータから今後読み込むであろうエフェクトのPATHを取得する
        public static IList<string> GetPreloadPathListFromMotionEventData(DataModel.IMotionData motionData, IList<string> duplicateList)
        {
            // Collects each effect asset path once, in the order first met, skipping paths already
            // in duplicateList, which must be non-null and is left unchanged; e.g. paths A, B, A
            // with duplicateList [B] give [A].
            IList<string> retVal = new List<string>();
            if (motionData == null)
            {
                return retVal;
            }
            if (object.ReferenceEquals(motionData.StatesData, null) || motionData.StatesData.Count == 0)
            {
                return retVal;
            }
            foreach (DataModel.IMotionStateData stateData in motionData.StatesData)
            {
                if (object.ReferenceEquals(stateData.EventDatas, null) || stateData.EventDatas.Count == 0)
                {
                    continue;
                }
                foreach (DataModel.IMotionStateEventData eventData in stateData.EventDatas)
                {
                    // Only the runtime type decides here; Type and Validate are not checked.
                    if(eventData is DataModel.IMotionStateEffectEventData)
                    {
                        DataModel.IMotionStateEffectEventData effectData = eventData as DataModel.IMotionStateEffectEventData;
                        string path = effectData.AssetPath;
                        if (!duplicateList.Contains(path)
                            && !retVal.Contains(path)
                            )
                        {
                            retVal.Add(path);
                        }
                    }
                }
            }
            return retVal;
        }
	  }
}
