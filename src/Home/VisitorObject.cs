/*
 * Represents a visitor's model in the home scene and handles taps on it. Create is a coroutine
 * that loads the civilization's worker bundle if needed, builds the model, collider, head icon and
 * animation, then adds a VisitorCtrl and hands the object to the caller. A tap on the model or its
 * head icon zooms the camera in, parks the controller in EverWait and opens one of three dialogs
 * chosen by the visitor's treasure status. Each dialog's close path removes the dialog, sets the
 * next controller mode and moves the camera back to the saved view before ending the home event.
 */
using System.Collections;
using UnityEngine;
using Daughters;
using DataModel;
using System;

using System.Collections.Generic;

namespace Home
{
	/// <summary>
	/// visitor object.
	/// </summary>
	public class VisitorObject : MoveObject
	{
		/// <summary>
		/// Child object placed centerOffset above the model's root; the head icon and the search
		/// icon anchor to it.
		/// </summary>
		public GameObject CenterPointObj { get; private set; }

		/// <summary>
		/// Passed as the anchor offset for dialogs placed at the head point.
		/// </summary>
		[SerializeField]
		private int HeadIconOffset = 40;

		private WorkerHeadIcon headIcon;
		private GameObject headIconObject;
		private GameObject headIconRenderObject;
		private ICityVisitor visitor;
		/// <summary>
		/// Kept so SetAgainCityVisitorData can find this person again in a refreshed visitor list.
		/// </summary>
		private int parsonId;
		private GameObject currentDialog;
		/// <summary>
		/// Camera ground point and distance saved on tap and restored by ReturnCamera.
		/// </summary>
		private Vector3 backupCameraPos;
		private float backupCameraDistance;
		private VisitorCtrl ctrl;

		[SerializeField]
		private int CameraMoveTime = 200;

		protected Vector3 centerOffset = new Vector3(0.0f, 8.0f, 0.0f);

		public VisitorCtrl Ctrl { get { return ctrl; } set { ctrl = value; } }

		public static IEnumerator Create(ICityVisitor visitor, Action<VisitorObject> callback)
		{
			// One WaitForEndOfFrame instance is reused for every yield.
			var weof = new WaitForEndOfFrame();

			var abName = DMUtility.CivilizationToWorkerBundleName(visitor.Person.MainCivilizationID, true, false, false) + ".unity3d";
			// If the bundle is not cached, it is requested and polled once per frame until the
			// load callback clears isLoading; the callback's arguments are ignored.
			if (!ResourceManager.Contains(abName))
			{
				var isLoading = true;
				ResourceManager.CacheAssetBundle(new string[] {abName}, CategoryEnum.Home, (t, n) =>
					{
						isLoading = false;
					});
				while (isLoading)
				{
					yield return weof;
				}
			}


			var rootModel = new GameObject("Visitor");

			string assetBundleName = DMUtility.CivilizationToWorkerBundleName(visitor.Person.MainCivilizationID, true, false, false);
			string textureBundleName = DMUtility.CivilizationToWorkerBundleName(visitor.Person.MainCivilizationID, true, false, true) + "-friend";

			//load animation
			string animationControllerPath = DMUtility.GetWorkerAnimationControllerResourcePath(visitor.Person.MainCivilizationID, true, false);

			IMotionData motionEventData = Model.Instance.D.MotionEventService.GetWorkerMotionEventData(visitor.Person.MainCivilizationID, true, false);

			UnitMaterialManager.CreateResult createResult = MaterialManager.CreateUnitModel(assetBundleName, textureBundleName, Sisters.HorseModelType.none, Sisters.HorseTextureType.none, rootModel, UnitMaterialManager.ColorType.None, 2.4f);

			// Box is 4 by 8 by 4 with its center at height 4, so it spans from the root's origin
			// up to height 8.
			var RootObjectCollider = rootModel.AddComponent<BoxCollider>();
			RootObjectCollider.center = new Vector3(0.0f, 4.0f, 0.0f);
			RootObjectCollider.size = new Vector3(4.0f, 8.0f, 4.0f);

			// Added before VisitorCtrl, because VisitorCtrl.Awake fetches this component from its
			// base object.
			var selfComponent = rootModel.AddComponent<VisitorObject>();
			selfComponent.ModelObject = rootModel;
			selfComponent.BodyObject = createResult.Unit;
			selfComponent.SetParent(rootModel, null);
			selfComponent.SetCityVisitorData(visitor);
			// Needs the visitor data set on the line before, because the icon sprite is chosen by
			// treasure status.
			selfComponent.InitHeadIcon();

			// One frame passes before the animation is set up.
			yield return weof;

			selfComponent.InitAnimation(animationControllerPath, createResult.Unit, motionEventData);

			//Add VisitorCtrl
			selfComponent.Ctrl = rootModel.AddComponent<VisitorCtrl>();
			
			Utility.SetLayerRecursively(rootModel, LayerConst.Character);

			// The caller receives the finished object with its controller attached.
			callback(selfComponent);
		}

		public void Sleep()
		{
			// Sleep and WakeUp only toggle the head icon and do nothing once HideHeadIcon has
			// cleared it.
			if (headIconObject)
			{
				headIconObject.SetActive(false);
			}
		}

		public void WakeUp()
		{
			if (headIconObject)
			{
				headIconObject.SetActive(true);
			}
		}

		public void HeadIconFadeIn()
		{
			if (headIcon)
			{
				UIAnimationUtil.FadeIn(headIcon.Widget, UIAnimationUtil.PopupDuration);
			}
		}

		public void HeadIconFadeOut()
		{
			if (headIcon)
			{
				UIAnimationUtil.FadeOut(headIcon.Widget, UIAnimationUtil.PopupDuration);
			}

		}

		public override void Update()
		{
			base.Update();
			// Re-anchored every frame because the icon lives under the UI root, not the model;
			// stops once HideHeadIcon clears the references.
			if (headIcon != null && headIconRenderObject != null)
			{
				NGUIToolsAOE.SetWidgetAnchorsToGameObject(headIcon.Widget, headIconRenderObject);
			}
		}

		public override void OnSimpleTap()
		{
			// Taps are ignored when a search is already requested, while a building is being
			// moved, or when HomeCtrl refuses input.
			if (visitor.Status == TreasureRequestStatus.REQUESTED || 
				HomeCtrl.Instance.CurrentStatus == HomeCtrl.Status.MoveBuilding || 
				!HomeCtrl.Instance.CanReceiveInput())
			{
				return;
			}

			//already busy with the visitor event.
			if (Ctrl.IsMode((int)VisitorCtrl.Mode.EverWait) ||
				Ctrl.IsMode((int)VisitorCtrl.Mode.SearchStart) ||
				Ctrl.IsMode((int)VisitorCtrl.Mode.SearchMove) ||
				Ctrl.IsMode((int)VisitorCtrl.Mode.Leave))
			{
				return;
			}

			//move to observe position
			var cameraCtrl = HomeCtrl.Instance.CameraCtrl;
			// Zoom target is the model's head point, the same offset as CenterPointObj.
			var targetPos = CachedTransform.localPosition + centerOffset;
			// Saved before zooming so ReturnCamera can restore the view.
			backupCameraPos = cameraCtrl.ScreenCenterGroundPoint;
			backupCameraDistance = cameraCtrl.CameraDistance;

			cameraCtrl.ChangeZoomMoveForTarget(targetPos, cameraCtrl.MinDistance, CameraMoveTime);

			// Holds the visitor still, facing the camera, while a dialog is open; the mode guard
			// above also makes a second tap do nothing.
			Ctrl.Change((int)VisitorCtrl.Mode.EverWait);

			// For every status except NOT_RECEIVED the icon is hidden at once; NOT_RECEIVED keeps
			// it for the success effect and hides it only on failure.
			if(visitor.Status != TreasureRequestStatus.NOT_RECEIVED)
			{
				headIconObject.SetActive(false);
			}

			HomeCtrl.Instance.EventStart();
			if (visitor.Status == TreasureRequestStatus.NOT_RECEIVED)
			{
				// The result arrives later through the callback; both outcomes close the same way:
				// the head icon is removed, the visitor walks off through SearchMove, and the
				// camera returns before EventEnd.
				visitor.ReceiveTreasure((result) =>
					{
						if(result.IsSuccess == false)
						{
							headIconObject.SetActive(false);

							currentDialog = ResourceManager.Spawn(
								"Prefabs/SceneHome/UI/HomeVisitorFailedDialog",
								NGUIToolsAOE.GetUIRoot().transform,
								CategoryEnum.Default,
								true);

							NGUIToolsAOE.SetWidgetAnchorsToGameObject(currentDialog.GetComponent<UIWidget>(), headIconRenderObject, HeadIconOffset);

							var dialog = currentDialog.GetComponent<HomeVisitorFailedDialog>();
							dialog.SetDialogData(visitor, result.NewRewards);
							dialog.OpenDialog(
								() => {		//CloseHandler

									HideHeadIcon();
									Ctrl.Change((int)VisitorCtrl.Mode.SearchMove);
									DestoryCurrentDialog();
									ReturnCamera(HomeCtrl.Instance.EventEnd);
								});
						}
						else
						{
							// On success the dialog opens only after the icon's effect finishes.
							headIcon.PlayEffect(() => {
								currentDialog = ResourceManager.Spawn(
									"Prefabs/SceneHome/UI/HomeVisitorSuccessDialog",
									NGUIToolsAOE.GetUIRoot().transform,
									CategoryEnum.Default,
									true);

								NGUIToolsAOE.SetWidgetAnchorsToGameObject(currentDialog.GetComponent<UIWidget>(), headIconRenderObject, HeadIconOffset);

								var dialog = currentDialog.GetComponent<HomeVisitorSuccessDialog>();
								dialog.SetDialogData(visitor, result.NewRewards);
								dialog.OpenDialog(null, 	//OpenedHandler
									() => {		//CloseHandler

										HideHeadIcon();
										Ctrl.Change((int)VisitorCtrl.Mode.SearchMove);
										DestoryCurrentDialog();
										ReturnCamera(HomeCtrl.Instance.EventEnd);
									});
								});
						}
					});
				SoundManager.Instance.PlaySE("Play_SE_TT006_TREASURE_TAP");
			}
			else
			{
				// REQUESTED returned early, so this branch handles AVAILABLE and ALREADY_MAX with
				// the friend dialog.
				currentDialog = ResourceManager.Spawn(
					"Prefabs/SceneHome/UI/HomeVisitorFriendDialog",
					NGUIToolsAOE.GetUIRoot().transform,
					CategoryEnum.Default,
					true);

				NGUIToolsAOE.SetWidgetAnchorsToGameObject(currentDialog.GetComponent<UIWidget>(), headIconRenderObject, HeadIconOffset);

				var dialogComp = currentDialog.GetComponent<HomeVisitorFriendDialog>();
				var iconPath = DMUtility.HeroThumbnailToAssetBundle(visitor.Person.IconGraphic);
				var atlasName = Utility.ConvAssetBundleName(iconPath, iconPath);
				UIAtlas atlas = null;

				// The atlas is used only if already cached; otherwise the dialog gets null.
				if (ResourceManager.ReserveIfContains(atlasName))
				{
					atlas = ResourceManager.Get<GameObject>(atlasName, CategoryEnum.Default).GetComponent<UIAtlas>();
				}
				
				dialogComp.SetDialogData(visitor, atlas, visitor.Status);
				dialogComp.OpenDialog(
					(result) => {			//ResultType
						if(result == HomeVisitorFriendDialog.ResultType.RequestSearch)
						{
							// Once the request completes, visitor data is re-read so the status is
							// current, and SearchStart runs; the camera returns when SearchMove
							// begins.
							visitor.TreasureRequest(() => {

								SetAgainCityVisitorData();

								HideHeadIcon();
								DestoryCurrentDialog();

								Ctrl.SearchStart(() => {
									ReturnCamera(HomeCtrl.Instance.EventEnd);
									});
							});
						}
						else
						{
							// Any other result restores the icon for the status as it stands and
							// sends the visitor walking again.
							SetVisitorHeadIcon();
							Ctrl.Change((int)VisitorCtrl.Mode.GoTarget);

							DestoryCurrentDialog();
							ReturnCamera(HomeCtrl.Instance.EventEnd);
						}
					});

				SoundManager.Instance.PlaySE("Play_UI_BALLOON");
			}
		}

		public void SetHeadIconDepth(int depth)
		{
			if (headIcon == null)
			{
				return;
			}
			headIcon.SetDepth(depth);

		}

		private void SetCityVisitorData(ICityVisitor visitor)
		{
			this.visitor = visitor;
			this.parsonId = this.visitor.Person.ID;
		}

		private void SetAgainCityVisitorData()
		{
			// If no entry matches parsonId, the old visitor data stays.
			var visitorList = Model.Instance.D.AllianceService.GetCityVisitorList();

			foreach(var v in visitorList)
			{
				if(v.Person.ID == parsonId)
				{
					SetCityVisitorData(v);
					break;
				}
			}
		}

		private void InitHeadIcon()
		{
			headIconObject = ResourceManager.Spawn(
				"Prefabs/SceneHome/UI/WorkerHeadIcon",
				NGUIToolsAOE.GetUIRoot().transform,
				CategoryEnum.Default,
				true);

			headIcon = headIconObject.GetComponent<WorkerHeadIcon>();
			// Tapping the icon runs the same handler as tapping the model.
			headIcon.OnClickCallback = OnSimpleTap;

			CenterPointObj = new GameObject("_CenterPoint");
			CenterPointObj.transform.parent = CachedTransform;
			CenterPointObj.transform.localPosition = centerOffset;

			headIconRenderObject = CenterPointObj;

			Utility.SetLayerRecursively(gameObject, LayerConst.Character);

			NGUIToolsAOE.SetWidgetAnchorsToGameObject(headIcon.Widget, headIconRenderObject);

			SetVisitorHeadIcon();
			// Starts hidden while home control is in the CtrlOther state; WakeUp shows it later.
			if (HomeCtrl.Instance.CurrentStatus == HomeCtrl.Status.CtrlOther)
			{
				Sleep();
			}
		}

		private void HideHeadIcon()
		{
			if (headIcon == null)
			{
				return;
			}

			// InitHeadIcon is only called from Create, so once unspawned here the icon does not
			// come back for this object.
			ResourceManager.Unspawn(headIconObject);

			headIconRenderObject = null;
			headIconObject = null;
			headIcon = null;
		}
			
		private void SetVisitorHeadIcon()
		{
			// Activated first so that only REQUESTED leaves it hidden.
			headIconObject.SetActive(true);
			switch (visitor.Status)
			{
				case TreasureRequestStatus.REQUESTED:
					headIconObject.SetActive(false);
					break;
				case TreasureRequestStatus.AVAILABLE:
				case TreasureRequestStatus.ALREADY_MAX:
					headIcon.mark.spriteName = "icon-friend-m";
					break;
				case TreasureRequestStatus.NOT_RECEIVED:
					headIcon.mark.spriteName = "icon-exploration-m";
					break;
				default:
					// Any status not listed above throws.
					throw new UnityException("should not happen!");
			}
		}

		private void DestoryCurrentDialog()
		{
			if (currentDialog != null)
			{
				ResourceManager.Unspawn(currentDialog);
				currentDialog = null;
			}
		}

		private void ReturnCamera(Action callback = null)
		{
			var cameraCtrl = HomeCtrl.Instance.CameraCtrl;
			// Moves back to the saved view over CameraMoveTime and then runs callback, which
			// callers here pass as HomeCtrl's EventEnd.
			cameraCtrl.ChangeZoomMoveForTarget(backupCameraPos, backupCameraDistance, CameraMoveTime, callback, true);
		}
	}
}
