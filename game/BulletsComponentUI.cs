/*
 * Shows the player's bullet count in a label, once at Start and again whenever RefreshBullets is
 * called. The label stays unchanged while there is no PlayerManager.
 */
using UnityEngine;

public class BulletsComponentUI : MonoBehaviour
{
    public UILabel BulletsLabel;

    private GameManager gameManager;

	// Use this for initialization
	void Awake ()
    {
        gameManager = GameManager.Instance;
	}

    void Start()
    {
        RefreshBullets();
    }

    public void RefreshBullets()
    {
        if (gameManager.MainGameDirector.PlayerManager != null)
        {
            BulletsLabel.text = gameManager.MainGameDirector.PlayerManager.GunManager.Bullets.ToString();
        }
    }
}
