/*
 * Plays a timed sequence of spawned prefabs. When the component is enabled, each entry in
 * spawnInfos starts its own coroutine, which waits for that entry's delay and then instantiates
 * its resource under the first UIRoot. SkipSpawn destroys whatever has spawned so far and, one
 * frame later, instantiates every entry at once. Status is set to Play on enable and to Finish
 * after each spawn, so it reads Finish as soon as the first resource appears. Entries added after
 * OnEnable get no timed coroutine, but SkipSpawn still spawns them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataModel;

public class CompAndGacha : MonoBehaviour
{
	private const string TextLabelGain02 = "txt-gained002";
	private const string TextLabelGain01 = "txt-gained001";

	public enum MovieStatus {
		Play	= 0,
		Skip	= 1,
		Finish	= 2,
		Exit	= 3,
	}

	public MeshRenderer unit;

	public MovieStatus Status;

	public List< MeshRenderer > materialUnits = new List< MeshRenderer >();

	public List< ResourceSpawnInfo > spawnInfos = new List< ResourceSpawnInfo >();
	private IList< GameObject > spawneds = new List< GameObject >();

	private void OnEnable() {
		Status = MovieStatus.Play;
		foreach (ResourceSpawnInfo n in spawnInfos) {
			// Starting the coroutine by name is what lets StopCoroutine("Spawn") in DestroySpawned
			// stop every pending timed spawn.
			StartCoroutine("Spawn", n);
		}
	}

	private System.Collections.IEnumerator Spawn(ResourceSpawnInfo info) {
		yield return new WaitForSeconds(info.time);
		ResouceSpawn(info);
	}

	public void SkipSpawn() {
		DestroySpawned();
		StartCoroutine(ShowSkippedResult());
	}

	private System.Collections.IEnumerator ShowSkippedResult() {
		// Waiting one frame lets Unity's deferred Destroy calls from DestroySpawned finish before
		// the full set is created again.
		yield return null;
		foreach (ResourceSpawnInfo info in spawnInfos) {
			ResouceSpawn(info);
		}
	}

	public void DestroySpawned(){
		// Only coroutines started by the string name are stopped here, which matches how OnEnable
		// starts them.
		StopCoroutine("Spawn");
		foreach (var n in spawneds) {
			GameObject.Destroy(n);
		}
		spawneds.Clear();
	}

	// UILabelの名前一致時にエフェクト適用
	private void TxtEffectAddComponent(GameObject ef) {
		UILabel[] labels = ef.GetComponentsInChildren<UILabel>(true);
		foreach (var label in labels) {
			// The search includes inactive children, and only labels whose names match either
			// constant get the effect components.
			if (label.name == TextLabelGain01 || label.name == TextLabelGain02) {
				// Each component is added only if it is missing, so a prefab that already carries
				// one keeps its own settings.
				if (label.GetComponent<UILabelAOE>() == null) {
					// AOE 適用
					UILabelAOE aoe = label.gameObject.AddComponent<UILabelAOE>();
					aoe.useDLFont = true;
					aoe.FontSize = UILabelAOE.FontSizeType.ExtraExtraLarge;
					aoe.FontColor = UILabelAOE.FontColorType.Default;
				}
				if (label.GetComponent<UILocalizeAOE>() == null) {
					// LangKey再結合
					UILocalizeAOE loc = label.gameObject.AddComponent<UILocalizeAOE>();
					loc.Key = "GACHA_EFFECT_GAINED_IMG";
				}
			}
		}
	}

	private void ResouceSpawn(ResourceSpawnInfo info){
		GameObject res = UnityEngine.Object.Instantiate(info.resource) as GameObject;
		if (res.name.StartsWith("Txt_Gained_prefab")) {
			// Txt_Gained_prefab だけ特別処理
			TxtEffectAddComponent(res);
		}
		spawneds.Add(res);
		Transform t = res.transform;
		// Needs at least one UIRoot in the list. Position and scale are reset after reparenting
		// because setting parent keeps the world transform.
		t.parent = UIRoot.list[0].transform;
		t.localPosition =Vector3.zero;
		t.localScale = Vector3.one;
		Status = MovieStatus.Finish;
	}

	/// <summary>
	/// When no time is given, the delay defaults to 6 seconds, and the int converts to the float
	/// time field.
	/// </summary>
	public void AddResourceSpawnInfo(GameObject obj ,int time = 6){
		ResourceSpawnInfo info = new ResourceSpawnInfo();
		info.resource = obj;
		info.time = time;
		spawnInfos.Add(info);
	}
}
