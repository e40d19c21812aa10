using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Result card listing each picked answer with its own mark. Naming and numbering follow the other
/// result cards.
/// </summary>
public class CMultipleResult : CBaseResult
{
	// Exposed editor fields.
	public List<UIWidget> AnswerBoxes;
	public List<UILabel> AnswerLabels;
	public List<UISprite> CorrectSprites;
	public List<UISprite> IncorrectSprites;
	public UIWidget NoAnswerWidget;
	
	// Public Functions.
	public void vInitialize( CQuestionInfo p_Question, int p_nIndex, List<KeyValuePair<string, bool>> p_lstAnswers )
	{
		// Initialize the Gameobject.
		name = "Q# " + p_nIndex.ToString( "D2" );

		// Initialize the text.
		NumberLabel.text = "Q# " + ( p_nIndex + 1 );
		QuestionLabel.text = p_Question.strQuestion;

		// Initialize all of the answer widgets states.
		for( int ii = 0; ii < AnswerBoxes.Count; ii++ )
		{
			// One box per answer pair and the rest hidden, so an empty list hides every box. The
			// label and sprite lists need at least as many entries as the pairs.
			AnswerBoxes[ ii ].gameObject.SetActive( ii < p_lstAnswers.Count );
		}
		
		// No answer was given.
		if( p_lstAnswers.Count == 0 )
		{
			// Turn on the no answer widget.
			NoAnswerWidget.gameObject.SetActive( true );
		}
		// Answers were given.
		else
		{
			// Turn off no answer.
			NoAnswerWidget.gameObject.SetActive( false );
		
			// Setup the answers.
			for( int ii = 0; ii < p_lstAnswers.Count; ii++ )
			{
				// Key is the answer text; Value chooses the correct or incorrect sprite.
				AnswerLabels[ ii ].text = p_lstAnswers[ ii ].Key;
				CorrectSprites[ ii ].gameObject.SetActive( p_lstAnswers[ ii ].Value );
				IncorrectSprites[ ii ].gameObject.SetActive( ! p_lstAnswers[ ii ].Value );
			}
		}
	}
}
