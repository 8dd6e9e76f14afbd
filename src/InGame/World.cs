/*
 * Loads one world: Init finds the world's folder by id through MainGame, opens that world's own
 * database, loads its properties, then reads the startup teleporter named by property 1 and loads
 * the map it points to. Draw and Update go to the current map, and ShutdownTransactions releases
 * the properties when MainGame moves to another world.
 */
using System;
using System.Linq;
using LumenLiquid.Database;
using LumenLiquid.Database.Entities.World;
using LumenLiquid.Debug;
using LumenLiquid.InGame.world;
using LumenLiquid.Resources;
using Microsoft.Xna.Framework;
using NHibernate;
using NHibernate.Tool.hbm2ddl;


namespace LumenLiquid.InGame {
    public class World {
        private enum EWorldProperties {
            StartupTeleporter = 1,
        }

        private ISessionFactory _worldDatabase;
        private Database.Properties _properties;

        public bool Init(int worldId) {
            DebugHandler.Log($"Initializing world with id \"{worldId}\"", DebugHandler.EDebugLevel.Code);
            // DefaultIfEmpty supplies an SIdInfo with id -1, so an unknown world id is detected
            // below instead of throwing.
            var worldInfo = MainGame.Instance.GetWorlds().Where(m => m.Id.Equals(worldId)).DefaultIfEmpty(new SIdInfo(-1)).First();
            if (worldInfo.Id == -1) {
                DebugHandler.Log($"World id \"{worldId}\" not found in the database", DebugHandler.EDebugLevel.Error);
                return false;
            }
            var world = worldInfo.Param1;
            // Param1 carries the world's folder.
            _worldDatabase = SessionFactory.CreateWorldSessionFactory(world);
            _properties = new Database.Properties(_worldDatabase);
            _properties.LoadSettings();
            // LoadStartupMap reads the teleporter id from property 1 (StartupTeleporter) of these
            // just-loaded properties, so the load must come first.
            if (!LoadStartupMap()) return false;

            DebugHandler.Log($"World with id \"{worldId}\" sucessfully loaded", DebugHandler.EDebugLevel.Code);
            return true;
        }

        public void ShutdownTransactions() {
            DebugHandler.Log("Unloading world...", DebugHandler.EDebugLevel.Info);
            _properties.DisposeSettings(true);
        }

        private bool LoadStartupMap() {
            // The session is closed on both the missing-teleporter path and the success path.
            var dbsession = _worldDatabase.OpenSession();
            var teleporterId = Convert.ToInt32(_properties[(int) EWorldProperties.StartupTeleporter]);
            var teleporter = dbsession.ReadObject<Teleporter>(teleporterId);
            if (teleporter == null) {
                DebugHandler.Log($"Startup teleporter with id \"{teleporterId}\" not found in database.", DebugHandler.EDebugLevel.Error);
                dbsession.Close();
                return false;
            }
            DebugHandler.Log($"Loaded startup teleporter with id \"{teleporterId}\" sucessfully", DebugHandler.EDebugLevel.Info);
            // The teleporter only supplies the map id; the map itself is read by Map.Init from the
            // world database.
            LoadMap(teleporter.MapId);
            dbsession.Close();
            return true;
        }

        private void LoadMap(int id) {
            // The previous map is shut down before the new one replaces it.
            if (_map != null) _map.ShutdownTransactions();
            _map = new Map();
            _map.Init(id, _worldDatabase);
        }

        /// <summary>
        /// Without a successful Init, _map is null and nothing is drawn or updated.
        /// </summary>
        public void Draw() {
            _map?.Draw();
        }

        public void Update(GameTime gameTime) {
            _map?.Update(gameTime);
        }

        private Map _map;
    }
}
