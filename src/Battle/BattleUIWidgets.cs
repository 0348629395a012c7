/*
 * Base component keeping the display object given to Initialize for subclasses.
 */
using UnityEngine;

namespace Battle {

	public class BattleUIWidgets : MonoBehaviour {

		protected DisplayObject displayModel;

		public virtual void Initialize(DisplayObject aDisplayObject) {

			this.displayModel = aDisplayObject;
		}
	}
}
