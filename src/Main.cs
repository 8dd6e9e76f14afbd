/*
 * Game host: the constructor reads settings, the language list and the graphics choice from the
 * settings database, opens the translation database and configures the graphics device manager,
 * killing the process if any settings step throws. Initialize then records the viewport size and
 * device before creating MainGame, which depends on both. Update and Draw run the main game plus
 * exit keys, while Translation and SwitchLanguage share one lock so a lookup never meets a session
 * being replaced.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using LumenLiquid.Database;
using LumenLiquid.Database.Entities.Settings;
using LumenLiquid.Debug;
using LumenLiquid.InGame;
using LumenLiquid.Resources;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NHibernate;
using DebugHandler = LumenLiquid.Debug.DebugHandler;

namespace LumenLiquid {
    public class Main : Game {
        private readonly GraphicsDeviceManager _graphics;

        // My global variables go down here
        private SpriteBatch _spriteBatch;

        public GraphicsDevice Device { get; private set; }
        /// <summary>
        /// Set in the constructor so MainGame, World and others can reach settings, translations
        /// and managers.
        /// </summary>
        public static Main Instance { get; private set; }
        public Vector2 Screensize { get; private set; }

        /// <summary>
        /// True when the chosen display mode's aspect ratio exceeds 1.7.
        /// </summary>
        private bool _isWidescreen;

        private ISessionFactory _settingsDatabase;
        private ISessionFactory _translationDatabase;
        private Database.Properties _properties;
        private ISession _translationSession;

        // My global variables /end

        public Main(IEnumerable<string> args) {
            DebugHandler.Log("Initializing main instance...", DebugHandler.EDebugLevel.Code);
            // DEFAULT VALUES
            var size = Vector2.Zero;

            Content.RootDirectory = Path.Content.ContentRoot;
            Instance = this;
            Texturemanager = new Texturemanager();
            Modelmanager = new Modelmanager();

            try {
                _settingsDatabase = SessionFactory.CreateSettingsSessionFactory();
                _properties = new Database.Properties(_settingsDatabase);
                _properties.LoadSettings();
                var se = _settingsDatabase.OpenStatelessSession();
                _languages = se.ReadAllObjects<LanguageInfo>();
                se.Close();
                // Property 1 holds the language's numeric id; First throws when no language
                // matches, which lands in the catch and kills the process.
                Language = _languages.First(m => m.Id == Convert.ToInt32(_properties[(int) EProperties.Language])).TableId;
                DebugHandler.Log($"Set Language to \"{Language}\"", DebugHandler.EDebugLevel.Info);
                _translationDatabase = SessionFactory.CreateLanguageSessionFactory();
                _translationSession = _translationDatabase.OpenSession();
                // Property 2 is the adapter's device id, property 3 an index into the adapter's
                // Color display modes.
                var graphicsId = Convert.ToInt32(_properties[(int) EProperties.GraphicsId]);
                var resolution = Convert.ToInt32(_properties[(int) EProperties.Resolution]);
                // Only when the stored adapter id differs from the current adapter is the
                // resolution index reset to 0 and the current adapter's id stored.
                if (graphicsId != GraphicsAdapter.DefaultAdapter.DeviceId) {
                    _properties[(int) EProperties.GraphicsId] = GraphicsAdapter.DefaultAdapter.DeviceId.ToString(CultureInfo.InvariantCulture);
                    resolution = 0;
                }
                // An index past the list falls back to the first mode, e.g. stored 5 with 3 modes
                // becomes 0.
                if (GraphicsAdapter.DefaultAdapter.SupportedDisplayModes[SurfaceFormat.Color].Count() <= resolution) {
                    resolution = 0;
                }
                size = new Vector2(GraphicsAdapter.DefaultAdapter.SupportedDisplayModes[SurfaceFormat.Color].ElementAt(resolution).Width,
                                   GraphicsAdapter.DefaultAdapter.SupportedDisplayModes[SurfaceFormat.Color].ElementAt(resolution).Height);
                // 16:9 (about 1.78) counts as widescreen, 16:10 (1.6) does not.
                _isWidescreen = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes[SurfaceFormat.Color].ElementAt(resolution).AspectRatio > 1.7;
                // The possibly reset index is written back, so the next start reads the validated
                // value.
                _properties[(int) EProperties.Resolution] = resolution.ToString(CultureInfo.InvariantCulture);
            } catch (Exception e) {
                DebugHandler.Log($"Error with the settings database:\n{e.Message}", DebugHandler.EDebugLevel.Error);
                // Kill ends the process at once, so nothing below runs with a half-read
                // configuration.
                Process.GetCurrentProcess().Kill();
            }
            // Back buffer size comes from the chosen display mode.
            _graphics = new GraphicsDeviceManager(this) {PreferredBackBufferHeight = (int) size.Y, PreferredBackBufferWidth = (int) size.X};
            DebugHandler.Log($"Screensize set to {size.X}x{size.Y}", DebugHandler.EDebugLevel.Info);

            IsFixedTimeStep = false;
            _graphics.SynchronizeWithVerticalRetrace = true;

            try {
                // Fullscreen unless "-window" is among the arguments; a null args makes ToList
                // throw and falls back to fullscreen.
                _graphics.IsFullScreen = !args.ToList().Contains("-window");
            } catch {
                _graphics.IsFullScreen = true;
            }
            DebugHandler.Log("Running as " + (_graphics.IsFullScreen ? "fullsreen" : "windowed") + " application", DebugHandler.EDebugLevel.Info);
            DebugHandler.Log("Main instance initialized sucessfully.", DebugHandler.EDebugLevel.Code);
        }

        protected override void Initialize() {
            // MainGame's projection reads Screensize, so it is set before MainGame is built below.
            Screensize = new Vector2(_graphics.GraphicsDevice.Viewport.Width, _graphics.GraphicsDevice.Viewport.Height);
            Device = _graphics.GraphicsDevice;
            base.Initialize();
            _mainGame = new MainGame(_properties, _settingsDatabase);
        }

        protected override void LoadContent() {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void UnloadContent() {
            _properties.DisposeSettings(true);
        }

        protected override void Update(GameTime gameTime) {
            // Only update if app is in active window
            if (!IsActive) return;

            // MAIN GAME
            _mainGame.Update(gameTime);
            // MAIN GAME

            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape)) // exit by pad back button or keyboard esc
                EndGame();
            // EndGame only requests exit, so base.Update still runs this frame.
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime) {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // Immediate sorting submits sprites as they are drawn rather than holding them until
            // End.
            _spriteBatch.Begin(SpriteSortMode.Immediate, null);

            // MAIN GAME
			_mainGame.Draw();
            // MAIN GAME

            _spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Windowed mode accepts any size; fullscreen only a size matching some supported display
        /// mode, otherwise false with settings left unchanged.
        /// </summary>
        public bool InitGraphicsMode(int width, int height, bool fullScreen) {
            if (!fullScreen) {
                _graphics.PreferredBackBufferWidth = width;
                _graphics.PreferredBackBufferHeight = height;
                _graphics.IsFullScreen = false;
                _graphics.ApplyChanges();

                Screensize = new Vector2(width, height);
                return true;
            }
            // Any surface format counts, e.g. 1920x1080 is accepted only if the adapter lists a
            // 1920x1080 mode.
            if (GraphicsAdapter.DefaultAdapter.SupportedDisplayModes.Any(dm => dm.Width == width && dm.Height == height)) {
                _graphics.PreferredBackBufferWidth = width;
                _graphics.PreferredBackBufferHeight = height;
                _graphics.IsFullScreen = true;
                _graphics.ApplyChanges();

                Screensize = new Vector2(width, height);
                return true;
            }
            return false;
        }

        public enum EProperties {
            Language = 1,
            GraphicsId = 2,
            Resolution = 3,
            StartupWorld = 4,
        }

        private readonly object _translationAccess = new object();

        private IEnumerable<LanguageInfo> _languages;

        /// <summary>
        /// A fresh list is built on each read; Param1 and Param2 stay null.
        /// </summary>
        public List<SIdInfo> Languages => _languages.Select(info => new SIdInfo(info.Id, info.LocalizedName)).ToList();

        public bool SwitchLanguage(int id) {
            // An unknown id returns false before anything is closed, so the current language stays
            // usable.
            if (_languages.Where(m => m.Id.Equals(id)).Count() != 0) {
                lock (_translationAccess) {
                    // Session is closed before its factory, then both are recreated under the lock
                    // that Translation also takes.
                    _translationSession.Close();
                    _translationDatabase.Close();
                    // TableId of the first language with this id becomes Language.
                    Language = _languages.Where(m => m.Id.Equals(id)).ElementAt(0).TableId;
                    _translationDatabase = SessionFactory.CreateLanguageSessionFactory();
                    _translationSession = _translationDatabase.OpenSession();
                }
                DebugHandler.Log($"Switched Language to \"{Language}\"", DebugHandler.EDebugLevel.Info);
                return true;
            }
            return false;
        }

        public string Language { get; private set; }

        public string Translation(string id) {
            string translated;
            lock (_translationAccess) {
                // The id is the entity's key, looked up in the current translation session.
                var translation = _translationSession.ReadObject<Database.Entities.Language.Translation>(id);
                if (translation != null) {
                    translated = translation.Translated;
                } else {
                    DebugHandler.Log($"Tried to access missing translation id \"{id}\" in language \"{Language}\"", DebugHandler.EDebugLevel.Warning);
                    // A missing id yields an empty string, not null, after a warning.
                    return "";
                }
            }
            return translated;
        }
        public void EndGame() {
            Exit();
        }

        public Texturemanager Texturemanager {
            get;
            private set;
        }

        public Modelmanager Modelmanager {
            get;
            private set;
        }

        private MainGame _mainGame;
    }
}
