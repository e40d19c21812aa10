/*
 * Drives the login scene through script commands that fill the username and password inputs, call
 * the login handler and then wait for the menu, an error popup or the login screen. The tests
 * check what is stored in player prefs depending on the two save toggles, what logout clears, and
 * that register, account, redeem, help and results actions reach their targets. vLogin and
 * vWaitForMenu are the shared steps, and vWaitForMenu also waits until the scene transition has
 * left the screen, so the next command runs after it.
 */
using UnityEngine;
using Xunit;

public class CLoginTests : CAppTest
{
    void vLogin(string p_strUser, string p_strPassword)
    {
        // Both inputs are set before the call, so the handler sees the two values given here.
        vRun("set LoginUsernameInput " + p_strUser, "set LoginPasswordInput " + p_strPassword, "call Login vLogin");
    }

    void vWaitForMenu()
    {
        vWaitUntil(delegate { return fOnScreen<CMenuScreen>() && !fOnScreen<SMTransition>(); });
    }

    [Fact]
    public void RightLoginOpensTheMenuAndKeepsTheChosenPrefs()
    {
        vToLogin();
        vLogin("mara.quill", "quill-417");
        // Right after the call the wait popup shows "Logging in...", and it has closed by the time
        // the menu is on screen.
        Assert.Equal("Logging in...", strText("+ P0: Please Wait/BodyLabel"));
        vWaitUntil(fOnScreen<CMenuScreen>);
        Assert.False(fExists("+ P0: Please Wait"));
        Assert.Equal("mara.quill", CNetworkManager.UserInfo.strUsername);
        Assert.Equal("mara.quill", PlayerPrefs.GetString("username"));
        Assert.Equal("quill-417", PlayerPrefs.GetString("password"));
        // Sent in the request's body, so the logged address holds no password.
        Assert.False(fLogged("quill-417"));
    }

    [Fact]
    public void WrongPasswordOrEmptyFieldsEndInAnErrorPopup()
    {
        vToLogin();
        // Wrong password, both fields empty and an empty password all end in the same "Error 101"
        // popup with one OK button and no user info. Pressing the button closes it, so the loop
        // can try again on the same login screen.
        foreach (string[] t_astrTry in new string[][] { new string[] { "mara.quill", "wrong" }, new string[] { "", "" }, new string[] { "mara.quill", "" } })
        {
            vLogin(t_astrTry[0], t_astrTry[1]);
            vWaitUntil(delegate { return fExists("+ P1: Error 101"); });
            Assert.Equal("Unknown username or wrong password.", strText("+ P1: Error 101/BodyLabel"));
            Assert.Equal("OK", strText("+ P1: Error 101/Button1Label"));
            Assert.False(fExists("+ P0: Please Wait"));
            Assert.Null(CNetworkManager.UserInfo);
            vRun("call \"+ P1: Error 101\" vButton1");
            Assert.False(fExists("+ P1: Error 101"));
        }
        Assert.True(fOnScreen<CLoginScreen>());
        Assert.False(PlayerPrefs.HasKey("username"));
    }

    [Fact]
    public void SaveTogglesDecideWhatIsKeptAndFilledIn()
    {
        vToLogin();
        // After this call the save_username pref reads 1 and the save-password widget is hidden at
        // alpha 0; a login in this state stores neither username nor password.
        vRun("call Login vSaveUsername SaveUsernameToggle");
        Assert.Equal(1, PlayerPrefs.GetInt("save_username"));
        Assert.Equal(0f, Find("SavePasswordWidget").GetComponent<UIWidget>().alpha);
        vLogin("mara.quill", "quill-417");
        vWaitForMenu();
        Assert.False(PlayerPrefs.HasKey("username") || PlayerPrefs.HasKey("password"));

        // Username kept, password not; the next login screen fills in what was kept.
        vRun("load scn_Login", "call Login vSaveUsername SaveUsernameToggle", "call Login vSavePassword SavePasswordToggle");
        Assert.Equal(1f, Find("SavePasswordWidget").GetComponent<UIWidget>().alpha);
        Assert.Equal(1, PlayerPrefs.GetInt("save_password"));
        vLogin("mara.quill", "quill-417");
        vWaitForMenu();
        Assert.Equal("mara.quill", PlayerPrefs.GetString("username"));
        Assert.False(PlayerPrefs.HasKey("password"));
        vRun("load scn_Login");
        Assert.Equal("mara.quill", Find("LoginUsernameInput").GetComponent<UIInput>().value);
        Assert.Equal("", Find("LoginPasswordInput").GetComponent<UIInput>().value);
        Assert.True(Find("SaveUsernameToggle").GetComponent<UIToggle>().value);
        Assert.False(Find("SavePasswordToggle").GetComponent<UIToggle>().value);

        // A kept password is forgotten as soon as either save is turned off.
        foreach (string t_strToggle in new string[] { "vSavePassword SavePasswordToggle", "vSaveUsername SaveUsernameToggle" })
        {
            // Each pass reloads the login scene and flips only the password toggle, so the login
            // stores the password; flipping either toggle on the next login screen deletes it at
            // once, before any login.
            vRun("load scn_Login", "call Login vSavePassword SavePasswordToggle");
            vLogin("mara.quill", "quill-417");
            vWaitForMenu();
            Assert.Equal("quill-417", PlayerPrefs.GetString("password"));
            vRun("load scn_Login", "call Login " + t_strToggle);
            Assert.False(PlayerPrefs.HasKey("password"));
        }
    }

    [Fact]
    public void LogoutGoesBackToLoginAndForgetsTheSavedPassword()
    {
        vToMenu();
        Assert.Equal("quill-417", PlayerPrefs.GetString("password"));
        // Logout returns to the login screen, clears the user info and the stored password, and
        // leaves the username filled in.
        vRun("call Menu vLogoutPressed");
        vWaitUntil(delegate { return fOnScreen<CLoginScreen>() && !fOnScreen<CMenuScreen>(); });
        Assert.Null(CNetworkManager.UserInfo);
        Assert.False(PlayerPrefs.HasKey("password"));
        Assert.Equal("mara.quill", Find("LoginUsernameInput").GetComponent<UIInput>().value);
        Assert.Equal("", Find("LoginPasswordInput").GetComponent<UIInput>().value);
    }

    [Fact]
    public void RegisterAccountRedeemAndHelpOpenTheirPages()
    {
        vToLogin();
        // In the test run each OpenURL call is written to the log, which is what these checks
        // read.
        vRun("call Login vRegister");
        Assert.True(fLogged("OpenURL: https://quiz.example/register"));
        vToMenu();
        vRun("call Menu vAccountPressed", "call Menu vRedeemPointsPressed", "call Menu vHelpPressed");
        Assert.True(fLogged("OpenURL: https://quiz.example/account"));
        Assert.True(fLogged("OpenURL: https://quiz.example/redeem"));
        Assert.True(fLogged("OpenURL: https://quiz.example/help"));
    }

    [Fact]
    public void AccountScreenBackOpensTheMenuAndResultsHitsTheMissingScene()
    {
        vToMenu();
        vRun("load scn_Account", "call Account vBack");
        vWaitForMenu();
        Assert.False(fOnScreen<CAccountScreen>());
        // Results asks for scn_Completed, which cannot be loaded; after the three-second wait the
        // error is in the log and the account screen is still shown.
        vRun("load scn_Account", "call Account vResults", "wait 3");
        Assert.True(fLogged("Scene 'scn_Completed' couldn't be loaded"));
        Assert.True(fOnScreen<CAccountScreen>());
    }
}
