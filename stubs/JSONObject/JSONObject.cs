// Stand-in for the JSONObject class (a JSON tree; parsing and printing handed on to System.Text.Json).
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type
    {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL
    }

    public Type type = Type.NULL;
    // The values of an array, or of an object in key order.
    public List<JSONObject> list = new List<JSONObject>();
    // The keys of an object.
    public List<string> keys = new List<string>();
    public string str;
    public float n;
    public bool b;

    private static readonly JsonDocumentOptions m_ParseOptions = new JsonDocumentOptions
    {
        AllowTrailingCommas = true,
        CommentHandling = JsonCommentHandling.Skip
    };

    public bool IsString { get { return type == Type.STRING; } }
    public bool IsNumber { get { return type == Type.NUMBER; } }
    public bool IsBool   { get { return type == Type.BOOL; } }
    public bool IsObject { get { return type == Type.OBJECT; } }
    public bool IsArray  { get { return type == Type.ARRAY; } }

    public JSONObject()
    {
    }

    public JSONObject( Type p_eType )
    {
        type = p_eType;
    }

    // Text that is not JSON gives an empty object.
    public JSONObject( string p_strJSON )
    {
        type = Type.OBJECT;
        if (string.IsNullOrEmpty( p_strJSON ))
        {
            return;
        }

        try
        {
            using (JsonDocument t_Document = JsonDocument.Parse( strEscapeControls( p_strJSON ), m_ParseOptions ))
            {
                vLoad( t_Document.RootElement );
            }
        }
        catch (JsonException)
        {
            type = Type.OBJECT;
        }
    }

    // The depth and strictness arguments are not needed here.
    public JSONObject( string p_strJSON, int p_nMaxDepth, bool p_fStoreExcessLevels, bool p_fStrict )
        : this( p_strJSON )
    {
    }

    private JSONObject( JsonElement p_Element )
    {
        vLoad( p_Element );
    }

    private void vLoad( JsonElement p_Element )
    {
        switch (p_Element.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (JsonProperty t_Property in p_Element.EnumerateObject())
                {
                    keys.Add( t_Property.Name );
                    list.Add( new JSONObject( t_Property.Value ) );
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (JsonElement t_Item in p_Element.EnumerateArray())
                {
                    list.Add( new JSONObject( t_Item ) );
                }
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = p_Element.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                // Only this float is kept, so whole numbers above 16,777,216 (2^24) can lose
                // digits here, unlike the library, which also keeps integers in a separate long
                // field.
                n = (float)p_Element.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = p_Element.GetBoolean();
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    // Raw control characters inside strings (the network code turns "\n" escapes into real line breaks) are
    // escaped again, since System.Text.Json does not accept them.
    private static string strEscapeControls( string p_strJSON )
    {
        StringBuilder t_Builder = new StringBuilder( p_strJSON.Length );
        bool t_fInString = false;
        bool t_fEscaped = false;
        foreach (char t_c in p_strJSON)
        {
            if (t_fInString && t_c < ' ')
            {
                t_Builder.Append( "\\u" ).Append( ((int)t_c).ToString( "X4" ) );
                continue;
            }

            if (t_fEscaped)
            {
                t_fEscaped = false;
            }
            else if (t_c == '\\')
            {
                t_fEscaped = t_fInString;
            }
            else if (t_c == '"')
            {
                t_fInString = !t_fInString;
            }
            t_Builder.Append( t_c );
        }
        return t_Builder.ToString();
    }

    #region Fields
    public bool HasField( string p_strName )
    {
        return type == Type.OBJECT && keys.Contains( p_strName );
    }

    // Null when absent.
    public JSONObject GetField( string p_strName )
    {
        if (type != Type.OBJECT)
        {
            return null;
        }

        int t_nIndex = keys.IndexOf( p_strName );
        return t_nIndex < 0 ? null : list[ t_nIndex ];
    }

    // Replaces the field, or adds it at the end.
    public void SetField( string p_strName, JSONObject p_Value )
    {
        vMakeObject();
        int t_nIndex = keys.IndexOf( p_strName );
        if (t_nIndex < 0)
        {
            keys.Add( p_strName );
            list.Add( p_Value );
        }
        else
        {
            // The field keeps its place here, unlike the library's SetField, which removes the old
            // field and appends the new one at the end, so the printed key order can differ.
            list[ t_nIndex ] = p_Value;
        }
    }

    public void SetField( string p_strName, string p_strValue )
    {
        SetField( p_strName, jsonString( p_strValue ) );
    }

    public void SetField( string p_strName, bool p_fValue )
    {
        SetField( p_strName, jsonBool( p_fValue ) );
    }

    public void SetField( string p_strName, int p_nValue )
    {
        SetField( p_strName, jsonNumber( p_nValue ) );
    }

    public void SetField( string p_strName, uint p_unValue )
    {
        SetField( p_strName, jsonNumber( p_unValue ) );
    }

    public void SetField( string p_strName, float p_rValue )
    {
        SetField( p_strName, jsonNumber( p_rValue ) );
    }

    public void AddField( string p_strName, JSONObject p_Value )
    {
        // Unlike the library, which ignores a null value and turns an array into an object keyed
        // "0", "1" and so on, this stub adds a null value as given and empties an array before
        // adding the field.
        vMakeObject();
        keys.Add( p_strName );
        list.Add( p_Value );
    }

    // Adds a value to an array.
    public void Add( JSONObject p_Value )
    {
        list.Add( p_Value );
    }

    // Copies every field of the other object over this one.
    public void Merge( JSONObject p_Other )
    {
        if (p_Other == null || p_Other.type != Type.OBJECT)
        {
            return;
        }

        for (int i = 0; i < p_Other.keys.Count; i++)
        {
            // A nested object is replaced whole here, unlike the library, which merges nested
            // objects field by field.
            SetField( p_Other.keys[ i ], p_Other.list[ i ] );
        }
    }

    private void vMakeObject()
    {
        if (type != Type.OBJECT)
        {
            type = Type.OBJECT;
            list.Clear();
            keys.Clear();
        }
    }

    private static JSONObject jsonString( string p_strValue )
    {
        JSONObject t_JSON = new JSONObject( p_strValue == null ? Type.NULL : Type.STRING );
        t_JSON.str = p_strValue;
        return t_JSON;
    }

    private static JSONObject jsonBool( bool p_fValue )
    {
        JSONObject t_JSON = new JSONObject( Type.BOOL );
        t_JSON.b = p_fValue;
        return t_JSON;
    }

    private static JSONObject jsonNumber( float p_rValue )
    {
        JSONObject t_JSON = new JSONObject( Type.NUMBER );
        t_JSON.n = p_rValue;
        return t_JSON;
    }
    #endregion Fields

    #region Printing
    public override string ToString()
    {
        return ToString( false );
    }

    public string ToString( bool p_fPretty )
    {
        JsonWriterOptions t_Options = new JsonWriterOptions
        {
            Indented = p_fPretty,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };
        using (MemoryStream t_Stream = new MemoryStream())
        {
            using (Utf8JsonWriter t_Writer = new Utf8JsonWriter( t_Stream, t_Options ))
            {
                vWrite( t_Writer );
            }
            return Encoding.UTF8.GetString( t_Stream.ToArray() );
        }
    }

    private void vWrite( Utf8JsonWriter p_Writer )
    {
        switch (type)
        {
            case Type.OBJECT:
                p_Writer.WriteStartObject();
                for (int i = 0; i < keys.Count; i++)
                {
                    p_Writer.WritePropertyName( keys[ i ] );
                    list[ i ].vWrite( p_Writer );
                }
                p_Writer.WriteEndObject();
                break;
            case Type.ARRAY:
                p_Writer.WriteStartArray();
                foreach (JSONObject t_Item in list)
                {
                    t_Item.vWrite( p_Writer );
                }
                p_Writer.WriteEndArray();
                break;
            case Type.STRING:
                p_Writer.WriteStringValue( str );
                break;
            case Type.NUMBER:
                p_Writer.WriteNumberValue( n );
                break;
            case Type.BOOL:
                p_Writer.WriteBooleanValue( b );
                break;
            default:
                p_Writer.WriteNullValue();
                break;
        }
    }
    #endregion Printing
}
