/*
 * Contract for a debug output target: it receives each logged message and reports whether it needs
 * per-frame update or draw calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LumenLiquid.Debug
{
    interface IDebugView
    {
        #region Member

        void AddMessage(DebugHandler.DebugMessage message);

        bool NeedsUpdate();

        bool NeedsDraw();

        #endregion Member
    }
}
