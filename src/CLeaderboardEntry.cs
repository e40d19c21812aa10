/// <summary>
/// Tells how close a leaderboard entry is to the user held in CNetworkManager.UserInfo, at four
/// widening scopes: store, area, region and nation. Each scope returns false when that user info is
/// null. Otherwise it returns true if the next narrower scope matches, so a store match also counts
/// as an area, region and nation match.
/// </summary>
public class CLeaderboardEntry :
    CUserInfo
{
    public bool fStore
    {
        get
        {
            if (CNetworkManager.UserInfo == null)
                return false;

            if (CNetworkManager.UserInfo.strStoreName == strStoreName &&
                CNetworkManager.UserInfo.strStoreNumber == strStoreNumber)
                return true;

            return false;
        }
    }

    public bool fArea
    {
        get
        {
            if (CNetworkManager.UserInfo == null)
                return false;

            if (fStore)
                return true;

            // Area compares city, state and country together, so the same city name in another
            // state fails this test.
            if (CNetworkManager.UserInfo.strCity == strCity &&
                CNetworkManager.UserInfo.strState == strState &&
                CNetworkManager.UserInfo.strCountry == strCountry)
                return true;

            return false;
        }
    }

    public bool fRegion
    {
        get
        {
            if (CNetworkManager.UserInfo == null)
                return false;

            if (fArea)
                return true;

            if (CNetworkManager.UserInfo.strState == strState &&
                CNetworkManager.UserInfo.strCountry == strCountry)
                return true;

            return false;
        }
    }

    public bool fNation
    {
        get
        {
            if (CNetworkManager.UserInfo == null)
                return false;

            if (fRegion)
                return true;

            if (CNetworkManager.UserInfo.strCountry == strCountry)
                return true;

            return false;
        }
    }

    public CLeaderboardEntry()
        :
        base()
    {
    }

    /// <summary>
    /// Both JSON constructors hand everything to CUserInfo, so the scope checks read the same keys
    /// as the user's own profile.
    /// </summary>
    public CLeaderboardEntry(string p_strJSON) :
        base(p_strJSON)
    {
    }

    public CLeaderboardEntry(JSONObject p_JSON)
        :
        base(p_JSON)
    {
    }
}
