using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;

namespace LumenLiquid.Tests
{
    /// <summary>
    /// MonoGame takes the first thread that touches it as its UI thread, and GL calls must stay
    /// there: every test that uses MonoGame runs its body on this one thread.
    /// A disposed game leaves its GL context queued in a static list that the next game's loop
    /// would delete on a display that is gone (Mesa crashes); the queue is emptied after each body.
    /// </summary>
    internal static class GameThread
    {
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        private static readonly MethodInfo FlushContexts = typeof(GraphicsDevice).GetMethod("DisposeContexts", BindingFlags.NonPublic | BindingFlags.Static);

        static GameThread()
        {
            new Thread(() => { foreach (var action in Work.GetConsumingEnumerable()) action(); }) { IsBackground = true, Name = "GameThread" }.Start();
        }

        public static void Run(Action body)
        {
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    try { body(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    FlushContexts.Invoke(null, null);
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
        }
    }
}
