using UnityEngine;

public class FRSmallAreaScript : MonoBehaviour
{
	public Rect ZoneArea;
	public Color AreaColor;


	void OnDrawGizmos()
	{
		Gizmos.color = AreaColor;

		Gizmos.DrawCube(transform.position, new Vector3(ZoneArea.width, ZoneArea.height, 0.1f));
	}

	/// <summary>
	/// Uses only ZoneArea's size and centres it on the transform; Rect x/y and lossyScale do not
	/// affect the result.
	/// </summary>
	public Vector2 GetRandomPositionInArea()
	{
		Vector2 randomPosition;

		//Scale of object
		Vector3 localScale = transform.lossyScale;

		//Store area half width and height
		float halfWidth = ZoneArea.width / 2;
		float halfHeight = ZoneArea.height / 2;

		//Given a center point, get a random position in acceptable range.
		float randomXPosition = Random.Range(-halfWidth, halfWidth);
		float randomYPosition = Random.Range(-halfHeight, halfHeight);

		//Store random point
		randomPosition.x = transform.position.x + randomXPosition;
		randomPosition.y = transform.position.y + randomYPosition;

		return randomPosition;
	}
}
