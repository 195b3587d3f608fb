// Stand-in for 2D Toolkit's camera: its Camera's orthographic size is the settings' size divided by ZoomFactor.
using System;
using UnityEngine;

[Serializable]
public class tk2dCameraSettings
{
	public float orthographicSize = 5f;
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	[SerializeField] tk2dCameraSettings cameraSettings = new tk2dCameraSettings();
	[SerializeField] float zoomFactor = 1f;

	public tk2dCameraSettings CameraSettings { get { return cameraSettings; } }

	public float ZoomFactor
	{
		get { return zoomFactor; }
		set
		{
			zoomFactor = value;
			UpdateCamera();
		}
	}

	void Awake()
	{
		UpdateCamera();
	}

	void LateUpdate()
	{
		UpdateCamera();
	}

	void UpdateCamera()
	{
		var camera = GetComponent<Camera>();
		if (camera != null && zoomFactor != 0f)
			camera.orthographicSize = cameraSettings.orthographicSize / zoomFactor;
	}
}
