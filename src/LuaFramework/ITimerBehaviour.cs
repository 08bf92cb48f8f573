/*
 * Declares a single parameterless TimerUpdate method for objects driven by a timer.
 */
using UnityEngine;
using LuaInterface;

namespace LuaFramework {
    public interface ITimerBehaviour
    {
        void TimerUpdate();
    }

}
