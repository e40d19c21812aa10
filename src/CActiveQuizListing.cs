/*
 * Fills one quiz row from a CProductEntry: its name, a shortened description, its maximum points,
 * and a played or unplayed state fetched asynchronously from CNetworkManager. vUpdateEnabled later
 * shows or hides the row for the menu's current category, and vBeginPressed hands the row to
 * CMenuScreen. vSetEntry must run first, because both later methods read Registry.
 */
using System;
using UnityEngine;
//File Version: v0.0.0

public class CActiveQuizListing : CBaseComponent
{
    public UISprite TypeSprite;
    public UILabel NameLabel;
    public UILabel DescriptionLabel;
    public UILabel PointsLabel;
    public UIWidget UnplayedButton;
    public UIWidget PlayedButton;
    public UISprite PlayedSprite;
    public UILabel PlayedCount;

    public CProductEntry Registry { get; private set; }

    public void vSetEntry(CProductEntry p_Registry)
    {
        Registry = p_Registry;

        NameLabel.text = Registry.strName;

        // The lookup is asynchronous, so the buttons and PlayedCount change later, and the
        // callbacks read Registry as it is at that moment.
        CNetworkManager.vGetQuizResults(Registry.strName, delegate(CQuizResults p_Results, int p_nCount)
        {
            if (p_nCount >= Registry.unMaxAttempts)
            {
                PlayedCount.text = "[FF0000]X[-]";
            }
            else
            {
                // Shows the remaining attempts: a maximum of 3 with 1 result gives "2". At or past
                // the maximum, a red X in NGUI colour markup is shown instead.
                PlayedCount.text = (Registry.unMaxAttempts - p_nCount).ToString();
            }

            UnplayedButton.gameObject.SetActive(false);
            PlayedButton.gameObject.SetActive(true);
            PlayedSprite.gameObject.SetActive(true);

        },
        delegate(string p_Header, string p_Error)
        {
            // On any error, the row shows the unplayed button and hides the played state.
            UnplayedButton.gameObject.SetActive(true);
            PlayedButton.gameObject.SetActive(false);
            PlayedSprite.gameObject.SetActive(false);
        });

        if (Registry.strDescription.Length <= 175)
        {
            DescriptionLabel.text = Registry.strDescription;
        }
        else
        {
            // Descriptions longer than 175 characters are cut to 175 and get "..." added, so a
            // 200-character description becomes 178 characters.
            DescriptionLabel.text = Registry.strDescription.Substring(0, 175) + "...";
        }

        PointsLabel.text = Registry.unMaxScore.ToString();
        
        _gameobject.name = (Registry.strName.Length > 10 ? Registry.strName.Substring(0, 10) : Registry.strName);
    }

    public void vUpdateEnabled()
    {
        if (
            CMenuScreen.CurrentCategory 
            == CMenuScreen.ECategory.All)
        {
            _gameobject.SetActive(true);
        }
        else
        {
            // This is a substring match of the enum name against the category string, so one
            // category string can list several names.
            _gameobject.SetActive(Registry.strCategory.Contains(
                CMenuScreen.CurrentCategory.ToString()));
        }

    }

    public void vBeginPressed()
    {
        CMenuScreen.Instance.vSelectQuiz(this);
    }
}
