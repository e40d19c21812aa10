/*
 * Fills one leaderboard row from a CLeaderboardEntry and passes clicks to an optional callback
 * supplied with the entry.
 */
using UnityEngine;
//File Version: v0.0.0

public class CLeaderboardListing : CBaseComponent
{
    public UILabel ScoreLabel;
    public UILabel NameLabel;
    public UILabel StoreLabel;
    public UILabel LocationLabel;

    public CLeaderboardEntry Entry { get; private set; }

    private Callback<CLeaderboardEntry> m_Callback;

    public void vSetEntry(CLeaderboardEntry p_Entry, Callback<CLeaderboardEntry> p_Callback = null)
    {
        Entry = p_Entry;
        m_Callback = p_Callback;
        ScoreLabel.text = Entry.unLifetimePoints.ToString();
        NameLabel.text = Entry.strUsername;
        StoreLabel.text = Entry.strStoreName + " " + Entry.strStoreNumber;
        LocationLabel.text = Entry.strCity + ", " + Entry.strState;

        // Subtracting from uint.MaxValue and padding to 10 digits makes ascending name order list
        // the highest points first; 100 points gives 4294967195. Ties are ordered by username.
        name = (uint.MaxValue - Entry.unLifetimePoints).ToString("D10") + "_" + Entry.strUsername;

        _gameobject.SetActive(true);
    }

    public void OnClick()
    {
        Debug.Log(name + "->CLeaderboardListing.OnClick()");

        // With no callback set, a click only logs.
        if (m_Callback != null)
        {
            m_Callback(Entry);
        }
    }
}
