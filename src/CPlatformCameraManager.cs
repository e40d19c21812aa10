using UnityEngine;


[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class CPlatformCameraManager : CBaseComponent 
{
	public float Intercept = 120.0f; //FoV at 5:5, (square);
	public float Slope = -78; //Delta FoV when changing the aspect;
		
	void Start()
	{
		StartCoroutine(coUpdate(2.0f));
	}

	protected override void vSlowUpdate()
	{
		// f(x) = mx + b
		int t_nWidth = Screen.width;
		int t_nHeight = Screen.height;
		float t_rAspect = (float)t_nWidth/(float)t_nHeight;
		float t_rFOV = Slope*t_rAspect+Intercept;
		_camera.fieldOfView = t_rFOV;
	}
}
