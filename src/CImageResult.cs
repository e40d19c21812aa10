using UnityEngine;

/// <summary>
/// Result card for image questions. The GameObject name uses the zero-padded 0-based index (3 gives
/// "Q# 03"), while the label shows the 1-based "Q# 4".
/// </summary>
public class CImageResult : CBaseResult
{
    // Exposed editor fields.
    public UILabel AnswerLabel;
    public UISprite CorrectSprite;
    public UISprite IncorrectSprite;
    public UITexture ImageTexture;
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
            // A null or empty answer means unanswered, so both marks stay off.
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
            CorrectSprite.gameObject.SetActive( p_fCorrect );
            IncorrectSprite.gameObject.SetActive( ! p_fCorrect );
            // The image is assigned only when an answer was given. RecogImage stays null until its
            // download finishes.
            ImageTexture.mainTexture = p_Question.RecogImage;
        }
    }
}
