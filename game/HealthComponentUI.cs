/*
 * Fades a panel in as the player's health drops, recomputing its alpha every physics step.
 */
using UnityEngine;

public class HealthComponentUI : MonoBehaviour 
{
    private GameManager gameManager;
    private PlayerManager player;

    private UIPanel healthPanel;

	// Use this for initialization
	void Start ()
    {
        gameManager = GameManager.Instance;
        player = gameManager.MainGameDirector.PlayerManager;
        healthPanel = GetComponent<UIPanel>();
	}

    void FixedUpdate()
    {
        CalculateAlpha();
    }

    void CalculateAlpha()
    {
        if (player != null)
        {
            float alpha = 0;

            // Alpha is 0.9 minus 0.009 per health point, clamped to 0 to 1. Health 100 gives 0,
            // health 50 gives 0.45, and health 0 gives 0.9.
            alpha = (0.9f - (90f * player.Health.Value / 10000));

            healthPanel.alpha = Mathf.Clamp(alpha, 0, 1);
        }
    }
}
