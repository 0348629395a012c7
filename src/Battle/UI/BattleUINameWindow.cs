/*
 * Shows a small name window for one battle model: the model's name plus skill-effect icons, one
 * per distinct buff user key and no more than there are sprites. Initialize anchors and hides the
 * window, Show binds a model and fills it, and Hide unbinds it. While a hero is bound during the
 * battle status, Update redraws the icons about every half second.
 */
using BattleModel;
using System.Collections.Generic;
using UnityEngine;

namespace Battle.UI {

	public class BattleUINameWindow : MonoBehaviour {

		private const float RefreshTime = 0.5f;

		[SerializeField]
		private UIWidget window; // 基礎となるウィンドウ
		[SerializeField]
		private UILabel lName; // モデル名
		[SerializeField]
		private UISprite[] spEffectSkills; // スキル効果中のモデル表示
		[SerializeField]
		private UISmartGrid gridEffectIcon; // 上記を並べるグリッド

		private BattleBasicModel info;
		private float time;

		/// <summary>
		/// Redraw is throttled: time grows by the frame delta until it passes RefreshTime, and
		/// SetBuffIcons then resets it to zero, so the icons refresh roughly every 0.5 s.
		/// </summary>
		private void Update() {
			if (this.info == null ||!(this.info is BattleHeroModel) || BattleBaseCtrl.Instance == null || BattleBaseCtrl.Instance.CurrentStatus != BattleBaseCtrl.Status.Battle) {
				return;
			}
			if (this.time > RefreshTime) {
				SetBuffIcons();
			} else {
				this.time += Time.deltaTime;
			}
		}

		// 初期化
		public void Initialize(Transform anchorRoot) {
			// Pins the window to anchorRoot: ±226 around the horizontal center gives a width of
			// 452, and 16 to 56 above the bottom edge gives a height of 40.
			List<NGUIToolsAOE.AnchorSetting> anchorSettings = new List<NGUIToolsAOE.AnchorSetting>() {
				new NGUIToolsAOE.AnchorSetting(anchorRoot, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Center, -226), new NGUIToolsAOE.AnchorSetting(anchorRoot, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Center, 226),
				new NGUIToolsAOE.AnchorSetting(anchorRoot, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 16), new NGUIToolsAOE.AnchorSetting(anchorRoot, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Bottom, 56)
			};
			NGUIToolsAOE.SetAnchors(this.window, anchorSettings);
			if (this.window.depth != 50) {
				NGUIToolsAOE.SetWidgetDepthsTo(this.window.cachedTransform, 50);
			}
			this.window.alpha = 0.0f;
		}

		// モデル情報で表示
		public void Show(BattleBasicModel info) {
			this.info = info;
			// 全て非表示にしておく
			UISprite sprite;
			for (int i = 0, max = this.spEffectSkills.Length; i < max; i++) {
				sprite = this.spEffectSkills[i];
				sprite.cachedGameObject.SetActive(false);
			}

			this.lName.text = info.ModelName;
			SetBuffIcons();
			this.window.alpha = 1.0f;
		}

		// 非表示
		public void Hide() {
			this.info = null;
			this.lName.text = string.Empty;
			this.window.alpha = 0.0f;
		}

		// 今表示してる情報がこれかどうか
		public bool IsCurrentModel(string modelKey) {
			if (this.info == null) {
				return false;
			}
			return this.info.ModelKey == modelKey;
		}

		private void SetBuffIcons() {

			BattleHeroModel heroModel = (this.info as BattleHeroModel);
			if(heroModel == null) {
				return;
			}
			IList<DataModel.Buff> buffs = heroModel.GetBuff();
			HashSet<string> buffUserKeys = new HashSet<string>(); 
			//重複しているデータは削除
			for (int i = buffs.Count - 1; 0 <= i; i--) {
				if(buffUserKeys.Add(buffs[i].UserModelKey)) {
					continue;
				}
				buffs.RemoveAt(i);
			}
			UISprite sprite;
			for(int i = 0, max = this.spEffectSkills.Length; i < max; i++) {
				sprite = this.spEffectSkills[i];
				if (buffs.Count > i) {
					sprite.spriteName = buffs[i].GraphicName;
					sprite.cachedGameObject.SetActive(true);
				} else {
					sprite.cachedGameObject.SetActive(false);
				}
			}
			this.gridEffectIcon.Reposition();
			this.time = 0.0f;
		}
	}
}
