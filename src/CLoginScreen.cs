/*
 * Login form that restores saved credentials from PlayerPrefs on Awake, tracks the save toggles,
 * and on vLogin calls CNetworkManager.vLogin while a wait popup is open. On success it stores
 * credentials as the toggles allow and loads the menu. On failure it closes the popup, shows the
 * error and clears the transition latch so the user can try again.
 */
using System;
using UnityEngine;

//File Version: v0.0.0

public class CLoginScreen : CBaseComponent
{
    public UIInput LoginUsernameInput;
    public UIInput LoginPasswordInput;
    public UIToggle SaveUsernameToggle;
    public UIToggle SavePasswordToggle;

    public UIWidget SavePasswordWidget;

    private bool m_fTransitioning = false;

    private string m_strUsername    = string.Empty;
    private string m_strPassword    = string.Empty;
    private bool m_fSaveUsername    = true;
    private bool m_fSavePassword    = true;

    void Awake()
    {
        // The stored flag is inverted: 0 means saving is on, and 0 is also the default when the
        // key is absent. This matches the 0/1 values the toggle handlers write.
        m_fSaveUsername = (0 == PlayerPrefs.GetInt("save_username", 0));
        if (m_fSaveUsername)
            m_strUsername   = PlayerPrefs.GetString("username", string.Empty);

        m_fSavePassword = (0 == PlayerPrefs.GetInt("save_password", 0));
        if (m_fSavePassword)
            m_strPassword   = PlayerPrefs.GetString("password", string.Empty);

        // The password toggle is only visible while username saving is on.
        SavePasswordWidget.alpha    = (m_fSaveUsername ? 1f : 0f);

        LoginUsernameInput.value    = m_strUsername;
        LoginPasswordInput.value    = m_strPassword;
        SaveUsernameToggle.value    = m_fSaveUsername;
        SavePasswordToggle.value    = m_fSavePassword;

        LoginUsernameInput.enabled  = true;
        LoginPasswordInput.enabled  = true;
        SaveUsernameToggle.enabled  = true;
        SavePasswordToggle.enabled  = true;
    }

    public void vUsername()
    {
        // UIInput.current is the NGUI input that raised this change event; vLogin reads both
        // fields again anyway.
        m_strUsername = UIInput.current.value;
    }

    public void vPassword()
    {
        m_strPassword = UIInput.current.value;
    }

    public void vSaveUsername()
    {
        m_fSaveUsername = UIToggle.current.value;
        SavePasswordWidget.alpha = m_fSaveUsername ? 1f : 0f;
        // Turning username saving off also removes the stored password.
        PlayerPrefs.SetInt("save_username", (m_fSaveUsername ? 0 : 1));
        if (!m_fSaveUsername)
            PlayerPrefs.DeleteKey("password");
    }

    public void vSavePassword()
    {
        m_fSavePassword = UIToggle.current.value;
        PlayerPrefs.SetInt("save_password", (m_fSavePassword ? 0 : 1));
        if (!m_fSavePassword)
            PlayerPrefs.DeleteKey("password");
    }

    public void vLogin()
    {
        if (m_fTransitioning)
            return;

        m_strUsername = LoginUsernameInput.value;
        m_strPassword = LoginPasswordInput.value;

        CPopup t_PopupInfo = CPopup.Open("Please Wait", "Logging in...", false);

        Callback<string, string> cbError = delegate(string p_Header, string p_Error)
        {
            if (t_PopupInfo)
                t_PopupInfo.vCancel();

            m_fTransitioning = false;
            CPopupOne.vOpen(p_Header, p_Error, string.Empty, null, false);
        };

        Callback cbSuccess = delegate()
        {
            // The password is only stored when both toggles are on.
            if (m_fSaveUsername)
            {
                PlayerPrefs.SetString("username", m_strUsername);

                if (m_fSavePassword)
                    PlayerPrefs.SetString("password", m_strPassword);
            }
            // Writes the preference changes to disk before the scene changes.
            PlayerPrefs.Save();

            if (t_PopupInfo)
                t_PopupInfo.vCancel();

            CTools.vLoadScene("scn_Menu");
        };

        // The latch is set before the request so that presses during the network call are ignored;
        // in this class only cbError clears it.
        m_fTransitioning = true;
        CNetworkManager.vLogin(m_strUsername, m_strPassword, cbSuccess, cbError);
    }

    public void vRegister()
    {
        CNetworkManager.vRegister();
    }

    public void vBack()
    {
        if (m_fTransitioning)
            return;

        m_fTransitioning = true;

        // Reloads the login scene itself.
        CTools.vLoadScene("scn_Login");
    }
}
