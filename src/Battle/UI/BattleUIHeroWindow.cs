using BattleModel;
using System.Collections.Generic;
using UnityEngine;

namespace Battle.UI {

	/// <summary>
	/// スキル表示ウィンドウ
	/// The footer window for one of the player's heroes: its name and its skill.
	/// </summary>
	public class BattleUIHeroWindow : MonoBehaviour {

		[SerializeField]
		private UIWidget window; // 基礎となるウィンドウ
		[SerializeField]
		private UILabel lName; // 英雄名
		[SerializeField]
		private UILabel lSkillName; // スキル名
		[SerializeField]
		private UILabel lSkillDescription; // スキル説明
		[SerializeField]
		private UISprite spSkillIcon; // スキルアイコン

		private BattleHeroModel info;

		// 初期化
		public void Initialize(Transform anchorRoot) {
			List<NGUIToolsAOE.AnchorSetting> anchorSettings = new List<NGUIToolsAOE.AnchorSetting>() {
				new NGUIToolsAOE.AnchorSetting(anchorRoot, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Center, -226), new NGUIToolsAOE.AnchorSetting(anchorRoot, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Center, 226),
				new NGUIToolsAOE.AnchorSetting(anchorRoot, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 16), new NGUIToolsAOE.AnchorSetting(anchorRoot, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Bottom, 56)
			};
			NGUIToolsAOE.SetAnchors(this.window, anchorSettings);
			if (this.window.depth != 50) {
				// Drawn at the same depth as the name window it takes the place of.
				NGUIToolsAOE.SetWidgetDepthsTo(this.window.cachedTransform, 50);
			}
			this.window.alpha = 0.0f;
		}

		// モデル情報で表示
		public void Show(BattleHeroModel info) {
			this.info = info;
			this.lName.text = info.ModelName;
			this.lSkillName.text = info.SkillName;
			this.lSkillDescription.text = info.SkillShortDescription;
			this.spSkillIcon.spriteName = info.SkillGraphicName;
			this.window.alpha = 1.0f;
		}

		// 非表示
		public void Hide() {
			this.info = null;
			this.lName.text = string.Empty;
			this.lSkillName.text = string.Empty;
			this.lSkillDescription.text = string.Empty;
			this.window.alpha = 0.0f;
		}

		// 今表示してる情報がこれかどうか
		public bool IsCurrentModel(string modelKey) {
			if (this.info == null) {
				return false;
			}
			return this.info.ModelKey == modelKey;
		}
	}
}
