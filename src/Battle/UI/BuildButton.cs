/*
 * Handles the build button by closing any open ring menu and the AI change panel, opening the
 * build menu and notifying the camera.
 */
using UnityEngine;

namespace Battle.UI {

	public class BuildButton : MonoBehaviour {
		public void OnBuildClick() {
			if (RingMenuBase.Current != null) {
				RingMenuBase.Current.Close();
			}
			BattleUIAllChangelAI.Hide();
			BuildRingMenu.Open();
			
			var camera = Camera.main.GetComponent<BattleCamera>();
			camera.SendDeviateMessageToDisplayObject();
		}
	}
}
