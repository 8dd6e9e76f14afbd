/*
 * Keeps the settings table in memory as Property objects, loaded through one NHibernate session
 * and read or written by integer id through the indexer. LoadSettings must run before the indexer
 * is used. Changes made through the indexer stay in memory until SaveSettings writes every loaded
 * object back in one transaction. DisposeSettings optionally saves, then drops the cached list, so
 * later lookups log a warning and return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LumenLiquid.Database.Entities.Settings;
using LumenLiquid.Debug;
using NHibernate;

namespace LumenLiquid.Database
{
    public sealed class Properties
    {
        #region Variables
        private readonly ISessionFactory _sessionfactory;
        /// <summary>
        /// Null until LoadSettings runs, after DisposeSettings, or when the read failed, since
        /// ReadAllObjects returns null on an exception.
        /// </summary>
        private IEnumerable<Property> _settings;
        #endregion

        #region "Initialization"

        public Properties(ISessionFactory sessionFactory)
        {
            _sessionfactory = sessionFactory;
        }

        public void LoadSettings()
        {
            ISession session = _sessionfactory.OpenSession();
            _settings = DatabaseInteraction.ReadAllObjects<Property>(session);
            session.Close();
        }

        public void DisposeSettings(bool save)
        {
            // Saving has to come first, because SaveSettings reads the list that the next line
            // clears.
            if (save) SaveSettings();
            _settings = null;
        }

        #endregion

        #region "Functions"

        public void SaveSettings()
        {
            ISession session = _sessionfactory.OpenSession();
            DatabaseInteraction.SaveObject(session, _settings);
            session.Close();
        }  

        /// <summary>
        /// Returns the SettingValue of the first Property whose Id equals key, so with duplicate
        /// ids only the first is used. A missing key makes ElementAt(0) throw
        /// ArgumentOutOfRangeException, and a null list makes Where throw ArgumentNullException.
        /// Both are logged as warnings: get returns null and set changes nothing.
        /// </summary>
        public string this[int key]
        {
            get
            {
                try
                {
                    return _settings.Where(x => x.Id == key).ElementAt(0).SettingValue;
                }
                catch (ArgumentNullException)
                {
                    DebugHandler.Log("The setting \"" + key + "\" was not found in the settings database",
                            DebugHandler.EDebugLevel.Warning);
                    return null;
                }
                catch (ArgumentOutOfRangeException)
                {
                    DebugHandler.Log("The setting \"" + key + "\" was not found in the settings database",
                            DebugHandler.EDebugLevel.Warning);
                    return null;
                }
                
            }
            set
            {
                try
                {
                    _settings.Where(x => x.Id == key).ElementAt(0).SettingValue = value;
                }
                catch (ArgumentNullException)
                {
                    DebugHandler.Log("The setting \"" + key + "\" was not found in the settings database",
                            DebugHandler.EDebugLevel.Warning);
                }
                catch (ArgumentOutOfRangeException)
                {
                    DebugHandler.Log("The setting \"" + key + "\" was not found in the settings database",
                            DebugHandler.EDebugLevel.Warning);
                }
            }
        }

        #endregion
    }
}
