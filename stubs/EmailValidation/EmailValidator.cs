// Stand-in for the EmailValidation package (not served here): the one member the app calls,
// EmailValidator.Validate, checking an address's form (local part @ domain) without any lookup.
namespace EmailValidation;

public static class EmailValidator
{
	const string LocalChars = "!#$%&'*+-/=?^_`{|}~";

	/// <summary>True when the address is local@domain with dot-separated atoms; a domain without a
	/// dot (a top-level domain alone) passes only when allowTopLevelDomains is set.</summary>
	public static bool Validate(string email, bool allowTopLevelDomains = false)
	{
		if (string.IsNullOrEmpty(email) || email.Length > 254)
			return false;
		int at = email.LastIndexOf('@');
		if (at <= 0 || at == email.Length - 1)
			return false;
		string local = email.Substring(0, at), domain = email.Substring(at + 1);
		if (local.Length > 64 || !Atoms(local, c => char.IsLetterOrDigit(c) || LocalChars.IndexOf(c) >= 0))
			return false;
		string[] labels = domain.Split('.');
		if (labels.Length < 2 && !allowTopLevelDomains)
			return false;
		foreach (string label in labels)
			if (label.Length == 0 || label.Length > 63 || label[0] == '-' || label[^1] == '-' || !label.All(c => char.IsLetterOrDigit(c) || c == '-'))
				return false;
		return true;
	}

	static bool Atoms(string text, Func<char, bool> allowed)
	{
		foreach (string atom in text.Split('.'))
			if (atom.Length == 0 || !atom.All(allowed))
				return false;
		return true;
	}
}
