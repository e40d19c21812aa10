/// <summary>
/// The quiz wrapper's animations, in the order CQuizControl indexes them.
/// </summary>
public enum EQuizWrapperAnim
{
    ShowQuestion,
    ToAnswer,
    HideQuestion
}
