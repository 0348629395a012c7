/*
 * Fills one weapon row from a WeaponSiegeDeployable and raises OnDetailCallback with that model
 * when its thumbnail is clicked. Setup writes the text fields and icons at once, but the thumbnail
 * atlas arrives later through an asynchronous bundle load.
 */
using System;
using DataModel;
using Daughters;
using Sisters;
using UnityEngine;

public class WeaponListItem : MonoBehaviour
{
		public delegate void CallbackEventHandler (WeaponSiegeDeployable model);

		public event CallbackEventHandler OnDetailCallback;

		[SerializeField] private UISprite thumb;
		[SerializeField] private UISprite typeIcon;
		[SerializeField] private UISprite lightLv;
		[SerializeField] private UILabel name;
		[SerializeField] private UILabel hp;
		[SerializeField] private UILabel atk;
		[SerializeField] private UILabel def;
		[SerializeField] private UILabel rngeDef;
		[SerializeField] private UILabel speed;
		[SerializeField] private UILabel atkRnge;
		[SerializeField] private UILabel interval;
		[SerializeField] private UILabel ageLabel;
		[SerializeField] private UILabel requireResource;
		[SerializeField] private StatusUpIcon statusUpIcon;
		
		private WeaponSiegeDeployable model;

		public void Setup (WeaponSiegeDeployable model)
		{
				this.model = model;

				// The thumbnail is set in the load callback, after the "ui-units.unity3d|units"
				// asset is available, and it uses the atlas from that GameObject.
				ResourceManager.AddLoadRequest<GameObject> ("ui-units.unity3d|units", PriorityEnum.Asynchronous,
                LifeTimeEnum.OnLevelChange, (Type type, string name) =>
						{
								GameObject obj = ResourceManager.Get<GameObject> (name);
								this.thumb.atlas = obj.GetComponent<UIAtlas> ();
								this.thumb.spriteName = model.Graphic2D;
						});

				// The level picks the light frame sprite, for example level 3 gives
				// "bg-tech-thumb-light-lv3".
				this.lightLv.spriteName = string.Format ("bg-tech-thumb-light-lv{0}", model.Level);
				this.typeIcon.spriteName = model.WeaponSiegeCategory.ToSpriteIconName ();

				// A weapon with no required technology is shown as age 1.
				int age = model.RequiredTechnology == null ? 1 : model.RequiredTechnology.Age;
				this.ageLabel.gameObject.SetActive (true);
				this.ageLabel.text = string.Concat (DMUtility.GetDicMappedString ("COMMON_AGE"), " ", DMUtility.AgeToRomanNum (age));

				name.text = model.Name;
				hp.text = DMUtility.UINumberFormatter (model.Hp);
				atk.text = DMUtility.UINumberFormatter (model.AttackPower);
				def.text = DMUtility.UINumberFormatter (model.DefencePower);
				rngeDef.text = DMUtility.UINumberFormatter (model.RangeDefencePower);
				speed.text = DMUtility.UINumberFormatter (model.MoveSpeed);
				atkRnge.text = DMUtility.UINumberFormatter (model.MaxAttackRange);
				interval.text = DMUtility.UINumberFormatter (model.AttackSpeed, false, 2);

				this.requireResource.text = model.Cost.ToString ();
				this.requireResource.GetComponent<UILabelAOE> ().FontColor = UILabelAOE.FontColorType.DarkBrown;

				this.statusUpIcon.Setup (model);
		}

		/// <summary>
		/// Nothing happens when no handler is subscribed.
		/// </summary>
		public void OnThumbnailClick ()
		{
				if (OnDetailCallback != null) {
						OnDetailCallback (model);
				}
		}
}
