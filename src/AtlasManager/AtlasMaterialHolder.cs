/*
 * Owns one Resources material and swaps an asset-bundle atlas texture into it while any category
 * holds it, then restores the captured original texture when the last hold is released.
 * LoadTextureFromAssetBundle takes a hold and sets the texture: directly when ResourceManager
 * already has it, otherwise through an asynchronous request. UnloadTextureFromAssetBundle releases
 * one hold. After the reset the material is null, so any later set only logs a warning.
 */
using System;
using System.Collections.Generic;
using Daughters;
using UnityEngine;

namespace AtlasManager {
	public class AtlasMaterialHolder {
		private Material material;
		private Texture2D originalTexture;
		/// <summary>
		/// Counts loads per category. A key is removed when its count reaches 0, so a key being
		/// present means that category holds this material.
		/// </summary>
		private Dictionary<CategoryEnum, int> holdingRefCount = new Dictionary<CategoryEnum, int> ();
		private IReplacableTextureData confData;

		public AtlasMaterialHolder (IReplacableTextureData data) {
			confData = data;
			material = Resources.Load<Material> (confData.MaterialPath);
			if (material == null) {
				throw new UnityException ("Material loading failed: There is no such material in Resources folder: " + confData.MaterialPath);
			}
			// Captured before any swap so it can be restored later. It is null if the main texture
			// is not a Texture2D. For a double sprite the secondary slot is the one captured.
			originalTexture = (confData.IsDoubleSprite ? material.GetTexture ("_TexA") : material.mainTexture) as Texture2D;

			holdingRefCount.Clear ();
		}

		public Material CurrentMaterial {
			get {
				return material;
			}
		}

		public IReplacableTextureData ConfData {
			get {
				return confData;
			}
		}

		public Dictionary<CategoryEnum, int> RefCount {
			get {
				return holdingRefCount;
			}
		}
	    
		public bool HasConfigData (IReplacableTextureData conf) {
			return confData.ID.Equals (conf.ID);
		}
		
		public void CleanAndResetMaterial () {
			holdingRefCount.Clear ();
			SetTexture (material, originalTexture, confData.IsDoubleSprite);
			material = null;
			originalTexture = null;
		}
	    
		public bool IsBeingUsedByCategory (CategoryEnum category) {
			return holdingRefCount.ContainsKey (category);
		}

		public bool IsValidHolder () {
			return holdingRefCount.Count > 0;
		}

		/// <summary>
		/// True only when this category holds nothing here and ResourceManager has no entry for the
		/// texture path, so a load would need an asynchronous request.
		/// </summary>
		public bool IsNeedAddLoadRequest (CategoryEnum category) {
			if (holdingRefCount.ContainsKey (category)) {
				return false;
			}
			return !ResourceManager.ReserveIfContains (confData.AssetBundleTexturePath);
		}
	    
		public void LoadTextureFromAssetBundle (CategoryEnum category, Action callback) {
			if ((confData.UsedCategory & category) == 0) {
				throw new Exception ("Category: " + category + " doesn't use atlas which contains material: " + confData.MaterialPath);
			}
			
			if (holdingRefCount.ContainsKey (category)) {
				holdingRefCount [category]++;
				if (callback != null) {
					callback ();	
				}
				
			} else {
				// The hold is counted first, so it stands even when the file-list checks below
				// return early with the original texture still in place. The callback still runs
				// on those paths.
				holdingRefCount.Add (category, 1);
				bool isDoubleSprite = confData.IsDoubleSprite;
				if (ResourceManager.ReserveIfContains (confData.AssetBundleTexturePath)) {
					var t = ResourceManager.Get<Texture2D> (confData.AssetBundleTexturePath, category);
					if (t == null) {
						throw new UnityException ("Texture loading failed: There is no such texture in AssetBundle: " + confData.AssetBundleTexturePath);
					}
					SetTexture (material, t, isDoubleSprite);
					if (callback != null) {
						callback ();	
					}
				} else {
					if (!BundleUrlManager.HasFileList) {
						if (callback != null) {
							callback ();
						}
						return;
					}
					
					string bundleName = DMUtility.BundleNameFromBundlePath (confData.AssetBundleTexturePath);
					if (!BundleUrlManager.GetFileList ().Contains (bundleName)) {
						if (callback != null) {
							callback ();
						}
						return;
					}
						
					// The lambda reads the material field when the load finishes, so if the holder
					// was reset in the meantime SetTexture receives null and only warns.
					// isDoubleSprite is a local copied above for use here.
					ResourceManager.AddLoadRequest<Texture2D> (confData.AssetBundleTexturePath, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (t,s) => {
						var tt = ResourceManager.Get<Texture2D> (s, category);
						if (tt == null) {
							throw new UnityException ("Texture loading failed: There is no such texture in AssetBundle: " + confData.AssetBundleTexturePath);
						}
						SetTexture (material, tt, isDoubleSprite);
						if (callback != null) {
							callback ();	
						}
					});
				}
			}
		}
	
		/// <summary>
		/// Example: two Battle loads and one Home load give {Battle:2, Home:1}. Unloading Battle
		/// twice leaves {Home:1}, and unloading Home then resets the material. Categories that hold
		/// nothing are ignored.
		/// </summary>
		public void UnloadTextureFromAssetBundle (CategoryEnum category) {
			if (holdingRefCount.ContainsKey (category)) {
				holdingRefCount [category]--;
				if (holdingRefCount[category] == 0) {
					holdingRefCount.Remove (category);	
				}
				if (holdingRefCount.Count == 0) {
					CleanAndResetMaterial ();
				}
			}
		}
		
		private void SetTexture (Material mat, Texture2D tex, bool isDoubleSprite) {
			if (mat == null) {
				Debug.LogWarning ("already mat dispose.");
				return;
			}
			if (isDoubleSprite) {
				mat.SetTexture ("_TexA", tex);
			} else {
				mat.mainTexture = tex;
			}
		}
	}
}
