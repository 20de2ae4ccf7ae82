namespace FennoVan;

/// <summary>
/// This class encloses the parameters Home Page can receive.<para>
/// It contains the following parameters:<para>
/// [constant] Key                 - The navigation parameter name.<para>
/// [bool ConnectToAdapter]        - When true, HomePage will scan for Adapter.<para>
/// [App.Pages ConnectFromPage]    - Page HomePage returns to after connecting.
/// </summary>
public class HomePageParms : Object
    {
    /// <summary>
    /// Used as the dictionary key when passing this object through navigation, so sender and
    /// HomePage must share this constant rather than repeat the string.
    /// </summary>
    public const string Key = "HomePage"; // The key name for the Argument Dictionary

    public bool        ConnectToAdapter;    // When true, HomePage will scan for Adapter
    /// <summary>
    /// Read only when ConnectToAdapter is true; otherwise its value is ignored.
    /// </summary>
    public App.Pages   ConnectFromPage;     // When 'ConnectToAdapter' is true, HomePage will return to this page.
   }
