using System.Globalization;

public static class LocaManager
{
	// The player's language as a two-letter id, e.g. "de".
	public static string GetLocale()
	{
		return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
	}
}
