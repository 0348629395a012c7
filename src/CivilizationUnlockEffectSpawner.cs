/*
 * Spawns the civilization unlock effect prefab under the NGUI UI root, anchors its panel to the
 * root and returns the effect component from the spawned object.
 */
using System.Collections.Generic;
using Sisters;
using UnityEngine;

public static class CivilizationUnlockEffectSpawner
{
	public static CivilizationUnlockEffect Spawn()
	{
		Transform transform = NGUIToolsAOE.GetUIRoot().transform;
		string path = "Prefabs/Civilization/CivilizationUnlockEffect";
		GameObject gameObject = ResourceManager.Spawn(path, transform, Daughters.CategoryEnum.Civilization, true);
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		// Each of the four edges is anchored to the same edge of the root with a zero offset, so
		// the panel stretches to cover the root at any screen size.
		NGUIToolsAOE.SetAnchors(panel, new List<NGUIToolsAOE.AnchorSetting>
		{
			new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
			new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
			new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
			new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0)
		});
		return gameObject.GetComponent<CivilizationUnlockEffect>();
	}
}
