/*
 * Loads a question and its answers from a JSON file under StreamingAssets when the object starts,
 * then logs each answer and whether it is correct. QuestionData holds the question text and an
 * AnswerData array. ReadFromScriptableObjects logs an assigned asset the same way and prints it as
 * JSON, but Start calls only ReadFromJsonFile.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class QuestionData : ScriptableObject
{
    public string questionText;
    public AnswerData[] answers;
}

public class ReadData : MonoBehaviour
{
    public QuestionData questionAsset;
    public QuestionData questionDataFromJson;

    /// <summary>
    /// This is appended to Application.dataPath, so in the editor it points inside the Assets
    /// folder.
    /// </summary>
    private string questionDataFromJsonPath = "/StreamingAssets/question_2.json";

    private void Start()
    {
        ReadFromJsonFile();
    }
    void ReadFromScriptableObjects()
    {
        Debug.Log("questionAsset " + questionAsset.questionText);    
        
        foreach(AnswerData data in questionAsset.answers) {
            Debug.Log ("answers " + data.answerText);
            
            if(data.isCorrect) {
                Debug.Log("This is the right answer");
            }    
        }
         // ToJson writes the asset's serialized fields, including the answers array.
         string json = JsonUtility.ToJson(questionAsset);
         Debug.Log("JSON FORMAT " + json);      
    }
    
    public void ReadFromJsonFile() {

        questionDataFromJson = new QuestionData();
        string filePath = Application.dataPath + questionDataFromJsonPath;

       // If the file is missing, nothing is read and the new instance keeps its default fields.
       if(File.Exists(filePath)) {
           // Only fields whose names match keys in the JSON are overwritten; the others keep their
           // values.
           JsonUtility.FromJsonOverwrite(File.ReadAllText(filePath), questionDataFromJson);
           Debug.Log("questionDataFromJson " + questionDataFromJson.questionText);
           
            // If the JSON has no answers, an empty array is used, so the loop does nothing.
            foreach(AnswerData data in questionDataFromJson.answers ?? new AnswerData[0]) {
                Debug.Log ("answers " + data.answerText);
                
                if(data.isCorrect) {
                    Debug.Log("This is the right answer");
                } else {
                    Debug.Log("This is NOT the right answer");
                }    
            } 
       }
       
    }
}
