/*
 * Debug action whose OnUpdate always returns Success. It exposes the executor's battle model and a
 * setter for its pass-through flags.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DataModel;
using Battle;

namespace BehaviorDesigner.AoE
{
    /// <summary>AI停止用のAction、AIが一時停止するようになったらActionを戻す。</summary>
    [TaskCategory( "AoE" )]
    [TaskDescription( "このActionでAIを一時停止する。(デバッグ用)" )]
    public class BreakingPoint : Action
    {
        /// <summary>
        /// Null when no DisplayObject was found on the parent transform.
        /// </summary>
        public BattleModel.BattleBasicModel	Model { get { return displayObject != null ? displayObject.ModelAdaptor.BattleDataModel : null; } }

        [SerializeField] bool everyThrough = false;

        bool through = false;

        Battle.DisplayObject displayObject;

        public override void OnAwake()
        {
            // ツリー最上位→復帰ノードという配置なので親のノードの親がExecutor
            displayObject = transform.parent.GetComponent<Battle.DisplayObject>();
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        /// <summary>
        /// Stores the every-time flag and marks this point as passed.
        /// </summary>
        public void SendThrouh( bool everyThrough )
        {
            this.everyThrough = everyThrough;
            through = true;
        }
    }
}
