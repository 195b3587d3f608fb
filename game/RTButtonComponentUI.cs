using UnityEngine;

/// <summary>
/// Finds the child RTButtonAnimation at Start and shows or hides it through Activate. The ButtonRT
/// property lets other code read or replace it.
/// </summary>
public class RTButtonComponentUI : MonoBehaviour
{
    private GameObject buttonRT;

	// Use this for initialization
	void Start ()
    {
        buttonRT = transform.FindChild("RTButtonAnimation").gameObject;
	}

    public void Activate(bool activate)
    {
        buttonRT.SetActive(activate);
    }

    public GameObject ButtonRT
    {
        get
        { return buttonRT; }

        set
        { buttonRT = value; }
    }
}
