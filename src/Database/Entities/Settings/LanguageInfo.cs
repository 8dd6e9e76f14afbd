/*
 * Settings-database row for a language: display name, translation table id, numeric id.
 */
namespace LumenLiquid.Database.Entities.Settings {
    internal class LanguageInfo {
        public virtual string LocalizedName { get; set; }
        public virtual string TableId { get; set; }
        public virtual int Id { get; set; }
    }
}
