using UnityEngine;

/// <summary>
/// Base for swipeable result cards. Releasing a horizontal drag past SwipeThreshold pages through
/// the results.
/// </summary>
public abstract class CBaseResult : CBaseComponent
{
	// Exposed editor fields.
	public UILabel NumberLabel;
	public UILabel QuestionLabel;
	/// <summary>
	/// Total horizontal drag in pixels, measured on release, that counts as a swipe. Shorter drags
	/// do nothing.
	/// </summary>
	public float SwipeThreshold = 200f;
	
	// Reference to the results control.
	public CResultsScreen ResultsScreen { get; set; }
	
	// Callbacks.
	public void OnPress( bool p_fDown )
	{
		// Swiped?
		if( ! p_fDown )
		{
			// Detect Right.
			if( UICamera.currentTouch.totalDelta.x < -SwipeThreshold )
			{
				// Cascade up and call Right Arrow
				ResultsScreen.vRightPressed();
			}
			// Detect Left.
			else if( UICamera.currentTouch.totalDelta.x > SwipeThreshold )
			{
				// Cascade up and call Left Arrow
				ResultsScreen.vLeftPressed();
			}
		}
	}
}
