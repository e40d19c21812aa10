/// <summary>
/// Holds static read-only names for the database and its product and user collections, plus API key
/// and secret strings.
/// </summary>
public abstract class Constants
{
    // For database
    public static readonly string DATABASE_NAME = "DATA";
    public static readonly string COLLECTION_PRODUCT = "REGISTRY";
    public static readonly string COLLECTION_USER = "USER";

    public static readonly string API_KEY = "YOUR_API_KEY";
    public static readonly string API_SECRET = "YOUR_API_SECRET";
}
