/*
 * Settings row for a world: database folder and translation id of its name.
 */
namespace LumenLiquid.Database.Entities.Settings {
    internal class WorldInfo {
        public virtual int Id { get; set; }
        public virtual string Folder { get; set; }
        public virtual string Translation { get; set; }
    }
}
