/*
 * Tests the game's start and exit, each on a fresh data copy and on GameThread. SetSetting
 * prepares a stored value before the game starts, and ReadSetting checks what the game saved once
 * it has run. Both open a new settings factory, so each value goes through the database rather
 * than memory. FrameCapture keeps the last drawn back buffer so a test can check pixels of the
 * startup world.
 */
using System.Globalization;
using System.Linq;
using LumenLiquid.Database;
using LumenLiquid.InGame;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace LumenLiquid.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Reads the back buffer before it is presented, when it still holds the frame. The first
        /// frame comes before the window is shown, so the test draws two.
        /// </summary>
        private class FrameCapture : Main
        {
            public Color[] Pixels;

            public FrameCapture() : base(new[] {"-window"}) { }

            protected override void EndDraw()
            {
                // A new array is made each frame and sized from Screensize, so Pixels holds the
                // latest frame.
                Pixels = new Color[(int) Screensize.X * (int) Screensize.Y];
                GraphicsDevice.GetBackBufferData(Pixels);
                base.EndDraw();
            }
        }

        private static void SetSetting(Main.EProperties key, string value)
        {
            var properties = new Properties(SessionFactory.CreateSettingsSessionFactory());
            properties.LoadSettings();
            properties[(int) key] = value;
            // DisposeSettings(true) writes the changed value to the database.
            properties.DisposeSettings(true);
        }

        private static string ReadSetting(Main.EProperties key)
        {
            var properties = new Properties(SessionFactory.CreateSettingsSessionFactory());
            properties.LoadSettings();
            return properties[(int) key];
        }

        [Fact]
        public void StartOpensAWindowAndDrawsTheStartupWorld()
        {
            DataCopy.Make();
            GameThread.Run(() =>
            {
                using (var game = new FrameCapture())
                {
                    game.RunOneFrame();
                    game.RunOneFrame();
                    // The expected startup size is the first mode the default adapter lists for
                    // SurfaceFormat.Color, opened in a window.
                    var mode = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes[SurfaceFormat.Color].First();
                    Assert.Equal(new Vector2(mode.Width, mode.Height), game.Screensize);
                    Assert.False(game.GraphicsDevice.PresentationParameters.IsFullScreen);
                    Assert.Equal("English", game.Language);
                    Assert.Equal("Default", MainGame.Instance.World);
                    Assert.NotNull(game.Modelmanager.GetWorldModel("Map"));
                    Assert.Equal(Color.CornflowerBlue, game.Pixels[0]);
                    // The corner pixel above shows the clear colour. For 800x600 this index is 800
                    // × 600 / 2 + 800 / 2 = 240,400, which is row 300, column 400. The startup
                    // world's map is expected to cover the clear colour there.
                    Assert.NotEqual(Color.CornflowerBlue, game.Pixels[mode.Width * mode.Height / 2 + mode.Width / 2]);
                }
            });
        }

        [Fact]
        public void ExitSavesTheSettingsWithAClampedResolution()
        {
            DataCopy.Make();
            // A Resolution of 99 is out of range. After the game exits, the stored value is
            // expected to be 0.
            SetSetting(Main.EProperties.Resolution, "99");
            GameThread.Run(() =>
            {
                using (var game = new Main(new[] {"-window"}))
                {
                    // EndGame is requested before Run, so the game ends during this run and goes
                    // through the exit where the settings are expected to be written.
                    game.EndGame();
                    game.Run();
                }
            });
            Assert.Equal("0", ReadSetting(Main.EProperties.Resolution));
        }

        [Fact]
        public void AChangedAdapterIsStored()
        {
            DataCopy.Make();
            // -1 is stored as the adapter id, which differs from the id read below. The game is
            // then expected to store the current adapter's id on exit.
            SetSetting(Main.EProperties.GraphicsId, "-1");
            // The body sets this on the game thread. Run waits for that body to finish, so the
            // value is ready for the assertion.
            var deviceId = 0;
            GameThread.Run(() =>
            {
                using (var game = new Main(new[] {"-window"}))
                {
                    // Read through the GraphicsAdapterDeviceId extension, on the thread that
                    // MonoGame uses.
                    deviceId = GraphicsAdapter.DefaultAdapter.DeviceId;
                    game.EndGame();
                    game.Run();
                }
            });
            Assert.Equal(deviceId.ToString(CultureInfo.InvariantCulture), ReadSetting(Main.EProperties.GraphicsId));
        }

        [Fact]
        public void AMissingStartupWorldEndsTheGameCleanly()
        {
            DataCopy.Make();
            // No world has id 42. The test passes if Run ends without an exception, because
            // GameThread.Run rethrows any exception raised in the body.
            SetSetting(Main.EProperties.StartupWorld, "42");
            GameThread.Run(() =>
            {
                using (var game = new Main(new[] {"-window"}))
                {
                    game.Run();
                }
            });
        }
    }
}
