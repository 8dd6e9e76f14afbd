/*
 * Data holder pairing an integer Id with a string SettingValue.
 */
namespace LumenLiquid.Database.Entities.Settings
{
    class Property
    {
        public virtual string SettingValue { get; set; }
        public virtual int Id { get; set; }
    }
}
