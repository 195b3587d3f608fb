using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gun's aiming laser: a beam along the object's right axis, coloured by the bullet type, with
/// a dot shown where the beam meets a collider within LaserMaxDistance.
/// </summary>
public class Laser : MonoBehaviour
{
	#region Inspector Variables
	public SpriteRenderer Beam;
	public GameObject LaserDot;
	public Renderer DotRenderer;
	public float LaserMaxDistance = 10f;
	public LayerMask HitLayers;

	// Parallel lists: the beam colour of each bullet type.
	public List<string> BulletTypes;
	public List<Color> BulletColors;
	#endregion

	void Update()
	{
		RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.right, LaserMaxDistance, HitLayers);
		DotRenderer.enabled = hit.collider != null;
		if (hit.collider != null)
			LaserDot.transform.position = hit.point;
	}

	public void ChangeLaserColor(string bulletType)
	{
		int index = BulletTypes.IndexOf(bulletType);
		if (index >= 0)
			Beam.color = BulletColors[index];
	}

	/// <summary>
	/// Hides the dot until the beam finds a collider again.
	/// </summary>
	public void ResetLaser()
	{
		DotRenderer.enabled = false;
	}
}
