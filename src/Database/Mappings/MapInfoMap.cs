/*
 * FluentNHibernate mapping of MapInfo: an Id key and one Mesh column.
 */
using FluentNHibernate.Mapping;
using LumenLiquid.Database.Entities.World;

namespace LumenLiquid.Database.Mappings
{
    internal class MapInfoMap : ClassMap<MapInfo>
    {
        public MapInfoMap()
        {
            Id(x => x.Id);
            Map(x => x.Mesh);
        }
    }
}
