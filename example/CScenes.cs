// The host's table of scenes and resources, in place of the Unity scenes and prefabs: which components each
// object holds and the few inspector values the code cannot do without. Component references are filled by
// the engine stand-in (UnityEngine.Engine); this table says only what differs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The builders only register by name; nothing is built until Engine loads a scene or resource.
/// </summary>
public static class CScenes
{
    /// <summary>
    /// The scene CHost loads first; its objects carry the settings and services the later scenes
    /// use.
    /// </summary>
    public const string FIRST_SCENE = "scn_Start";

    public static void vRegister()
    {
        Engine.RegisterScene(FIRST_SCENE, vBuildStart);
        // The splash screen names scn_Login as its next scene.
        Engine.RegisterScene("scn_Splash", delegate { BuildScreen("Splash", typeof(CSplashScreen)).GetComponent<CSplashScreen>().NextScene = "scn_Login"; });
        Engine.RegisterScene("scn_Login", delegate { BuildScreen("Login", typeof(CLoginScreen)); });
        Engine.RegisterScene("scn_Menu", vBuildMenu);
        Engine.RegisterScene("scn_QuizWrapper", vBuildQuizWrapper);
        Engine.RegisterScene("scn_Account", delegate { BuildScreen("Account", typeof(CAccountScreen)); });

        // Popups are loaded by these resource paths; each request calls the delegate for a fresh
        // prefab.
        Engine.RegisterResource("Popup/None", delegate { return BuildPopup<CPopup>("Popup"); });
        Engine.RegisterResource("Popup/One", delegate
        {
            GameObject t_Prefab = BuildPopup<CPopupOne>("PopupOne");
            t_Prefab.GetComponent<CPopupOne>().DefaultButtonText = "OK";
            return t_Prefab;
        });
        Engine.RegisterResource("Popup/Two", delegate { return BuildPopup<CPopupTwo>("PopupTwo"); });
        Engine.RegisterResource("Popup/Three", delegate { return BuildPopup<CPopupThree>("PopupThree"); });
        Engine.RegisterResource("Popup/List", BuildPopupList);
        Engine.RegisterResource("Transitions/LoadingTransition", delegate
        {
            GameObject t_Prefab = Engine.BuildPrefab("LoadingTransition", typeof(CSonyTransition));
            t_Prefab.GetComponent<CSonyTransition>().LoadingSound = new AudioClip("LoadingSound", 1f);
            return t_Prefab;
        });
        Engine.RegisterResource("Transitions/SMFadeTransition", delegate { return Engine.BuildPrefab("SMFadeTransition", typeof(SMTransition)); });
        // Transitions that name no prefab use the loading transition registered above.
        SMSceneManager.DefaultTransitionPrefab = "Transitions/LoadingTransition";
    }

    static string strSetting(string p_strName, string p_strDefault)
    {
        // Only an unset variable falls back to the default; a variable set to an empty string is
        // returned as it is.
        return Environment.GetEnvironmentVariable(p_strName) ?? p_strDefault;
    }

    static void vBuildStart()
    {
        Engine.Build("AutoLoad", null, typeof(CAutoLoad)).GetComponent<CAutoLoad>().LoadScene = "scn_Splash";

        CGlobals t_Globals = Engine.Build("Globals", null, typeof(CGlobals)).GetComponent<CGlobals>();
        // The name lists are read from a Data folder beside the program. A missing file throws
        // from File.ReadAllText, and the start scene stops building there.
        string t_strData = Path.Combine(AppContext.BaseDirectory, "Data");
        t_Globals.FirstNamesFile = new TextAsset(File.ReadAllText(Path.Combine(t_strData, "FirstNames.txt")));
        t_Globals.LastNamesFile = new TextAsset(File.ReadAllText(Path.Combine(t_strData, "LastNames.txt")));
        t_Globals.CityNamesFile = new TextAsset(File.ReadAllText(Path.Combine(t_strData, "CityNames.txt")));
        t_Globals.StateNamesFile = new TextAsset(File.ReadAllText(Path.Combine(t_strData, "StateNames.txt")));
        t_Globals.DefaultBackSound = new AudioClip("DefaultBackSound", 1f);

        CNetworkManager t_Network = Engine.Build("NetworkManager", null, typeof(CNetworkManager)).GetComponent<CNetworkManager>();
        // Each URL can be replaced through its environment variable, so a run can point at another
        // server without code changes.
        t_Network.RegistrationURL = strSetting("QUIZ_REGISTRATION_URL", "https://quiz.example/register");
        t_Network.AccountURL = strSetting("QUIZ_ACCOUNT_URL", "https://quiz.example/account");
        t_Network.RedeemURL = strSetting("QUIZ_REDEEM_URL", "https://quiz.example/redeem");
        t_Network.HelpURL = strSetting("QUIZ_HELP_URL", "https://quiz.example/help");

        CMusicBox t_Music = Engine.Build("MusicBox", null, typeof(CMusicBox)).GetComponent<CMusicBox>();
        // Two tracks of 30 s each.
        t_Music.Tracks = new List<AudioClip>() { new AudioClip("Track1", 30f), new AudioClip("Track2", 30f) };
    }

    // A screen scene: a camera, and a UI root holding the screen's object.
    static GameObject BuildScreen(string p_strName, Type p_Screen)
    {
        // Each screen scene builds its own camera and UI root. The screen object is the root's
        // child, so its path is UIRoot/<name>.
        Engine.Build("Camera", null, typeof(CPlatformCameraManager));
        GameObject t_Root = Engine.Build("UIRoot", null, typeof(CPlatformScaler));
        return Engine.Build(p_strName, t_Root.transform, p_Screen);
    }

    static void vBuildMenu()
    {
        CMenuScreen t_Menu = BuildScreen("Menu", typeof(CMenuScreen)).GetComponent<CMenuScreen>();
        // The tournament panel holds its labels and icon.
        foreach (Component t_Part in new Component[] { t_Menu.TournamentNameLabel, t_Menu.TournamentImage, t_Menu.TournamentPrizeLabel, t_Menu.TournamentTimeLabel })
        {
            // Moving the parts under TournamentWidget makes them follow its active state and puts
            // their paths under the widget.
            t_Part.transform.SetParent(t_Menu.TournamentWidget.transform);
        }
        // The leaderboard filters, wired to vShow*Leaderboard in the scene.
        foreach (string t_strFilter in new string[] { "StoreToggle", "AreaToggle", "RegionToggle", "NationToggle" })
        {
            // Built as children of the menu, so their paths are UIRoot/Menu/StoreToggle and so on,
            // which a call command can name.
            Engine.Build(t_strFilter, t_Menu.transform, typeof(UIToggle));
        }
        vHide(t_Menu.ChallengePrefab, t_Menu.ListingPrefab, t_Menu.TeammateEntryPrefab, t_Menu.LeaderboardEntryPrefab,
              t_Menu.OpenChallengePrefab, t_Menu.YourChallengePrefab, t_Menu.OldChallengePrefab);
    }

    static void vBuildQuizWrapper()
    {
        CQuizControl t_Quiz = BuildScreen("Quiz", typeof(CQuizControl)).GetComponent<CQuizControl>();
        foreach (CBaseQuestion t_Question in new CBaseQuestion[] { t_Quiz.StandardPrefab, t_Quiz.MultiplePrefab, t_Quiz.SortPrefab, t_Quiz.ImagePrefab })
        {
            t_Question.CorrectSound = new AudioClip("CorrectSound", 1f);
            t_Question.IncorrectSound = new AudioClip("IncorrectSound", 1f);
            // Each answer's label and check mark sit on its button.
            for (int i = 0; i < t_Question.AnswerButtons.Count; i++)
            {
                t_Question.AnswerLabels[i].transform.SetParent(t_Question.AnswerButtons[i].transform);
                t_Question.AnswerChecks[i].transform.SetParent(t_Question.AnswerButtons[i].transform);
            }
        }
        // The sort question's answers are ordered by the player inside its table.
        foreach (UIToggle t_Answer in t_Quiz.SortPrefab.AnswerButtons)
        {
            // Runs after the loop above, so each sort answer moves into SortTable with its label
            // and check already on it.
            t_Answer.transform.SetParent(t_Quiz.SortPrefab.SortTable.transform);
        }
        vHide(t_Quiz.StandardPrefab, t_Quiz.MultiplePrefab, t_Quiz.SortPrefab, t_Quiz.ImagePrefab,
              t_Quiz.Results.StandardPrefab, t_Quiz.Results.MultiplePrefab, t_Quiz.Results.SortPrefab, t_Quiz.Results.ImagePrefab);
    }

    /// <summary>
    /// T must be the component type built, or GetComponent&lt;T&gt; finds nothing to give an
    /// OpenSound.
    /// </summary>
    static GameObject BuildPopup<T>(string p_strName) where T : CPopup
    {
        GameObject t_Prefab = Engine.BuildPrefab(p_strName, typeof(T));
        t_Prefab.GetComponent<T>().OpenSound = new AudioClip("OpenSound", 1f);
        return t_Prefab;
    }

    static GameObject BuildPopupList()
    {
        GameObject t_Prefab = BuildPopup<CPopupList>("PopupList");
        UIWidget t_Option = t_Prefab.GetComponent<CPopupList>().OptionPrefab;
        // The event trigger lets an option serve as vCall's source; the label child holds the
        // option's text.
        t_Option.gameObject.AddComponent<UIEventTrigger>();
        Engine.Build("Label", t_Option.transform, typeof(UILabel));
        vHide(t_Option);
        return t_Prefab;
    }

    // Templates that the code copies are kept inactive, as in the scenes.
    static void vHide(params Component[] p_aTemplates)
    {
        // Inactive templates are skipped by strScreen but still reachable through FindObject's
        // fallback.
        foreach (Component t_Template in p_aTemplates)
        {
            t_Template.gameObject.SetActive(false);
        }
    }
}
