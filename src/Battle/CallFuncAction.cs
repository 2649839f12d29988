/*
 * Wraps one delegate and its stored arguments as a battle action that calls the delegate when run
 * and finishes in the same step, so a plain function call can sit in a sequence of timed actions.
 */
namespace Garvibex.Battle
{
    using PelviRio;

    /// <summary>
    /// Calls a function (with its argument(s)) and ends at once.
    /// </summary>
    public class CallFuncAction : BattleAction
    {
        private Callback m_Func;
        private Callback<object> m_ObjFunc;
        private Callback<int> m_IntFunc;
        private Callback<object, object> m_TwoObjFunc;
        /// <summary>
        /// Shared by the one-object and two-object forms; each constructor fills only the fields
        /// its own delegate needs.
        /// </summary>
        private object m_Arg1;
        private object m_Arg2;
        private int m_IntArg;

        public CallFuncAction(Callback func)
        {
            m_Func = func;
        }

        public CallFuncAction(Callback<object> func, object arg)
        {
            m_ObjFunc = func;
            m_Arg1 = arg;
        }

        public CallFuncAction(Callback<int> func, int arg)
        {
            m_IntFunc = func;
            m_IntArg = arg;
        }

        public CallFuncAction(Callback<object, object> func, object arg1, object arg2)
        {
            m_TwoObjFunc = func;
            m_Arg1 = arg1;
            m_Arg2 = arg2;
        }

        protected override void OnRun()
        {
            if (m_Func != null) m_Func();
            if (m_ObjFunc != null) m_ObjFunc(m_Arg1);
            if (m_IntFunc != null) m_IntFunc(m_IntArg);
            if (m_TwoObjFunc != null) m_TwoObjFunc(m_Arg1, m_Arg2);
            // Ending right after the call means the action adds no time to its sequence.
            End();
        }
    }
}
