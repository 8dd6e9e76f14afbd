/*
 * Persisted translation entry pairing a string id with its translated text.
 */
namespace LumenLiquid.Database.Entities.Language
{
    internal class Translation
    {
        #region Properties
        public virtual string TranslationId { get; set; }
        public virtual string Translated { get; set; }
        #endregion
    }
}
