using UnityEngine;
using System.Collections.Generic;
#if UNITY_IPHONE
using UnityEngine.iOS;
#endif

public class CGlobals : SingletonComponent<CGlobals>
{
    public TextAsset FirstNamesFile;
    public TextAsset LastNamesFile;
    public TextAsset CityNamesFile;
    public TextAsset StateNamesFile;

    public AudioClip DefaultBackSound;

    private static float m_rMusicVolume = 0.5f;
    private static float m_rSFXVolume = 0.5f;

    public static SInterimData InterimData = new SInterimData();

    public static float MusicVolume
    {
        get
        {
            return m_rMusicVolume;
        }
        set
        {
            m_rMusicVolume = Mathf.Clamp01(value);
            CMusicBox.Instance.Volume = m_rMusicVolume;
        }
    }

    public static float SFXVolume
    {
        get
        {
            return m_rSFXVolume;
        }
        set
        {
            m_rSFXVolume = Mathf.Clamp01(value);
        }
    }

    public static List<string> FirstNames { get; private set; }
    public static List<string> LastNames { get; private set; }
    public static List<string> CityNames { get; private set; }
    public static List<string> StateNames { get; private set; }

    protected void Start()
    {
        vLoadData();
    }

    void OnApplicationQuit()
    {
        vSaveData();
    }

    public string strRandomName()
    {
        string FirstName = CRandomizer.GetRandom(FirstNames);
        string LastName = CRandomizer.GetRandom(LastNames);

        return FirstName + " " + LastName;
    }

    public string strRandomLocation()
    {
        string City = CRandomizer.GetRandom(CityNames);
        string State = CRandomizer.GetRandom(StateNames);

        return City + ", " + State;
    }

    public void vLoadData()
    {
        FirstNames = new List<string>(FirstNamesFile.text.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries));
        LastNames = new List<string>(LastNamesFile.text.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries));
        CityNames = new List<string>(CityNamesFile.text.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries));
        StateNames = new List<string>(StateNamesFile.text.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries));

        m_rMusicVolume = PlayerPrefs.GetFloat("bgm", 0.5f);
        m_rSFXVolume = PlayerPrefs.GetFloat("sfx", 0.5f);
    }

    public void vSaveData()
    {
        PlayerPrefs.SetFloat("sfx", m_rSFXVolume);
        PlayerPrefs.SetFloat("bgm", m_rMusicVolume);
        PlayerPrefs.Save();
    }



    public class SInterimData
    {
        public CProductEntry OpenRegistry { get; private set; }
        public CQuizEntry OpenQuiz { get; private set; }

        public CQuizResults QuizResults;

        public EQuizType QuizType { get; private set; }

        public CTournamentEntry OpenTournament
        {
            get
            {
                if (QuizType != EQuizType.Tournament)
                {
                    Debug.LogWarning("Trying to get OpenTournament but QuizType is not tournament!");
                    return null;
                }

                return OpenRegistry as CTournamentEntry;
            }
        }

        public CChallengeEntry OpenChallenge
        {
            get
            {
                if (QuizType != EQuizType.Challenge)
                {
                    Debug.LogWarning("Trying to get OpenChallenge but QuizType is not challenge!");
                    return null;
                }

                return OpenRegistry as CChallengeEntry;
            }
        }

        public int QuestionIndex = 0;

        public SInterimData()
        {
            vClear();
        }

        public void vClear()
        {
            OpenRegistry = null;
            OpenQuiz = null;
            QuizResults = null;
            QuestionIndex = 0;
        }

        public void vSetRegistry(
            CProductEntry p_Registry,
            int p_nQuestions = 0)
        {
            if (OpenRegistry != null)
                vClear();

            System.Type type = p_Registry.GetType();

            if (type == typeof(CChallengeEntry))
                QuizType = EQuizType.Challenge;
            else if (type == typeof(CTournamentEntry))
                QuizType = EQuizType.Tournament;
            else
                QuizType = EQuizType.Standard;

            OpenRegistry = p_Registry;
            vSetupQuestions(p_nQuestions > 0 ? p_nQuestions : CRandomizer.nRandomInRange(5, 10));
        }

        private void vSetupQuestions(int p_nCount)
        {
            OpenQuiz = new CQuizEntry(OpenRegistry, p_nCount);
            QuizResults = new CQuizResults(OpenRegistry, OpenQuiz);
        }
    }
}
