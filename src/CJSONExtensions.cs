using System;

/// <summary>
/// Read helpers for JSONObject: json.Get(key, default) gives the default when the node is not an object, the key
/// is absent, or the value has the wrong kind.
/// </summary>
public static class CJSONExtensions
{
    public static string Get( this JSONObject p_JSON, string p_strKey, string p_strDefault )
    {
        JSONObject t_Value = p_JSON.GetField( p_strKey );
        return (t_Value != null && t_Value.IsString) ? t_Value.str : p_strDefault;
    }

    public static bool Get( this JSONObject p_JSON, string p_strKey, bool p_fDefault )
    {
        JSONObject t_Value = p_JSON.GetField( p_strKey );
        return (t_Value != null && t_Value.IsBool) ? t_Value.b : p_fDefault;
    }

    public static int Get( this JSONObject p_JSON, string p_strKey, int p_nDefault )
    {
        JSONObject t_Value = p_JSON.GetField( p_strKey );
        return (t_Value != null && t_Value.IsNumber) ? (int)t_Value.n : p_nDefault;
    }

    public static uint Get( this JSONObject p_JSON, string p_strKey, uint p_unDefault )
    {
        JSONObject t_Value = p_JSON.GetField( p_strKey );
        return (t_Value != null && t_Value.IsNumber) ? (uint)t_Value.n : p_unDefault;
    }

    public static float Get( this JSONObject p_JSON, string p_strKey, float p_rDefault )
    {
        JSONObject t_Value = p_JSON.GetField( p_strKey );
        return (t_Value != null && t_Value.IsNumber) ? t_Value.n : p_rDefault;
    }

    public static JSONObject Get( this JSONObject p_JSON, string p_strKey, JSONObject p_Default )
    {
        JSONObject t_Value = p_JSON.GetField( p_strKey );
        return t_Value != null ? t_Value : p_Default;
    }

    // A number is looked up among the enum's values, a string among its names.
    public static T Get<T>( this JSONObject p_JSON, string p_strKey, T p_Default ) where T : struct, Enum
    {
        JSONObject t_Value = p_JSON.GetField( p_strKey );
        if (t_Value != null && t_Value.IsNumber)
        {
            return CTools.FindEnum<T>( (int)t_Value.n, p_Default );
        }
        if (t_Value != null && t_Value.IsString)
        {
            return CTools.ParseEnum<T>( t_Value.str, p_Default );
        }
        return p_Default;
    }
}
