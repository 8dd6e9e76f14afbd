using System;
using System.Collections.Generic;
using System.Linq;
using LumenLiquid.Debug;
using NHibernate;

namespace LumenLiquid.Database
{
    /// <summary>
    /// Thin helpers around NHibernate. Every call opens its own transaction on the given session.
    /// </summary>
    public static class DatabaseInteraction
    {
        #region "Functions"
        /// <summary>
        /// Saves an object to the session
        /// </summary>
        /// <param name="session">A NHibernate session (from a factory, e.g. "mySession.Opensession()")</param>
        /// <param name="o">An object of any type (to check if the save was successful, typecast your return value from 'Save' to int)</param>
        /// <returns></returns>
        public static bool SaveObject(this ISession session, object o)
        {
            using (var transaction = session.BeginTransaction())
            {
                try
                {
                    // SaveOrUpdate inserts or updates, depending on the entity's identifier.
                    session.SaveOrUpdate(o);
                    transaction.Commit();
                    return true;
                }
                catch (Exception)
                {
                    // Any failure rolls the transaction back and is reported only as false. The
                    // exception is discarded.
                    transaction.Rollback();
                    return false;
                }
            }
        }

        /// <summary>
        /// Saves an list to the session
        /// </summary>
        /// <param name="session">A NHibernate session (from a factory, e.g. "mySession.Opensession()")</param>
        /// <param name="objects">A list of objects of any type (to check if the save was successful, typecast your return values from 'Save' to int)</param>
        /// <returns></returns>
        public static bool SaveObject(this ISession session, IEnumerable<object> objects)
        {
            using (var transaction = session.BeginTransaction())
            {
                try
                {
                    // All objects share one transaction, so one failure rolls back the whole list.
                    foreach (var o in objects)
                    {
                        session.SaveOrUpdate(o);
                    }

                    transaction.Commit();
                    return true;
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads an object from the database
        /// </summary>
        /// <typeparam name="T">Type of object to read</typeparam>
        /// <param name="session">A NHibernate session (from a factory, e.g. "mySession.Opensession()")</param>
        /// <param name="id">Id of the object to read</param>
        /// <returns></returns>
        public static T ReadObject<T>(this ISession session, object id)
        {
            using (var transaction = session.BeginTransaction())
            {
                try
                {
                    // The result is returned without a commit, and disposing the transaction ends
                    // it. A missing id or an error gives default(T).
                    return session.Get<T>(id);
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    return default(T);
                }
            }
        }

        /// <summary>
        /// Reads an object from the database
        /// </summary>
        /// <typeparam name="T">Type of object to read</typeparam>
        /// <param name="session">A NHibernate stateless session (from a factory, e.g. "myFactory.OpenStatelessSession()")</param>
        /// <param name="id">Id of the object to read</param>
        /// <returns></returns>
        public static T ReadObject<T>(this IStatelessSession session, object id)
        {
            using (var transaction = session.BeginTransaction())
            {
                try
                {
                    return session.Get<T>(id);
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    return default(T);
                }
            }
        }

        /// <summary>
        /// Reads all objects of a type from the database
        /// </summary>
        /// <typeparam name="T">Type of object to read</typeparam>
        /// <param name="session">A NHibernate session (from a factory, e.g. "myFactory.OpenSession()")</param>
        /// <returns></returns>
        public static IEnumerable<T> ReadAllObjects<T>(this ISession session) where T : class
        {
            using (var transaction = session.BeginTransaction())
            {
                try
                {
                    // Returns null on error, so callers must check for null before enumerating.
                    return session.CreateCriteria<T>().List<T>();
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads all objects of a type from the database
        /// </summary>
        /// <typeparam name="T">Type of object to read</typeparam>
        /// <param name="session">A NHibernate session (from a factory, e.g. "myFactory.OpenStatelessSession()")</param>
        /// <param name="predicate">The predicate to filter the objects after.</param>
        /// <returns></returns>
        public static IEnumerable<T> ReadAllObjects<T>(this IStatelessSession session, Func<T, bool> predicate) where T : class
        {
            using (var transaction = session.BeginTransaction())
            {
                try
                {
                    // Where is lazy, so the predicate runs only when the caller enumerates, after
                    // the transaction has ended.
                    return session.CreateCriteria<T>().List<T>().Where(predicate);
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads all objects of a type from the database
        /// </summary>
        /// <typeparam name="T">Type of object to read</typeparam>
        /// <param name="session">A NHibernate stateless session (from a factory, e.g. "myFactory.OpenStatelessSession()")</param>
        /// <returns></returns>
        public static IEnumerable<T> ReadAllObjects<T>(this IStatelessSession session) where T : class
        {
            using (var transaction = session.BeginTransaction())
            {
                try
                {
                    return session.CreateCriteria<T>().List<T>();
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    return null;
                }
            }
        }
        #endregion
    }
}
