/*
 * FluentNHibernate mapping of WorldInfo: an Id key, the world's Folder, and its Translation
 * column.
 */
using FluentNHibernate.Mapping;
using LumenLiquid.Database.Entities.Settings;

namespace LumenLiquid.Database.Mappings
{
    internal class WorldInfoMap : ClassMap<WorldInfo>
    {
        public WorldInfoMap()
        {
            Id(x => x.Id);
            Map(x => x.Folder);
            Map(x => x.Translation);
        }
    }
}
