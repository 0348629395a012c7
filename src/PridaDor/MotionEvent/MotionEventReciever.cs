/*
 * Receives animation events from clips that MotionEventUtility has prepared and turns them into
 * effects and sounds for the animated object. Each handler first checks MotionEventEnable, then
 * checks that the event's state name matches the active state on layer 0. It then fetches the
 * typed event data through the event's hash key. Effects are spawned under a new holder object
 * placed at a node found by name or by a relative path, and their instances come from the shared
 * effect container.
 */
namespace PridaDor.MotionEvent{
	using System;
	using UnityEngine;

    using Daughters;
	
	///==============================================================================
	/// <summary>
	/// モーションイベントを受信するスクリプト.
	/// </summary>
	[DisallowMultipleComponent]
	public class MotionEventReciever : MonoBehaviour,IMotionEvent {

		// モーションイベントの利用可能状態.
		// オブジェクトが破棄されて、遅れてイベント来たときにエラー出さないようにしている.
		public bool MotionEventEnable { set; get; }

		protected Animator targetAnimation;
		public Animator TargetAnimation{ 
			set{ 
				targetAnimation = value;
			}
			get{
				// Fetched from the same object on first use and cached; a value set from outside
				// takes precedence.
				if(targetAnimation == null)	targetAnimation = GetComponent<Animator>();
				return targetAnimation;
			}
		}

		protected GameObject	mGameObject;
		protected Transform	mTransform;

        protected CategoryEnum category
        {
            get
            {
                // The asset category follows the type of Game.ActiveCtrl at the time of the call,
                // checked in this order, with Common as the fallback.
                if (Game.ActiveCtrl is Battle.BattleBaseCtrl)
                {
                    return CategoryEnum.Battle;
                }
                else if (Game.ActiveCtrl is Home.HomeCtrl)
                {
                    return CategoryEnum.Home;
                }
                else if (Game.ActiveCtrl is OpeningCtrl)
                {
                    return CategoryEnum.Opening;
                }
                else
                {
                    return CategoryEnum.Common;
                }
            }
        }

		private void Awake(){
			MotionEventEnable = true;
			mGameObject	=	gameObject;
			mTransform	= 	transform;
		  }

		private void OnEnable(){
			enabled = true;
		  }

		private void OnDisable(){
			enabled = false;
		  }

		public void OnAction(AnimationEvent args){
			if(MotionEventEnable == false)	return;
		  }

		/// <summary>
        /// エフェクト再生
		/// </summary>
		public virtual void OnEffect(AnimationEvent args){
			if(MotionEventEnable == false)	return;

			if(mGameObject == null || args == null){
				Debug.LogWarning("arguments is valid...");
				return;
			  }

			// Only layer 0 is checked; states on other layers never match.
			if(!IsCurrentStateEvent(args, 0))	return;
            DataModel.IMotionStateEffectEventData eventData = MotionEventUtility.GetEffect(args);
            if (eventData == null) return;
            CreateEffect(eventData);
        }

        /// <summary>
        /// サウンド再生
        /// </summary>
        public virtual void OnSound(AnimationEvent args)
        {
			if(MotionEventEnable == false)	return;

			if(mGameObject == null || args == null){
				Debug.LogWarning("arguments is valid...");
				return;
			  }

			if(!IsCurrentStateEvent(args, 0))	return;
			DataModel.IMotionStateSoundEventData eventData = MotionEventUtility.GetSound(args);
            if (eventData == null) return;
			SoundManager.Instance.PlaySE(eventData.EventName, mGameObject);
		}

		public virtual void OnThrowEffect(AnimationEvent args){
			if(MotionEventEnable == false)	return;
		  }
		
		public virtual void EffectDispose(){
		  }

        #region create Instance
        /// <summary>
        /// エフェクト生成
        /// </summary>
        /// <param name="eventData">現在のステートの内容.</param>
        protected EffectBase	CreateEffect(DataModel.IMotionStateEffectEventData eventData){
			// 細かな指定が可能な専用のフォーマットを用意する.
			// ノード検索用の文字列
			// ここの文字列で制御するのでコードの変更が可能なだけ少なくして保守を楽に
			string nodeName = eventData.NodeName;
			// Strips this object's name and the separator after it; e.g. with object "Hero" and
			// NodeName "Hero/Hand_R" the search uses "Hand_R".
			if(nodeName != mGameObject.name && nodeName.Contains(mGameObject.name)) {
				nodeName = eventData.NodeName.Substring (mGameObject.name.Length + 1);
			  }
			Transform parent = null;

            if(nodeName == mGameObject.name)
            {
				parent = mTransform;
			}
			else if(nodeName.Contains("*")){
				// ワイルドカード
				// 現在は「*/」だけを想定して作っています
				// それ以上の階層が作りたい場合はコードを再修正します
				string[] nodes = nodeName.Split('/');
				if(nodes.Length > 0){
					Transform ret = mTransform;
					for (int i=0; ret!=null&& i<nodes.Length; i++) {
                        Debug.LogError(nodes[i]);
						if(nodes[i] == "..") {
							ret = ret.parent;
						}else if(nodes[i] == "*"){
							ret = ret.parent;
						}else{
							ret = ret.FindChild(nodes[i]);
						}
					}
                    parent = ret;
				}
			}
			else{
				Transform par = mTransform.FindChild (nodeName);
                if (par != null)
                {
					parent = par;
                }
            }
			if(parent == null)	return default(EffectBase);

            // The holder sits under the shared effect parent at the node's world pose rather than
            // under the node, so it stays where it was spawned; it is destroyed here if no effect
            // instance is obtained.
            var root = new GameObject("root").transform;
            // Reading EffectParent creates the shared object and its container when absent, which
            // is why EffectCtrl below is not null.
            root.parent = (MotionEventUtility.EffectParent.transform);
            root.position = (parent.position);
            root.rotation = (parent.rotation);


			// エフェクト生成.
			EffectBase retEffect = null;

			EffectType effectType = (EffectType)eventData.EffectType;
			retEffect = MotionEventUtility.EffectCtrl.GetEffectInstance(effectType, eventData.AssetPath, category);
			if (retEffect == null) {
				Destroy(root.gameObject);
				return retEffect;
			}
			// エフェクト再生
			if (effectType == EffectType.Animator) {
                // Scale multiplies the node's world scale by the event scale per axis, e.g.
                // lossyScale (2,2,2) and Scale (0.5,1,1) give (1,2,2); Rotation is read in the
                // order x, y, z, w. Only Animator effects also receive Extra.
                retEffect.Play(root, new Vector3(eventData.Position[0], eventData.Position[1], eventData.Position[2]), eventData.Extra, new Vector3(parent.lossyScale.x * eventData.Scale[0], parent.lossyScale.y * eventData.Scale[1], parent.lossyScale.z * eventData.Scale[2]), new Quaternion (eventData.Rotation [0], eventData.Rotation [1], eventData.Rotation [2], eventData.Rotation [3]));
			}
			else{
                retEffect.Play(root, new Vector3(eventData.Position[0], eventData.Position[1], eventData.Position[2]), new Vector3(parent.lossyScale.x * eventData.Scale[0], parent.lossyScale.y * eventData.Scale[1], parent.lossyScale.z * eventData.Scale[2]), new Quaternion(eventData.Rotation[0], eventData.Rotation[1], eventData.Rotation[2], eventData.Rotation[3]));
            }

            // ループ回数初期値.
            retEffect.SetLoopCount(1);

            return retEffect;
		}
		#endregion
        
        protected bool IsCurrentStateEvent(AnimationEvent ev, int index)
        {
            // The state name was stored in stringParameter when MotionEventUtility built the
            // event.
            return GetStateInfo(index).IsName(ev.stringParameter);
        }

        private AnimatorStateInfo GetStateInfo(int index)
        {
            AnimatorStateInfo info;
            // During a transition the next state is compared, so once blending begins, events from
            // the clip of the state being left no longer fire.
            if (TargetAnimation.IsInTransition(index))
            {
                info = TargetAnimation.GetNextAnimatorStateInfo(index);
            }
            else
            {
                info = TargetAnimation.GetCurrentAnimatorStateInfo(index);
            }
            return info;
        }
	  }
}
