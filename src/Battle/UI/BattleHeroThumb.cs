/*
 * Manages the battle thumbnail for a single hero. Open spawns it from a prefab unless the base
 * class's thumbnailDict already holds one for the model's ModelKey. Init loads the hero's
 * thumbnail bundle, picks the player or enemy layer, and subscribes to the hero's buff and skill
 * events. Close unsubscribes those same handlers before handing off to the base close. While the
 * thumbnail is live, buff and skill events add or dispose effects through the base class's
 * effectDict.
 */
using UnityEngine;
using System.Collections.Generic;
using Daughters;

namespace Battle.UI
{
    public class BattleHeroThumb : BattleUIThumbBase
    {
        /// <summary>
        /// Cached in Init from the hero model so that the buff, icon and skill callbacks can read
        /// hero data without the model.
        /// </summary>
        private BattleModel.BattleHeroParameterModel heroParam;

        // サムネ生成
        public static BattleHeroThumb Open(GameObject anchorObject, BattleModel.BattleBasicModel model)
        {
            // Only one thumbnail may exist per ModelKey, so a second Open for the same model
            // returns null instead of spawning a duplicate.
            if (thumbnailDict.ContainsKey(model.ModelKey))
                return null;
            var thumb = BattleUIController.Instance.Spawn(
                                                    "Prefabs/SceneBattle/UI/RingMenu/BattleHeroThumb",
                                                    BattleUIController.BattleUILayer.Thumbnail,
                                                    true);
            var script = thumb.GetComponent<BattleHeroThumb>();
            script.Init(model);
            script.anchorObject = anchorObject;

            return script;
        }

        // サムネ削除
        public static void Close(BattleModel.BattleHeroModel model)
        {
            if (BattleBaseCtrl.Instance == null)
                return;

            // During a sync battle that is not currently in battle, the thumbnail is always
            // closed. Otherwise, a sortied player hero keeps its thumbnail while the battle is in
            // playing status.
            if(DataModel.BattleCondition.IsSync && !BattleBaseCtrl.Instance.IsBattle)
            { }
            else if (model.IsPlayerGroup() && model.IsSortying() && BattleBaseCtrl.Instance.IsPlayingStatus)
                return;

            BattleUIThumbBase thumb;
            if (!thumbnailDict.TryGetValue(model.ModelKey, out thumb))
                return;

            // The handlers removed here must be the same delegates that Init added, or the model
            // would keep calling into a closed thumbnail.
            var btnThumb = thumb as BattleHeroThumb;
            model.RemoveBuffHandler(
                                    btnThumb.OnBuffAdded,
                                    btnThumb.OnBuffRemoved);

            model.HeroParam.OnSkillUsed -= btnThumb.ShowHealEffect;
            BattleUIThumbBase.Close(model);
        }
        //===================================================================================
        // public 関数
        //===================================================================================
        public void Dead()
        {
            // A visible thumbnail plays the death effect and sound, hides its widget at once and
            // runs the OnDead coroutine. A hidden one only fades its widget out linearly.
            if (isShowThumb)
            {
                ShowEffect(EffectType.Dead);
                BattleSound.PlaySE("Play_SE_BATTLE_ICON_DEAD");

                this.Widget.alpha = 0;
                StartCoroutine(OnDead(null));
            }
            else
            {
                UIAnimationUtil.FadeOut(
                    Widget,
                    0.5f,
                    0,
                    GoEaseType.Linear,
                    null);
            }
        }
        //===================================================================================
        // protected 関数
        //===================================================================================
        //--------------------------------
        // 初期化
        //--------------------------------
        protected override void Init(BattleModel.BattleBasicModel model)
        {
            // The model is expected to be a hero model, since the hero parameters are read from it
            // straight away.
            var heroModel = model as BattleModel.BattleHeroModel;
            heroParam = heroModel.HeroParam;

            // The panel layer comes from the model's side and is set before base.Init is called.
            if (model.IsPlayerGroup())
                this.PanelLayer = BattleUIController.BattleUILayer.PlayerHeroThumbnail;
            else
                this.PanelLayer = BattleUIController.BattleUILayer.EnemyHeroThumbnail;
            
            base.Init(model);

            //-- HeroBundle ロード
            if (ResourceManager.Contains(heroParam.HeroThumbBundleFile))
            {
                // If the bundle is already held, ReserveIfContains reserves it. If not, a
                // synchronous load is queued that lives until the level changes, so the bundle is
                // requested before SetThumbnail uses it.
                if (!ResourceManager.ReserveIfContains(
                        heroParam.HeroThumbBundleName, null))
                {
                    ResourceManager.AddLoadRequest<GameObject>(
                        heroParam.HeroThumbBundleName,
                        PriorityEnum.Synchronous,
                        LifeTimeEnum.OnLevelChange);
                }
            }
            SetThumbnail(
                heroParam.HeroThumbBundleName,
                heroParam.HeroGraphicName);

            // These subscriptions are undone in Close, so any handler added here must also be
            // removed there.
            heroModel.SetBuffHandler(OnBuffAdded, OnBuffRemoved);
            heroModel.HeroParam.OnSkillUsed += ShowHealEffect;

            if (this.Widget != null)
                this.Widget.alpha = 1;
            
            ResetAnchors();
        }

        protected override Material GetMaterial()
        {
            // Each thumbnail gets its own copy of the shared material, so changes made to one
            // thumbnail's material leave the shared one untouched.
            return Object.Instantiate(BattleUIThumbBase.DoubleSpriteMat);
        }

        protected override void SetTypeIcon()
        {
            typeIcon.spriteName = heroParam.SoldierTypeIconName;
        }

        //===================================================================================
        // private 関数
        //===================================================================================
        //---------------------------------------------------------
        // バフ追加時のコールバック
        // エフェクトを追加する
        //---------------------------------------------------------
        void OnBuffAdded(DataModel.Buff buff)
        {
            // An invincible buff shows two effects. For example, a non-debuff invincible buff adds
            // both Invincibility and PositiveSkill.
            if (buff.BuffTarget == Sisters.SkillStateChangeTarget.invincible)
                ShowEffect(EffectType.Invincibility);

            if (buff.IsDebuff)
                ShowEffect(EffectType.NegativeSkill);
            else
                ShowEffect(EffectType.PositiveSkill);
        }

        //---------------------------------------------------------
        // バフ削除時のコールバック
        // エフェクトを削除する
        //---------------------------------------------------------
        void OnBuffRemoved(DataModel.Buff buff)
        {
            // If the hero still has an active skill buff with the same target, the effects stay.
            // For example, with two invincible buffs, removing one keeps the Invincibility effect.
            if (heroParam.ExistActiveSkillBuff(buff.BuffTarget))
                return;
            
            if (buff.BuffTarget == Sisters.SkillStateChangeTarget.invincible)
            {
                if (effectDict.ContainsKey(EffectType.Invincibility))
                {
                    // The entry is taken out of effectDict before it is disposed, so the
                    // dictionary never holds a disposed effect.
                    var effect = effectDict[EffectType.Invincibility];
                    effectDict.Remove(EffectType.Invincibility);
                    effect.Dispose();
                }
            }
            if (buff.IsDebuff)
            {
                if (effectDict.ContainsKey(EffectType.NegativeSkill))
                {
                    var effect = effectDict[EffectType.NegativeSkill];
                    effectDict.Remove(EffectType.NegativeSkill);
                    effect.Dispose();
                }
            }
            else
            {
                if (effectDict.ContainsKey(EffectType.PositiveSkill))
                {
                    var effect = effectDict[EffectType.PositiveSkill];
                    effectDict.Remove(EffectType.PositiveSkill);
                    effect.Dispose();
                }
            }
        }

        //---------------------------------------------------------
        // スキル発動のコールバック
        // ヒールのエフェクトを追加
        //---------------------------------------------------------
        void ShowHealEffect(Sisters.SkillEffectType effectType)
        {
            // Only sk006 maps to an effect (Healing). Every other skill effect type is ignored.
            switch (effectType)
            {
                case Sisters.SkillEffectType.sk006:
                    ShowEffect(EffectType.Healing);
                    break;
            }
        }
    }
}
