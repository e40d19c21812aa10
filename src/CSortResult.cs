using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sort result card. It has no no-answer widget, so an empty list only hides every box.
/// </summary>
public class CSortResult : CBaseResult
{
	// Exposed editor fields.
	public List<UIWidget> AnswerBoxes;
	public List<UILabel> AnswerLabels;
	public List<UISprite> CorrectSprites;
	public List<UISprite> IncorrectSprites;
	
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
			AnswerBoxes[ ii ].gameObject.SetActive( ii < p_lstAnswers.Count );
		}

		// Setup the answers.
		for( int ii = 0; ii < p_lstAnswers.Count; ii++ )
		{
			// Key is the shown text and Value chooses the sprite. The label and sprite lists must
			// be at least as long as the pairs.
			AnswerLabels[ ii ].text = p_lstAnswers[ ii ].Key;
			CorrectSprites[ ii ].gameObject.SetActive( p_lstAnswers[ ii ].Value );
			IncorrectSprites[ ii ].gameObject.SetActive( ! p_lstAnswers[ ii ].Value );
		}
	}
}
