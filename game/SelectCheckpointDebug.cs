/*
 * Fills a popup list with every Checkpoint-tagged object, sorted numerically by name, and
 * preselects the last activated checkpoint from a PlayMaker global. GoLocation moves the player
 * and the camera's parent to the chosen checkpoint.
 */
using UnityEngine;

public class SelectCheckpointDebug : MonoBehaviour
{
	private GameManager gameManager;
	
	private GameObject[] checkpoints;
	
	private UIPopupList mList;
	
	// Use this for initialization
	void Start ()
	{
		gameManager = GameManager.Instance;

		checkpoints = FindObsWithTag("Checkpoint");
		mList = GetComponent<UIPopupList>();
		
		foreach (GameObject go in checkpoints)
		{
			mList.items.Add(go.name);
		}
		
		if(checkpoints.Length > 0)
		{
			mList.value = HutongGames.PlayMaker.FsmVariables.GlobalVariables.FindFsmInt("LastCheckpointActivated").Value.ToString();
		}
	}
	
	private GameObject[] FindObsWithTag(string tag)
	{
		GameObject[] obs = GameObject.FindGameObjectsWithTag(tag);
		
		System.Array.Sort(obs, CompareObNames);
		
		return obs;
	}

	private int CompareObNames(GameObject x, GameObject y)
	{
		// Every name must parse as an integer, or int.Parse throws; numeric order puts 2 before
		// 10, which string order would not.
		return int.Parse(x.name).CompareTo(int.Parse(y.name));
	}
	
	public void GoLocation()
	{
		Transform section = GetSection(mList.value);
		
		if(section != null)
		{
			gameManager.MainGameDirector.PlayerManager.transform.position = section.position;
			gameManager.MainGameDirector.CameraManager.MainCamera.transform.parent.transform.position = section.position;
		}
	}
	
	private Transform GetSection(string sectionName)
	{
		Transform result = null;
		
		// If names repeat, the last match wins; with no match it returns null and GoLocation does
		// nothing.
		foreach(GameObject go in checkpoints)
		{
			if(go.name.Equals(sectionName))
			{
				result = go.transform;
			}	
		}
		
		return result;
	}
}
