/*
 * Keeps prebuilt hero and soldier models and their UnitMotions in a dictionary keyed by the hero's
 * PoolKey, with every model parented under one root object. Initialize must run first, because it
 * creates the root and the dictionary that every other method reads. CreateHeroPool is a coroutine
 * that spreads model creation over frames, registers the entry, then fills the soldier slots.
 * ReturnHero and ReturnSoldier put models back under the root on the Invisible layer with their
 * motions reset and paused. DestroyEnemyPool releases only enemy entries, while Destroy releases
 * everything and removes the root, after which IsInitialize reports false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 戦闘ユニットのプールマネージャ
/// </summary>
public static class UnitPoolManager
{
    /// <summary>
    /// 戦闘ユニット情報クラス
    /// </summary>
    public class PooledUnit
    {
        /// <summary>武将情報</summary>
        public UnitMaterialManager.CreateResult Unit;
        /// <summary>武将モーション</summary>
        public UnitMotion HeroMotion;
        /// <summary>足軽情報</summary>
        public UnitMaterialManager.CreateResult[] Soldiers;
        /// <summary>足軽モーション</summary>
        public UnitMotion[] SoldierMotions;
        /// <summary>敵武将？</summary>
        public bool IsEnemy;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="unit">武将情報</param>
        /// <param name="heroMotion">武将モーション</param>
        /// <param name="soldiers">足軽情報</param>
        /// <param name="soldierMotions">足軽モーション</param>
        /// <param name="isEnemy">敵武将？</param>
        public PooledUnit(UnitMaterialManager.CreateResult unit, UnitMotion heroMotion, UnitMaterialManager.CreateResult[] soldiers, UnitMotion[] soldierMotions, bool isEnemy)
        {
            Unit = unit;
            HeroMotion = heroMotion;
            Soldiers = soldiers;
            SoldierMotions = soldierMotions;
            IsEnemy = isEnemy;
        }

        /// <summary>
        /// レリース
        /// </summary>
        public void Release()
        {
            // Release can only run once: HeroMotion is called without a null check and is set to
            // null afterwards.
            HeroMotion.Destroy();
            HeroMotion = null;

            for (int i = 0, max = SoldierMotions.Length; i < max; i++)
            {
                // Soldier slots that were never filled have a null motion and are skipped.
                if (SoldierMotions[i] == null)
                {
                    continue;
                }

                SoldierMotions[i].Destroy();
                SoldierMotions[i] = null;
            }

            // Only pool-managed objects are unspawned; for any other object only the reference is
            // cleared.
            if (Unit.Unit != null && ResourceManager.IsPoolManaged(Unit.Unit))
            {
                ResourceManager.Unspawn(Unit.Unit);
            }

            Unit.Unit = null;

            if (Unit.Horse != null && ResourceManager.IsPoolManaged(Unit.Horse))
            {
                ResourceManager.Unspawn(Unit.Horse);
            }

            Unit.Horse = null;

            for (int i = 0, max = Soldiers.Length; i < max; i++)
            {
                if (Soldiers[i].Unit != null && ResourceManager.IsPoolManaged(Soldiers[i].Unit))
                {
                    ResourceManager.Unspawn(Soldiers[i].Unit);
                }

                Soldiers[i].Unit = null;

                if (Soldiers[i].Horse != null && ResourceManager.IsPoolManaged(Soldiers[i].Horse))
                {
                    ResourceManager.Unspawn(Soldiers[i].Horse);
                }

                Soldiers[i].Horse = null;
            }
        }
    }

    /// <summary>戦闘ユニットのプール管理用マップ</summary>
    private static Dictionary<string, PooledUnit> unitPool;
    /// <summary>プールルート GameObject</summary>
    private static GameObject poolRootObj;
    /// <summary>プールルート Transform</summary>
    private static Transform  poolRoot;

    public static bool IsInitialize()
    {
        // The root object is the flag: Initialize sets it and Destroy clears it.
        return poolRootObj != null;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public static void Initialize()
    {
        poolRootObj = new GameObject("PoolRoot");
        poolRoot = poolRootObj.transform;
        poolRoot.parent = Battle.DisplayObject.WorldRoot.transform;
        // Returned models are placed at zero local position, so they all sit at this fixed root
        // position.
        poolRoot.position = new Vector3(100000, -100000, 100000);
        unitPool = new Dictionary<string, PooledUnit>();
    }

    /// <summary>
    /// 対象の戦闘ユニットがプールに登録されているか
    /// </summary>
    /// <param name="heroModel">判定対象武将</param>
    /// <returns>true プールに登録されている</returns>
    public static bool IsAlreadyPooled(BattleModel.BattleHeroModel heroModel)
    {
        PooledUnit tmp;
        // Requires Initialize, because unitPool stays null until it runs.
        return unitPool.TryGetValue(heroModel.PoolKey, out tmp);
    }

    /// <summary>
    /// 武将プールの作成
    /// </summary>
    /// <param name="heroModel">制作対象武将</param>
    public static IEnumerator CreateHeroPool(BattleModel.BattleHeroModel heroModel)
    {
        // A key that is already pooled is not rebuilt.
        if (IsAlreadyPooled(heroModel))
        {
            yield break;
        }

        var unit = Battle.Hero.CreateHeroModel(heroModel, poolRootObj);
        // Each yield splits the heavy creation steps across frames, so the caller must run this as
        // a coroutine.
        yield return null;

        List<Animator> heroAnim = new List<Animator>();

        unit.Unit.name = heroModel.ModelKey;
        heroAnim.Add(unit.Unit.GetComponentInChildren<Animator>());

        if (unit.Horse != null)
        {
            unit.Horse.name = "Horse(" + heroModel.ModelKey + ")";
            heroAnim.Add(unit.Horse.GetComponentInChildren<Animator>());
        }

        var animators = heroAnim.ToArray();

        Battle.Hero.AddMilitaryUnitMotionEvent(animators);

        UnitMotion heroMotion = new UnitMotion(
            animators,
            "Motions/Motions_Mechanim/AnimatorControllers/" + heroModel.HeroAnimationType,
            unit.Unit,
            heroModel.HeroParam.HeroMotionEventData);
        // The hero motion is paused while the model waits in the pool.
        heroMotion.Pause();
        yield return null;

        int soldierCount = heroModel.HeroParam.MaxSoldierNum;

        // The arrays are sized by MaxSoldierNum, but CreateSoldierPool fills only SoldierNum
        // slots. For example, with 10 and 6, slots 0 to 5 are filled and 6 to 9 stay empty for
        // AddSoldierPool.
        var soldiers = new UnitMaterialManager.CreateResult[soldierCount];

        var soldierMotions = new UnitMotion[soldierCount];

        // Another run for the same key may have registered during the yields above; in that case
        // this branch overwrites that entry.
        if (unitPool.ContainsKey(heroModel.PoolKey))
        {
            unitPool[heroModel.PoolKey] = new PooledUnit(unit, heroMotion, soldiers, soldierMotions, heroModel.IsEnemyGroup());
        }
        else
        {
            unitPool.Add(heroModel.PoolKey, new PooledUnit(unit, heroMotion, soldiers, soldierMotions, heroModel.IsEnemyGroup()));
        }

        var soldierCreate = CreateSoldierPool(heroModel);
        // The soldier iterator is stepped by hand, one frame per step; it ends at once if the
        // entry is missing.
        while (soldierCreate.MoveNext())
        {
            yield return null;
        }
    }

    /// <summary>
    /// 足軽のプール追加
    /// </summary>
    /// <param name="poolKey">プールキー</param>
    /// <param name="index">インデックス</param>
    /// <param name="model">モデル情報</param>
    /// <param name="motion">モーション</param>
    public static void AddSoldierPool(string poolKey, int index, UnitMaterialManager.CreateResult model, UnitMotion motion)
    {
        PooledUnit pooled;
        if (!unitPool.TryGetValue(poolKey, out pooled))
        {
            // An unknown key is silently ignored. index must lie inside the MaxSoldierNum-sized
            // arrays.
            return;
        }

        // Added motions are paused, the same way CreateHeroPool pauses the hero motion.
        motion.Pause();

        pooled.Soldiers[index] = model;
        pooled.SoldierMotions[index] = motion;
        unitPool[poolKey] = pooled;
    }

    /// <summary>
    /// ユニットプールから戦闘ユニット情報を取得
    /// poolKeyで指定
    /// </summary>
    /// <param name="poolKey">プールキー</param>
    /// <returns>取得された戦闘ユニット情報</returns>
    public static PooledUnit GetUnitPool(string poolKey)
    {
        PooledUnit pooled;
        // Returns null when no entry exists for the key.
        unitPool.TryGetValue(poolKey, out pooled);

        return pooled;
    }

    /// <summary>
    /// 武将の状態を初期化
    /// プールキーを指定してメモリプールに返します。
    /// </summary>
    /// <param name="poolKey">プールキー</param>
    public static void ReturnHero(string poolKey)
    {
        // Unlike the other accessors, this one is safe to call before Initialize or after Destroy.
        if (unitPool == null)
        {
            return;
        }

        PooledUnit pooled;
        if (!unitPool.TryGetValue(poolKey, out pooled))
        {
            return;
        }

        // Hero

        // UnitMaterialManager.CreateResultを書き換えているので合わせる
        var unit = pooled.Unit;

        // Moving the model to the Invisible layer and back under the root takes it out of view
        // without destroying it.
        Utility.SetLayerRecursively(pooled.Unit.Unit, LayerConst.Invisible);

        Transform heroTrans = unit.Unit.transform;

        heroTrans.parent = poolRoot;

        heroTrans.localPosition = Vector3.zero;

        if (unit.Horse != null)
        {
            Utility.SetLayerRecursively(pooled.Unit.Horse, LayerConst.Invisible);

            Transform horseTrans = pooled.Unit.Horse.transform;

            horseTrans.parent = poolRoot;

            horseTrans.localPosition = Vector3.zero;
        }

        // Reset comes before Pause, so the next user starts the motion from its initial state.
        pooled.HeroMotion.Reset();
        pooled.HeroMotion.Pause();

        pooled.Unit = unit;

        unitPool[poolKey] = pooled;
    }

    /// <summary>
    /// 足軽の状態を初期化
    /// プールキーとインデックスを指定してメモリプールに返します。
    /// </summary>
    /// <param name="poolKey">武将プールキー</param>
    /// <param name="index">足軽のインデックス</param>
    public static void ReturnSoldier(string poolKey, int index)
    {
        // Soldier

        PooledUnit pooled;
        // index must refer to a slot that has been filled by CreateSoldierPool or AddSoldierPool.
        if (!unitPool.TryGetValue(poolKey, out pooled))
        {
            return;
        }

        // UnitMaterialManager.CreateResultを書き換えているので合わせる
        var unit = pooled.Soldiers[index];

        Utility.SetLayerRecursively(unit.Unit, LayerConst.Invisible);

        Transform soldierTrans = unit.Unit.transform;

        soldierTrans.parent = poolRoot;

        soldierTrans.localPosition = Vector3.zero;

        if (unit.Horse != null)
        {
            Utility.SetLayerRecursively(unit.Horse, LayerConst.Invisible);

            Transform horseTrans = unit.Horse.transform;

            horseTrans.parent = poolRoot;

            horseTrans.localPosition = Vector3.zero;
        }

        pooled.SoldierMotions[index].Reset();
        pooled.SoldierMotions[index].Pause();

        pooled.Soldiers[index] = unit;

        unitPool[poolKey] = pooled;
    }

    /// <summary>
    /// 敵プール 削除
    /// </summary>
    public static void DestroyEnemyPool()
    {
        // Keys are collected first and removed after the loop, because removing from a Dictionary
        // while enumerating it throws InvalidOperationException.
        IList<string> removeList = new List<string>(unitPool.Count);

        foreach (var data in unitPool)
        {
            if (!data.Value.IsEnemy)
            {
                continue;
            }

            data.Value.Release();
            removeList.Add(data.Key);
        }

        for (int i = 0, max = removeList.Count; i < max; i++)
        {
            unitPool.Remove(removeList[i]);
        }
    }

    /// <summary>
    ///  プール
    /// </summary>
    public static void Destroy()
    {
        // After this, unitPool and the root are null and Initialize must run again before the pool
        // is used.
        foreach (var unit in unitPool.Values)
        {
            unit.Release();
        }

        unitPool.Clear();
        unitPool = null;

        GameObject.Destroy(poolRootObj);
        poolRootObj = null;
    }

    /// <summary>
    /// 足軽のプール作成
    /// </summary>
    /// <param name="heroModel">武将情報</param>
    private static IEnumerator CreateSoldierPool(BattleModel.BattleHeroModel heroModel)
    {
        PooledUnit pooled;
        if (!unitPool.TryGetValue(heroModel.PoolKey, out pooled))
        {
            yield break;
        }

        var param = heroModel.HeroParam;
        string soldierGraphicName = param.SoldierGraphicName;
        DataModel.IMotionData soldierMotionEventData = param.SoldierMotionEventData;
        var modelKey = heroModel.ModelKey;

        // One list is reused for every soldier; ToArray gives each motion its own array.
        List<Animator> soldierAnim = new List<Animator>();

        for (int i = 0, max = heroModel.SoldierNum; i < max; i++)
        {
            var unit = Battle.Soldier.CreateSoldierModel(heroModel, poolRootObj);
            // There are two yields per soldier: one after building the model and one after
            // creating its motion.
            yield return null;

            soldierAnim.Clear();

            soldierAnim.Add(unit.Unit.GetComponentInChildren<Animator>());

            if (unit.Horse != null)
            {
                unit.Horse.name = "Horse(" + modelKey + ")";
                soldierAnim.Add(unit.Horse.GetComponentInChildren<Animator>());
            }

            var animators = soldierAnim.ToArray();

            Battle.Soldier.AddMilitaryUnitMotionEvent(animators);

            string resourcePath = DMUtility.GetAnimationControllerResourcePath(soldierGraphicName);

            UnitMotion motion = new UnitMotion(
                animators,
                resourcePath,
                unit.Unit,
                soldierMotionEventData);
            yield return null;

            pooled.Soldiers[i] = unit;
            pooled.SoldierMotions[i] = motion;
        }
    }
}
