/*
 * Lists the configured stages in a popup with the active scene preselected, and shows the
 * checkpoint list only while the chosen stage is the scene already loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectStageDebug : MonoBehaviour
{
	public string[] Stages;
	
	public GameObject CheckpointList;
	
	private UIPopupList mList;
	
	private void Start ()
	{
		mList = GetComponent<UIPopupList>();
		
		foreach (string stage in Stages)
		{
			mList.items.Add(stage);
		}

		mList.value = SceneManager.GetActiveScene().name;
	}
	
	public void OnChange(string value)
	{
		if(SceneManager.GetActiveScene().name.Equals(value)) 
		{
			CheckpointList.SetActive(true);
		}
		else
		{
			CheckpointList.SetActive(false);
		}
	}
}
