// Stand-in for UnityToolbag: Dispatcher runs an action on the engine's main thread (now if already there, else at the next frame).
using System;
using System.Threading;
using UnityEngine;

namespace UnityToolbag
{
    public static class Dispatcher
    {
        public static void Invoke(Action action)
        {
            SynchronizationContext main = Engine.MainThread;
            if (SynchronizationContext.Current == main) action();
            else main.Post(_ => action(), null);
        }
    }
}
