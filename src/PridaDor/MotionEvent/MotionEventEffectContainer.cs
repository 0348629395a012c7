/*
 * Keeps every effect instance created for motion events on one MonoBehaviour, ticks them each
 * frame, and destroys each effect's holder object once the effect reports its end. Ended effects
 * are disposed but stay in the list, and GetEffectInstance reuses a disposed instance with the
 * same path before creating a new one. As a result, the list grows only with the number of effects
 * per path that run at once. It also holds the event data that AnimationEvents look up by hash
 * key; Dispose clears that data and the effects, while ClearEffect clears only the effects.
 */
namespace PridaDor.MotionEvent{
	using UnityEngine;
	using System.Collections.Generic;

    using Daughters;
	
	/// <summary>
	/// モーションイベントによるエフェクト再生オブジェクトの制御.
	/// </summary>
	[DisallowMultipleComponent]
	public class MotionEventEffectContainer : MonoBehaviour {

		// 生成したエフェクトを格納するコンテナ /////////////////////////////////////
		// シーン遷移対策でシングルトンにしないほうが無難
		private List<EffectBase> effectList;
		//////////////////////////////////////////////////////////////////////////

		// アニメーションイベントで指定できるのは1つの関数のみのため、複数のイベントを同時に定義できないのでそれをカバー.
		public Dictionary<int, DataModel.IMotionStateEventData> eventData = new Dictionary<int, DataModel.IMotionStateEventData>();

		void Update(){
			if(effectList == null||effectList.Count == 0)	return;


			// 再生終了したものから破棄
			Transform parent;
            // Iterates a snapshot, so effects added to effectList during this loop are not visited
            // until the next frame and the cached size stays valid.
            var effectListClone = new List<EffectBase>(effectList);
			for (int i = 0, size = effectListClone.Count; i < size; i++) {
				if(effectListClone[i].IsAlreadyDispose)	continue;
				effectListClone[i].Update ();

				if (effectListClone [i].IsEnd ()) {
	                parent = effectListClone[i].CachedTransform.parent;
					effectListClone[i].Dispose ();
	                // Destroys the holder object the effect was placed under, which removes its
	                // scene objects; the disposed instance stays in the list for reuse.
	                Destroy(parent.gameObject);
				  }
			  }
		  }

		void LateUpdate(){
			if(effectList == null||effectList.Count == 0)	return;
			for (int i = 0, size = effectList.Count; i < size; i++) {
				effectList[i].LateUpdate ();
			  }
		  }

		void OnDestroy(){
			this.Dispose();
		  }

		// エフェクトの作成をしてコンテナに格納.
		public EffectBase GetEffectInstance (EffectType effectType, string path, CategoryEnum category) {
            path = Utility.ConvAssetBundleName("Effects.unity3d", path, false);
		    // When the effects bundle is registered, this reserves the asset if it is already held
		    // and otherwise requests a synchronous load tied to the level's lifetime, so the asset
		    // is available before the effect is built.
		    if(ResourceManager.Contains("Effects.unity3d")){
				if(!ResourceManager.ReserveIfContains(path, default(LifeTimeEnum?))){
                    ResourceManager.AddLoadRequest(path, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
                }
			  }

			EffectBase effectInstance = null;

			if (effectList == null) {
				effectList = new List<EffectBase> ();
			  }

			// まずは指定したファイル名と一致するエフェクトインスタンスが存在するか.
			if (effectList.Count == 0) {
				// サイズが0のものは生成
				switch (effectType) {
				case EffectType.Particle:
	                effectInstance = new Particle(path, category);
					break;
				case EffectType.Animator:
					effectInstance = new Effect(path, category);
					break;
				}
				// 生成したインスタンスはコンテナに保持.
				if(effectInstance != null) effectList.Add(effectInstance);
			}else{
				// 指定したファイルの再生を終了しているインスタンスを取得.
				effectInstance =  effectList.Find((EffectBase effect) => {return (effect.IsAlreadyDispose && effect.Path == path);});

				// なければ生成.
				if(effectInstance == null){
					// Only an instance that is disposed and has the same converted path is reused;
					// an effectType other than Particle or Animator leaves effectInstance null,
					// which is returned without being stored.
					switch(effectType){
					case EffectType.Particle:
						effectInstance = new Particle(path, category);
						break;
					case EffectType.Animator:
						effectInstance = new Effect(path, category);
						break;
					  }

					// 生成したインスタンスはコンテナに保持.
					if(effectInstance != null)	effectList.Add(effectInstance);
				  }
			  }

			return effectInstance;
		  }

		// 再開.
		public void Resume(){
			if(object.ReferenceEquals(effectList, null) || effectList.Count == 0)	return;

			for (int i = 0, size = effectList.Count; i < size; i++) {
				if(effectList[i].IsAlreadyDispose)	continue;
				effectList [i].Resume ();
			  }
		  }

		// 一時停止.
		public void Pause(){
			if(object.ReferenceEquals(effectList, null) || effectList.Count == 0)	return;

			for (int i = 0, size = effectList.Count; i < size; i++) {
				if(effectList[i].IsAlreadyDispose)	continue;
				effectList [i].Pause ();
			  }
		  }

		// エフェクトをクリア.
		public void ClearEffect(){
			if (object.ReferenceEquals (effectList, null)||effectList.Count == 0)	return;

            Transform parent;
			for (int i = 0, size = effectList.Count; i < size; i++) {
				if(effectList[i].IsAlreadyDispose)	continue;
                parent = effectList[i].CachedTransform.parent;
				effectList [i].Dispose ();
                Destroy(parent.gameObject);
			  }

			// Disposed instances are dropped as well, so reuse starts over after a clear.
			effectList.Clear ();
		  }

		// イベントデータとエフェクトをすべて破棄.
		public void	Dispose(){
			eventData.Clear ();
			ClearEffect ();
		  }
	}
}
