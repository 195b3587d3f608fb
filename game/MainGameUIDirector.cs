using UnityEngine;

/// <summary>
/// The level's HUD director: registers itself with the GameManager and holds the HUD components.
/// </summary>
public class MainGameUIDirector : MonoBehaviour
{
	#region Inspector Variables
	public RadialMenuComponentUI RadialMenuComponentUI;
	public BulletTypeComponentUI BulletTypeComponentUI;
	public GemTypeComponentUI GemTypeComponentUI;
	public GrenadesComponentUI GrenadesComponentUI;
	public BulletsComponentUI BulletsComponentUI;
	public bool RTButtonBlocked;
	#endregion

	void Awake()
	{
		GameManager.Instance.MainGameUIDirector = this;
	}
}
