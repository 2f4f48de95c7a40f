/// <summary>
/// One answer option for a question, and whether it is correct.
/// </summary>
[System.Serializable]
public class AnswerData
{
    public string answerText;
    public bool isCorrect;
}
