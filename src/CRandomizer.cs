/*
 * Random picks share one System.Random created at class load, so every caller draws from the same
 * sequence. The int range includes both ends. The float and double ranges include the minimum but
 * not the maximum, since NextDouble stays below 1.
 */
using System.Collections.Generic;

/// <summary>
/// Random picks from one shared generator.
/// </summary>
public static class CRandomizer
{
    private static System.Random m_Random = new System.Random();

    public static T GetRandom<T>( List<T> p_lstItems )
    {
        // An empty list makes Next(0) return 0, and indexing then throws.
        return p_lstItems[ m_Random.Next( p_lstItems.Count ) ];
    }

    public static T GetRandomKey<T>( Dictionary<T, int> p_dictItems )
    {
        return GetRandom( new List<T>( p_dictItems.Keys ) );
    }

    // Both ends included.
    public static int nRandomInRange( int p_nMin, int p_nMax )
    {
        return m_Random.Next( p_nMin, p_nMax + 1 );
    }

    public static float rRandomInRange( float p_rMin, float p_rMax )
    {
        return p_rMin + (float)m_Random.NextDouble() * (p_rMax - p_rMin);
    }

    public static double dRandomInRange( double p_dMin, double p_dMax )
    {
        return p_dMin + m_Random.NextDouble() * (p_dMax - p_dMin);
    }
}
