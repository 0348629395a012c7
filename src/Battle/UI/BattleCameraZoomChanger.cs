/*
 * Links an NGUI slider to the BattleCamera zoom in both directions. A slider value from 0 to 1
 * maps linearly between the camera's minimum and maximum distance, and each camera distance change
 * is written back as a slider value. The slider stays disabled until BattleStart hooks up the
 * thumb press and value change events and finds the player's battalion, and BattleEnd undoes this.
 * After each zoom change, the battalion's heroes are told through OnZoomChange.
 */
using Battle.SyncBattle.Message;
using BattleModel;
using BehaviorDesigner.Runtime;
using DataModel;
using UnityEngine;

namespace Battle.UI {
	public class BattleCameraZoomChanger : MonoBehaviour {

		UISlider slider;
		BattleCamera camera;

		[SerializeField]
		Transform thumb;
		

		BattleBattalionModel playerBattalion;


		public float ZoomRate {
			get {
				return slider.value;
			}
		}


		void Awake() {
			slider = GetComponent<UISlider>();
			camera = Camera.main.GetComponent<BattleCamera>();

			// Syncs the slider to the current distance before subscribing. playerBattalion is
			// still null here, so no heroes are notified.
			OnCameraDistanceChanged(camera.CameraDistance);
			camera.OnCameraDistanceChanged += OnCameraDistanceChanged;
			slider.thumb = thumb;
			slider.enabled = false;
		}

		public void BattleStart() {
			slider.enabled = true;
			UIEventListener.Get(thumb.gameObject).onPress += OnPress;
			EventDelegate.Add (slider.onChange, OnValueChanged);
			playerBattalion = BattleBattalionModel.Get (BattleCondition.MyArmy.GroupID);
		}

		public void BattleEnd() {
			slider.enabled = false;
			UIEventListener.Get(thumb.gameObject).onPress -= OnPress;
			EventDelegate.Remove (slider.onChange, OnValueChanged);
			playerBattalion = null;
		}

		void OnValueChanged() {
			// Example: min 10, max 30 and a slider value of 0.25 give a distance of 15.
			var dis = Mathf.Lerp(camera.MinDistance, camera.MaxDistance, slider.value);
			camera.ChangeZoom(dis);
			// Moves the camera onto the ground point at the screen centre, so the zoom happens
			// about what the player is looking at.
			camera.MoveForTarget(camera.ScreenCenterGroundPoint, 0, null, true, false);
			OnZoomChange ();
		}

		void OnCameraDistanceChanged(float distance) {
			// Inverse of OnValueChanged. A distance of 15 with min 10 and max 30 gives (15 - 10) /
			// 20 = 0.25.
			var span = camera.MaxDistance - camera.MinDistance;
			distance -= camera.MinDistance;
			slider.value = distance / span;
			OnZoomChange ();
		}

		void OnZoomChange() {
			if(playerBattalion == null) {
				return;
			}
			var heroes = playerBattalion.GetHeroes (true);
			for(int i = 0, count = heroes.Count; i < count; i++) {
				var hero = Hero.GetHeroGameObject (heroes [i]);
				if (hero != null) {
					hero.OnZoomChange();
				}
			}
		}

		/// <summary>
		/// A press turns NGUI input mode on. A release turns it off only when the current ring menu
		/// asks for NGUI mode off.
		/// </summary>
		void OnPress(bool isPress) {
			if(isPress) {
				BattleCamera.EnableNgui (isPress);
			}
			else if(RingMenuBase.Current != null && RingMenuBase.Current.IsSelectedNguiModeOff) {
				BattleCamera.EnableNgui (false);
			}
		}

		/// <summary>
		/// Matches the (GameObject, bool) onPress delegate of UIEventListener, which is the
		/// overload that BattleStart subscribes.
		/// </summary>
		void OnPress(GameObject obj, bool isPress) {
			OnPress (isPress);
		}
	}
}
