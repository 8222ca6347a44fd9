
/// <summary>
/// Graph node kinds Begin, End, Question and Choice; Begin is the zero default.
/// </summary>
public enum NodeTypeGraph
{
    Begin,
    End,
    Question,
    Choice
}
