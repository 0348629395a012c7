using UnityEngine;
using BattleModel;

namespace Battle
{
	/// <summary>
	/// 建物の線表示
	/// The outline under a building. Its "select" child is the highlight shown while the building
	/// is selected; that highlight's animation stops with the battle's pause.
	/// </summary>
	public class BuildingLine : MonoBehaviour
	{
		private GameObject cachedGameObject;
		private GameObject selectEffect;
		private Animator[] selectAnimators = new Animator[0];
		private BattleBasicModel model;

		public GameObject CachedGameObject
		{
			get { return cachedGameObject ?? (cachedGameObject = gameObject); }
		}

		/// <summary>
		/// The highlight is sized to the building's footprint and starts hidden.
		/// </summary>
		public void Initialize(BattleBasicModel model, float buildingScale)
		{
			this.model = model;
			Transform select = transform.FindChild("select");
			selectEffect = select != null ? select.gameObject : null;
			if (selectEffect != null)
			{
				select.localScale = Vector3.one * buildingScale;
				selectAnimators = selectEffect.GetComponentsInChildren<Animator>();
				selectEffect.SetActive(false);
			}
		}

		public void ShowSelectEffect(bool isShow)
		{
			// A building that is gone shows no highlight.
			if (selectEffect != null)
			{
				selectEffect.SetActive(isShow && model != null && !model.ParameterModel.IsDead);
			}
		}

		public void PauseEffect()
		{
			SetAnimatorSpeed(0f);
		}

		public void ResumeEffect()
		{
			SetAnimatorSpeed(1f);
		}

		/// <summary>
		/// Leaves the line as a fresh one for the pool: highlight hidden, animation running.
		/// </summary>
		public void Finalize()
		{
			ShowSelectEffect(false);
			SetAnimatorSpeed(1f);
			model = null;
		}

		private void SetAnimatorSpeed(float speed)
		{
			for (int i = 0, count = selectAnimators.Length; i < count; i++)
			{
				if (selectAnimators[i] != null)
				{
					selectAnimators[i].speed = speed;
				}
			}
		}
	}
}
