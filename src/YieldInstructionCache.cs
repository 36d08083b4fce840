using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// Hands out one WaitForSeconds per duration, so coroutines that wait often allocate nothing.
    /// The same instance is yielded by many coroutines at once.
    /// </summary>
    public static class YieldInstructionCache
    {
        private static readonly Dictionary<float, WaitForSeconds> _dicWaitForSeconds = new Dictionary<float, WaitForSeconds>();

        public static WaitForSeconds WaitForSeconds(float seconds_)
        {
            WaitForSeconds wait;
            if (!_dicWaitForSeconds.TryGetValue(seconds_, out wait))
            {
                wait = new WaitForSeconds(seconds_);
                _dicWaitForSeconds.Add(seconds_, wait);
            }
            return wait;
        }
    }
}
