/*
 * Composite task that lets at most one child run per activation and reports whether it was allowed
 * to. CanExecute combines the subclass hook CheckExecute with the canExecution flag and stores the
 * answer for OnUpdate. OnChildExecuted clears the flag after a child finishes and OnEnd sets it
 * again, so the cycle is: run one child, refuse further children, end, then accept again.
 */
namespace BehaviorDesigner.AoE
{
    using Battle;
    using BattleModel;
    using Runtime.Tasks;
    using UnityEngine;

    public abstract class AoESwitch : Composite
    {
        /// <summary>
        /// Stays 0 unless a conditional abort names another child, so the composite resumes from
        /// that child afterwards.
        /// </summary>
        private int currentChildIndex = 0;

        /// <summary>
        /// Starts false, so CanExecute refuses children until OnEnd has run once.
        /// </summary>
        private bool canExecution;

        // コンディションアボートで状態が変わらない時期でも、タスクが呼ばれた時点の状態を返してあげる
        private bool isFrameExecuteResult;

        protected AoESwitch()
        { }

        protected DisplayObject Executor { get; private set; }
        protected BattleBasicModel ExecutorModel { get; private set; }

        public override void OnAwake()
        {
            this.Executor = this.transform.parent.GetComponent<DisplayObject>();
            ExecutorModel = this.Executor.ModelAdaptor.BattleDataModel;
        }

        /// <summary>
        /// 条件、If Then Elseのように、次のタスクを実行するかどうかの判定を行う。trueを返すと、次のチャイルドを実行してあげる感じ。
        /// </summary>
        public override bool CanExecute()
        {
            if (this.CheckExecute())
            {
                this.isFrameExecuteResult = this.canExecution;
                return this.canExecution;
            }

            this.isFrameExecuteResult = false;
            return this.isFrameExecuteResult;
        }

        public override Runtime.Tasks.TaskStatus OnUpdate()
        {
            return this.isFrameExecuteResult ? TaskStatus.Success : TaskStatus.Failure;
        }

        public override int CurrentChildIndex()
        {
            return currentChildIndex;
        }


        public override void OnChildExecuted(TaskStatus childStatus)
        {
            this.canExecution = false;
        }

        public override void OnConditionalAbort(int childIndex)
        {
            this.currentChildIndex = childIndex;
        }

        public override void OnEnd()
        {
            this.canExecution = true;
        }

        protected virtual bool CheckExecute()
        {
            return true;
        }
    }
}
