// Stand-in for the quiz gateway's data store and requests (users, products, tournaments, challenges, results held in memory).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// The gateway's data, loaded from the seed file, and the answer to each request ({"root": ...}).
/// </summary>
public class CGatewayData
{
    /// <summary>
    /// A challenge between two users over one product; a score below 0 is not set yet.
    /// </summary>
    class CChallenge
    {
        public string m_strChallengerID;
        public string m_strPID;
        public string m_strRecipientID;
        public int m_nChallengerScore = -1;
        public int m_nRecipientScore = -1;
    }

    static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    List<JsonObject> m_lstUsers = new List<JsonObject>();
    List<JsonObject> m_lstProducts = new List<JsonObject>();
    List<JsonObject> m_lstTournaments = new List<JsonObject>();
    List<CChallenge> m_lstChallenges = new List<CChallenge>();
    List<JsonObject> m_lstResults = new List<JsonObject>();
    // Each user's last request: the index of the result it logged, or -1 when it logged none.
    Dictionary<string, int> m_dictLastLogged = new Dictionary<string, int>();

    /// <summary>
    /// Reads the seed; image paths become absolute URLs of p_strBaseURL, and each tournament's
    /// release date is set from its days-ago number "DA".
    /// </summary>
    public static CGatewayData Load(string p_strSeedPath, string p_strBaseURL)
    {
        CGatewayData t_Data = new CGatewayData();
        JsonObject t_Seed = JsonNode.Parse(File.ReadAllText(p_strSeedPath)).AsObject();
        foreach (JsonNode t_User in t_Seed["users"].AsArray())
        {
            t_Data.m_lstUsers.Add(t_User.DeepClone().AsObject());
        }
        foreach (JsonNode t_Product in t_Seed["products"].AsArray())
        {
            JsonObject t_jsonProduct = t_Product.DeepClone().AsObject();
            vAbsoluteImages(t_jsonProduct, p_strBaseURL);
            t_Data.m_lstProducts.Add(t_jsonProduct);
        }
        foreach (JsonNode t_Tournament in t_Seed["tournaments"].AsArray())
        {
            JsonObject t_jsonTournament = t_Tournament.DeepClone().AsObject();
            vAbsoluteImages(t_jsonTournament, p_strBaseURL);
            DateTime t_dtRelease = DateTime.Now.Date.AddDays(-(int)t_jsonTournament["DA"]);
            t_jsonTournament.Remove("DA");
            t_jsonTournament["RDY"] = t_dtRelease.Year;
            t_jsonTournament["RDM"] = t_dtRelease.Month;
            t_jsonTournament["RDD"] = t_dtRelease.Day;
            t_Data.m_lstTournaments.Add(t_jsonTournament);
        }
        foreach (JsonNode t_Result in t_Seed["results"].AsArray())
        {
            t_Data.m_lstResults.Add(t_Result.DeepClone().AsObject());
        }
        foreach (JsonNode t_Challenge in t_Seed["challenges"].AsArray())
        {
            CChallenge t_NewChallenge = new CChallenge();
            t_NewChallenge.m_strChallengerID = (string)t_Challenge["CID"];
            t_NewChallenge.m_strPID = (string)t_Challenge["PID"];
            t_NewChallenge.m_strRecipientID = (string)t_Challenge["RID"];
            t_NewChallenge.m_nChallengerScore = (t_Challenge["CHS"] != null) ? (int)t_Challenge["CHS"] : -1;
            t_NewChallenge.m_nRecipientScore = (t_Challenge["RECS"] != null) ? (int)t_Challenge["RECS"] : -1;
            t_Data.m_lstChallenges.Add(t_NewChallenge);
        }
        return t_Data;
    }

    static void vAbsoluteImages(JsonObject p_jsonProduct, string p_strBaseURL)
    {
        vAbsolute(p_jsonProduct, "IMG", p_strBaseURL);
        vAbsolute(p_jsonProduct, "ICO", p_strBaseURL);
        if (p_jsonProduct["QS"] != null)
        {
            foreach (JsonNode t_Question in p_jsonProduct["QS"].AsArray())
            {
                vAbsolute(t_Question.AsObject(), "RI", p_strBaseURL);
            }
        }
    }

    static void vAbsolute(JsonObject p_json, string p_strKey, string p_strBaseURL)
    {
        string t_strPath = (string)p_json[p_strKey];
        if (t_strPath != null && t_strPath.StartsWith("/"))
        {
            p_json[p_strKey] = p_strBaseURL + t_strPath;
        }
    }

    /// <summary>
    /// Answers one request: r names it, the other fields are its arguments.
    /// </summary>
    public string strAnswer(Dictionary<string, string> p_dictQuery, Dictionary<string, string> p_dictForm)
    {
        string t_strRoute = strField(p_dictQuery, "r");
        JsonNode t_Answer;
        switch (t_strRoute)
        {
            case "signin":
                t_Answer = jsonSignIn(strField(p_dictForm, "login"), strField(p_dictForm, "password"));
                break;
            case "logquizresults":
                t_Answer = jsonLogResults(strField(p_dictForm, "quizresults"));
                break;
            case "setchallenge":
                t_Answer = jsonSetChallenge(strField(p_dictQuery, "z"), strField(p_dictQuery, "p"), strField(p_dictQuery, "c"));
                break;
            case "getproducts":
            case "gettournaments":
            case "getchallenges":
            case "getteammembers":
            case "getleaderboard":
            case "getquizresults":
                JsonObject t_User = userFind(strField(p_dictQuery, "z"));
                t_Answer = (t_User == null) ? jsonError("102", "Unknown user.") : jsonUserList(t_strRoute, t_User);
                break;
            default:
                t_Answer = jsonError("100", "Unknown request.");
                break;
        }
        if (t_strRoute != "logquizresults")
        {
            m_dictLastLogged[strField(p_dictQuery, "z")] = -1;
        }
        JsonObject t_Root = new JsonObject();
        t_Root["root"] = t_Answer;
        return t_Root.ToJsonString(s_Options);
    }

    static string strField(Dictionary<string, string> p_dictFields, string p_strKey)
    {
        string t_strValue;
        return p_dictFields.TryGetValue(p_strKey, out t_strValue) ? t_strValue : string.Empty;
    }

    static JsonObject jsonError(string p_strCode, string p_strText)
    {
        JsonObject t_Error = new JsonObject();
        t_Error["RC"] = p_strCode;
        t_Error["RT"] = p_strText;
        return t_Error;
    }

    JsonObject userFind(string p_strUID)
    {
        foreach (JsonObject t_User in m_lstUsers)
        {
            if ((string)t_User["UID"] == p_strUID)
            {
                return t_User;
            }
        }
        return null;
    }

    JsonObject productFind(string p_strPID)
    {
        foreach (JsonObject t_Product in m_lstProducts)
        {
            if ((string)t_Product["PID"] == p_strPID)
            {
                return t_Product;
            }
        }
        foreach (JsonObject t_Tournament in m_lstTournaments)
        {
            if ((string)t_Tournament["PID"] == p_strPID)
            {
                return t_Tournament;
            }
        }
        return null;
    }

    /// <summary>
    /// A user's record as answered: everything but the password.
    /// </summary>
    static JsonObject jsonUserRecord(JsonObject p_User)
    {
        JsonObject t_Record = p_User.DeepClone().AsObject();
        t_Record.Remove("PW");
        return t_Record;
    }

    JsonNode jsonSignIn(string p_strLogin, string p_strPassword)
    {
        foreach (JsonObject t_User in m_lstUsers)
        {
            if ((string)t_User["UN"] == p_strLogin && p_strPassword != string.Empty && (string)t_User["PW"] == p_strPassword)
            {
                return jsonUserRecord(t_User);
            }
        }
        return jsonError("101", "Unknown username or wrong password.");
    }

    JsonNode jsonUserList(string p_strRoute, JsonObject p_User)
    {
        string t_strUID = (string)p_User["UID"];
        JsonArray t_List = new JsonArray();
        switch (p_strRoute)
        {
            case "getproducts":
                foreach (JsonObject t_Product in m_lstProducts)
                {
                    t_List.Add(t_Product.DeepClone());
                }
                break;
            case "gettournaments":
                foreach (JsonObject t_Tournament in m_lstTournaments)
                {
                    t_List.Add(t_Tournament.DeepClone());
                }
                break;
            case "getchallenges":
                foreach (CChallenge t_Challenge in m_lstChallenges)
                {
                    if (t_Challenge.m_strChallengerID == t_strUID || t_Challenge.m_strRecipientID == t_strUID)
                    {
                        t_List.Add(jsonChallengeRecord(t_Challenge));
                    }
                }
                break;
            case "getteammembers":
                foreach (JsonObject t_User in m_lstUsers)
                {
                    if (t_User != p_User && (string)t_User["PN"] == (string)p_User["PN"] && (string)t_User["SN"] == (string)p_User["SN"])
                    {
                        t_List.Add(jsonUserRecord(t_User));
                    }
                }
                break;
            case "getleaderboard":
                foreach (JsonObject t_User in m_lstUsers)
                {
                    t_List.Add(jsonUserRecord(t_User));
                }
                break;
            case "getquizresults":
                vAddResultSummaries(t_List, t_strUID);
                break;
        }
        return t_List;
    }

    /// <summary>
    /// One entry per product the user has results for: {PID, PN, QC = attempts, HS = best score}.
    /// </summary>
    void vAddResultSummaries(JsonArray p_List, string p_strUID)
    {
        Dictionary<string, JsonObject> t_dictByPID = new Dictionary<string, JsonObject>();
        foreach (JsonObject t_Result in m_lstResults)
        {
            if ((string)t_Result["UID"] != p_strUID)
            {
                continue;
            }
            string t_strPID = (string)t_Result["PID"];
            double t_rScore = (t_Result["TS"] != null) ? (double)t_Result["TS"] : 0.0;
            JsonObject t_Summary;
            if (!t_dictByPID.TryGetValue(t_strPID, out t_Summary))
            {
                JsonObject t_Product = productFind(t_strPID);
                t_Summary = new JsonObject();
                t_Summary["PID"] = t_strPID;
                t_Summary["PN"] = (t_Product != null) ? (string)t_Product["PN"] : (string)t_Result["PN"];
                t_Summary["QC"] = 0;
                t_Summary["HS"] = t_rScore;
                t_dictByPID[t_strPID] = t_Summary;
                p_List.Add(t_Summary);
            }
            t_Summary["QC"] = (int)t_Summary["QC"] + 1;
            t_Summary["HS"] = Math.Max((double)t_Summary["HS"], t_rScore);
        }
    }

    JsonNode jsonLogResults(string p_strForm)
    {
        JsonObject t_Result = null;
        try
        {
            t_Result = JsonNode.Parse(p_strForm)["root"] as JsonObject;
            if (userFind((string)t_Result["UID"]) == null || string.IsNullOrEmpty((string)t_Result["PID"]))
            {
                t_Result = null;
            }
        }
        catch (Exception)
        {
            // Not JSON, or no string UID and PID: answered below as bad results.
            t_Result = null;
        }
        if (t_Result == null)
        {
            return jsonError("103", "Bad quiz results: a known UID and a PID are needed.");
        }
        t_Result = t_Result.DeepClone().AsObject();
        m_dictLastLogged[(string)t_Result["UID"]] = m_lstResults.Count;
        m_lstResults.Add(t_Result);
        return t_Result.DeepClone();
    }

    /// <summary>
    /// The index of the result for the product that the user's last request logged, or -1.
    /// </summary>
    int nLastLogged(string p_strUID, string p_strPID)
    {
        int t_nIndex;
        if (m_dictLastLogged.TryGetValue(p_strUID, out t_nIndex) && t_nIndex >= 0 && (string)m_lstResults[t_nIndex]["PID"] == p_strPID)
        {
            return t_nIndex;
        }
        return -1;
    }

    int nScore(int p_nResult)
    {
        JsonObject t_Result = m_lstResults[p_nResult];
        return (t_Result["TS"] != null) ? (int)Math.Round((double)t_Result["TS"]) : 0;
    }

    /// <summary>
    /// Accepting logs the recipient's result right before, and closes the open challenge with its score; declining
    /// logs none, and closes it with 0; creating logs the challenger's result right before, and opens a new one.
    /// </summary>
    JsonNode jsonSetChallenge(string p_strChallengerID, string p_strPID, string p_strRecipientID)
    {
        if (userFind(p_strChallengerID) == null || userFind(p_strRecipientID) == null || productFind(p_strPID) == null)
        {
            return jsonError("104", "Bad challenge: unknown user or product.");
        }
        int t_nRecipientResult = nLastLogged(p_strRecipientID, p_strPID);
        int t_nChallengerResult = nLastLogged(p_strChallengerID, p_strPID);
        CChallenge t_Open = m_lstChallenges.Find(delegate(CChallenge p_Challenge)
        {
            return p_Challenge.m_strChallengerID == p_strChallengerID && p_Challenge.m_strPID == p_strPID && p_Challenge.m_strRecipientID == p_strRecipientID && p_Challenge.m_nRecipientScore < 0;
        });
        if (t_Open != null && t_nChallengerResult < t_nRecipientResult)
        {
            t_Open.m_nRecipientScore = nScore(t_nRecipientResult);
            return jsonChallengeRecord(t_Open);
        }
        if (t_Open != null && t_nChallengerResult < 0)
        {
            t_Open.m_nRecipientScore = 0;
            return jsonChallengeRecord(t_Open);
        }
        if (t_nChallengerResult < 0)
        {
            return jsonError("104", "Bad challenge: no open challenge to answer and no result to open one with.");
        }
        CChallenge t_Challenge = new CChallenge();
        t_Challenge.m_strChallengerID = p_strChallengerID;
        t_Challenge.m_strPID = p_strPID;
        t_Challenge.m_strRecipientID = p_strRecipientID;
        t_Challenge.m_nChallengerScore = nScore(t_nChallengerResult);
        m_lstChallenges.Add(t_Challenge);
        return jsonChallengeRecord(t_Challenge);
    }

    /// <summary>
    /// The product's record plus CID, CH, CHS, RID, REC, RECS.
    /// </summary>
    JsonObject jsonChallengeRecord(CChallenge p_Challenge)
    {
        JsonObject t_Record = productFind(p_Challenge.m_strPID).DeepClone().AsObject();
        t_Record["CID"] = p_Challenge.m_strChallengerID;
        t_Record["CH"] = (string)userFind(p_Challenge.m_strChallengerID)["UN"];
        t_Record["CHS"] = p_Challenge.m_nChallengerScore;
        t_Record["RID"] = p_Challenge.m_strRecipientID;
        t_Record["REC"] = (string)userFind(p_Challenge.m_strRecipientID)["UN"];
        t_Record["RECS"] = p_Challenge.m_nRecipientScore;
        return t_Record;
    }
}
