/*
 * Names a set of question JSON text assets and records whether that set has been played in the
 * current rotation. Lookup by name returns the first match, or null.
 */
using UnityEngine;

[System.Serializable]
public class QuestionGroupData
{

    public string name;
    public TextAsset[] questionData;

    public static TextAsset[] GetTextAssetsFromName(QuestionGroupData[] questionGroupData, string name)
    {
        foreach (QuestionGroupData group in questionGroupData)
        {
            if (group.name == name)
            {
                return group.questionData;
            }
        }

        return null;
    }

    public bool available = true;
}
