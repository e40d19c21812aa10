/*
 * Wraps one quiz question's JSON object and exposes typed, defaulted views of its type, weight,
 * text, answer sets, timings, labels and image URL. Every constructor starts a download of the
 * question's image if RI is set, and the result reaches RecogImage later. fGoodData checks the
 * fields that the question's type depends on, and CProductEntry uses it to drop bad questions. The
 * answer getters rebuild their collections on every read.
 */
using System.Collections.Generic;
using UnityEngine;

public class CQuestionInfo
{
	public enum EQuestionType
	{
		Standard,
		Multiple,
		Sort,
		Recognize,
		Listen,
	};

    private JSONObject m_JSONObject = new JSONObject( JSONObject.Type.OBJECT );

    public CQuestionInfo()
    {
        m_JSONObject = new JSONObject( JSONObject.Type.OBJECT );
        vSetupJSON();
    }

    public CQuestionInfo( string p_strJSON )
    {
        m_JSONObject = new JSONObject( p_strJSON );
        vSetupJSON();
    }

    public CQuestionInfo( JSONObject p_JSON )
    {
        // Stores the caller's object itself, so a question built from a product's QS list shares
        // that node with the product.
        m_JSONObject = p_JSON;
        vSetupJSON();
    }

    /// <summary>
    /// The constructor returns before the image arrives, so RecogImage can stay null for a while
    /// after construction. A failed first attempt logs the error and tries once more with 0 as the
    /// last argument, and no handler is given for a second failure.
    /// </summary>
    private void vSetupJSON()
    {
        // Load images from cache.
        if( ! string.IsNullOrEmpty( strImageURL ) )
        {
            CNetworkManager.vDownloadAndSaveImageFromURL(
                strImageURL,
				delegate( Texture2D p_Texture )
				{
					RecogImage = p_Texture;
				},
				delegate( string p_strError )
				{
					Debug.LogWarning( "[WARNING] Downloading BG Image Failure: " + p_strError );
					
					// Attempt to download without using the cache.
					CNetworkManager.vDownloadAndSaveImageFromURL(
                        strImageURL,
			            delegate( Texture2D p_Texture )
			            {
                            RecogImage = p_Texture;
			            },
			            null,
                        ProductName, 0.0f );
				},
                ProductName, 0.025f );
        }
    }

    /// <summary>
    /// Every type needs Q text. Standard and Recognize need exactly one correct answer and at least
    /// one incorrect one, and Recognize also needs an RI URL. Multiple needs at least two correct
    /// answers and one incorrect one, Sort needs two usable sort entries, and Listen adds no
    /// checks. For example, a Standard question with CA ["a","b"] fails.
    /// </summary>
    public bool fGoodData()
    {
        // Check data that all questions have in common.
        if( string.IsNullOrEmpty( strQuestion ) )
        {
            return false;
        }

        // Check specific data for the correct question types.
        switch( eType )
        {
            case EQuestionType.Standard:
            {
                // Must have exactly 1 correct answer.
                if( lstCorrectAnswers.Count != 1 )
                {
                    return false;
                }
                
                // Must have at least 1 incorrect answer.
                if( lstIncorrectAnswers.Count == 0 )
                {
                    return false;
                }
                
                break;
            }
            case EQuestionType.Multiple:
            {
                // Must have more than 1 correct answer.
                if( lstCorrectAnswers.Count < 2 )
                {
                    return false;
                }
                
                // Must have at least 1 incorrect answer.
                if( lstIncorrectAnswers.Count == 0 )
                {
                    return false;
                }
                
                break;
            }
            case EQuestionType.Sort:
            {
                // Must have more than 1 correct answer.
                if( dictSortAnswers.Count < 2 )
                {
                    return false;
                }
                
                break;
            }
            case EQuestionType.Recognize:
            {
                // Must have exactly 1 correct answer.
                if( lstCorrectAnswers.Count != 1 )
                {
                    return false;
                }
                
                // Must have at least 1 incorrect answer.
                if( lstIncorrectAnswers.Count == 0 )
                {
                    return false;
                }
                
                // Must have a valid image url.
                if( string.IsNullOrEmpty( strImageURL ) )
                {
                    return false;
                }
                
                break;
            }
            case EQuestionType.Listen:
            {
                // Listen Does Nothing.
                break;
            }
        }

        return true;
    }

    public override string ToString()
    {
        return m_JSONObject.ToString( false );
    }

    public JSONObject ToJSON()
    {
        return m_JSONObject;
    }

    // Convenience getters/setters
    public string ProductName { get; protected set; }

    /// <summary>
    /// Set by the download callbacks in vSetupJSON, possibly some time after construction.
    /// CImageResult puts it on screen.
    /// </summary>
    public Texture2D RecogImage { get; protected set; }
    public AudioClip ListenClip { get; protected set; }

	public EQuestionType eType
    {
        get
        {
            // A question without T is treated as Standard.
            return m_JSONObject.Get( "T", EQuestionType.Standard );
        }
    }
    
    /// <summary>
    /// W and G feed the weighted pick in CChallengeEntry.vLoadFromProduct. Without them, the weight
    /// is 1 and the question is not guaranteed.
    /// </summary>
    public float rWeight
    {
        get
        {
            return m_JSONObject.Get( "W", 1.0f );
        }
    }

    public bool fGuaranteed
    {
        get
        {
            return m_JSONObject.Get( "G", false );
        }
    }

    public string strQuestion
    {
        get
        {
            return m_JSONObject.Get( "Q", string.Empty );
        }
    }

    /// <summary>
    /// Inside an array only string items are kept, so CA ["a", 3] yields just "a".
    /// </summary>
    public List<string> lstCorrectAnswers
    {
        get
        {
            List<string> Answers = new List<string>();

            JSONObject Corrects = m_JSONObject.Get( "CA", new JSONObject( JSONObject.Type.ARRAY ) );
			
			// Account for either strings or single arrayed string in array form.
			if( Corrects.IsArray )
			{
				for( int ii = 0; ii < Corrects.list.Count; ii++ )
				{
					JSONObject jsonCorrect = Corrects.list[ ii ];
					if( jsonCorrect.IsString )
					{
						Answers.Add( jsonCorrect.str );
					}
				}
			}
			else if( Corrects.IsString )
			{
				Answers.Add( Corrects.str );
			}

            return Answers;
        }
    }

    /// <summary>
    /// Accepts a bare string or an array, but array items are added without the string check that
    /// lstCorrectAnswers applies.
    /// </summary>
    public List< string> lstIncorrectAnswers
    {
        get
        {
            List<string> Answers = new List<string>();

            JSONObject Incorrects = m_JSONObject.Get( "IA", new JSONObject( JSONObject.Type.ARRAY ) );
            if( Incorrects.IsString )
            {
                Answers.Add( Incorrects.str );
            }
            for( int ii = 0; Incorrects.IsArray && ii < Incorrects.list.Count; ii++ )
            {
                Answers.Add( Incorrects.list[ ii ].str );
            }

            return Answers;
        }
    }

    public Dictionary< string, int > dictSortAnswers
    {
        get
        {
			Dictionary<string, int> Answers = new Dictionary<string, int>();

            JSONObject Sorts = m_JSONObject.Get( "SA", new JSONObject( JSONObject.Type.ARRAY ) );
            // Skips non-objects, a negative or missing "I", an empty "A", and an "A" text already
            // kept.
            for( int ii = 0; ii < Sorts.list.Count; ii++ )
            {
                JSONObject jsonSort = Sorts.list[ ii ];

                // Check it is an object.
                if( jsonSort.IsObject )
                {
                    // Grab the index.
                    int nIndex = jsonSort.Get( "I", -1 );
                    if( nIndex < 0 )
                    {
                        continue;
                    }

                    // Grab the answer.
                    string strAnswer = jsonSort.Get( "A", string.Empty );
                    if( string.IsNullOrEmpty( strAnswer ) || Answers.ContainsKey( strAnswer ) )
                    {
                        continue;
                    }

                    // Store the answer and index.
                    Answers.Add( strAnswer, nIndex );
                }


            }

            return Answers;
        }
    }

    /// <summary>
    /// Maps each object's A text to its M text, skipping entries where either is empty. Entries in
    /// MA must have distinct A texts, because Dictionary.Add throws on a repeated key.
    /// </summary>
    public Dictionary< string, string > dictMatchAnswers
    {
        get
        {
			Dictionary<string, string> Answers = new Dictionary< string, string >();

			JSONObject Matches = m_JSONObject.Get( "MA", new JSONObject( JSONObject.Type.ARRAY ) );
            for( int ii = 0; ii < Matches.list.Count; ii++ )
            {
                JSONObject jsonMatch = Matches.list[ ii ];

                // Check it is an object.
                if( jsonMatch.IsObject )
                {
                    // Grab the answer.
                    string strAnswer = jsonMatch.Get( "A", string.Empty );
                    if( string.IsNullOrEmpty( strAnswer ) )
                    {
                        continue;
                    }

                    // Grab the match.
                    string strMatch = jsonMatch.Get( "M", string.Empty );
                    if( string.IsNullOrEmpty( strMatch ) )
                    {
                        continue;
                    }

                    // Store the answer and match.
                    Answers.Add( strAnswer, strMatch );
                }


            }

            return Answers;
        }
    }

    /// <summary>
    /// CStandardQuestion divides this by the open quiz's total weight to get the question's share
    /// of the maximum score. PV 0.5 reads as 1, and PV 3 reads as 3.
    /// </summary>
    public float rPointWeight
    {
        get
        {
            // Clamp to 1 at a minimum.
            return Mathf.Max( m_JSONObject.Get( "PV", 1.0f ), 1.0f );
        }
    }
    
    /// <summary>
    /// QT defaults to 5 and AT to 10. CStandardQuestion builds its score-scaling bands from half of
    /// AT.
    /// </summary>
    public uint unQuestionTime
    {
        get
        {
            return m_JSONObject.Get( "QT", (uint)5 );
        }
    }
    
    public uint unAnswerTime
    {
        get
        {
            return m_JSONObject.Get( "AT", (uint)10 );
        }
    }

    public string strSmallLabel
    {
        get
        {
            return m_JSONObject.Get( "SL", string.Empty );
        }
    }

    public string strLargeLabel
    {
        get
        {
            return m_JSONObject.Get( "LL", string.Empty );
        }
    }
    
    /// <summary>
    /// RI is both the source for the download in vSetupJSON and a required field for Recognize
    /// questions.
    /// </summary>
    public string strImageURL
    {
        get
        {
            return m_JSONObject.Get( "RI", string.Empty );
        }
    }
}
