/// <summary>
/// Callbacks handed to popups, listings and web requests.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>( T p_Arg );
public delegate void Callback<T1, T2>( T1 p_Arg1, T2 p_Arg2 );
