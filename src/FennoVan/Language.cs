// Code that reads the language strings as a bare Base (Base.Alert_...) finds Language.Base.
global using static FennoVan.Language;

namespace FennoVan;

public class Language
{
    public const string EULA_FileName_English = "EULA_English.html";

    /// <summary>
    /// Remains null until some other code assigns a language.
    /// </summary>
    public static ILanguage Base = null;
}
