/*
 * Records one quiz attempt as a JSON object whose short keys back every property, so ToJSON or
 * ToString can hand it on without conversion. The product-and-quiz constructor, which CGlobals
 * uses when a quiz is opened, fixes the product name, today's date, the question count and the
 * score and time ceilings. vAddQuestionResult then adds each answered question up to those
 * ceilings. fGoodData rejects records missing a product name, a date part or a maximum score, and
 * CompareTo orders records by product name.
 */
using System.Linq;
using System;

public class CQuizResults :
    IComparable
{
    /// <summary>
    /// Every constructor except the product one replaces this object; the product constructor keeps
    /// this empty object and fills it through the setters.
    /// </summary>
    private JSONObject m_JSONObject = new JSONObject(JSONObject.Type.OBJECT);

    public string UID
    {
        get
        {
            return m_JSONObject.Get("UID", string.Empty);
        }
        set
        {
            m_JSONObject.SetField("UID", value);
        }
    }

    public string PID
    {
        get
        {
            return m_JSONObject.Get("PID", string.Empty);
        }
        set
        {
            m_JSONObject.SetField("PID", value);
        }
    }

    public string strProduct
    {
        get
        {
            return m_JSONObject.Get("PN", string.Empty);
        }
        set
        {
            m_JSONObject.SetField("PN", value);
        }
    }

    public uint unCompletionYear
    {
        get
        {
            return m_JSONObject.Get("CDY", (uint)1);
        }
        protected set
        {
            m_JSONObject.SetField("CDY", value);
        }
    }

    public uint unCompletionMonth
    {
        get
        {
            return m_JSONObject.Get("CDM", (uint)1);
        }
        protected set
        {
            m_JSONObject.SetField("CDM", value);
        }
    }

    public uint unCompletionDay
    {
        get
        {
            return m_JSONObject.Get("CDD", (uint)1);
        }
        protected set
        {
            m_JSONObject.SetField("CDD", value);
        }
    }

    public uint unTotalQuestions
    {
        get
        {
            return m_JSONObject.Get("TQ", (uint)0);
        }
        protected set
        {
            m_JSONObject.SetField("TQ", value);
        }
    }

    public float rMaxScore
    {
        get
        {
            return m_JSONObject.Get("MS", 0f);
        }
        protected set
        {
            m_JSONObject.SetField("MS", value);
        }
    }

    public float rMaxTime
    {
        get
        {
            return m_JSONObject.Get("MT", 0f);
        }
        protected set
        {
            m_JSONObject.SetField("MT", value);
        }
    }

    public float rTotalTime
    {
        get
        {
            return m_JSONObject.Get("TT", 0f);
        }
        set
        {
            m_JSONObject.SetField("TT", value);
        }
    }

    public float rTotalScore
    {
        get
        {
            return m_JSONObject.Get("TS", 0f);
        }
        set
        {
            m_JSONObject.SetField("TS", value);
        }
    }

    public uint unTotalCorrect
    {
        get
        {
            return m_JSONObject.Get("TC", 0u);
        }
        set
        {
            m_JSONObject.SetField("TC", value);
        }
    }

    public void vAddQuestionResult(float p_rScore, float p_rTime)
    {
        // Any score whose magnitude is above 0.01 counts as a correct answer, so a zero score only
        // adds time.
        if (System.Math.Abs(p_rScore) > 0.01f)
            unTotalCorrect++;

        // Both totals are capped at their maximums: with MS 100 and TS 95, adding 10 leaves TS at
        // 100, not 105.
        rTotalScore = UnityEngine.Mathf.Min(rTotalScore + p_rScore, rMaxScore);
        rTotalTime = UnityEngine.Mathf.Min(rTotalTime + p_rTime, rMaxTime);
    }

    public CQuizResults()
    {
        m_JSONObject = new JSONObject(JSONObject.Type.OBJECT);
        vSetupJSON();
    }

    public CQuizResults(string p_strJSON)
    {
        m_JSONObject = new JSONObject(p_strJSON, -2, false, false);
        vSetupJSON();
    }

    public CQuizResults(JSONObject p_JSON)
    {
        // The given object is kept, not copied, so changes made through the setters also show in
        // the caller's JSONObject.
        m_JSONObject = p_JSON;
        vSetupJSON();
    }

    public CQuizResults(CProductEntry p_Product, CQuizEntry p_Quiz)
    {
        strProduct = p_Product.strName;

        DateTime t_dtNow = DateTime.Now;
        unCompletionYear = (uint)t_dtNow.Year;
        unCompletionMonth = (uint)t_dtNow.Month;
        unCompletionDay = (uint)t_dtNow.Day;

        // UID and PID are not set here and read as empty until assigned.
        unTotalQuestions = (uint)p_Quiz.lstQuestions.Count;
        rMaxScore = p_Quiz.unMaxScore;
        rMaxTime = 0f;

        // The time ceiling is the sum of each question's answer time; three questions allowing 10,
        // 15 and 20 give MT 45.
        foreach (CQuestionInfo Question in p_Quiz.lstQuestions)
        {
            rMaxTime += Question.unAnswerTime;
        }
    }

    private void vSetupJSON()
    {
    }

    public int CompareTo(object p_Other)
    {
        // Only an exact CQuizResults is accepted; any other type, a subclass included, throws.
        if (p_Other.GetType() != typeof(CQuizResults))
            throw new System.Exception("CQuizResults compared to invalid type \"" + p_Other.GetType() + "\"");

        // Upper-casing both names before an ordinal compare makes the order ignore case, so
        // "apple" sorts before "Banana".
        string Us = strProduct.ToUpper();
        string Other = (p_Other as CQuizResults).strProduct.ToUpper();
        return String.Compare(Us, Other, StringComparison.Ordinal);
    }

    public bool fGoodData()
    {
        if (string.IsNullOrEmpty(strProduct))
            return false;

        // Zero in any date part marks the record bad; a missing key reads as 1 and so passes this
        // check.
        if (unCompletionYear == 0 ||
            unCompletionMonth == 0 ||
            unCompletionDay == 0)
            return false;

        if (UnityEngine.Mathf.Abs(rMaxScore) < 0.01f)
            return false;

        return true;
    }

    public override string ToString()
    {
        return m_JSONObject.ToString(false);
    }

    public JSONObject ToJSON()
    {
        // Returns the backing object itself, so edits to it change this record.
        return m_JSONObject;
    }
}
