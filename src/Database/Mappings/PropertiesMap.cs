using FluentNHibernate.Mapping;
using LumenLiquid.Database.Entities.Settings;

namespace LumenLiquid.Database.Mappings
{
    /// <summary>
    /// Settings and world properties share this table; ids are the enum keys, assigned by the caller.
    /// </summary>
    internal class PropertiesMap : ClassMap<Property>
    {
        public PropertiesMap()
        {
            Table("Properties");
            Id(x => x.Id).GeneratedBy.Assigned();
            Map(x => x.SettingValue);
        }
    }
}
