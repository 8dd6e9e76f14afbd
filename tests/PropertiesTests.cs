/*
 * Checks the settings store end to end on a fresh data copy. A loaded Language reads "1" and a key
 * with no row reads null. A Resolution that is changed and saved by DisposeSettings(true) is then
 * read back through a second, new factory.
 */
using LumenLiquid.Database;
using Xunit;

namespace LumenLiquid.Tests
{
    public class PropertiesTests
    {
        [Fact]
        public void SettingsReadAndSurviveASave()
        {
            DataCopy.Make();
            var factory = SessionFactory.CreateSettingsSessionFactory();
            var properties = new Properties(factory);
            properties.LoadSettings();
            Assert.Equal("1", properties[(int) Main.EProperties.Language]);
            Assert.Null(properties[99]);

            properties[(int) Main.EProperties.Resolution] = "7";
            properties.DisposeSettings(true);
            var reloaded = new Properties(SessionFactory.CreateSettingsSessionFactory());
            reloaded.LoadSettings();
            Assert.Equal("7", reloaded[(int) Main.EProperties.Resolution]);
        }
    }
}
