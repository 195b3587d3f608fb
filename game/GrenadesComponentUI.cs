/*
 * Shows the player's grenade count in a label at Start and on each RefreshGrenades call, and skips
 * the update when there is no PlayerManager. ActivateParent turns on the assigned parent object.
 */
using UnityEngine;

public class GrenadesComponentUI : MonoBehaviour
{
    public GameObject ParentObj;
    public UILabel GrenadesLabel;

    private GameManager gameManager;

	// Use this for initialization
	void Awake ()
    {
        gameManager = GameManager.Instance;
	}

    void Start()
    {
        RefreshGrenades();
    }

    public void RefreshGrenades()
    {
        if (gameManager.MainGameDirector.PlayerManager != null)
        {
            GrenadesLabel.text = gameManager.MainGameDirector.PlayerManager.GunManager.Grenades.ToString();
        }
    }

    public void ActivateParent()
    {
        ParentObj.SetActive(true);
    }
}
