// Stand-in for the device-locale plug-in: the two-letter language of the process's UI culture. Written from this project's callers.
using System.Globalization;

public static class SystemLocaleWrapper
{
	// "en", "de", "ja", "zh" ...; empty for the invariant culture, so LocaManager keeps its default locale.
	public static string GetPreferredLocale()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		if (string.IsNullOrEmpty(culture.Name))
			return string.Empty;
		return culture.TwoLetterISOLanguageName.ToLowerInvariant();
	}
}
