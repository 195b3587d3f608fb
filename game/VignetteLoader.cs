/*
 * At Awake, loads the vignette sprite collection from Resources for the player's language, and
 * tries the English folder when that load returns null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VignetteLoader : MonoBehaviour 
{
	public string VignetteName;
	
	public tk2dSprite Vignette;
	
	private void Awake ()
	{
		string vignettePath;
		
		string language = LocalizationManager.GetPlayerLanguage();
		
		vignettePath = ConstructVignettePath(VignetteName, language);
		Vignette.Collection = Resources.Load(vignettePath, typeof(tk2dSpriteCollectionData )) as tk2dSpriteCollectionData;
		
		if(Vignette.Collection == null)
		{
			vignettePath = ConstructVignettePath(VignetteName, "English");
			Vignette.Collection = Resources.Load(vignettePath, typeof(tk2dSpriteCollectionData )) as tk2dSpriteCollectionData;
		}
	}
	
	private string ConstructVignettePath(string vignetteName, string playerLanguage)
	{
		string result = "Vignettes/" + playerLanguage + "/";
		
		// The check is case-sensitive: a scene name without a capital V gives a path such as
		// Vignettes/French/StandAlone/Intro instead of Vignettes/French/Intro.
		if(!SceneManager.GetActiveScene().name.Contains("V"))
		{
			result += "StandAlone/";
		}

		result += vignetteName;
		
		return result;
	}
}
