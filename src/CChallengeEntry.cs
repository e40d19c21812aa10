/*
 * Turns a product record into a two-player challenge that lives in the same JSON object.
 * vLoadFromProduct copies a product's fields in and replaces its question list with a weighted
 * pick of at most ten questions. The other properties read and write the challenger and recipient
 * names, IDs and scores under short keys. Completion, direction and winner are worked out from
 * those stored values on every read, using the current user's name from CNetworkManager.UserInfo.
 * A missing score reads as -1, which counts as not played.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CChallengeEntry : CProductEntry
{
    public CChallengeEntry()
    {
    }
    
    public CChallengeEntry( string p_strJSON ) : base( p_strJSON )
    {
    }

    public CChallengeEntry( JSONObject p_JSON ) : base( p_JSON )
    {
    }
	
	/// <summary>
	/// Merge adds the product's fields to this entry's JSON, and then QS is overwritten, so the
	/// question list is the only field that differs from the product. Questions whose fGoodData
	/// fails are already gone, because lstAvailableQuestions drops them.
	/// </summary>
	public void vLoadFromProduct( CProductEntry p_Product )
	{
		// Copy the same content over as in the product; however, override with additional needed fields.
		m_JSONObject.Merge( p_Product.ToJSON() );
        
        // Set the questions differently.
		List<CQuestionInfo> lstQuestions = p_Product.lstAvailableQuestions;
		List<CQuestionInfo> lstChallengeQuestions = new List<CQuestionInfo>();
		
		// Use a controlled randomizer to set the order of our questions.
		CLTTable SelectTable = new CLTTable();		
		foreach( CQuestionInfo Question in lstQuestions )
		{
			// Create a wrapper for the question.
			CLTValue< CQuestionInfo > SelectValue = new CLTValue< CQuestionInfo >( Question, Question.rWeight, true, Question.fGuaranteed, true );
			// Each wrapper carries the question's W weight and G guaranteed flag into the
			// selection table.
			SelectTable.vAddEntry( SelectValue );
		}
		
		// Add each table entry until full.
		SelectTable.Count = Mathf.Min( 10, lstQuestions.Count );
		// The pick is capped at ten: 25 good questions give 10, and 6 give 6. The results pass
		// through CTools.lstUnsort before they are unwrapped, so the stored order is the order
		// that call produces.
		List< ILTObject > SelectResults = CTools.lstUnsort( SelectTable.Results, 50 );
		for( int ii = 0; ii < SelectResults.Count; ii++ )
		{
			CQuestionInfo MappedQuestion = ( SelectResults[ ii ] as CLTValue< CQuestionInfo > ).Value;
			lstChallengeQuestions.Add( MappedQuestion );
		}
		
		// Add our question results to our JSON.
		JSONObject jsonNewQuestions = new JSONObject( JSONObject.Type.ARRAY );
		for( int ii = 0; ii < lstChallengeQuestions.Count; ii++ )
		{
			jsonNewQuestions.Add( lstChallengeQuestions[ ii ].ToJSON() );
		}
		
		// Set the merged questions.
		m_JSONObject.SetField( "QS", jsonNewQuestions );
	}

	// Convenience getters/setters.
	public bool fCompleted
	{
		// Both names must be non-empty and both scores non-negative. Because a missing score reads
		// as -1, a challenge with CHS 7 and no RECS is not completed.
		get
        {
			// Check for both strings and valid ints.
			if( string.IsNullOrEmpty( strChallenger ) || string.IsNullOrEmpty( strRecipient ) )
			{
				return false;
			}

			if( nChallengerScore < 0 || nRecipientScore < 0 )
			{
				return false;
			}

			return true;
        }
    }

	public bool fIncoming
	{
		get
        {
			// Compares the stored recipient name with the signed-in user's name. fOutgoing does
			// the same with the challenger, so the two are independent and could both be true.
			if( strRecipient == CNetworkManager.UserInfo.strUsername )
			{
				return true;
			}

			return false;
        }
    }

	public bool fOutgoing
	{
		get
        {
			if( strChallenger == CNetworkManager.UserInfo.strUsername )
			{
				return true;
			}

			return false;
        }
    }

	public string strWinner
    {
        get
        {
			// Both an incomplete challenge and a tie return an empty string. For example, 5
			// against 5 gives empty, and a challenger score of 8 against 5 gives the challenger's
			// name.
			if( ! fCompleted )
			{
				return string.Empty;
			}

			if( nChallengerScore > nRecipientScore  )
			{
				return strChallenger;
			}

			if( nRecipientScore > nChallengerScore )
			{
				return strRecipient;
			}

			return string.Empty;
        }
    }
    
    /// <summary>
    /// Adds the two IDs to the base checks on PID, name and description. Any one of them empty
    /// fails the entry.
    /// </summary>
    public override bool fGoodData()
    {
        if( string.IsNullOrEmpty( ChallengerID ) )
        {
            return false;
        }
		
        if( string.IsNullOrEmpty( RecipientID ) )
        {
            return false;
        }
		
        return base.fGoodData();
    }
	
	public string ChallengerID
	{
		get
		{
			return  m_JSONObject.Get( "CID", string.Empty );
		}
		
		set
		{
			m_JSONObject.SetField( "CID", value );
		}
	}

	public string strChallenger
	{
		get
		{
			return  m_JSONObject.Get( "CH", string.Empty );
		}
		
		set
		{
			m_JSONObject.SetField( "CH", value );
		}
	}
	
	public int nChallengerScore
	{
		get
		{
            return m_JSONObject.Get( "CHS", -1 );
        }
        
        set
        {
			m_JSONObject.SetField( "CHS", value );
        }
	}
	
	public string RecipientID
	{
		get
		{
			return  m_JSONObject.Get( "RID", string.Empty );
		}
		
		set
		{
			m_JSONObject.SetField( "RID", value );
		}
	}

	public string strRecipient
	{

		get
		{
			return m_JSONObject.Get( "REC", string.Empty );
		}
		
		set
		{
			m_JSONObject.SetField( "REC", value );
		}
	}

	public int nRecipientScore
	{
		get
		{
            return m_JSONObject.Get( "RECS", -1 );
        }
        
        set
        {
			m_JSONObject.SetField( "RECS", value );
        }
	}
}
