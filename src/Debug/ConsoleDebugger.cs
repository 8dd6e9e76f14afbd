/*
 * Debug view that prints each logged message to the console as one line and does nothing else. It
 * reports no need for update or drawing, and its remaining lifecycle members have empty bodies.
 * DebugHandler registers an instance in its static constructor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LumenLiquid.Debug
{
    public class ConsoleDebugger : IDebugView
    {
        #region IDebugView Members

        /// <summary>
        /// Runs synchronously inside DebugHandler.Log for every message, so console output appears
        /// before Log returns.
        /// </summary>
        public void AddMessage(DebugHandler.DebugMessage message)
        {
            // "HH" is a 24-hour clock, so 14:05 prints as 14:05. Example: "14:05:09.123:\tWarning:
            // text".
            Console.WriteLine(message.TimeStamp.ToString("HH:mm:ss.fff") + ":\t" + message.DebugLevel.ToString("F") + @": " + message.Message);
        }

        public bool NeedsUpdate()
        {
            return false;
        }

        public bool NeedsDraw()
        {
            return false;
        }

        public void Update(GameTime gametime)
        {
        }

        public void Draw(GameTime gametime, SpriteBatch spritebatch)
        {
        }

        public void Init(GameTime gametime, ContentManager manager)
        {
        }

        public void ScreensizeChanged()
        {

        }

        #endregion
    }
}
