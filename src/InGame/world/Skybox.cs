/*
 * Skybox lifecycle holder. Init logs at Code level and always reports success, while Update and
 * Draw have empty bodies, so nothing is rendered yet.
 */
using LumenLiquid.Debug;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LumenLiquid.InGame.world
{
    public sealed class Skybox
    {
        #region Attributes

        private Model _skycube;
        private Texture _texture;

        #endregion Attributes

        #region LFC

        public bool Init()
        {
            DebugHandler.Log("Initializing Skybox...", DebugHandler.EDebugLevel.Code);
            return true;
        }

        public void Update(GameTime gameTime)
        {
        }

        public void Draw()
        {
        }

        #endregion LFC
    }
}
