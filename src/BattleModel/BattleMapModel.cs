/*
 * Converts the battle map's world size into a grid of 10-unit cells, plus a coarser eyesight grid
 * about one eighth as wide and high. Initialize must run after BattleCondition's map size is set
 * and before IndexToPosition, which reads MapMassHeight.
 */
using DataModel;
using UnityEngine;

namespace BattleModel
{
    public static class BattleMapModel
    {
        public static int MapMassWidth { get; private set; }
        public static int MapMassHeight { get; private set; }
        public static int EyesightMassWidth { get; private set; }
        public static int EyesightMassHeight { get; private set; }

        /// <summary>バトルマップの初期化</summary>
        public static void Initialize()
        {
            MapMassWidth      = (int)(BattleCondition.MapWidth / 10f);
            MapMassHeight     = (int)(BattleCondition.MapHeight / 10f);
            // Math.Round rounds halves to even: a MapMassWidth of 100 gives 12.5, which becomes
            // 12.
            EyesightMassWidth = (int)System.Math.Round(MapMassWidth / 8f);
            EyesightMassHeight= (int)System.Math.Round(MapMassHeight / 8f);
        }

        /// <summary>IndexをPositionに変換</summary>
        public static Vector3 IndexToPosition(int indexX, int indexZ)
        {
            // The z index is flipped so index 0 is the far row: with MapMassHeight 20, indexZ 0
            // gives z 190 and indexZ 19 gives z 0.
            return new Vector3(indexX * 10f, 0f, (MapMassHeight - 1 - indexZ) * 10f);
        }
    }
}
