// Stand-in for Unity's Debug and Application: log lines go to Engine.Log (warnings and errors also to the error stream); the data path and language.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		internal static void LogError(object message)
		{
			Write("Error: ", message);
		}

		internal static void LogException(Exception e)
		{
			Write("Exception: ", e);
		}

		static void Write(string kind, object message)
		{
			string line = kind + message;
			Engine.Log.Add(line);
			if (kind != "")
				Console.Error.WriteLine(line);
		}
	}

	public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }

	public static class Application
	{
		public static string persistentDataPath { get { return Engine.DataPath; } }

		/// <summary>The language of the current UI culture, Unknown when it is none of the above.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				CultureInfo culture = CultureInfo.CurrentUICulture;
				if (culture.Parent.Name != "")
					culture = culture.Parent;
				return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
			}
		}
	}
}
