/*
 * Counts SplashTime down each frame and loads NextScene once the time reaches zero, or sooner
 * after a click when click-through is allowed.
 */
using UnityEngine;

public class CSplashScreen : CBaseComponent
{	
	private bool m_fCanTransition;
	private bool m_fTransitioning;
	private bool m_fClicked;
	
	public string NextScene = string.Empty;
	public float SplashTime = 2.0f;
	public bool CanClickThrough = true;
	
	void Start()
	{
		m_fCanTransition = true;
	}
	
	// Update is called once per frame
	void Update()
	{
		if(!m_fTransitioning)
		{
			SplashTime -= Time.deltaTime;
			if(m_fCanTransition)
			{
				if(SplashTime <= 0.0f)
				{
					// The flag is set before loading so that later frames never request the scene
					// again.
					m_fTransitioning = true;
					CTools.vLoadScene(NextScene);
				}
				else if(m_fClicked && CanClickThrough)
				{
					m_fTransitioning = true;
					CTools.vLoadScene(NextScene);
				}
			}
		}
	}
	
	public void OnClick()
	{
		if(CanClickThrough)
		{
			m_fClicked = true;
		}
	}
}
