using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Single-choice question. One correct answer is shuffled among up to three distinct incorrect
/// ones, and the player answers by tapping one toggle.
/// </summary>
public class CStandardQuestion : CBaseQuestion
{
	// Exposed editor fields.
	public Color CorrectColor = new Color( 0.325f, 0.651f, 0.000f );
	public Color IncorrectColor = new Color( 0.878f, 0.259f, 0.259f );

	// Private data.
	private bool m_fAnswered = false;
	private int m_nAnswer = 0;
	/// <summary>
	/// Per-slot correctness flags, in the same order as AnswerLabels and AnswerButtons. Resized to
	/// the slot count on every load.
	/// </summary>
	private bool[] m_aCorrect = new bool[4];
	
	// Overridded functions.
	public override bool fLoadData( CQuestionInfo p_Question, int p_nIndex )
	{
		// Load the question info.
		if( ! base.fLoadData( p_Question, p_nIndex ) )
		{
			return false;
		}
		
		// Abort if data is not sensible.
		if( p_Question.eType != CQuestionInfo.EQuestionType.Standard )
		{
			return false;
		}
		
		// Compute total "slots" needed for this question.
		m_nSlotsNeeded = Mathf.Min( 1 + new HashSet<string>( p_Question.lstIncorrectAnswers ).Count, 4 );
		
		// Grab the correct answer.
		string strAnswer = m_Question.lstCorrectAnswers[ 0 ];
		
		// Get any random incorrect answers.
		List<string> lstIncorrects = new List<string>( m_nSlotsNeeded - 1 );
		// Keeps drawing until enough distinct incorrect texts are collected; a repeated draw is
		// thrown away and drawn again.
		while( lstIncorrects.Count != m_nSlotsNeeded - 1 )
		{
			string strIncorrect = CRandomizer.GetRandom( m_Question.lstIncorrectAnswers );
			if( lstIncorrects.Contains( strIncorrect ) )
			{
				continue;
			}
			
			lstIncorrects.Add( strIncorrect );
		}
		
		// Activate only as many slots as we need.
		for( int ii = 0; ii < AnswerButtons.Count; ii++ )
		{
			// Buttons past the slot count are hidden, so the loops below only touch the first
			// m_nSlotsNeeded buttons.
			AnswerButtons[ ii ].gameObject.SetActive( ii < m_nSlotsNeeded );
		}
		
		// Choose the correct/incorrect ordering.
		List<string> lstAnswerOrder = new List<string>( lstIncorrects );
		lstAnswerOrder.Add( strAnswer );
		// The correct answer was added last, so shuffle to move it out of the final slot.
		CTools.vUnsort( ref lstAnswerOrder, 50 );
		
		// Choose the correct/incorrect colors.
		m_aCorrect = new bool[ m_nSlotsNeeded ];
		for( int ii = 0; ii < m_nSlotsNeeded; ii++ )
		{
			// Set the label and check if correct.
			AnswerLabels[ ii ].text = lstAnswerOrder[ ii ];
			// Correctness is recorded per slot after the shuffle, so slot index alone identifies
			// the right answer.
			m_aCorrect[ ii ] = lstAnswerOrder[ ii ] == strAnswer;
			
			// Assign an answer callback to the button.
			EventDelegate.Set( AnswerButtons[ ii ].onChange, vAnswerClicked );
		}
		
		// Loaded with no errors.
		return true;
	}
	
	/// <summary>
	/// Button colliders take taps only in Answering. Inactive and Checking switch them off; other
	/// states leave them as they are.
	/// </summary>
	public override void vChangeState( CBaseQuestion.EQuestionState p_eState )
	{
		base.vChangeState( p_eState );
		
		// Answering starts turning on UI.
		switch( State )
		{
			case EQuestionState.Inactive:
			{
				// Turn off the UI.
				for( int ii = 0; ii < m_nSlotsNeeded; ii++ )
				{
					// Disable the button animation.
					AnswerButtons[ ii ].collider.enabled = false;
				}
				
				break;
			}
			case EQuestionState.Asking:
			{
				break;
			}
			case EQuestionState.Entering:
			{
				break;
			}
			case EQuestionState.Answering:
			{
				// Turn on the UI.
				for( int ii = 0; ii < m_nSlotsNeeded; ii++ )
				{
					// Enable the button animation.
					AnswerButtons[ ii ].collider.enabled = true;
				}
				
				break;
			}
			case EQuestionState.Checking:
			{
				// Turn off the UI.
				for( int ii = 0; ii < m_nSlotsNeeded; ii++ )
				{
					// Disable the button animation.
					AnswerButtons[ ii ].collider.enabled = false;
				}
				
				break;
			}
			case EQuestionState.Exiting:
			{
				break;
			}
		}
	}
	
	// Protected functions.
	protected override bool fCheckCorrect()
	{
		// An unanswered question is never correct. m_nAnswer is only meaningful once m_fAnswered
		// is set.
		return m_fAnswered && m_aCorrect[ m_nAnswer ];
	}
	
	/// <summary>
	/// Disabling the toggles stops later taps from changing the selection. Only the chosen answer
	/// gets a mark, coloured correct or incorrect.
	/// </summary>
	protected override void vHighlightCorrect()
	{
		// Disable all button UIs.
		for( int ii = 0; ii < m_nSlotsNeeded; ii++ )
		{
			// Disable button UIs.
			AnswerButtons[ ii ].enabled = false;
		}
		
		if( m_fAnswered )
		{
			// Turn on their answer's check sprite.
			AnswerChecks[ m_nAnswer ].alpha = 1;
			AnswerChecks[ m_nAnswer ].color = m_aCorrect[ m_nAnswer ] ? CorrectColor : IncorrectColor;
		}
	}
	
	
	protected override float rCalcScore( bool p_fCorrect )
	{
		if( p_fCorrect )
		{
			float rScale = 1;
			// The scale steps down with the Timer value at answer time. With an answer time of 10:
			// above 5 gives 1, above 3.3 gives 0.75, above 1.65 gives 0.5, otherwise 0.25.
			float rHalfTime = m_Question.unAnswerTime * 0.5f;
			float rThreeQuarterTime = rHalfTime * 0.66f;
			float rQuarterTime = rHalfTime * 0.33f;
		
			if( CQuizControl.Timer > rHalfTime )
			{
				rScale = 1;
			}
			else if( CQuizControl.Timer > rThreeQuarterTime )
			{
				rScale = 0.75f;
			}
			else if( CQuizControl.Timer > rQuarterTime )
			{
				rScale = 0.50f;
			}
			else
			{
				rScale = 0.25f;
			}
			
			// The question's share of the quiz's total weight times the max score. For example,
			// weight 2 of 20 with max 50 gives 5 points, or 3.75 at scale 0.75.
			float rScoreLocal = m_Question.rPointWeight / CGlobals.InterimData.OpenQuiz.rTotalWeight;
			float rScore = rScoreLocal * CGlobals.InterimData.OpenQuiz.unMaxScore;
			float rScaledScore = rScore * rScale;
			
			return rScaledScore;
		}
		
		return 0;
	}
	
	protected override void vSendResult()
	{
		// Check if the answer is correct.
		bool fCorrect = fCheckCorrect();
		
		// Get the answer the user picked.
		string strAnswer = m_fAnswered ? AnswerLabels[ m_nAnswer ].text : string.Empty;
		
		// Send the question and answer to the result screen.
		CQuizControl.ResultsScreen.vCreateStandard( m_Question, m_nIndex, strAnswer, fCorrect );
	}
	
	// Delegate functions.
	public void vAnswerClicked()
	{
		// Button events happen twice.  One for activate, another for deactivate. We only want activate.
		if( ! UIToggle.current.value )
		{
			return;
		}
		
		// If we already cascaded once, don't cascade again!
		if( m_fAnswered )
		{
			return;
		}
				
		// Record the answer and flag.
		m_fAnswered = true;
		// The tapped toggle's index matches the slot order used for the labels and m_aCorrect.
		m_nAnswer = AnswerButtons.IndexOf( UIToggle.current );
		
		// Go to the next state.
		vChangeState( EQuestionState.Checking );
	}
	
	public override void vTimeout()
	{
		base.vTimeout();

		switch( State )
		{
			case EQuestionState.Inactive:
			{
				break;
			}
			case EQuestionState.Asking:
			{
				break;
			}
			case EQuestionState.Entering:
			{
				break;
			}
			case EQuestionState.Answering:
			{
				break;
			}
			case EQuestionState.Checking:
			{
				break;
			}
			case EQuestionState.Exiting:
			{
				break;
			}
		}
	}
}
