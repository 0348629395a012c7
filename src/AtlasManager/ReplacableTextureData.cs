/*
 * Immutable record of one AtlasConfigData entry: material path, bundle texture path, category
 * flags and double-sprite flag, plus the ID that AtlasMaterialHolder.HasConfigData compares.
 */
using System;
using Daughters;

namespace AtlasManager {
	public class ReplacableTextureData : IReplacableTextureData {
		
		private readonly Guid id;
		private readonly string materialPath;
		private readonly string assetbundleTexturePath;
		private readonly CategoryEnum usedByCategory;
		private readonly bool isDoubleSprite;
		
		public ReplacableTextureData (string matPath, string abPath, CategoryEnum usedBy, bool isDoubleSprite = false) {
			// A fresh Guid is made for each construction, so two entries with equal fields still
			// have different IDs.
			id = Guid.NewGuid ();
			materialPath = matPath;
			assetbundleTexturePath = abPath;
			usedByCategory = usedBy;
			this.isDoubleSprite = isDoubleSprite;
		}
		
		public Guid ID { get { return id; } }
	
		public string MaterialPath { get { return materialPath; } }
		
		public string AssetBundleTexturePath { get { return assetbundleTexturePath; } }
		
		public CategoryEnum UsedCategory { get { return usedByCategory; } }
		
		public bool IsDoubleSprite { get { return isDoubleSprite; } }
	}
}
