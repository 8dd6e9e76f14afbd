using FluentNHibernate.Mapping;
using LumenLiquid.Database.Entities.Language;

namespace LumenLiquid.Database.Mappings
{
    /// <summary>
    /// Each language has its own table, named by LanguageInfo.TableId. The table is taken from
    /// Main.Language when the language factory is built.
    /// </summary>
    internal class TranslationMap : ClassMap<Translation>
    {
        public TranslationMap()
        {
            Table(Main.Instance.Language);
            Id(x => x.TranslationId);
            Map(x => x.Translated);
        }
    }
}
