/*
 * Shows the city's soldier count and capacity as "count/capacity" on a label, refreshed at the
 * Rate.Every15 skip rate rather than every frame. The city is captured in OnEnable only when the
 * model and its data exist, and it is released in OnDisable. When no city is present the label
 * reads " -- / -- ".
 */
using UnityEngine;
using DataModel;


public class TotalSoldierLabelUpdate : SkippedUpdateBehaviour
{
		[SerializeField] private UILabel numLabel;

		private ICity city;

		protected override Rate FrameSkips () { return Rate.Every15; }

		protected override void OnEnable ()
		{
				base.OnEnable ();
				if (Model.Instance != null && Model.Instance.D != null) {
						this.city = Model.Instance.D.City;
				}
		}

		protected override void OnDisable ()
		{
				base.OnDisable ();
				this.city = null;
		}

		protected override void SkippedUpdate ()
		{
				string count = " -- ";
				string cap = " -- ";
				
				if (this.city != null) {
						cap = this.city.SoldierCapacity.ToString ();
						count = this.city.SoldierCount.ToString ();
				}
				
				this.numLabel.text = string.Format ("{0}/{1}", count, cap);
		}
}
