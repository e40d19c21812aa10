/// <summary>
/// The kind of quiz being taken.
/// </summary>
public enum EQuizType
{
    Standard,
    Tournament,
    Challenge
}
