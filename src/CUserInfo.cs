/*
 * Wraps a player's profile in a JSON object whose short keys back every property, so the same data
 * can be read from a server string, passed on as a JSONObject or written back out with ToString.
 * Getters return a default when a key is absent; only the ID, anonymous mode, points and quiz
 * count have setters. strJoined and strMembershipLength turn the stored join date into display
 * text, and CompareTo orders users by current points, which CLeaderboardEntry inherits.
 */
using System;
using UnityEngine;

public class CUserInfo :
    IComparable
{
    protected JSONObject m_JSONObject = new JSONObject(JSONObject.Type.OBJECT);
    public string strMembershipLength
    {
        get
        {
            string DateText = this.strJoined;
            // strJoined yields "---" when the stored date is missing or unreadable, so that text
            // is passed through instead of parsed.
            if (DateText == "---")
            {
                return DateText;
            }

            // The short date text is parsed back with the current culture, the same culture that
            // produced it.
            DateTime Date = DateTime.Parse(DateText);
            TimeSpan TimeSince = (DateTime.Now - Date);

            // Elapsed time falls into buckets: over 730.5 days gives years, over 30.4375 days
            // months, over one day days and over one hour hours. Examples: 800 days gives "2
            // Years", 400 days "13 Months", 45 days "1 Month", 20 days "20 Days" and 3 hours "3
            // Hours".
            if (TimeSince.TotalDays > (365.25 * 2))
            {
                // We count years by 365.25 to adjust for Leap Years
                int Years = Mathf.RoundToInt((float)TimeSince.TotalDays / 365.25f);

                return Years + ((Years > 1) ? " Years" : " Year");
            }
            else if (TimeSince.TotalDays > 30.4375f)
            {
                int Months = Mathf.RoundToInt((float)TimeSince.TotalDays / 30.4375f);

                return Months + ((Months > 1) ? " Months" : " Month");
            }
            else if (TimeSince.TotalDays > 1)
            {
                int Days = Mathf.RoundToInt((float)TimeSince.TotalDays);

                return Days + ((Days > 1) ? " Days" : " Day");
            }
            else if (TimeSince.TotalHours > 1)
            {
                int Hours = Mathf.RoundToInt((float)TimeSince.TotalHours);

                return Hours + ((Hours > 1) ? " Hours" : " Hour");
            }

            // Anything under an hour, including a join date in the future, lands here.
            return "Just Now";
        }
    }


    public CUserInfo()
    {
        m_JSONObject = new JSONObject(JSONObject.Type.OBJECT);
        vSetupJSON();
    }

    public CUserInfo(string p_strJSON)
    {
        m_JSONObject = new JSONObject(p_strJSON, -2, false, false);
        vSetupJSON();
    }

    public CUserInfo(JSONObject p_JSON)
    {
        // Keeps the given object rather than copying it, so the setters here write into the
        // caller's JSONObject.
        m_JSONObject = p_JSON;
        vSetupJSON();
    }

    protected virtual void vSetupJSON()
    {
    }

    public int CompareTo(object p_Other)
    {
        // Orders ascending by current points, so sorting with CTools.vSort puts the lowest score
        // first.
        uint unUs = unCurrentPoints;
        uint unOther = (p_Other as CUserInfo).unCurrentPoints;
        return unUs.CompareTo(unOther);
    }

    public virtual bool fGoodData()
    {
        // Valid only when both the ID and the username are non-empty.
        if (string.IsNullOrEmpty(UID))
            return false;

        if (string.IsNullOrEmpty(strUsername))
            return false;

        return true;
    }

    public override string ToString()
    {
        return m_JSONObject.ToString(false);
    }

    public virtual JSONObject ToJSON()
    {
        return m_JSONObject;
    }

    public CLeaderboardEntry ToLeaderboardEntry()
    {
        // Round-trips through the JSON text, so the returned entry has its own parsed object and
        // later edits to either side do not affect the other.
        return new CLeaderboardEntry(ToString());
    }

    #region JSON Access Methods

    // Basic Account Information
    public string UID
    {
        get
        {
            return m_JSONObject.Get("UID", string.Empty);
        }
        set
        {
            m_JSONObject.SetField("UID", value);
        }
    }

    public bool fAnonymousMode
    {
        get
        {
            return m_JSONObject.Get("AN", false);
        }
        set
        {
            m_JSONObject.SetField("AN", value);
        }
    }

    public string strUsername
    {
        get
        {
            return m_JSONObject.Get("UN", string.Empty);
        }
    }

    public string strEmail
    {
        get
        {
            return m_JSONObject.Get("EM", string.Empty);
        }
    }

    // Points Information
    public uint unCurrentPoints
    {
        get
        {
            return m_JSONObject.Get("CP", (uint)0);
        }
        set
        {
            m_JSONObject.SetField("CP", value);
        }
    }

    public uint unLifetimePoints
    {
        get
        {
            return m_JSONObject.Get("LP", (uint)0);
        }
        set
        {
            m_JSONObject.SetField("LP", value);
        }
    }

    // Completion Stats
    public uint unQuizCount
    {
        get
        {
            return m_JSONObject.Get("QC", (uint)0);
        }
        set
        {
            m_JSONObject.SetField("QC", value);
        }
    }

    // Store Information
    public string strStoreName
    {
        get
        {
            return m_JSONObject.Get("PN", string.Empty);
        }
    }

    public string strStoreNumber
    {
        get
        {
            return m_JSONObject.Get("SN", string.Empty);
        }
    }

    public string strCity
    {
        get
        {
            return m_JSONObject.Get("CI", string.Empty);
        }
    }

    public string strState
    {
        get
        {
            return m_JSONObject.Get("CS", string.Empty);
        }
    }

    public string strCountry
    {
        get
        {
            return m_JSONObject.Get("CC", string.Empty);
        }
    }

    // Status Information
    public string strJoined
    {
        get
        {
            string JoinDate = m_JSONObject.Get("JD", string.Empty);

            DateTime Joined;

            // TryParse keeps a missing or malformed JD value from throwing; such values show as
            // "---".
            if (DateTime.TryParse(JoinDate, out Joined))
            {
                return Joined.ToShortDateString();
            }

            return "---";
        }
    }
    #endregion
}
