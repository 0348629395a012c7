/*
 * Shows a back or forward indicator widget while an attached UIPullToRefresh reports a pull, by
 * registering SetKurukuruActive as its callback in Awake.
 */
using UnityEngine;

public class UIScrollViewKurukuru : MonoBehaviour {

	[SerializeField]
	private UIWidget back;
	[SerializeField]
	private UIWidget forward;

	void Awake() {
		UIPullToRefresh ptr = GetComponent<UIPullToRefresh>();
		if(ptr != null){
			ptr.setKurukuruActive = SetKurukuruActive;
		}
	}
	
	void SetKurukuruActive( bool activate, UIPullToRefresh.Direction dir ){
		if(activate){
			switch(dir){
				case UIPullToRefresh.Direction.Back:
					back.gameObject.SetActive(true);
					back.UpdateAnchors();
					break;
				case UIPullToRefresh.Direction.Forward:
					forward.gameObject.SetActive(true);
					forward.UpdateAnchors();
					break;
			}
			return;
		}
		// Turning it off hides both widgets, whatever the direction.
		back.gameObject.SetActive(false);
		forward.gameObject.SetActive(false);
	}
}
