/*
 * Groups static helpers used across the game: scene loading through SMSceneManager, a pause flag,
 * enum lookup by number or name, reverse dictionary lookup, an in-place quicksort, a random
 * shuffle and list-to-text conversion. The only mutable static state is the previous-scene name,
 * the pause flag and the counter behind EOLNumber. CQuizEntry uses the shuffle to mix its picked
 * questions. The sort works on any IComparable, such as CUserInfo or CQuizResults.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public abstract class CTools
{
    private static string m_strPrevScene = string.Empty;
    private static int m_nEOLNumber = 9000;

    public static string PrevScene
    {
        get
        {
            if(string.IsNullOrEmpty(m_strPrevScene))
            {
                // An unset or empty previous scene falls back to "ActSelection".
                return "ActSelection";
            }

            return m_strPrevScene;
        }

        set
        {
            m_strPrevScene = value;
        }
    }

    public static int EOLNumber
    {
        get
        {
            // Each read increments before returning, so the first read gives 9001 and each later
            // read gives one more.
            return ++m_nEOLNumber;
        }
    }

    #region PauseState
    public static bool fIsPaused                        { get; private set; }

    /// <summary>
    /// Only records the flag; nothing else changes here.
    /// </summary>
    public static void  vSetPaused( bool p_fPaused )
    {
        fIsPaused = p_fPaused;
    }
    #endregion PauseState

    #region LevelStacking
    public static void vLoadScene( string p_strScene )
    {
        SingletonComponent<SMSceneManager>.Instance.LoadScreen( p_strScene );
    }

    public static void vFadeToScene( string p_strScene )
    {
        // Same as vLoadScene, but passes the fade transition path to LoadScreen.
        SingletonComponent<SMSceneManager>.Instance.LoadScreen( p_strScene, "Transitions/SMFadeTransition" );
    }
    #endregion LevelStacking

    #region GenericParser
    public static T FindEnum<T>( int p_nValue, T p_Default = default( T ) ) where T : struct
    {
        Array Values = Enum.GetValues( typeof( T ) );

        // Scans the enum's defined values and converts only on an exact numeric match, so an
        // undefined number returns p_Default rather than an unnamed enum value.
        foreach (int nValue in Values)
        {
            if (nValue == p_nValue)
            {
                return (T)Enum.ToObject( typeof( T ), p_nValue );
            }
        }

        return p_Default;
    }

    public static bool TryFindEnum<T>( int p_nValue, out T p_Enum, T p_Default = default( T ) ) where T : struct
    {
        Array Values = Enum.GetValues( typeof( T ) );

        foreach (int nValue in Values)
        {
            if (nValue == p_nValue)
            {
                p_Enum = (T)Enum.ToObject( typeof( T ), p_nValue );
                return true;
            }
        }

        p_Enum = p_Default;
        return false;
    }

    public static T ParseEnum<T>( string p_strText, T p_Default = default( T ) ) where T : struct
    {
        if (string.IsNullOrEmpty( p_strText ))
        {
            return p_Default;
        }

        // Spaces are stripped first, so "Gold Medal" can match a member named GoldMedal.
        if (p_strText.Contains( " " ))
        {
            p_strText = p_strText.Replace( " ", string.Empty );
        }

        // IsDefined matches names case-sensitively and does not accept numeric text, so although
        // Parse ignores case, only an exact member name gets past this check.
        if (Enum.IsDefined( typeof( T ), p_strText ))
        {
            return (T)Enum.Parse( typeof( T ), p_strText, true );
        }

        return p_Default;
    }

    public static bool TryParseEnum<T>( string p_strText, out T p_Enum, T p_Default = default( T ) ) where T : struct
    {
        if (string.IsNullOrEmpty( p_strText ))
        {
            p_Enum = p_Default;
            return false;
        }

        if (p_strText.Contains( " " ))
        {
            p_strText = p_strText.Replace( " ", string.Empty );
        }

        if (Enum.IsDefined( typeof( T ), p_strText ))
        {
            p_Enum = (T)Enum.Parse( typeof( T ), p_strText, true );
            return true;
        }

        p_Enum = p_Default;
        return false;
    }

    #endregion GenericParser

    #region DictionaryTools
    public static T GetKeyFromValue<T, K>( Dictionary<T, K> p_Dict, K p_Value )
        where T : class
        where K : class
    {
        if (p_Dict != null && p_Value != null)
        {
            foreach (KeyValuePair<T, K> row in p_Dict)
            {
                // Linear scan that returns the first key found in dictionary enumeration order, or
                // null when nothing matches or either argument is null.
                if (row.Value.Equals( p_Value ))
                {
                    return row.Key;
                }
            }
        }

        return null;
    }

    public static T GetKeyFromValue<T>( Dictionary<T, double> p_Dict, double p_Value )
    where T : class
    {
        if (p_Dict != null)
        {
            foreach (KeyValuePair<T, double> row in p_Dict)
            {
                // Values are matched by exact equality, so a double that differs in the last bit
                // is not found.
                if (row.Value.Equals( p_Value ))
                {
                    return row.Key;
                }
            }
        }

        return null;
    }

    public static T GetKeyFromValue<T>( Dictionary<T, int> p_Dict, int p_Value )
        where T : class
    {
        if (p_Dict != null)
        {
            foreach (KeyValuePair<T, int> row in p_Dict)
            {
                if (row.Value.Equals( p_Value ))
                {
                    return row.Key;
                }
            }
        }

        return null;
    }

    public static T GetKeyFromValue<T>( Dictionary<T, string> p_Dict, string p_strValue )
        where T : struct
    {
        // Keys here are value types, so a miss, a null dictionary or empty text returns
        // default(T), which for an enum is its zero value.
        if (p_Dict != null && !string.IsNullOrEmpty( p_strValue ))
        {
            foreach (KeyValuePair<T, string> row in p_Dict)
            {
                if (row.Value == p_strValue)
                {
                    return row.Key;
                }
            }
        }

        return default( T );
    }
    #endregion DictionaryTools // GetKeyFromValue, 

    #region SortingTools
    public static List<T> lstSort<T>( List<T> p_lstList ) where T : IComparable
    {
        // Works on a copy, leaving the caller's list in its original order.
        List<T> Result = new List<T>( p_lstList );

        vSort<T>( ref Result );

        return Result;
    }

    public static void vSort<T>( ref List<T> p_lstList ) where T : IComparable
    {
        // Bounds are inclusive, so an empty list passes -1 as the maximum and returns at once.
        vSort<T>( ref p_lstList, 0, p_lstList.Count - 1 );
    }

    public static void vSort<T>( ref List<T> p_lstList, int p_nMin, int p_nMax ) where T : IComparable
    {
        if (p_nMax <= p_nMin)
            return;

        // Hoare-style partition around the middle element. Trace on [3, 1, 2]: pivot 1, i stops at
        // 0 and j at 1, and the swap gives [1, 3, 2] with i 1 and j 0. Only the right part [3, 2]
        // recurses, with pivot 3, and one swap gives [1, 2, 3].
        int t_nPivot = p_nMin + ((p_nMax - p_nMin) / 2);
        int i = p_nMin;
        int j = p_nMax;

        T t_Pivot = p_lstList[t_nPivot];

        while (i <= j)
        {
            while (p_lstList[i].CompareTo( t_Pivot ) < 0)
                ++i;
            while (p_lstList[j].CompareTo( t_Pivot ) > 0)
                --j;

            if (i <= j)
            {
                T t_Dummy = p_lstList[i];
                p_lstList[i] = p_lstList[j];
                p_lstList[j] = t_Dummy;

                ++i;
                --j;
            }
        }

        // Recursion covers only the unsettled ranges, indices up to j and from i; any elements
        // between them equal the pivot.
        if (p_nMin < j)
            vSort<T>( ref p_lstList, p_nMin, j );
        if (i < p_nMax)
            vSort<T>( ref p_lstList, i, p_nMax );
    }

    public static readonly UTF8Encoding m_EncodingUTF8 = new UTF8Encoding();
    public static readonly UnicodeEncoding m_EncodingUTF16 = new UnicodeEncoding();

    /// <summary>
    /// Same partition as the generic version but with direct double comparisons, again sorting a
    /// copy.
    /// </summary>
    public static List<double> lstSort( List<double> p_lstList )
    {
        List<double> Result = new List<double>( p_lstList );

        vSort( ref Result, 0, p_lstList.Count - 1 );

        return Result;
    }

    public static void vSort( ref List<double> p_lstList, int p_nMin, int p_nMax )
    {
        if (p_nMax <= p_nMin)
            return;

        int t_nPivot = p_nMin + ((p_nMax - p_nMin) / 2);
        int i = p_nMin;
        int j = p_nMax;

        double t_Pivot = p_lstList[t_nPivot];

        while (i <= j)
        {
            while (p_lstList[i] < t_Pivot) ++i;
            while (p_lstList[j] > t_Pivot) --j;

            if (i <= j)
            {
                double t_Dummy = p_lstList[i];
                p_lstList[i] = p_lstList[j];
                p_lstList[j] = t_Dummy;

                ++i;
                --j;
            }
        }

        if (p_nMin < j)
            vSort( ref p_lstList, p_nMin, j );
        if (i < p_nMax)
            vSort( ref p_lstList, i, p_nMax );
    }

    public static List<T> lstUnsort<T>( List<T> p_lstList, uint p_unShuffles = 50 )
    {
        List<T> Result = new List<T>( p_lstList );

        vUnsort( ref Result, p_unShuffles );

        return Result;
    }

    public static void vUnsort<T>( ref List<T> p_lstList, uint p_unShuffles = 50 )
    {
        vUnsort( ref p_lstList, 0, p_lstList.Count - 1, p_unShuffles );
    }

    public static void vUnsort<T>( ref List<T> p_lstList, int p_nMin, int p_nMax, uint p_unShuffles = 50 )
    {
        // Ranges of fewer than two elements are left unchanged, since there are no two distinct
        // positions to swap.
        if (p_nMin >= p_nMax)
            return;

        // Each of the p_unShuffles rounds swaps two different positions picked by CRandomizer;
        // CQuizEntry calls this with the default of 50.
        for (uint i = 0; i < p_unShuffles; ++i)
        {
            int t_nIndex = CRandomizer.nRandomInRange( p_nMin, p_nMax );

            int t_nIndex2 = 0;

            // The second index is redrawn until it differs from the first, so every round moves
            // two elements.
            do
            {
                t_nIndex2 = CRandomizer.nRandomInRange( p_nMin, p_nMax );
            } while (t_nIndex2 == t_nIndex);

            T t_dummy = p_lstList[t_nIndex];
            p_lstList[t_nIndex] = p_lstList[t_nIndex2];
            p_lstList[t_nIndex2] = t_dummy;
        }
    }
    #endregion SortingTools

    #region ContainerTools
    public static string strListContents<T>( List<T> p_lstContents )
    {
        string ReturnValue = string.Empty;

        // Joins each item's ToString with '\n' and adds no trailing newline; an empty list gives
        // an empty string.
        for (int i = 0; i < p_lstContents.Count; ++i)
        {
            ReturnValue += p_lstContents[i].ToString();

            if (i < p_lstContents.Count - 1)
                ReturnValue += '\n';
        }
        return ReturnValue;
    }

    public static List<string> lstFromString( string p_strList )
    {
        List<string> ReturnValue = new List<string>();

        // Splits on newline, semicolon or bar and drops pieces shorter than two characters, so
        // "ab;c|de" gives ["ab", "de"].
        string[] lines = p_strList.Split( new char[] { '\n', ';', '|' }, StringSplitOptions.RemoveEmptyEntries );

        foreach (string line in lines)
        {
            if (string.IsNullOrEmpty( line ) || line.Length < 2)
                continue;

            ReturnValue.Add( line );
        }

        return ReturnValue;
    }

    public static string strListContents<T, U>( Dictionary<T, U> p_dictContents )
    {
        string ReturnValue = string.Empty;

        List<T> Keys = new List<T>( p_dictContents.Keys );

        for (int i = 0; i < Keys.Count; ++i)
        {
            // Writes one "key -> value" line per entry in the dictionary's key order, again
            // without a trailing newline.
            ReturnValue += Keys[i].ToString() + " -> ";
            ReturnValue += p_dictContents[Keys[i]].ToString();

            if (i < Keys.Count - 1)
                ReturnValue += '\n';
        }

        return ReturnValue;
    }
    #endregion ContainerTools
}
