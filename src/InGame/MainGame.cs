/*
 * Holds the running game: the constructor reads saved games and the world list from the settings
 * database, sets up a fixed camera and projection, and loads the startup world named in the
 * properties. Draw and Update go to the current World, and LoadWorld swaps worlds, freeing the
 * previous world's texture group. Main must have set Screensize first, as Main.Initialize does
 * before creating it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LumenLiquid.Database;
using LumenLiquid.Database.Entities.Settings;
using LumenLiquid.Debug;
using Microsoft.Xna.Framework;
using NHibernate;


namespace LumenLiquid.InGame {
    internal class MainGame {
        /// <summary>
        /// Set by the constructor; World.Init reaches the world list through it.
        /// </summary>
        public static MainGame Instance { get; private set; }
        private ISessionFactory _settingsDatabase;

        public Matrix Camera { get; private set; }
        public Matrix Projection { get; private set; }

        public MainGame(Database.Properties properties, ISessionFactory settingsDatabase) {
            DebugHandler.Log("Initializing game instance...", DebugHandler.EDebugLevel.Code);
            Instance = this;
            _properties = properties;
            _settingsDatabase = settingsDatabase;
            var se = _settingsDatabase.OpenStatelessSession();
            _savegames = se.ReadAllObjects<SavegameInfo>();
            _worlds = se.ReadAllObjects<WorldInfo>();
            se.Close();
            Camera = Matrix.CreateLookAt(new Vector3(0, 10, 10), Vector3.Zero, Vector3.Up);
            // Screensize is a float vector, so e.g. 1920/1080 gives an aspect of about 1.78.
            Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), Main.Instance.Screensize.X / Main.Instance.Screensize.Y, 0.1f, 100f);
            // On failure the success log is skipped; exit has already been requested.
            if (!LoadWorld(Convert.ToInt32(_properties[(int) Main.EProperties.StartupWorld]))) return;

            DebugHandler.Log("Game initialized sucessfully.", DebugHandler.EDebugLevel.Code);
        }

        public void Draw() {
            _world.Draw();
        }

        public void Update(GameTime gameTime) {
            _world.Update(gameTime);
        }

        public string World { get; private set; }
        private Database.Properties _properties;
        private IEnumerable<WorldInfo> _worlds;

        public List<SIdInfo> GetWorlds() {
            // Folder goes into Param1, which LoadWorld and World.Init read as the world's folder.
            return _worlds.Select(world => new SIdInfo(world.Id, Main.Instance.Translation(world.Translation), world.Folder)).ToList();
        }
        private bool LoadWorld(int id) {
            if (_world != null)
                _world.ShutdownTransactions();
            var last = World;
            // For an unknown id FirstOrDefault yields a default SIdInfo, so World becomes null and
            // World.Init then fails on the same id.
            World = GetWorlds().FirstOrDefault(m => m.Id.Equals(id)).Param1;
            _world = new World();
            if (!_world.Init(id)) {
                DebugHandler.Log("Error initializing world...", DebugHandler.EDebugLevel.Error);
                // Exit is only requested, so the world is left without a map and nothing is
                // reported as initialized.
                Main.Instance.EndGame();
                return false;
            }
            // Last is the previous world's folder, null on the first load; its texture group is
            // freed only after the new world loaded.
            Main.Instance.Texturemanager.UnloadGroup(last);
            return true;
        }

        private IEnumerable<SavegameInfo> _savegames;

        private World _world;
    }
}
