namespace FennoVan;

public class Language
{
    public const string EULA_FileName_English = "EULA_English.html";

    /// <summary>
    /// Remains null until some other code assigns a language.
    /// </summary>
    public static ILanguage Base = null;
}
