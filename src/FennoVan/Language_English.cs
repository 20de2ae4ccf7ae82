/*
 * Empty English language implementation; the constructor does nothing.
 */
namespace FennoVan
{
    class Language_English : ILanguage
    {
        public Language_English() { }
    }
}
