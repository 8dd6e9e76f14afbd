/*
 * Holds one map. Init reads the map's mesh name from the world database by id and fetches that
 * model from the model manager. Draw then renders the model with the stored world matrix, so Init
 * must run before Draw.
 */
using LumenLiquid._3D;
using LumenLiquid.Database;
using LumenLiquid.Database.Entities.World;
using LumenLiquid.Debug;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NHibernate;

namespace LumenLiquid.InGame.world
{
    public class Map  
    {
        #region Variables

        private Model _mapMesh;
        private Matrix _world;

        #endregion

        #region "Functions"

        public bool Init(int mapId, ISessionFactory worldDatabase)
        {
            DebugHandler.Log("Initializing map instance...", DebugHandler.EDebugLevel.Code);
            ISession session = worldDatabase.OpenSession();

            // The session is needed only for this one read and is closed right after it; mapId is
            // expected to match a stored MapInfo.
            string mapmesh = DatabaseInteraction.ReadObject<MapInfo>(session, mapId).Mesh;
            session.Close();
            _mapMesh = Main.Instance.Modelmanager.GetWorldModel(mapmesh);
            // The identity, so the mesh is drawn at the world origin.
            _world = Matrix.Identity;
            DebugHandler.Log("Map instance initialized sucessfully.", DebugHandler.EDebugLevel.Code);

            return true;
        }

        public void ShutdownTransactions()
        {
            
        }

        public void Update(GameTime gameTime)
        {
            
            
        }

        public void Draw()
        {
            _mapMesh.DrawModel(_world);
        }

        #endregion
    }
}
