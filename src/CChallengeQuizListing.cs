/*
 * Fills one challenge row. It shows the other player's name, marks completed challenges as won or
 * lost, decides whether the row is selectable, and encodes a sort key into the GameObject name.
 * OnClick either opens the challenge through CMenuScreen or shows a popup with the scores.
 */
using UnityEngine;
//File Version: v0.0.0

public class CChallengeQuizListing : CBaseComponent
{
    public UILabel NameLabel;
    public UILabel DescriptionLabel;
    public UISprite WinIcon;
    public UISprite LossIcon;

    public CChallengeEntry Challenge { get; private set; }
    public bool fAvailable { get; private set; }

    public void vSetEntry(CChallengeEntry p_Challenge)
    {
        Challenge = p_Challenge;

        DescriptionLabel.text = Challenge.strName;

        if (Challenge.fOutgoing)
        {
            NameLabel.text = Challenge.strRecipient;
        }
        else
        {
            NameLabel.text = Challenge.strChallenger;
        }

        // fake name sort for Outgoing
        string t_strNameKey = string.Empty;
        // Completed is tested before incoming, so a finished incoming challenge gets the "2 "
        // prefix and is not selectable.
        if (Challenge.fCompleted)
        {
            t_strNameKey = "2 ";

            fAvailable = false;

            // The result is decided by comparing the logged-in username with strWinner; any other
            // value shows the loss icon.
            if (CNetworkManager.UserInfo.strUsername == Challenge.strWinner)
            {
                WinIcon.gameObject.SetActive(true);
                LossIcon.gameObject.SetActive(false);
            }
            else
            {
                WinIcon.gameObject.SetActive(false);
                LossIcon.gameObject.SetActive(true);
            }
        }
        else if (Challenge.fIncoming)
        {
            t_strNameKey = "0 ";
            fAvailable = true;
        }
        else
        {
            t_strNameKey = "1 ";
            fAvailable = false;
        }

        // The name is the status prefix plus the age in whole seconds, padded to 15 digits. Names
        // therefore sort by status first (incoming, pending, completed) and then by age. An
        // incoming challenge that is 90 s old gives "0 000000000000090".
        _gameobject.name = t_strNameKey 
            + Mathf.RoundToInt(Mathf.Abs(
                (float) Challenge.GetAge.TotalSeconds)).ToString().PadLeft(15, '0');
    }

    public void OnClick()
    {
        // Only incoming challenges that are not completed are selectable.
        if (fAvailable)
        {
            CMenuScreen.Instance.vSelectChallenge(this);
        }
        else if (Challenge.fCompleted)
        {
            CPopupOne.vOpen("CHALLENGE RESULTS", 
                "The winner is [0972AC]" + Challenge.strWinner
                + "[-]!\n\n" + Challenge.strChallenger + " - "
                + Challenge.nChallengerScore + "\n" + Challenge.strRecipient
                + " - " + Challenge.nRecipientScore,
                string.Empty);
        }
        else
        {
            // Neither selectable nor completed means the game is waiting on the recipient, whose
            // score stays hidden.
            CPopupOne.vOpen("ACTIVE CHALLENGE", 
                "Waiting for [0972AC]" + Challenge.strRecipient 
                + "[-] to complete their turn.\n\n"
                + Challenge.strChallenger + " - " + Challenge.nChallengerScore 
                + "\n" + Challenge.strRecipient + " - ???",
                string.Empty);
        }
    }
}
