/*
 * Fills a row of labels from a user record and then names the row so that sorting rows by name
 * puts higher lifetime points first.
 */
using UnityEngine;

public class CTeammateListing : CBaseComponent 
{
	public UILabel ScoreLabel;
	public UILabel NameLabel;
	public UILabel QuizzesLabel;
	public UILabel JoinedLabel;
	
	private Callback<CUserInfo> m_Callback;
	
	public CUserInfo Entry
	{
		get;
		private set;
	}
	
	public void vSetEntry(CUserInfo p_Entry, Callback<CUserInfo> p_Callback = null)
	{
		Entry = p_Entry;
		m_Callback = p_Callback;
		
		ScoreLabel.text = Entry.unLifetimePoints.ToString();
		NameLabel.text = Entry.strUsername;
		QuizzesLabel.text = Entry.unQuizCount.ToString();
		JoinedLabel.text = Entry.strJoined;
		
		// For 5 points the name starts with uint.MaxValue-5 = 4294967290, padded to ten digits, so
		// higher scores give smaller strings and sort first.
		name = (uint.MaxValue-Entry.unLifetimePoints).ToString("D10") + "_" + Entry.strUsername;
		
		_gameobject.SetActive(true);
	}
	
	public void OnClick()
	{
		if(m_Callback != null)
		{
			m_Callback(Entry);
		}
	}
	
	//Class: CTeammateListing
}
