/*
 * Forms the base of the ring menus that surround a target on the battle screen. Init resets the
 * item slots, makes this menu the static Current, reads the UI root window size and caches the
 * transform. Subclasses place up to eight items through AddItem at the fixed ITEM_POSITION slots,
 * and ShowEmptyItems fills any remaining gaps. Every LateUpdate, Reposition projects the owner's
 * world position into UI coordinates. Close lets each item release its resources, returns pooled
 * objects and clears Current.
 */
using UnityEngine;

namespace Battle.UI
{
	/// <summary>
	/// リングメニューのベース（フィールドシーン上に配置されている、対象をぐるぐる囲むメニュー）
	/// </summary>
	public class RingMenuBase : MonoBehaviour
	{
		public static RingMenuBase Current { get; private set; }
		protected const int ITEM_MAX_COUNT = 8;

		protected BattleModel.BattleBasicModel ownerModel; //!< メニューを持つオブジェクトに対する参照
		private Transform cachedTransform;
		protected Transform PositionTarget; //!< 本メニュー　をセットするオブジェクトに対する参照

		private BattleUIThumbBase baseThumb;

		protected GameObject[] menuItems = new GameObject[ITEM_MAX_COUNT]; //!< アイテム制御用配列

		private Vector3 prevCameraPos; //!< 前回のカメラ位置

		private Vector3 prevOwnerPos; //!< 前回のオーナー位置

		private Vector3 windowSize; //!< ウィンドウのサイズ

		/// <summary>
		/// リングメニューを生成した際に参照される　UI配置位置
		/// </summary>
		private static readonly Vector3[] ITEM_POSITION = new Vector3[ITEM_MAX_COUNT]
		{
			 new Vector3(-100.0f, -94.0f, 0.0f), //! 左下
			 new Vector3(-142.0f,   0.0f, 0.0f), //! 左
			 new Vector3(-100.0f,  94.0f, 0.0f), //! 左上
			 new Vector3(   0.0f, 142.0f, 0.0f), //! 真上
			 new Vector3( 100.0f,  94.0f, 0.0f), //! 右上
			 new Vector3( 142.0f,   0.0f, 0.0f), //! 右
			 new Vector3( 100.0f, -94.0f, 0.0f), //! 右下
			 new Vector3(   0.0f,-142.0f, 0.0f)  //! 正面下
		};

		/// <summary>
		/// The value is 6.25. It is compared with a squared distance, so the camera must move at
		/// least 2.5 units to force a reposition.
		/// </summary>
		static readonly float minCameraMoveDistance = 50f / 8f;

		/// <summary>
		/// 毎フレーム呼ばれる更新処理
		/// </summary>
		protected virtual void LateUpdate()
		{
			//フィールドシーン上で動かす個所があった場合に、UIがそれに合わせて動くようにする
			Reposition();
		}

		/// <summary>
		/// 初期化時に呼ばれる
		/// </summary>
		public virtual void Init()
		{
			menuItems = new GameObject[ITEM_MAX_COUNT];

			Current = this;

			prevCameraPos = prevOwnerPos = Vector3.zero;
			windowSize = Vector3.zero;
			Vector2 ws = NGUIToolsAOE.GetUIRoot().GetComponent<UIPanel>().GetWindowSize();
			windowSize.x = ws.x;
			windowSize.y = ws.y;

			cachedTransform = transform;
		}

		/// <summary>
		/// Returns false here. Subclasses can override it.
		/// </summary>
		public virtual bool IsSelectedNguiModeOff { get { return false; } }

		/// <summary>
		/// 解放時に呼ばれる
		/// </summary>
		public virtual void Close()
		{
			ownerModel = null;
			Current = null;
            var bc = Camera.main.GetComponent<BattleCamera>();
            bc.SendDeviateMessageToDisplayObject();
			// Empty slots are skipped. OnClose runs before Unspawn so that each item frees its
			// material first. Items that are not pool-managed are not unspawned.
			foreach (GameObject item in menuItems)
			{
				if (item == null)
				{
					continue;
				}

				var itemTarget = item.GetComponent<RingMenuItemBase>();
				if (itemTarget != null)
				{
					itemTarget.OnClose();
				}

				if (ResourceManager.IsPoolManaged(item))
				{
					ResourceManager.Unspawn(item);
				}
			}

			menuItems = new GameObject[ITEM_MAX_COUNT];

			if (ResourceManager.IsPoolManaged(gameObject))
			{
				ResourceManager.Unspawn(gameObject);
			}
		}

		public void Reposition()
        {
            Vector3? position = null;

            // An explicit PositionTarget wins. A building owner falls back to its CenterPosition.
            // Any other owner without a target leaves the menu where it is.
            if (PositionTarget != null)
            {
                position = PositionTarget.position;
            }
            else if (ownerModel is BattleModel.BattleBuildingModel)
            {
                position = ownerModel.CenterPosition;
            }

            if (!position.HasValue)
            {
                return;
            }
            var bc = BattleBaseCtrl.Instance.BattleCamera;
            // Repositioning is skipped while the camera has moved less than 2.5 units and the
            // owner has not moved at all.
            if (Vector3.SqrMagnitude(bc.CachedTransform.position - prevCameraPos) < minCameraMoveDistance &&
                Mathf.Approximately(Vector3.SqrMagnitude(position.Value - prevOwnerPos), 0f))
            {
                return;
            }
            // Viewport coordinates run from 0 to 1. They are scaled to window pixels, then shifted
            // so the screen centre becomes the origin. Example: a 1280x720 window with a viewport
            // point of (0.75, 0.5) gives (960, 360), then (320, 0).
            Vector3 pos = bc.camera.WorldToViewportPoint(position.Value);
            pos.x *= windowSize.x;
            pos.y *= windowSize.y;
            pos.z = 0;

            pos.x -= (windowSize.x * 0.5f);
            pos.y -= (windowSize.y * 0.5f);

            cachedTransform.localPosition = pos;
            prevCameraPos = bc.CachedTransform.position;
            prevOwnerPos = position.Value;
        }

		/// <summary>
		/// メニューを閉じるときに使用するチェック処理
		/// 開いている場所が違う場合は閉じない
		/// </summary>
		/// <param name="model">メニューを開いた時のモデル</param>
		/// <returns>一致の有無</returns>
		public bool CheckOwner(BattleModel.BattleBasicModel model)
		{
			// Returns false when either side is null, even if both are null.
			if (ownerModel == null || model == null)
			{
				return false;
			}
			
			return ownerModel == model;
		}

		/// <summary>
		/// プレハブから取得したアイテムを配列に設定する
		/// </summary>
		/// <param name="itemResourceName">リソース名</param>
		/// <param name="num">番</param>
		/// <returns>アイテム</returns>
		protected GameObject AddItem(string itemResourceName, int num)
		{
			// A resource that is not already reserved is loaded synchronously and kept until the
			// level changes.
			if (!ResourceManager.ReserveIfContains(itemResourceName))
			{
				ResourceManager.AddLoadRequest(itemResourceName, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
			}

			GameObject item = ResourceManager.Spawn(itemResourceName, this.transform, Daughters.CategoryEnum.Default, true);
			if (item != null)
			{
				// The slot is filled only on a successful spawn. A null result is returned to the
				// caller unchanged. num must be between 0 and 7.
				menuItems[num] = item;
				item.transform.localPosition = ITEM_POSITION[num];
			}
			return item;
		}

		protected void ShowDestructItem()
		{
			// Uses slot 7, the bottom-centre position.
			var menuItem = AddItem("Prefabs/SceneBattle/UI/RingMenu/BattleDestroyBuildingRingMenuItem", 7);
			var destroyRingMenu = menuItem.GetComponent<DestroyBuildingRingMenuItem>();
			destroyRingMenu.Init(this, ownerModel);
		}

		/// <summary>
		/// nullクリアしたアイテム分のフレームを生成しておく
		/// </summary>
		protected void ShowEmptyItems()
		{
			// Every slot still null is filled, including slots where an earlier AddItem failed to
			// spawn.
			for (int i = 0, max = menuItems.Length; i < max; ++i)
			{
				if (menuItems[i] == null)
				{
					menuItems[i] = AddItem("Prefabs/SceneBattle/UI/RingMenu/BattleEmptyMenuItem", i);
				}
			}
		}

		/// <summary>
		/// 位置合わせ
		/// </summary>
		/// <param name="thumbnail">合わせたいサムネイル</param>
		protected void SetAnchors(BattleUIThumbBase thumbnail)
		{
			UIRect uiRect = gameObject.GetComponent<UIRect>();

			// A building menu has no anchor and follows Reposition instead. Other menus are
			// anchored to the given thumbnail.
			if (ownerModel is BattleModel.BattleBuildingModel)
			{
				NGUIToolsAOE.SetUnifiedAnchorsToZero(uiRect, null);
				Reposition();
			}
			else
			{
				NGUIToolsAOE.SetUnifiedAnchorsToZero(uiRect, thumbnail.transform);
				this.baseThumb = thumbnail;
			}
		}
	}
}
