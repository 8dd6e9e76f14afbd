/*
 * Builds NHibernate session factories over SQLite files through Fluent configuration: one for
 * settings, one for translations, and one per world folder. Each installs a DatabaseDebugger
 * labelled with its database, so every statement it prepares is logged.
 */
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using LumenLiquid.Database.Mappings;
using LumenLiquid.Path;
using NHibernate;
using NHibernate.Tool.hbm2ddl;


namespace LumenLiquid.Database {
    internal static class SessionFactory {
        public static ISessionFactory CreateSettingsSessionFactory() {
            return Fluently.Configure()
                .Database(SQLiteConfiguration.Standard.UsingFile(Databases.DbSettings))
                .Mappings(m => m.FluentMappings.Add<PropertiesMap>().Add<SavegameInfoMap>().Add<LanguageInfoMap>().Add<WorldInfoMap>())
                .ExposeConfiguration(cfg => new SchemaExport(cfg.SetInterceptor(new DatabaseDebugger("settings"))).Create(false, false))
                .BuildSessionFactory();
        }

        public static ISessionFactory CreateLanguageSessionFactory() {
            return Fluently.Configure()
                .Database(SQLiteConfiguration.Standard.UsingFile(Databases.DbLanguage))
                .Mappings(m => m.FluentMappings.Add<TranslationMap>())
                .ExposeConfiguration(cfg => new SchemaExport(cfg.SetInterceptor(new DatabaseDebugger("language"))).Create(false, false))
                .BuildSessionFactory();
        }

        public static ISessionFactory CreateWorldSessionFactory(string world) {
            return Fluently.Configure()
                .Database(SQLiteConfiguration.Standard.UsingFile($"{Databases.DbWorldPath}{world}/world.lldb"))
                .Mappings(m => m.FluentMappings.Add<PropertiesMap>().Add<TeleporterMap>().Add<MapInfoMap>())
                .ExposeConfiguration(cfg => new SchemaExport(cfg.SetInterceptor(new DatabaseDebugger($"world {world}"))).Create(false, false))
                .BuildSessionFactory();
        }
    }
}
