/*
 * Fills one alliance bulletin cell by putting the message in the ActivityContent label and the
 * time since SentAt, formatted by TimeFormat.BeforeTime, in TimeLabel. Both labels are fetched by
 * name through a ComponentMap that is built on first use.
 */
using UnityEngine;
using DataModel;

public class AllianceActivityCellCtrl : MonoBehaviour {
	private ComponentMap _map = null;

	private ComponentMap Map
	{
		get
		{
			if(_map == null)
			{
				_map = new ComponentMap(transform, typeof(UIWidget));
			}
			return _map;
		}
	}

	public void SetupActivityCell(AllianceBbs cellInfo)
	{
		UILabel activityContent = this.Map.GetItem<UILabel>("ActivityContent");
		activityContent.text = cellInfo.Message;
		
		UILabel timeLabel = this.Map.GetItem<UILabel>("TimeLabel");
		timeLabel.text = TimeFormat.BeforeTime(DataModelImplements.G.Clock.Now - cellInfo.SentAt);
	}
}
