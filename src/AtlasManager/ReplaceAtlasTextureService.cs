/*
 * Keeps one persistent AtlasManager object that owns the shared list of AtlasMaterialHolder
 * objects and loads or releases atlas textures by screen category. LoadMaterials and
 * PreloadCommand walk AtlasConfigData, reuse the holder whose entry ID matches or add a new one,
 * and take a hold for the category. UnloadMaterials releases holds and drops holders left with
 * none. Destroying the service, or calling UnloadAllMaterials, resets every held material.
 */
using UnityEngine;
using Daughters;
using System.Collections.Generic;
using System;

namespace AtlasManager {
	public class ReplaceAtlasTextureService : MonoBehaviour {
		
		// container of material holder
		private List<AtlasMaterialHolder> materialHolders = new List<AtlasMaterialHolder> ();
		private static ReplaceAtlasTextureService instance = null;
		/// <summary>
		/// AddComponent runs Awake immediately, and Awake already assigns instance and validates
		/// the config.
		/// </summary>
		public static ReplaceAtlasTextureService Instance {
			get {
				if (instance == null) {
					var mgr = GameObject.Find ("AtlasManager");
					if (mgr == null) {
						mgr = new GameObject ();
						mgr.name = "AtlasManager";
						instance = mgr.AddComponent<ReplaceAtlasTextureService> ();
					} else {
						instance = mgr.GetComponent<ReplaceAtlasTextureService> ();
					}
				}
				return instance;
			}	
		}

		/// <summary>
		/// Destroying the object runs OnDestroy, which resets all held materials; the next Instance
		/// call then builds a new object.
		/// </summary>
		public static void CleanOnReboot () {
			if (instance == null) {
				return;
			}
			Destroy (instance.gameObject);
			instance = null;
		}
		
		/// <summary>
		/// Checks every pair once. The indexes in the message are one-based.
		/// </summary>
		public static void ValidateAtlasManagerConfig () {
			IReplacableTextureData[] conf = AtlasManagerConfig.AtlasConfigData;
			for (int i = 0; i < conf.Length; i++) {
				for (int j = i + 1; j < conf.Length; j++) {
					if (conf [i].MaterialPath == conf[j].MaterialPath &&
						conf [i].AssetBundleTexturePath == conf[j].AssetBundleTexturePath) {
						throw new UnityException ("Same value discovered in AtlasManagerConfig.AtlasConfigData at index: " + (i + 1) + " and index: " + (j + 1));
					}
				}
			}
		}
		
		private void Awake () {
			if (instance == null) {
				instance = this;
				
				materialHolders.Clear ();
				ValidateAtlasManagerConfig ();
				
				DontDestroyOnLoad (this);
			} else if (instance != this) {
				// A second copy destroys its own object, so only one holder list exists.
				Destroy (gameObject);
			}
		}
		
		private void OnDestroy () {
			// 全てのAtlasMaterialが開放されていなかったら、ここで解放する
			foreach (AtlasMaterialHolder holder in materialHolders) {
				holder.CleanAndResetMaterial ();
			}
			materialHolders.Clear ();	
		}
		
		public List<AtlasMaterialHolder> HolderList {
			get { return materialHolders; }
		}
		
		/// <summary>
		/// Resets the materials and empties the list while the service object stays alive.
		/// </summary>
		public void UnloadAllMaterials () {
			OnDestroy ();
		}
		
		public void UnloadMaterials (CategoryEnum category) {
			// Common holds last until UnloadAllMaterials runs or the service is destroyed.
			if (category == CategoryEnum.Common) {
				return;
			}
			// 後ろから回していく - "removeAtAt" is the fastest way for List<T>
			for (int i = materialHolders.Count - 1; i >= 0; i--) {
				var holder = materialHolders [i];
				if (holder.IsBeingUsedByCategory (category)) {
					holder.UnloadTextureFromAssetBundle (category);
					if (!holder.IsValidHolder ()) {
						materialHolders.RemoveAt (i);	
					}
				}
			}
		}
		
		public void LoadMaterials (CategoryEnum category, Action onFinishCallback = null) {
            if (!BundleUrlManager.HasFileList)
            {
                return;
            }
			// required is counted in full before any load starts, so callbacks that run
			// synchronously cannot reach 0 early. Example: Battle appears in nine entries, so
			// onFinishCallback runs on the ninth callback. With no file list, or no matching
			// entry, onFinishCallback is never called.
			int required = 0;
			List<IReplacableTextureData> targetConfigs = new List<IReplacableTextureData> ();
			// 全てのカテゴリーで指定されている画像を小さいリストにまとめておく
			foreach (IReplacableTextureData conf in AtlasManagerConfig.AtlasConfigData) {
				if ((conf.UsedCategory & category) != 0) {
					required++;
					targetConfigs.Add (conf);
				}
			}

			if (targetConfigs.Count == 0) {
				return;
			}
			
			// リストの中を一つずつ展開していく
			foreach (IReplacableTextureData config in targetConfigs) {
				// すでに同じアトラスが展開している場合、そのアトラスを流用します
				// ただし、参照カウンタの追加を行います
				bool isFoundExisting = false;
				foreach (AtlasMaterialHolder holder in materialHolders) {
					if (holder.HasConfigData (config)) {
						holder.LoadTextureFromAssetBundle (category, delegate {
							required--;
							if (required == 0 && onFinishCallback != null) {
								onFinishCallback.Invoke ();
							}
						});
						isFoundExisting = true;
						break;
					}
				}
				
				if (!isFoundExisting) {
					// 展開していない場合、新規を作る
					AtlasMaterialHolder holder = new AtlasMaterialHolder (config);
					holder.LoadTextureFromAssetBundle (category, delegate {
						required--;
						if (required == 0 && onFinishCallback != null) {
							onFinishCallback.Invoke ();
						}
					});
					if (!holder.IsValidHolder ()) {
						throw new UnityException ("material holder is invalid after loading");
					}
					materialHolders.Add (holder);	
				}
			}
		}

		public ILoadingIndicatorCommand CreatePreloadCommand (CategoryEnum category) {
			return new PreloadCommand (category, materialHolders);
		}
		
		/// <summary>
		/// The constructor takes the holds that need no request and counts them as done; Process
		/// sends requests for the rest. isDone is true once done equals the number of target
		/// holders.
		/// </summary>
		private class PreloadCommand : ILoadingIndicatorCommand {
			
			private readonly int required;
			private int done;
			private readonly CategoryEnum category;
			private readonly List<AtlasMaterialHolder> targetHoldier;

			public PreloadCommand (CategoryEnum category, List<AtlasMaterialHolder> materialHolders) {
                // For Common, or when there is no file list, the command is done at once.
                if (!BundleUrlManager.HasFileList || category == CategoryEnum.Common)
				{
					required = 0;
					done = 0;
					return;
				}
				targetHoldier = new List<AtlasMaterialHolder> ();
				foreach (IReplacableTextureData conf in AtlasManagerConfig.AtlasConfigData) {
					bool isStitched = (conf.UsedCategory & category) != 0;
					if (!isStitched) {
						continue;
					}
					
					// リストの中を一つずつ展開していく
					bool isFoundExisting = false;
					foreach (AtlasMaterialHolder holder in materialHolders) {
						if (holder.HasConfigData (conf)) {
							isFoundExisting = true;
							// If the category is already held here or the texture is already in
							// ResourceManager, the holder loads now and counts as done.
							if (!holder.IsNeedAddLoadRequest (category)) {
								done++;
								holder.LoadTextureFromAssetBundle (category, null);
							}
							targetHoldier.Add (holder);
							break;
						}
					}

					if (!isFoundExisting) {
						// 展開していない場合、新規を作る
						AtlasMaterialHolder holder = new AtlasMaterialHolder (conf);
						if (!holder.IsNeedAddLoadRequest (category)) {
							done++;
							holder.LoadTextureFromAssetBundle (category, null);
						}
						materialHolders.Add (holder);
						targetHoldier.Add (holder);
					}
				}
				this.category = category;
				required = targetHoldier.Count;
			}
			
			public bool isDone {
				get { return required == done; }
			}
			
			/// <summary>
			/// Each load that goes out takes its hold at once, so IsNeedAddLoadRequest is false on
			/// a repeat Process call and no duplicate request is sent.
			/// </summary>
			public void Process () {
				// マテリアルを一つずつ展開していく
				foreach (var holder in targetHoldier) {
					if (holder.IsNeedAddLoadRequest (category)) {
						holder.LoadTextureFromAssetBundle (category, () => {
							done++;
						});
					}
				}
			}
		}
		
	}
}
