/*
 * Shows a whole-number sortie BR factor next to a blinking down arrow, with at most one tracked
 * instance held in the static current. Show queues a synchronous load if the prefab is not yet
 * reserved, spawns it under root, floors the rate and places it at yOffset. Close stops the blink,
 * unspawns the object and clears current.
 */
using UnityEngine;

using DataModel;
using Daughters;

public class SpawnHeroSortieBrFactor : MonoBehaviour
{
	[SerializeField]
	private UIWidget currentWidget;

	[SerializeField]
	private UISmartGrid grid;

	/// <summary>
	/// 各桁の数字
	/// [0,1,2] -> [1桁目,10桁目,100桁目]
	/// </summary>
	[SerializeField]
	private UISprite[] nums;

	[SerializeField]
	private UISprite downArrow;

	[SerializeField]
	private float yOffset = -64f;

	private static SpawnHeroSortieBrFactor current;

	private GameObject cachedGameObject;

	/// <summary>
	/// 点滅アニメーション
	/// </summary>
	private GoTweenChain blinkAnim;


	public static bool IsOpen
	{
		get
		{
			return current != null;
		}
	}

	public static void Show(double rate, Transform root)
	{
		var path = "Prefabs/SceneBattle/UI/RingMenu/BattleSpawnHeroSorieBrFactor";
		// BRdown数値 リソースがロードされていなかった場合ロードする
		if (!ResourceManager.ReserveIfContains(path))
		{
			ResourceManager.AddLoadRequest(path, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
		}

		GameObject obj = ResourceManager.Spawn(path, root, CategoryEnum.Battle, true);
		current = obj.GetComponent<SpawnHeroSortieBrFactor>();
		current.cachedGameObject = obj;
		// Floors the rate, so 12.9 is shown as 12.
		current.Initialize(Mathf.FloorToInt((float)rate), new Vector3(0, current.yOffset));
	}

	public static void Close()
	{
		if (current == null)
		{
			return;
		}

		current.Finalize();
		ResourceManager.Unspawn(current.cachedGameObject);
		current = null;
	}

	private void Initialize(int rate, Vector3 localPosition)
	{
		int _rate = rate;

		// 桁数を数える
		int digit = 1;
		// Counts decimal digits: 305 gives 3, and 0 gives 1.
		while ((_rate = _rate / 10) != 0)
		{
			digit++;
		}

		for (int i = 0, iMax = nums.Length; i < iMax; i++)
		{
			UISprite sprite = nums[i];
			// Fills digits from the lowest up and hides the rest. 305 puts 5, 0 and 3 into
			// nums[0], nums[1] and nums[2].
			if (i >= digit)
			{
				sprite.cachedGameObject.SetActive(false);
			}
			else
			{
				sprite.cachedGameObject.SetActive(true);
				sprite.spriteName = string.Format("txt-num-{0}", rate % 10);
			}

			rate /= 10;
		}

		this.currentWidget.cachedTransform.localPosition = localPosition;
		this.currentWidget.depth = -1;

		blinkAnim = UIAnimationUtil.BlinkAnimation(downArrow, 0.5f, 0f, 1f, 0f, true, string.Empty, true);
		blinkAnim.play();
	}

	private void Finalize()
	{
		// Destroying the tween leaves the arrow at whatever alpha it had, so the arrow is set
		// fully transparent.
		blinkAnim.destroy();
		downArrow.alpha = 0f;
	}
}
