/*
 * FluentNHibernate mapping of LanguageInfo: the Id key, LocalizedName, and TableId, which names
 * that language's translation table.
 */
using FluentNHibernate.Mapping;
using LumenLiquid.Database.Entities.Settings;

namespace LumenLiquid.Database.Mappings
{
    internal class LanguageInfoMap : ClassMap<LanguageInfo>
    {
        public LanguageInfoMap()
        {
            Id(x => x.Id);
            Map(x => x.LocalizedName);
            Map(x => x.TableId);
        }
    }
}
