/// <summary>
/// Declares an empty, non-public class with no members or behaviour.
/// </summary>
class CLootTable
{

}
