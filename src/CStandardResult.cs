using UnityEngine;

/// <summary>
/// Result card for a single-choice answer. A null or empty answer string means no answer was given.
/// </summary>
public class CStandardResult : CBaseResult
{
	// Exposed editor fields.
	public UILabel AnswerLabel;
	public UISprite CorrectSprite;
	public UISprite IncorrectSprite;
	public UIWidget NoAnswerWidget;
	
	// Public Functions.
	public void vInitialize( CQuestionInfo p_Question, int p_nIndex, string p_strAnswer, bool p_fCorrect )
	{
		// Initialize the Gameobject.
		name = "Q# " + p_nIndex.ToString( "D2" );

		// Initialize the text.
		NumberLabel.text = "Q# " + ( p_nIndex + 1 );
		QuestionLabel.text = p_Question.strQuestion;

		// No answer was given.
		if( string.IsNullOrEmpty( p_strAnswer ) )
		{
			// Turn on the no answer widget.
			NoAnswerWidget.gameObject.SetActive( true );
		
			// Turn off the answer.
			AnswerLabel.gameObject.SetActive( false );
			// The marks are hidden along with the answer label, so neither shows for an unanswered
			// question.
			CorrectSprite.gameObject.SetActive( false );
			IncorrectSprite.gameObject.SetActive( false );
		}
		// Answer was given.
		else
		{
			// Turn off no answer.
			NoAnswerWidget.gameObject.SetActive( false );
		
			// Setup an answer.
			AnswerLabel.text = p_strAnswer;
			// Exactly one of the two marks is shown for a given answer.
			CorrectSprite.gameObject.SetActive( p_fCorrect );
			IncorrectSprite.gameObject.SetActive( ! p_fCorrect );
		}
	}
}
