/*
 * NHibernate interceptor that logs every SQL statement before it runs, tagged with the database
 * label given at construction, and returns the statement unchanged.
 */
using LumenLiquid.Debug;
using NHibernate;
using NHibernate.SqlCommand;


namespace LumenLiquid.Database {
    internal sealed class DatabaseDebugger : EmptyInterceptor {
        private string _database;
        public DatabaseDebugger(string database) {
            _database = database;
        }

        public override SqlString OnPrepareStatement(SqlString sql) {
            DebugHandler.Log($"\"{sql}\" in database {_database}", DebugHandler.EDebugLevel.Sql);
            return sql;
        }
    }
}
