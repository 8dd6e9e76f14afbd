/*
 * Persisted savegame record holding three strings: a Guid, a File and an Id.
 */
namespace LumenLiquid.Database.Entities.Settings
{
    internal class SavegameInfo
    {
        #region Properties
        public virtual string Guid { get; set; }
        public virtual string File { get; set; }
        public virtual string Id { get; set; }
        #endregion
    }
}
