/*
 * Exposes the list of rival pins placed on this map.
 */
using System.Collections.Generic;

namespace DataModel
{
    // 列強攻略マップ情報
    public interface IDominanceWorldMap
    {
        IList<IDominanceWorldMapRivalPin> RivalPins { get; }
    }
}
