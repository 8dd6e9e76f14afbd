/*
 * Each test goes through WithStartedGame. It makes a fresh data copy, then on GameThread builds a
 * windowed Main, runs one frame, hands the game to the body and disposes it afterwards. The tests
 * cover language switching and translated world names, display modes, and how the texture and
 * model managers cache per group across Content.Unload and UnloadGroup.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using LumenLiquid.InGame;
using LumenLiquid.Resources;
using Microsoft.Xna.Framework;
using Xunit;

namespace LumenLiquid.Tests
{
    /// <summary>
    /// Public calls of Main and its managers, on a game that has started and loaded its world.
    /// </summary>
    public class ServicesTests
    {
        private static void WithStartedGame(Action<Main> body)
        {
            DataCopy.Make();
            GameThread.Run(() =>
            {
                using (var game = new Main(new[] {"-window"}))
                {
                    // The first RunOneFrame initializes the game and loads its content. Only then
                    // do the managers, the languages and the startup world exist for the body to
                    // use.
                    game.RunOneFrame();
                    body(game);
                }
            });
        }

        [Fact]
        public void LanguagesSwitchAndTranslate()
        {
            WithStartedGame(game =>
            {
                // Languages lists the localized names. Language below gives the table name of the
                // current language, so the switch shows German rather than Deutsch.
                Assert.Equal(new[] {"English", "Deutsch"}, game.Languages.Select(language => language.Name));
                Assert.Equal("Default world", MainGame.Instance.GetWorlds().Single().Name);
                // No language has id 99, so the switch is refused and English stays current.
                Assert.False(game.SwitchLanguage(99));
                Assert.Equal("English", game.Language);

                Assert.True(game.SwitchLanguage(2));
                Assert.Equal("German", game.Language);
                Assert.Equal("Standardwelt", game.Translation("world_default"));
                // Switching language also renames the loaded world, because GetWorlds reads its
                // name through the current translation table.
                Assert.Equal("Standardwelt", MainGame.Instance.GetWorlds().Single().Name);
                // A key with no translation yields an empty string, not null.
                Assert.Equal("", game.Translation("missing"));
            });
        }

        [Fact]
        public void DisplayModesApplyWindowedSizesAndOnlyOfferedFullscreenSizes()
        {
            WithStartedGame(game =>
            {
                // A windowed 800x600 mode is accepted and reaches both Screensize and the back
                // buffer.
                Assert.True(game.InitGraphicsMode(800, 600, false));
                Assert.Equal(new Vector2(800, 600), game.Screensize);
                Assert.Equal(800, game.GraphicsDevice.PresentationParameters.BackBufferWidth);

                // 123x45 is not an offered fullscreen mode. The call fails and the earlier
                // windowed 800x600 stays in place.
                Assert.False(game.InitGraphicsMode(123, 45, true));
                Assert.Equal(new Vector2(800, 600), game.Screensize);
                Assert.False(game.GraphicsDevice.PresentationParameters.IsFullScreen);
            });
        }

        // Content.Unload drops the loaded assets, so afterwards only a manager's own cache hands
        // out the instances it had, and a group it unloaded loads anew.
        [Fact]
        public void TexturesAreCachedPerGroup()
        {
            WithStartedGame(game =>
            {
                var textures = game.Texturemanager;
                var global = textures.GetGlobalTexture("Blank");
                var world = textures.GetWorldTexture("Blank");
                var group = textures.GetGroupTexture("Blank", "menu");
                Assert.NotNull(group);
                game.Content.Unload();
                // The world texture survives Content.Unload as the very instance handed out
                // before.
                Assert.Same(world, textures.GetWorldTexture("Blank"));

                // Neither "global" nor null drops the global textures, as the same instance below
                // shows. "menu" is dropped and reloads as a new instance.
                textures.UnloadGroup("global");
                textures.UnloadGroup(null);
                textures.UnloadGroup("menu");
                Assert.Same(global, textures.GetGlobalTexture("Blank"));
                Assert.NotSame(group, textures.GetGroupTexture("Blank", "menu"));
                // Each id is cached once, however often it is asked for.
                var cache = (IDictionary) typeof(Texturemanager).GetField("_textures", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(textures);
                // World textures are filed under "Default", the name of the loaded startup world.
                Assert.Single((IEnumerable) cache["global"]);
                Assert.Single((IEnumerable) cache["Default"]);
                // Asking for the reloaded menu texture again adds no second entry.
                textures.GetGroupTexture("Blank", "menu");
                Assert.Single((IEnumerable) cache["menu"]);
            });
        }

        [Fact]
        public void ModelsAreCachedPerGroup()
        {
            WithStartedGame(game =>
            {
                var models = game.Modelmanager;
                var world = models.GetWorldModel("Map");
                var global = models.GetGlobalModel("Map");
                var group = models.GetGroupModel("Map", "menu");
                Assert.NotNull(group);
                game.Content.Unload();
                // Models follow the same rules as textures. The world model outlives
                // Content.Unload, global models outlive UnloadGroup with "global" or null, and a
                // reloaded menu model is a new instance.
                Assert.Same(world, models.GetWorldModel("Map"));

                models.UnloadGroup("global");
                models.UnloadGroup(null);
                models.UnloadGroup("menu");
                Assert.Same(global, models.GetGlobalModel("Map"));
                Assert.NotSame(group, models.GetGroupModel("Map", "menu"));
            });
        }
    }
}
