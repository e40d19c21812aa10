using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class CNetworkManager : SingletonComponent<CNetworkManager> 
{
    //
    // Public Constants
    //
    static readonly string URL_GP = System.Environment.GetEnvironmentVariable("QUIZ_GATEWAY_URL") ?? "https://gateway.quizportal.example/mobilegateway/";

    //
    // Global Public Instance Variables
    //
    public string RegistrationURL = string.Empty;
    public string AccountURL = string.Empty;
    public string RedeemURL = string.Empty;
    public string HelpURL = string.Empty;

    //
    // Global Public Static Properties
    //
    public static string strStripUnicode(string p_str)
    {
        return p_str.Replace("\\u0027", "'").Replace("\\u0022", "\"").Replace("\\t", "    ").Replace("\\r", string.Empty).Replace("\\n", "\n").Replace("\\u000A", string.Empty).Replace("\\u000B", "\n")
                    .Replace("\\u000C", "\n").Replace("\\u000D", "\n").Replace("\\u0085", "\n").Replace("\\u2028", "\n").Replace("\\u2029", "\n");
    }
    public static string strStripFolder(string p_str)
    {
        return p_str.Replace(' ', '_').Replace('/', '_').Replace('?', '_').Replace('<', '_').Replace('>', '_').Replace('\\', '_').Replace(':', '_')
                    .Replace('*', '_').Replace('|', '_').Replace('"', '_').Replace('™', '_').Replace('®', '_');
    }
    public static string strReplaceForURL(string p_strURL)
    {
        return p_strURL.Replace("™", "%E2%84%A2").Replace("®", "%C2%AE").Replace(" ", "%20");
    }

    //
    // Public Static Properties
    //

    #region Public Static Properties

	/// <summary>
    /// The current user's information.
    /// </summary>
    public static CUserInfo UserInfo { get; private set; }

    /// <summary>
    /// The available quiz products gathered from the server.
    /// </summary>
    public static List<CProductEntry> Products { get; private set; }

    /// <summary>
    /// The available user-to-user challenges.
    /// </summary>
    public static List<CChallengeEntry> Challenges { get; private set; }

    /// <summary>
    /// This is the current tournament, if any.
    /// </summary>
    public static CTournamentEntry Tournament { get; private set; }

    /// <summary>
    /// This is the current list of tournaments.
    /// </summary>
    public static List<CTournamentEntry> TournamentList { get; private set; }

    /// <summary>
    /// This is the list of teammates.
    /// </summary>
    public static List<CUserInfo> Team { get; private set; }

    /// <summary>
    /// The rankings data of all players in leaderboards for any product.
    /// </summary>
    public static List<CLeaderboardEntry> Leaderboards { get; private set; }

    /// <summary>
    /// The completed results from all the possible quizzes. A key-value where the key is the
    /// quiz results information and the value is the number of attempts by this user.
    /// </summary>
    public static List<KeyValuePair<CQuizResults, int>> QuizResults { get; private set; }

    /// <summary>
    /// The current user's server token.
    /// </summary>
    public static string Token { get; private set; }

    /// <summary>
    /// Returns whether or not the current user is currently logged in.
    /// </summary>
    public static bool fLoggedIn { get { return (UserInfo != null && !string.IsNullOrEmpty(Token)); } }
    #endregion

    //
    // Public Static Methods
    //
	#region Public Static Methods

    /// <summary>
    /// Gets the network identification for the user with the display name.
    /// </summary>
    public static string TeammateID(string p_strName)
    {
        foreach (CUserInfo u in Team)
        { if (u.strUsername == p_strName) { return u.UID; } }
        return string.Empty;
    }
    #endregion

    //
    // Private Initialization
    //
    #region Internal Initialization and Shutdown Methods

    /// <summary>
    /// Called by Unity3D to initialize this object.
    /// </summary>
    void Start()
    {
        UserInfo = new CUserInfo();
        Products = new List<CProductEntry>();
        Challenges = new List<CChallengeEntry>();
        Tournament = null;
        Team = new List<CUserInfo>();
        Leaderboards = new List<CLeaderboardEntry>();
        QuizResults = new List<KeyValuePair<CQuizResults, int>>();
        Token = string.Empty;
    }

    /// <summary>
    /// Called by Unity3D to de-initialize this object.
    /// </summary>
    void OnDestroy()
    {
        if (CNetworkManager.fLoggedIn) { CNetworkManager.vSaveUserData(null, null); }
    }
    #endregion

    //
    // Global Public Static Methods
    //

    #region Login & Logout Methods

    /// <summary>
    /// Sends a login request to the server for the provided username and password.
    /// </summary>
    public static void vLogin(string p_strUsername, string p_strPassword, Callback p_cbSuccess, Callback<string, string> p_cbError)
    {
        string t_strBody = "login=" + WWW.EscapeURL(p_strUsername) + "&password=" + WWW.EscapeURL(p_strPassword);
        Callback<WWW> t_cbResponse = delegate(WWW p_WWW)
        {
            JSONObject t_Data = new JSONObject(strStripUnicode(p_WWW.text));
            t_Data = t_Data.Get("root", new JSONObject(JSONObject.Type.OBJECT)); // 4.3.0
            if (t_Data.HasField("UID") && t_Data.GetField("UID").IsString)
            {
                Token = t_Data.Get("UID", string.Empty); // 4.3.0
                UserInfo = new CUserInfo(t_Data);
                p_cbSuccess();
                Debug.Log("vLogin() -> Successful login! " + t_Data);
            }
            else
            {
                Token = string.Empty;
                UserInfo = null;
                p_cbError("Error " + t_Data.Get("RC", string.Empty), t_Data.Get("RT", "Undefined error."));
                Debug.LogWarning("vLogin() -> Unsuccessful login! " + p_WWW.text);
            }
        };
        Callback<string> t_cbFailure = delegate(string p_strError)
        {
            UserInfo = null;
            JSONObject t_Data = new JSONObject(p_strError);
            p_cbError(t_Data.Get("title", "Login Error"), t_Data.Get("description", p_strError));
            Debug.LogWarning("vLogin() -> Unsuccessful login! " + t_Data);
        };
        CNetworkManager.SendPost(URL_GP + "?r=signin", new Dictionary<string, string>() { { "content-type", "application/x-www-form-urlencoded" } }, t_strBody, t_cbResponse, t_cbFailure);
    }

    /// <summary>
    /// Logs out the current user.
    /// </summary>
    public static void vLogout(Callback p_cbSuccess, Callback<string, string> p_cbError)
    {
        CNetworkManager.vSaveUserData(delegate()
        {
            UserInfo = null;
            PlayerPrefs.DeleteKey("password");
            if (p_cbSuccess != null) { p_cbSuccess(); }
        }, p_cbError);
    }

    #endregion

    #region Public Browser Starting Methods

    /// <summary>
    /// Opens a browser to the Registration webpage.
    /// </summary>
    public static void vRegister()
    {
        Application.OpenURL(CNetworkManager.Instance.RegistrationURL);
    }

    /// <summary>
    /// Opens a browser to the User Account webpage.
    /// </summary>
    public static void vAccount()
    {
        Application.OpenURL(CNetworkManager.Instance.AccountURL);
    }

    /// <summary>
    /// Opens a browser to the Redeem Code webpage.
    /// </summary>
    public static void vRedeem()
    {
        Application.OpenURL(CNetworkManager.Instance.RedeemURL);
    }

    /// <summary>
    /// Opens a browser to the help webpage.
    /// </summary>
    public static void vHelp()
    {
        Application.OpenURL(CNetworkManager.Instance.HelpURL);
    }
    #endregion
    #region Data Setting/Getting Methods

    /// <summary>
    /// Finds a product with the provided name within the available results from the server.
    /// </summary>
    public static CProductEntry productFind(string p_strProductName)
    {
        for (int i = 0; i < Products.Count; i++)
        {
            if (Products[i].strName == p_strProductName) { return Products[i]; }
        }
        return null;
    }

    /// <summary>
    /// Finds a tournament with the provided name within the available results from the server.
    /// </summary>
    public static CTournamentEntry tournamentFind(string p_strProductName)
    {
        for (int i = 0; i < TournamentList.Count; i++)
        {
            if (TournamentList[i].strName == p_strProductName) { return TournamentList[i]; }
        }
        return null;
    }

    /// <summary>
    /// Queries the server for the available product list.
    /// </summary>
    public static void vGetProducts(Callback p_cbSuccess, Callback<string, string> p_cbError)
    {
        if (String.IsNullOrEmpty(Token))
        {
            p_cbError("Server Error", "The current user is not properly logged in and does not have a valid server token.");
            return;
        }
        string t_strURL = URL_GP + "?r=getproducts&z=" + CNetworkManager.Token;
        Callback<WWW> t_cbResponse = delegate(WWW p_WWW)
        {
            Products = new List<CProductEntry>();
            JSONObject t_Data = new JSONObject(CNetworkManager.strStripUnicode(p_WWW.text));
            t_Data = t_Data.Get("root", new JSONObject(JSONObject.Type.OBJECT)); // 4.3.0
            foreach (JSONObject t_jsonProduct in t_Data.list)
            {
                CProductEntry t_Product = new CProductEntry(t_jsonProduct);
                if (t_Product.fGoodData()) {
                    Products.Add(t_Product);
                } else {
                    Debug.LogWarning("Bad Product Data Entry:\n" + t_Product.ToJSON().ToString(true));
                }
            }
            if (p_cbSuccess != null) { p_cbSuccess(); }
        };
        Callback<string> t_cbFailure = delegate(string p_strError)
        {
            JSONObject t_Data = new JSONObject(p_strError);
            p_cbError(t_Data.Get("title", "Product Error"), t_Data.Get("description", p_strError));
            Debug.LogWarning("vGetProducts() -> Unsuccessful! " + t_Data);
        };
        CNetworkManager.SendGet(t_strURL, new Dictionary<string, string>() { { "content-type", "application/json" } }, t_cbResponse, t_cbFailure);
    }

    /// <summary>
    /// Queries the server for the available user-user challenge list.
    /// </summary>
    public static void vGetChallenges(Callback p_cbSuccess, Callback<string, string> p_cbError)
    {
        string t_strURL = URL_GP + "?r=getchallenges&z=" + CNetworkManager.Token; // 4.3.0
        Callback<WWW> t_cbResponse = delegate(WWW p_WWW)
        {
        	Challenges = new List<CChallengeEntry>();
        	JSONObject t_Data = new JSONObject(CNetworkManager.strStripUnicode(p_WWW.text));
            t_Data = t_Data.Get("root", new JSONObject(JSONObject.Type.OBJECT)); // 4.3.0
        	foreach (JSONObject t_jsonChallenge in t_Data.list)
			{
        		CChallengeEntry t_Challenge = new CChallengeEntry(t_jsonChallenge);
        		if (t_Challenge.fGoodData()) {
					Challenges.Add(t_Challenge);
				} else {
					Debug.LogWarning("Bad Challenge Data Entry:\n" + t_Challenge.ToJSON().ToString(true));
				}
			}
            if (p_cbSuccess != null) { p_cbSuccess(); }
        };
        Callback<string> t_cbFailure = delegate(string p_strError)
        {
            JSONObject t_Data = new JSONObject(p_strError);
            p_cbError(t_Data.Get("title", "Product Error"), t_Data.Get("description", p_strError));
            Debug.LogWarning("vGetChallenges() -> Unsuccessful! " + t_Data);
        };
        CNetworkManager.SendGet(t_strURL, new Dictionary<string, string>() { { "content-type", "application/json" } }, t_cbResponse, t_cbFailure);
    }

    /// <summary>
    /// Queries the server for the available current tournament.
    /// </summary>
    public static void vGetTournament(Callback p_cbSuccess, Callback<string, string> p_cbError)
    {
        string t_strURL = URL_GP + "?r=gettournaments&z=" + CNetworkManager.Token; // 4.3.0
        Callback<WWW> t_cbResponse = delegate(WWW p_WWW)
        {
            TournamentList = new List<CTournamentEntry>();
            Tournament = null;
            JSONObject t_Data = new JSONObject(CNetworkManager.strStripUnicode(p_WWW.text));
            t_Data = t_Data.Get("root", new JSONObject(JSONObject.Type.OBJECT)); // 4.3.0
            for (int i=0; i<t_Data.list.Count; i++)
            {
                if (t_Data.list[i].HasField("PID") && t_Data.list[i].GetField("PID").IsString) {
                    CTournamentEntry t_Tournament = new CTournamentEntry(t_Data.list[i]);

                    // Find the first available tournament in the available list, ignore others for now.
                    if (CNetworkManager.Tournament == null && t_Tournament.fAvailable) { CNetworkManager.Tournament = t_Tournament; }
                    CNetworkManager.TournamentList.Add(t_Tournament);
                }
            }
            Debug.Log("GetTournaments Result:\n" + t_Data.ToString(true));
            if (p_cbSuccess != null) { p_cbSuccess(); }
        };
        Callback<string> t_cbFailure = delegate(string p_strError)
        {
            JSONObject t_Data = new JSONObject(p_strError);
            p_cbError(t_Data.Get("title", "Tournament Error"), t_Data.Get("description", p_strError));
            Debug.LogWarning("vGetTournament() -> Unsuccessful! " + t_Data);
        };
        CNetworkManager.SendGet(t_strURL, new Dictionary<string, string>() { { "content-type", "application/json" } }, t_cbResponse, t_cbFailure);
    }

    /// <summary>
    /// Queries the server for the available teammate list.
    /// </summary>
    public static void vGetTeam(Callback p_cbSuccess, Callback<string, string> p_cbError)
    {
        string t_strURL = URL_GP + "?r=getteammembers&z=" + CNetworkManager.Token; // 4.3.0
        Callback<WWW> t_cbResponse = delegate(WWW p_WWW)
        {
            Team = new List<CUserInfo>();
            JSONObject t_Data = new JSONObject(CNetworkManager.strStripUnicode(p_WWW.text));
            t_Data = t_Data.Get("root", new JSONObject(JSONObject.Type.OBJECT)); // 4.3.0
            foreach (JSONObject t_jsonTeammate in t_Data.list)
            {
                CUserInfo t_Teammate = new CUserInfo(t_jsonTeammate);
                if (t_Teammate.fGoodData()) {
                    Team.Add(t_Teammate);
                } else {
                    Debug.LogWarning("Bad Teammate Data Entry:\n" + t_Teammate.ToJSON().ToString(true));
                }
            }
            if (p_cbSuccess != null) { p_cbSuccess(); }
        };
        Callback<string> t_cbFailure = delegate(string p_strError)
        {
            JSONObject t_Data = new JSONObject(p_strError);
            p_cbError(t_Data.Get("title", "Team Error"), t_Data.Get("description", p_strError));
            Debug.LogWarning("vGetTeam() -> Unsuccessful! " + t_Data);
        };
        CNetworkManager.SendGet(t_strURL, new Dictionary<string, string>() { { "content-type", "application/json" } }, t_cbResponse, t_cbFailure);
    }

    /// <summary>
    /// Queries the server for all the leaderboard results.
    /// </summary>
    public static void vGetLeaderboards(Callback p_cbSuccess, Callback<string, string> p_cbError)
    {
        string t_strURL = URL_GP + "?r=getleaderboard&z=" + CNetworkManager.Token;
        Callback<WWW> t_cbResponse = delegate(WWW p_WWW)
        {
            Leaderboards = new List<CLeaderboardEntry>();
            JSONObject t_Data = new JSONObject(CNetworkManager.strStripUnicode(p_WWW.text));
            t_Data = t_Data.Get("root", new JSONObject(JSONObject.Type.OBJECT)); // 4.3.0
            foreach (JSONObject t_jsonLeader in t_Data.list)
            {
                CLeaderboardEntry t_Leader = new CLeaderboardEntry(t_jsonLeader);
                if (t_Leader.fGoodData()) {
                    Leaderboards.Add(t_Leader);
                } else {
                    Debug.LogWarning("Bad Leaderboard Data Entry:\n" + t_Leader.ToJSON().ToString(true));
                }
            }
            if (p_cbSuccess != null) { p_cbSuccess(); }
        };
        Callback<string> t_cbFailure = delegate(string p_strError)
        {
            JSONObject t_Data = new JSONObject(p_strError);
            p_cbError(t_Data.Get("title", "Leaderboards Error"), t_Data.Get("description", p_strError));
            Debug.LogWarning("vGetLeaderboards() -> Unsuccessful! " + t_Data);
        };
        CNetworkManager.SendGet(t_strURL, new Dictionary<string, string>() { { "content-type", "application/json" } }, t_cbResponse, t_cbFailure);
    }

    /// <summary>
    /// Queries the server for all the previously-completed quiz results for this user.
    /// </summary>
    public static void vGetCompleted(Callback p_cbSuccess, Callback<string, string> p_cbError)
    {
        // 4.3.0 - Get just the logged quiz results instead of all of them
        string t_strURL = URL_GP + "?r=getquizresults&z=" + CNetworkManager.Token;
        Callback<WWW> t_cbResponse = delegate(WWW p_WWW)
        {
            QuizResults = new List<KeyValuePair<CQuizResults, int>>();

            JSONObject t_Data = new JSONObject(CNetworkManager.strStripUnicode(p_WWW.text));
            t_Data = t_Data.Get("root", new JSONObject(JSONObject.Type.OBJECT)); // 4.3.0
            foreach (JSONObject t_jsonQuiz in t_Data.list)
            {
                // If we have something that looks like quiz data then keep going.
                if (t_jsonQuiz.HasField("PID")) 
                {
                    // Create a JSON to fill the quiz results object.
                    JSONObject t_jsonData = new JSONObject(JSONObject.Type.OBJECT);
                    t_jsonData.SetField("UID", UserInfo.UID);
                    t_jsonData.SetField("PID", t_jsonQuiz.Get("PID", string.Empty));
                    t_jsonData.SetField("PN", t_jsonQuiz.Get("PN", string.Empty));
                    t_jsonData.SetField("TC", (float)t_jsonQuiz.Get("QC", (uint)0));
                    t_jsonData.SetField("TS", t_jsonQuiz.Get("HS", 0.0f));
                    CQuizResults t_QuizResults = new CQuizResults(t_jsonData);

                    // Now add those results to the global list.
                    CNetworkManager.QuizResults.Add(new KeyValuePair<CQuizResults, int>(t_QuizResults, t_jsonQuiz.Get("QC", 1)));
                    
                } else {
                    Debug.LogWarning("Bad Quiz Result Data Entry:\n" + t_jsonQuiz.ToString(true));
                }
            }
            if (p_cbSuccess != null) { p_cbSuccess(); }
        };
        Callback<string> t_cbFailure = delegate(string p_strError)
        {
            JSONObject t_Data = new JSONObject(p_strError);
            p_cbError(t_Data.Get("title", "Quiz Results Error"), t_Data.Get("description", p_strError));
            Debug.LogWarning("vGetCompleted() -> Unsuccessful! " + t_Data);
        };
        CNetworkManager.SendGet(t_strURL, new Dictionary<string, string>() { { "content-type", "application/json" } }, t_cbResponse, t_cbFailure);
    }

    /// <summary>
    /// Queries the server for an arbitrary user's previously-completed quizzes.
    /// </summary>
    /// <param name="p_strUID">The ID of the user to get quiz results for.</param>
    /// <param name="p_cbSuccess">Callback invoked when this method completes successfully.
    ///     The List<string> parameter is the list of quizzes (by name) that this user has completed.</param>
    /// <param name="p_cbError">Callback invoked when this method fails to complete successfully.</param>
    public static void vGetUserQuizzes(string p_strUID, Callback<List<string>> p_cbSuccess, Callback<string, string> p_cbError)
    {
        string t_strURL = URL_GP + "?r=getquizresults&z=" + p_strUID;
        Callback<WWW> t_cbResponse = delegate(WWW p_WWW)
        {
            List<string> t_colQuizzes = new List<string>();
            JSONObject t_Data = new JSONObject(CNetworkManager.strStripUnicode(p_WWW.text));
            t_Data = t_Data.Get("root", new JSONObject(JSONObject.Type.OBJECT));
            foreach (JSONObject t_jsonQuiz in t_Data.list)
            {
                // If we have something that looks like quiz data then keep going.
                if (t_jsonQuiz.HasField("PID")) 
                {
                    t_colQuizzes.Add(t_jsonQuiz.Get("PN", string.Empty));
                }
                else 
                {
                    Debug.LogWarning("Bad Quiz Result Data Entry:\n" + t_jsonQuiz.ToString(true));
                }
            }
            if (p_cbSuccess != null) { p_cbSuccess(t_colQuizzes); }
        };
        Callback<string> t_cbFailure = delegate(string p_strError)
        {
            JSONObject t_Data = new JSONObject(p_strError);
            p_cbError(t_Data.Get("title", "Quiz Results Error"), t_Data.Get("description", p_strError));
            Debug.LogWarning("vGetUserQuizzes() -> Unsuccessful! " + t_Data);
        };
        CNetworkManager.SendGet(t_strURL, new Dictionary<string, string>() { { "content-type", "application/json" } }, t_cbResponse, t_cbFailure);
    }

    /// <summary>
    /// Sends an updated challenge answer to the server.
    /// </summary>
    public static void vSaveChallenge(CChallengeEntry p_Challenge, Callback p_cbSuccess, Callback<string, string> p_cbError)
    {
        if (Challenges.Contains(p_Challenge)) { Challenges.Remove(p_Challenge); }
        string t_strURL = URL_GP + "?r=setchallenge&z=" + p_Challenge.ChallengerID + "&p=" + p_Challenge.DocID + "&c=" + p_Challenge.RecipientID;
        Callback<WWW> t_cbResponse = delegate(WWW p_WWW)
        {
            JSONObject t_Data = new JSONObject(CNetworkManager.strStripUnicode(p_WWW.text));
            t_Data = t_Data.Get("root", new JSONObject(JSONObject.Type.OBJECT)); // 4.3.0
            if (p_cbSuccess != null) { p_cbSuccess(); }
        };
        Callback<string> t_cbFailure = delegate(string p_strError)
        {
            JSONObject t_Data = new JSONObject(p_strError);
            p_cbError(t_Data.Get("title", "Challenge Save Error"), t_Data.Get("description", p_strError));
            Debug.LogWarning("vSaveChallenge() -> Unsuccessful! " + t_Data);
        };
        CNetworkManager.SendGet(t_strURL, new Dictionary<string, string>() { { "content-type", "application/json" } }, t_cbResponse, t_cbFailure);
    }

    /// <summary>
    /// Sends a decline answer to the server from the recipient.
    /// </summary>
    public static void vDeclineChallenge(CChallengeEntry p_Challenge, Callback p_cbSuccess, Callback<string, string> p_cbError)
    {
        p_Challenge.nRecipientScore = 0;
        vSaveChallenge(p_Challenge, p_cbSuccess, p_cbError);
    }

    /// <summary>
    /// Sends a new quiz result to the server.
    /// </summary>
    public static void vSaveQuizResult(CQuizResults p_Results, Callback p_cbSuccess, Callback<string, string> p_cbError)
    {
        // Find the previously-stored results for this product, if any, and update accordingly.
        bool t_fLog = false;
        UserInfo.unQuizCount++;
        switch (CGlobals.InterimData.QuizType)
        {
            case EQuizType.Standard:
                CProductEntry t_Product = productFind(p_Results.strProduct);

                // Previous quiz saves might exist..
                if (fHasCompletedQuiz(p_Results.strProduct))
                {
                    // Find the previous quiz and replace it with a newer one.
                    for (int i=0; i<QuizResults.Count; i++)
                    {
                        if (QuizResults[i].Key.strProduct == p_Results.strProduct)
                        {
                            int t_nMaxAttempts = (t_Product != null) ? (int)t_Product.unMaxAttempts : 3;

                            // Can't have this result if no further attempts are allowed.
                            if (QuizResults[i].Value < t_nMaxAttempts)
                            {
                                t_fLog = true;

                                // Replace the previous one if this score was higher.
                                if (QuizResults[i].Key.rTotalScore < p_Results.rTotalScore)
                                { QuizResults[i] = new KeyValuePair<CQuizResults, int>(p_Results, QuizResults[i].Value + 1); }
                                // Just update the attempt number if this score was same or lower.
                                else { QuizResults[i] = new KeyValuePair<CQuizResults, int>(QuizResults[i].Key, QuizResults[i].Value + 1); }
                            }
                        }
                    }
                }
                // No result exists for this product yet.
                else 
                {
                    t_fLog = true;
                    QuizResults.Add(new KeyValuePair<CQuizResults, int>(p_Results, 1));
                }
                break;
            case EQuizType.Tournament:
                CTournamentEntry t_Tournament = tournamentFind(p_Results.strProduct);

                // Previous quiz saves might exist..
                if (fHasCompletedQuiz(p_Results.strProduct))
                {
                    // Find the previous quiz and replace it with a newer one.
                    for (int i=0; i<QuizResults.Count; i++)
                    {
                        if (QuizResults[i].Key.strProduct == p_Results.strProduct)
                        {
                            int t_nMaxAttempts = (t_Tournament != null) ? (int)t_Tournament.unMaxAttempts : 3;

                            // Can't have this result if no further attempts are allowed.
                            if (QuizResults[i].Value < t_nMaxAttempts)
                            {
                                t_fLog = true;

                                // Replace the previous one if this score was higher.
                                if (QuizResults[i].Key.rTotalScore < p_Results.rTotalScore)
                                { QuizResults[i] = new KeyValuePair<CQuizResults, int>(p_Results, QuizResults[i].Value + 1); }
                                // Just update the attempt number if this score was same or lower.
                                else { QuizResults[i] = new KeyValuePair<CQuizResults, int>(QuizResults[i].Key, QuizResults[i].Value + 1); }
                            }
                        }
                    }
                }
                // No result exists for this product yet.
                else 
                {
                    t_fLog = true;
                    QuizResults.Add(new KeyValuePair<CQuizResults, int>(p_Results, 1));
                }
                break;
            case EQuizType.Challenge:
                t_fLog = true;
                Challenges.Remove(CGlobals.InterimData.OpenChallenge);
                break;
        }

        if (t_fLog)
        {
            // Gotta serialize the object due to the WWWForm clickity clack.
            Callback<WWW> t_cbResponse = delegate(WWW p_WWW)
            {
                JSONObject t_Data = new JSONObject(CNetworkManager.strStripUnicode(p_WWW.text));
                t_Data = t_Data.Get("root", new JSONObject(JSONObject.Type.OBJECT)); // 4.3.0
                if (p_cbSuccess != null) { p_cbSuccess(); }
            };
            Callback<string> t_cbFailure = delegate(string p_strError)
            {
                Debug.LogError(p_strError);
                JSONObject t_Data = new JSONObject(p_strError);
                p_cbError(t_Data.Get("title", "Results Save Error"), t_Data.Get("description", p_strError));
                Debug.LogWarning("vSaveQuizResult() -> Unsuccessful! " + t_Data);
            };

            JSONObject t_Send = new JSONObject(JSONObject.Type.OBJECT);
            t_Send.AddField("root", p_Results.ToJSON());
            string t_strBody = "quizresults=" + WWW.EscapeURL(t_Send.ToString(false));

            CNetworkManager.SendPost(URL_GP + "?r=logquizresults", new Dictionary<string, string>() { { "content-type", "application/x-www-form-urlencoded" } }, t_strBody, t_cbResponse, t_cbFailure);
        }
    }

    /// <summary>
    /// Completes a save of the current user profile data; nothing is sent to the server.
    /// </summary>
    public static void vSaveUserData(Callback p_cbSuccess, Callback<string, string> p_cbError)
    {
        if (p_cbSuccess != null) { p_cbSuccess(); }
    }

    /// <summary>
    /// Finds the quiz results object with the specified name in the quiz results collection.
    /// </summary>
    /// <param name="p_strProductName">The definition name for a particular quiz (product, tournament, etc.)</param>
    /// <returns>The quiz results object of results that currently match this name, or null.</returns>
    public static CQuizResults quizresultsFind(string p_strProductName)
    {
        // Just go through each quiz results object until we find the one with that name.
        for (int i=0; i<CNetworkManager.QuizResults.Count; i++)
        { if (CNetworkManager.QuizResults[i].Key.strProduct == p_strProductName) { return CNetworkManager.QuizResults[i].Key; } }
        return null;
    }

    /// <summary>
    /// Asks whether or not the user has accessed a quiz of a given name at least once.
    /// </summary>
    /// <param name="p_strProductName">The definition name for a particular quiz (product, tournament, etc.)</param>
    /// <returns>Whether or not at least one quiz result record exists for this quiz.</returns>
    public static bool fHasCompletedQuiz(string p_strProductName)
    {
        for (int i=0; i<CNetworkManager.QuizResults.Count; i++)
        { if (CNetworkManager.QuizResults[i].Key.strProduct == p_strProductName) { return true; } }
        return false;
    }

    /// <summary>
    /// Asks whether or not the user has accessed a quiz of a given name at least once.
    /// Server needs to update the results list before this method is called so that this query can succeed.
    /// </summary>
    /// <param name="p_strProductName">The definition name for a particular quiz (product, tournament, etc.)</param>
    /// <param name="p_fResult">Whether or not at least one quiz result record exists for this quiz.</param>
    public static void vHasCompletedQuiz(string p_strProductName, Callback<bool> p_fResult)
    {
        for (int i=0; i<CNetworkManager.QuizResults.Count; i++)
        { if (CNetworkManager.QuizResults[i].Key.strProduct == p_strProductName) { if (p_fResult != null) { p_fResult(true); } return; } }
        if (p_fResult != null) { p_fResult(false); }
    }

    /// <summary>
    /// Called to get the quiz results for the user's previously-stored attempt, when ...
    ///   (1) A quiz/tournament is being loaded in the app but is not stored yet; or,
    ///   (2) A new result is being saved but needs to compare with previous results.
    /// </summary>
    /// <param name="p_strProductName">The definition name for a particular quiz (product, tournament, etc.)</param>
    /// <returns>The quiz results object if it has been stored for the user, null if not a resultant or product active.</returns>
    public static CQuizResults GetQuizResults(string p_strProductName)
    {
        if (fHasCompletedQuiz(p_strProductName)) {
            for (int i=0; i<QuizResults.Count; i++){if (QuizResults[i].Key.strProduct == p_strProductName){ return QuizResults[i].Key; } }
        } return null;
    }

    /// <summary>
    /// Called to get the quiz results for the user's previously-stored attempt, when ...
    ///   (1) A quiz/tournament is being loaded in the app but is not stored yet; or,
    ///   (2) A new result is being saved but needs to compare with previous results.
    /// </summary>
    /// <param name="p_strProductName">The definition name for a particular quiz (product, tournament, etc.)</param>
    /// <param name="p_cbResults">The quiz results object if it has been stored for the user, null if not a resultant or product active.</param>
    /// <param name="p_cbError">Will be set if no quiz was found with this product name.</param>
    public static void vGetQuizResults(string p_strProductName, Callback<CQuizResults, int> p_cbResults, Callback<string, string> p_cbError)
    {
        CNetworkManager.vHasCompletedQuiz(p_strProductName, delegate(bool p_fCompleted)
        {
            if (p_fCompleted) {
                for (int i=0; i<QuizResults.Count; i++){if (QuizResults[i].Key.strProduct == p_strProductName){
                    if (p_cbResults != null) { p_cbResults(QuizResults[i].Key, QuizResults[i].Value); }
                    return;
                } }
            }
            else if (p_cbError != null) { p_cbError("NETWORK ERROR", "Quiz results could not be found because the quiz for \"" + p_strProductName + "\" has not been completed."); }
        });
    }
    #endregion
    #region Network Communication Methods

    /// <summary>
    /// Call to SEND a Get message to the server.
    /// p_strURL - The URL to send the message to.
    /// p_dictHeaders - Any headers to send along with this message.
    /// p_cbSuccess - A callback to invoke if this message is completed successfully.
    /// p_cbError - A callback to invoke if this message is not sent properly.
    /// Returns the URLGet object created by this method that is actually sending the request.
    /// </summary>
    public static URLGet SendGet(string p_strURL, Dictionary<string, string> p_dictHeaders, Callback<WWW> p_cbSuccess, Callback<string> p_cbError)
    {
        return URLGet.Make(_Instance, p_strURL, p_dictHeaders, p_cbSuccess, p_cbError, true, 20f);
    }

    /// <summary>
    /// Call to SEND a Post message to the server.
    /// p_strURL - The URL to send the message to.
    /// p_dictHeaders - Any headers to send along with this message.
    /// p_strBody - The body of the request.
    /// p_cbSuccess - A callback to invoke if this message is completed successfully.
    /// p_cbError - A callback to invoke if this message is not sent properly.
    /// Returns the URLPost object created by this method that is actually sending the request.
    /// </summary>
    public static URLPost SendPost(string p_strURL, Dictionary<string, string> p_dictHeaders, string p_strBody, Callback<WWW> p_cbSuccess, Callback<string> p_cbError)
    {
        return URLPost.Make(_Instance, p_strURL, p_dictHeaders, p_strBody, p_cbSuccess, p_cbError, true, 20f);
    }

    /// <summary>
    /// Downloads data from the provided URL; useful for things like images and other resources.
    /// </summary>
    /// <param name="p_strURL">The URL to download data from.</param>
    /// <param name="p_cbSuccess">Callbacked when data is successfully received.</param>
    /// <param name="p_cbError">Callbacked when data cannot be received.</param>
    public static void vDownloadDataFromURL(string p_strURL, Callback<WWW> p_cbSuccess, Callback<string> p_cbError)
    {
        URLGet.Make(_Instance, p_strURL, new Dictionary<string, string>(), p_cbSuccess, p_cbError, true, 30f);
    }

    /// <summary>
    /// Downloads and Saves data from the provided URL, or if the data already exists then returns it from the cache; useful for things like images and other resources.
    /// </summary>
    /// <param name="p_strURL">The URL to download data from.</param>
    /// <param name="p_cbSuccess">Callbacked when data is successfully received.</param>
    /// <param name="p_cbError">Callbacked when data cannot be received.</param>
    /// <param name="p_strFolder">The local folder in the save data to store the downloaded data.</param>
    /// <param name="p_rMaxAgeDays">If data is found in local storage, it is deleted if ages by this number of days.</param>
    public static void vDownloadAndSaveDataFromURL(string p_strURL, Callback<WWW> p_cbData, Callback<string> p_cbError, string p_strFolder = null, float p_rMaxAgeDays = 3.5f)
    {
        // Gather the filename and extension from the URL, using path parameters.
        char[] DELIMITER_CHARACTERS = { '\\', '/' };
        string[] t_strPathNodes = p_strURL.Split(DELIMITER_CHARACTERS, StringSplitOptions.RemoveEmptyEntries);
        string t_strFilename = strStripFolder(t_strPathNodes[t_strPathNodes.Length - 1]);

        _Instance.StartCoroutine(coGetLocalFile(t_strFilename, p_strFolder, delegate(WWW p_www)
        {
            // If we couldn't find anything local, then go get it from the URL instead.
            if (p_www == null)
            {
                URLGet.Make(_Instance, p_strURL, new Dictionary<string, string>(),
                delegate(WWW p_Request)
                {
                    // Now save the downloaded result to a local file.
                    string t_strFolder = Application.persistentDataPath + (string.IsNullOrEmpty(p_strFolder) ? string.Empty : ("/" + CNetworkManager.strStripFolder(p_strFolder)));
                    string t_strPath = Application.persistentDataPath + (string.IsNullOrEmpty(p_strFolder) ? "/" : ("/" + CNetworkManager.strStripFolder(p_strFolder) + "/")) + t_strFilename;
                    if (!Directory.Exists(t_strFolder)) { Directory.CreateDirectory(t_strFolder); }
                    File.WriteAllBytes(t_strPath, p_Request.bytes);

                    // Finally callback with the data.
                    p_cbData(p_Request);
                }, p_cbError, true, 30f);
            }
            else { p_cbData(p_www); }
        }, p_rMaxAgeDays));
    }

    /// <summary>
    /// Downloads and Saves an Image from a URL, or if the data already exists then returns it from the cache.
    /// </summary>
    /// <param name="p_strURL">The URL to download data from.</param>
    /// <param name="p_cbSuccess">Callbacked when data is successfully received.</param>
    /// <param name="p_cbError">Callbacked when data cannot be received.</param>
    /// <param name="p_strFolder">The local folder in the save data to store the downloaded data.</param>
    /// <param name="p_rMaxAgeDays">If data is found in local storage, it is deleted if ages by this number of days.</param>
    public static void vDownloadAndSaveImageFromURL(string p_strURL, Callback<Texture2D> p_cbImage, Callback<string> p_cbError, string p_strFolder = null, float p_rMaxAgeDays = 3.5f)
    {
        // Gather the filename and extension from the URL, using path parameters.
        char[] DELIMITER_CHARACTERS = { '\\', '/' };
        string[] t_strPathNodes = p_strURL.Split(DELIMITER_CHARACTERS, StringSplitOptions.RemoveEmptyEntries);
        string t_strFilename = strStripFolder(t_strPathNodes[t_strPathNodes.Length - 1]);
        if (!t_strFilename.Contains(".")) { if (p_cbError != null) { p_cbError("Invalid filename: \"" + t_strFilename + "\""); } return; }

        _Instance.StartCoroutine(coGetLocalFile(t_strFilename, p_strFolder, delegate(WWW p_www)
        {
            // If we couldn't find anything local, then go get it from the URL instead.
            if (p_www == null)
            {
                string t_strURL = strReplaceForURL(p_strURL);
                CNetworkManager.SendGet(t_strURL, new Dictionary<string, string>() { { "Accept", "image/*" } }, delegate(WWW p_Request)
                {
                    // Now save the downloaded result to a local file.
                    string t_strFolder = Application.persistentDataPath + (string.IsNullOrEmpty(p_strFolder) ? string.Empty : ("/" + CNetworkManager.strStripFolder(p_strFolder)));
                    string t_strPath = t_strFolder + "/" + t_strFilename;
                    if (!Directory.Exists(t_strFolder)) { Directory.CreateDirectory(t_strFolder); }
                    File.WriteAllBytes(t_strPath, p_Request.bytes);

                    // Finally callback with the data.
                    p_cbImage(p_Request.texture);
                }, delegate(string p_strError)
                {
                    // Trigger an error and bail.
                    Debug.LogError("vDownloadAndSaveDataFromURL() -> ERROR: " + p_strError);
                    if (p_cbError != null) { p_cbError(p_strError); }
                });
            }
            else
            {
                if (string.IsNullOrEmpty(p_www.error)) { p_cbImage(p_www.texture); }
                else if (p_cbError != null) { p_cbError(p_www.error); }
            }
        }, p_rMaxAgeDays));
    }

    /// <summary>
    /// Attempts to send a Get message to request a local file.
    /// </summary>
    private static IEnumerator coGetLocalFile(string p_strFilename, string p_strFolder, Callback<WWW> p_cbResult, float p_rMaxAgeDays)
    {
        string t_strFullPath = Application.persistentDataPath + (string.IsNullOrEmpty(p_strFolder) ? "/" : ("/" + CNetworkManager.strStripFolder(p_strFolder) + "/")) + p_strFilename;

        // First check if the local file exists. If not, then send a callback indicating so (which should then go to the server for a file.)
        if (!File.Exists(t_strFullPath)) { p_cbResult(null);  }
        else
        {
            // Now check how old the file is. If it's too old, then delete it and act as though it didn't exist.
            DateTime t_dtNow = DateTime.UtcNow;
            DateTime t_dtCreation = File.GetLastWriteTimeUtc(t_strFullPath);
            TimeSpan t_tsAge = t_dtNow - t_dtCreation;
            float t_rAgeInDays = (float)t_tsAge.TotalDays;
            if (t_rAgeInDays >= p_rMaxAgeDays) {
                File.Delete(t_strFullPath);
                p_cbResult(null);
            }
            // The file exists and is not too old, so do what needs to be done.
            else
            {
                // Every platform reads the local file through a file:// URL.
                t_strFullPath = ("file://" + t_strFullPath);

                WWW t_FileLoader = new WWW(t_strFullPath);
                yield return t_FileLoader;
                p_cbResult(t_FileLoader);
            }
        }
    }
    #endregion
}
