using UnityEngine;

/// <summary>
/// The radial menu for choosing bullets and gems.
/// </summary>
public class RadialMenuComponentUI : MonoBehaviour
{
	public bool RadialActive { get; set; }

	/// <summary>
	/// Closes the menu; instant closes it without waiting for any animation.
	/// </summary>
	public void DisableMenu(bool instant)
	{
		RadialActive = false;
		gameObject.SetActive(false);
	}
}
