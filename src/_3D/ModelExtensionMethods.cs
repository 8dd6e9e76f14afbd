/*
 * Extension that draws every mesh of a model with the given world matrix, taking view and
 * projection from the running game's Camera and Projection.
 */
using LumenLiquid.InGame;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LumenLiquid._3D
{
    internal static class ModelExtensionMethods
    {
        public static void DrawModel(this Model model, Matrix world)
        {
            foreach (var mesh in model.Meshes)
            {
                foreach (var effect in mesh.Effects)
                {
                    // Each mesh effect must be a BasicEffect, or this cast throws
                    // InvalidCastException. Default lighting is switched on for each effect on
                    // every draw.
                    var basicEffect = (BasicEffect)effect;
                    basicEffect.EnableDefaultLighting();
                    basicEffect.World = world;
                    basicEffect.View = MainGame.Instance.Camera;
                    basicEffect.Projection = MainGame.Instance.Projection;
                }
                mesh.Draw();
            }
        }
    }
}
