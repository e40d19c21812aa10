using System;
using UnityEngine;

/// <summary>
/// Tournament product. The default release window is 14 days, and availability always follows that
/// window.
/// </summary>
public class CTournamentEntry : CProductEntry
{
    public CTournamentEntry()
    {
    }

    public CTournamentEntry( string p_strJSON ) : base( p_strJSON )
    {
    }
    
    public CTournamentEntry( JSONObject p_JSON ) : base( p_JSON )
    {
    }
    
    /// <summary>
    /// Runs from the base constructor, so the icon download starts as soon as the entry is built.
    /// IconImage stays null until it arrives.
    /// </summary>
    protected override void vSetupJSON()
    {
        base.vSetupJSON();

        // Download the image at the icon url.
        if( ! string.IsNullOrEmpty( strIconURL ) )
        {
            CNetworkManager.vDownloadAndSaveImageFromURL(
                strIconURL,
                delegate( Texture2D p_Texture )
				{
                    IconImage = p_Texture;
                },
                delegate( string p_strError )
				{
                    Debug.LogError( p_strError );

					// The retry has no error handler, so a second failure leaves IconImage null.
					CNetworkManager.vDownloadAndSaveImageFromURL(
  						strIconURL,
						delegate( Texture2D p_Texture )
						{
							IconImage = p_Texture;
						},
						null,
                		strName, 0.0f );
				},
                strName, 0.025f );
        }
    }
    
    // Is always available for registration until the end of the release window.
    public override bool fAvailable
    {
        get
        {
            // Grab the current date and the releases start date.
            DateTime Now = DateTime.Now;
            DateTime Start = new DateTime( (int)unReleaseYear, (int)unReleaseMonth, (int)unReleaseDay );
            
            // Grab the days elapsed between now and the start date.
            TimeSpan Elapsed = Now - Start;
            
            // Check if the date is within the window.
            return ( Elapsed.TotalDays < unReleaseWindow  && Elapsed.TotalHours > 0 );
        }
    }

    public string strRemainingTime
    {
        get
        {
            DateTime EndDate = new DateTime( (int)unReleaseYear, (int)unReleaseMonth, (int)unReleaseDay );
            EndDate = EndDate.AddDays( unReleaseWindow );
            TimeSpan Left = EndDate - DateTime.Now;
            
            // TimeSpan has no custom format here, so trim the fractional seconds.
            string strRemainingTime = Left.ToString();
            // For example, "3.04:12:09.1234567" becomes "3.04:12:09".
            strRemainingTime = strRemainingTime.Remove( strRemainingTime.Length - 8 );
            
            return strRemainingTime;
        }
    }

    public Texture2D IconImage { get; protected set; }

    public string strPrize
    {
        get
        {
            return  m_JSONObject.Get( "PZ", string.Empty );
        }
    }
    
    // Shared Icon Image of the Product.
    public string strIconURL
    {
        get
        {
            return m_JSONObject.Get( "ICO", string.Empty );
        }
    }

    public override uint unReleaseWindow
    {
        get
        {
            return m_JSONObject.Get( "RW", (uint)14 );
        }
    }
}
