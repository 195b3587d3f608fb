using UnityEngine;

/// <summary>
/// The player's language, named as Unity names system languages (e.g. "English").
/// </summary>
public static class LocalizationManager
{
	public static string GetPlayerLanguage()
	{
		return Application.systemLanguage.ToString();
	}
}
