//File Version: v0.0.0

public class Nullable
{
    public static implicit operator bool(Nullable o)
    {
        return !(o == null);
    }
}
