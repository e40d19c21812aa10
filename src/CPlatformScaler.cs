using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Transform))]
public class CPlatformScaler : CBaseComponent 
{
	//Y = y-intercept;
	//M = slope;
	//AVALUE = current aspect ratio of the screen;
	//Y  = M*AVALUE+B;
	
	public float Intercept = 120.0f; //Size at 5:5, (square);
	public float Slope = -78; //Delta size when changing the aspect;
		
	void Start()
	{
		StartCoroutine(coUpdate(2.0f));
	}
	
	protected override void vSlowUpdate()
	{
		// Aspect = W / H
		int t_nWidth = Screen.width;
		int t_nHeight = Screen.height;
		float t_rAspectRatio = (float)t_nWidth/(float)t_nHeight;
		float t_rScale = Slope*t_rAspectRatio + Intercept; //f(x) = mx + b;
		_transform.localScale = new Vector3(t_rScale,t_rScale,1f);
	}
}
