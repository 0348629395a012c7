/*
 * Shows the loading overlay for sync battle matching and forwards its button and back key to a
 * stored callback. Get spawns and sets it up, and remove fades it out and unspawns it.
 */
using System;
using UnityEngine;

public class SyncBattleMatchingLoading : MonoBehaviour
{
    private Action callback;

    /// <summary>
    /// 同期バトル起動バエフェクトを生成
    /// </summary>
    public static SyncBattleMatchingLoading Get(GameObject go, Action action)
    {
        GameObject obj = ResourceManager.Spawn("Prefabs/PreBattle/SyncBattleMatchingLoading", go.transform, Daughters.CategoryEnum.Default, true);
        UIPanel rect = obj.GetComponent<UIPanel>();
        // Anchors the panel to go's edges with zero offsets, and then sizes the collider to the
        // panel's view, so the collider covers the area the panel shows.
        rect.SetAnchor(go, 0, 0, 0, 0);

        BoxCollider collider = obj.GetComponent<BoxCollider>();
        collider.size = rect.GetViewSize();
        SyncBattleMatchingLoading matching = obj.GetComponent<SyncBattleMatchingLoading>();
        matching.callback = action;

        return matching;
    }

    /// <summary>
    /// エフェクトを削除する.
    /// </summary>
    public void remove()
    {
        UIPanel rect = gameObject.GetComponent<UIPanel>();
        UIAnimationUtil.FadeOut(rect, 0.25f, 0, GoEaseType.Linear, () =>
              {
                  // Alpha is set back to 1 before unspawning, so the object is not left at zero
                  // alpha.
                  rect.alpha = 1;
                  ResourceManager.Unspawn(gameObject);
              });
    }

    public void OnClickButton()
    {
        if (callback != null)
        {
            callback();
        }
    }

    public void OnBackKey()
    {
        // The back key acts the same as pressing the button.
        OnClickButton();
    }
}
