/*
 * Drives the popup classes through the test host. vOpen opens a one-, two- or three-button popup
 * whose close callback stores the pressed button's index in m_nAnswer, then runs a frame so the
 * popup exists. Popups are found by object name: "+ P", the button count, ": " and the header,
 * with "PL" for the list popup and "P0" for a popup without buttons. The list popup answers with
 * the chosen text through m_strAnswer instead of an index.
 */
using System.Collections.Generic;
using Xunit;

public class CPopupTests : CAppTest
{
    int m_nAnswer;
    string m_strAnswer;

    void vOpen(int p_nButtons, string p_strHeader)
    {
        // Reset so an answer left over from the previous popup cannot satisfy the next check.
        m_nAnswer = 0;
        Callback<int> t_cbClosed = delegate(int p_nIndex) { m_nAnswer = p_nIndex; };
        switch (p_nButtons)
        {
            case 1:
                CPopupOne.vOpen(p_strHeader, "Body one", "Yes", t_cbClosed, true);
                break;
            case 2:
                CPopupTwo.vOpen(p_strHeader, "Body two", "Yes", "No", t_cbClosed);
                break;
            default:
                CPopupThree.vOpen(p_strHeader, "Body three", "Yes", "No", "Maybe", t_cbClosed);
                break;
        }
        // Runs a frame so the popup has built its labels before the caller reads them.
        vRun("wait 0.1");
    }

    [Fact]
    public void ButtonPopupsShowTheirTextsAndAnswerWithTheButtonsNumber()
    {
        vRun("wait 0.1");
        string[] t_astrLabels = { "Button1Label", "ButtonLabel2", "ButtonLabel3" };
        string[] t_astrButtons = { "Yes", "No", "Maybe" };
        string[] t_astrBodies = { "Body one", "Body two", "Body three" };
        for (int t_nButtons = 1; t_nButtons <= 3; t_nButtons++)
        {
            // For example, two buttons give "+ P2: Head2".
            string t_strName = "+ P" + t_nButtons + ": Head" + t_nButtons;
            for (int t_nPress = 1; t_nPress <= t_nButtons; t_nPress++)
            {
                // Each press closes the popup, so it is reopened for every button.
                vOpen(t_nButtons, "Head" + t_nButtons);
                Assert.Equal("Head" + t_nButtons, strText(t_strName + "/HeaderLabel"));
                Assert.Equal(t_astrBodies[t_nButtons - 1], strText(t_strName + "/BodyLabel"));
                for (int i = 0; i < t_nButtons; i++)
                {
                    Assert.Equal(t_astrButtons[i], strText(t_strName + "/" + t_astrLabels[i]));
                }
                // Buttons answer with their 1-based number: vButton2 on a two-button popup must
                // give 2.
                vRun("call \"" + t_strName + "\" vButton" + t_nPress);
                Assert.Equal(t_nPress, m_nAnswer);
                Assert.False(fExists(t_strName));
            }
        }
        Assert.True(fLogged("[Audio] play 'OpenSound'"));
    }

    [Fact]
    public void ListPopupShowsItsOptionsAndAnswersWithTheChosenText()
    {
        vRun("wait 0.1");
        // The empty option is skipped, leaving two rows in OptionTable.
        CPopupList.vOpen("Pick", "Pick one.", new List<string>() { "Alpha", "", "Beta" }, delegate(string p_strText) { m_strAnswer = p_strText; });
        vRun("wait 0.1");
        Assert.Equal("Pick one.", strText("+ PL: Pick/BodyLabel"));
        Assert.True(fExists("Alpha") && fExists("Beta"));
        Assert.Equal(2, Find("OptionTable").transform.childCount);
        vRun("call \"+ PL: Pick\" vSelectOption Beta");
        Assert.Equal("Beta", m_strAnswer);
        Assert.False(fExists("+ PL: Pick"));
    }

    [Fact]
    public void EscapeCancelsEachPopupWithMinusOneOrEmptyText()
    {
        vRun("wait 0.1");
        for (int t_nButtons = 1; t_nButtons <= 3; t_nButtons++)
        {
            vOpen(t_nButtons, "Esc");
            // Escape closes any button popup with -1.
            vRun("key Escape");
            Assert.Equal(-1, m_nAnswer);
            Assert.False(fExists("+ P" + t_nButtons + ": Esc"));
        }
        CPopupList.vOpen("Esc", "", new List<string>() { "Alpha" }, delegate(string p_strText) { m_strAnswer = p_strText; });
        CPopup.vOpen("Wait", "No buttons");
        // A single Escape after the wait must close both the list popup, which answers an empty
        // string, and the popup without buttons.
        vRun("wait 0.1", "key Escape");
        Assert.Equal(string.Empty, m_strAnswer);
        Assert.False(fExists("+ PL: Esc") || fExists("+ P0: Wait"));
    }
}
