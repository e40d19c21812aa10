/*
 * Wraps a product's JSON object and exposes its fields as typed properties with defaults, so
 * callers read name, release date, score cap and similar values without handling keys. Each
 * constructor sets the JSON and then runs the virtual vSetupJSON, which subclasses extend; here it
 * tags entries whose category names none of the recognised ones as Legacy. Availability comes from
 * an explicit FA flag or, without one, from the release window measured from the release date.
 * Background images are fetched on request through CNetworkManager with one retry, and
 * fIsLoadingBG tracks the fetch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CProductEntry : System.IComparable
{
    protected JSONObject m_JSONObject = new JSONObject( JSONObject.Type.OBJECT );

    public CProductEntry()
    {
        m_JSONObject = new JSONObject( JSONObject.Type.OBJECT );
        vSetupJSON();
    }
	
    public CProductEntry( string p_strJSON )
    {
        m_JSONObject = new JSONObject( p_strJSON );
        vSetupJSON();
    }

    public CProductEntry( JSONObject p_JSON )
    {
        // Keeps the caller's object itself rather than a copy, so later SetField calls, such as
        // the Legacy tag, also change the caller's JSON.
        m_JSONObject = p_JSON;
        vSetupJSON();
    }

    /// <summary>
    /// Called from the base constructors, so a subclass override runs before that subclass's own
    /// constructor body.
    /// </summary>
    protected virtual void vSetupJSON()
    {
        // Handle legacy quiz products.
        string strCategory = m_JSONObject.Get( "CAT", string.Empty );
        bool fMarketingCategory = false;
        // Looks for the names of ECategory values Software through Legacy as substrings of "CAT".
        for( int ii = (int)CMenuScreen.ECategory.Software; ii <= (int)CMenuScreen.ECategory.Legacy; ii++ )
        {
            // A match anywhere in the string counts, so a comma-separated value such as "Foo,
            // Software" is recognised.
            if( strCategory.Contains( ((CMenuScreen.ECategory)ii).ToString()  ) )
            {
                fMarketingCategory = true;
            }
        }

        // Appends Legacy and writes it back to CAT: an empty category becomes "Legacy", and "Quiz"
        // becomes "Quiz, Legacy".
        if( ! fMarketingCategory )
        {
            if( strCategory == string.Empty )
            {
                strCategory += "Legacy";
            }
            else
            {
                strCategory += ", Legacy";
            }

            m_JSONObject.SetField( "CAT", strCategory );
        }
    }

    public override string ToString()
    {
        return m_JSONObject.ToString( false );
    }

    /// <summary>
    /// Only an exact CProductEntry is accepted; a subclass such as CChallengeEntry fails the
    /// GetType test and throws. Names are upper-cased and then compared ordinally, which gives
    /// case-insensitive ordering.
    /// </summary>
    public int CompareTo( object p_Other )
    {
        if( p_Other.GetType() != typeof( CProductEntry ) )
        {
            throw new Exception( "CProductEntry compared to invalid type \"" + p_Other.GetType() + "\"" );
        }

        string strName = this.strName.ToUpper();
        string strOther = ( p_Other as CProductEntry ).strName.ToUpper();
        return string.Compare( strName, strOther, StringComparison.Ordinal );
    }

    /// <summary>
    /// An entry needs a non-empty PID, name and description. Subclass overrides add their own
    /// checks and then defer to this one.
    /// </summary>
    public virtual bool fGoodData()
    {
        if( string.IsNullOrEmpty( DocID ) )
        {
            return false;
        }
		
        if( string.IsNullOrEmpty( strName ) )
        {
            return false;
        }
		
        if( string.IsNullOrEmpty( strDescription ) )
        {
            return false;
        }
		
        return true;
    }
	
    /// <summary>
    /// Returns the live object, so changes made through it show up in this entry.
    /// </summary>
    public JSONObject ToJSON()
    {
        return m_JSONObject;
    }

    // Release window is within current time window.
    public bool fWithinWindow
    {
        // GetAge is start minus now, so it turns negative once the release date has passed;
        // negating and flooring it gives whole days since release. With the default 365-day
        // window, a product released 10.5 days ago gives 10 and is inside the window, while one
        // released 2 days from now gives -2 and is outside.
        get
        {
            // Check if the days elapsed is within the window.
            int nDaysElapsed = (int)Mathf.Floor( (float)-GetAge.TotalDays );
            return nDaysElapsed >= 0 && nDaysElapsed < unReleaseWindow;
        }
    }
    
    public System.TimeSpan GetAge
    {
        get
        {
            // Grab todays date and the products start date.
            System.DateTime Now = System.DateTime.Now;
            // The year, month and day getters clamp their values, so this constructor always
            // receives a valid date. The comparison uses local time.
            System.DateTime Start = new System.DateTime( (int)unReleaseYear, (int)unReleaseMonth, (int)unReleaseDay );
            System.TimeSpan Elapsed = Start - Now;
            return Elapsed;
        }
    }

    public string DocID
    {
        get
        {
            return m_JSONObject.Get( "PID", string.Empty );
        }
        
        set
        {
            m_JSONObject.SetField( "PID", value );
        }
    }

    public Texture2D BackgroundImage { get; protected set; }

    public virtual bool fAvailable
    {
        get
        {
            // Check for an available flag.
            if( m_JSONObject.HasField( "FA" ) )
            {
                // An explicit FA value overrides the release window in either direction.
                return m_JSONObject.Get( "FA", false );
            }
            
            // Default to the release window.
            return fWithinWindow;
        }
    }
    
    public virtual string strName
    {
        get
        {
            return m_JSONObject.Get( "PN", string.Empty );
        }
    }

    public virtual string strDescription
    {
        get
        {
            // Each [R] marker in PD becomes a newline.
            return m_JSONObject.Get( "PD", string.Empty ).Replace( "[R]", "\n" );
        }
    }

    public virtual string strCategory
    {
        get
        {
            return m_JSONObject.Get( "CAT", string.Empty );
        }
    }    
    
    public virtual uint unMaxScore
    {
        get
        {
            return m_JSONObject.Get( "MS", (uint)50 );
        }
    }

    /// <summary>
    /// QS is parsed again on every read, so each access builds new CQuestionInfo objects, and their
    /// constructors start image downloads again.
    /// </summary>
    public List<CQuestionInfo> lstAvailableQuestions
    {
        get
        {
            // Create our questions container.
            List<CQuestionInfo> Questions = new List<CQuestionInfo>();

            // Parse the QS field for Questions.
            JSONObject jQuestions = m_JSONObject.Get( "QS", new JSONObject( JSONObject.Type.ARRAY ) );
            for( int ii = 0; ii < jQuestions.list.Count; ii++ )
            {
                // Create a Question.
                CQuestionInfo Question = new CQuestionInfo( jQuestions.list[ ii ] );

                // Ensure it is a good question.
                if( Question.fGoodData() )
                {
                    // Add the question.
                    Questions.Add( Question );
                }
                else
                {
                    Debug.LogWarning( "Question Has Bad Data so skipping - " + strName + ":" + Question.strQuestion );
                }
            }
            
            return Questions;
        }
    }

    // Number of days from the Product Release date that the quiz is valid.
    public virtual uint unReleaseWindow
    {
        get
        {
            return m_JSONObject.Get( "RW", (uint)365 );
        }
    }
    
    // Starting Date of the Product.
    public virtual uint unReleaseYear
    {
        get
        {
            // The clamp keeps the year inside the 1 to 9999 range that DateTime accepts.
            return (uint)Mathf.Clamp( m_JSONObject.Get( "RDY", (uint)2014 ), 1, 9999 );
        }
    }
    
    // Starting Date of the Product.
    public virtual uint unReleaseMonth
    {
        get
        {
            return (uint)Mathf.Clamp( m_JSONObject.Get( "RDM", (uint)1 ), 1, 12 );
        }
    }
    
    // Starting Date of the Product.
    public virtual uint unReleaseDay
    {
        get
        {
            // Clamped to the length of the stored month: RDD 31 with RDM 2 in 2014 gives 28.
            return (uint)Mathf.Clamp( m_JSONObject.Get( "RDD", (uint)1 ), 1, System.DateTime.DaysInMonth( (int)unReleaseYear, (int)unReleaseMonth ) ); 
        }
    }
    
    public virtual uint unMaxAttempts
    {
        get
        {
            return m_JSONObject.Get( "MA", (uint)3 );
        }
    }

    public virtual string strBackgroundURL 
    {
        get
        {
            return m_JSONObject.Get( "IMG", string.Empty );
        }
    }
    
    /// <summary>
    /// Does nothing when IMG is empty. After a failed first attempt it logs the error and tries
    /// once more with 0 instead of 0.025 as the last argument. fIsLoadingBG is cleared on success
    /// or on the second failure.
    /// </summary>
    public virtual void vLoadBG()
    {
        if( ! string.IsNullOrEmpty( strBackgroundURL ) )
        {
            fIsLoadingBG = true;
            CNetworkManager.vDownloadAndSaveImageFromURL( 
                strBackgroundURL,
				delegate( Texture2D p_Texture )
                {
                    BackgroundImage = p_Texture;
                    fIsLoadingBG = false;
                },
				delegate( string p_strError )
				{
					Debug.LogWarning( p_strError );
					
					// Attempt to download without using the cache.
					CNetworkManager.vDownloadAndSaveImageFromURL(
                        strBackgroundURL,
			            delegate( Texture2D p_Texture )
                        {
                            BackgroundImage = p_Texture;
                            fIsLoadingBG = false;
                        },
			            delegate( string p_strError2 )
			            {
					        fIsLoadingBG = false;
				        },
                        strName, 0.0f );
				},
                strName, 0.025f );
        }
    }
    
    /// <summary>
    /// Only drops the reference; nothing here destroys the texture itself.
    /// </summary>
    public virtual void vUnloadBG()
    {
        if( BackgroundImage != null )
        {
            BackgroundImage = null;
        }
    }

    public bool fIsLoadingBG
    {
        get;
        protected set;
    }
}
