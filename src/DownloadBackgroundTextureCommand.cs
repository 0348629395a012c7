/*
 * Queues one background texture load per initial civilization and, if the opening needs its movie,
 * a movie readiness check. Each completion callback increments count, and isDone compares it with
 * the number of requests made.
 */
using Daughters;
using DataModel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class DownloadBackgroundTextureCommand : ILoadingIndicatorCommand
{
    private int required = 0;    // リソース数
    private int count = 0;   // ロード済み数
    /// <summary>
    /// Before Process runs, both counters are zero, so this reports done. With three civilizations
    /// plus a movie, it waits for four callbacks.
    /// </summary>
    public bool isDone { get { return required == count; } }

    public void Process()
    {
        required = 0;

        IList<string> list = new List<string>();
        foreach (var civilization in Model.Instance.PreDataModel.GetInitCivilizationList(true))
        {
            list.Add("ui-background.unity3d|" + DMUtility.CivilizationToBackgroundName(civilization));
        }
        required += list.Count;

        // Texture2Dの作られる場所。いったんロードして、それをUnloadせずにおいておけば使い回し
        ResourceManager.AddLoadRequest<Texture2D>(list, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (type, name) => { ++count; });

        // opening
        OpeningCtrl openingCtrl = Game.ActiveCtrl as OpeningCtrl;
        if (openingCtrl != null && openingCtrl.IsNeedMoviePlay)
        {
            required += 1;
            openingCtrl.MovieReadyCheck(() => { ++count; });
        }
    }
}
