/*
 * FluentNHibernate mapping of SavegameInfo: an Id key plus Guid and File columns, named after the
 * properties.
 */
using FluentNHibernate.Mapping;
using LumenLiquid.Database.Entities.Settings;

namespace LumenLiquid.Database.Mappings
{
    internal class SavegameInfoMap : ClassMap<SavegameInfo>
    {
        public SavegameInfoMap()
        {
            Id(x => x.Id);
            Map(x => x.Guid);
            Map(x => x.File);
        }
    }
}
