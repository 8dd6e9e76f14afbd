/*
 * Static logger. Log stamps a message with the local time and its level, appends it to an
 * in-memory history, then forwards it to each registered view in registration order. The static
 * constructor creates both lists and registers a console view before the first Log call can run,
 * so every message is printed from the start.
 */
using System;
using System.Collections.Generic;

namespace LumenLiquid.Debug
{
    public sealed class DebugHandler
    {
        #region Nested

        /// <summary>
        /// The values are distinct bits (1, 2, 4, 8, 16), so levels can be combined with |;
        /// ToString("F") then prints a combined value such as "Warning, Sql".
        /// </summary>
        public enum EDebugLevel
        {
            Info = 0x1,
            Warning = 0x2,
            Error = 0x4,
            Sql = 0x8,
            Code = 0x10
        }

        public struct DebugMessage
        {
            public string Message;
            public EDebugLevel DebugLevel;
            public DateTime TimeStamp;
        }

        #endregion Nested

        #region Attributes

        static readonly List<IDebugView> Debugger;
        static readonly List<DebugMessage> Messages;

        #endregion Attributes

        #region Construct

        static DebugHandler()
        {
            Debugger = new List<IDebugView>();
            Messages = new List<DebugMessage>();

            Debugger.Add(new ConsoleDebugger());
        }

        #endregion Construct

        #region Static

        public static void Log(string message, EDebugLevel debugLevel = EDebugLevel.Info)
        {
            DebugMessage debugMessage = new DebugMessage();
            debugMessage.Message = message;
            debugMessage.DebugLevel = debugLevel;
            debugMessage.TimeStamp = DateTime.Now;

            // The message is stored before dispatch, so it stays in the history even if a view
            // throws during AddMessage.
            Messages.Add(debugMessage);
            foreach (var debugger in Debugger)
            {
                debugger.AddMessage(debugMessage);
            }
        }

        #endregion Static
    }
}
