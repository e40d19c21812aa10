using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class CQuizEntry
{
    public string strName { get; protected set; }
    public string strDescription { get; protected set; }
    public uint unMaxScore { get; protected set; }
    public float rTotalWeight { get; protected set; }
    public Texture2D BackgroundImage { get; protected set; }
    public List<CQuestionInfo> lstQuestions { get; protected set; }

    public CQuizEntry()
    {
        strName = string.Empty;
        strDescription = string.Empty;
        unMaxScore = 0;
        rTotalWeight = 0f;
        BackgroundImage = null;
        lstQuestions = new List<CQuestionInfo>();
    }

    public CQuizEntry(CProductEntry p_Product, int p_nQuestionCount = 5)
    {
        p_nQuestionCount = Mathf.Clamp(p_nQuestionCount,
                                       Mathf.Min(5, p_Product.lstAvailableQuestions.Count),
                                       p_Product.lstAvailableQuestions.Count);

        strName = p_Product.strName;
        strDescription = p_Product.strDescription;
        unMaxScore = p_Product.unMaxScore;
        rTotalWeight = 0f;
        BackgroundImage = p_Product.BackgroundImage;
        lstQuestions = new List<CQuestionInfo>(p_nQuestionCount);

        // Setup the Quiz's Questions from Questions defined by the Product

        // Create an LTTable so that the questions can be balanced out using their weights
        CLTTable QuestionTable = new CLTTable();

        // Add all the Product Questions
        foreach (CQuestionInfo Question in p_Product.lstAvailableQuestions)
        {
            CLTValue<CQuestionInfo> NewEntry = new CLTValue<CQuestionInfo>(Question, Question.rWeight, true, Question.fGuaranteed);
            QuestionTable.vAddEntry(NewEntry);
        }

        // Set the number of questions to pull randomly from the table
        QuestionTable.Count = p_nQuestionCount;

        // Unsort with 50 Shuffles (adjust for speed)
        List<ILTObject> lstPicked = CTools.lstUnsort(QuestionTable.Results);

        for (int i = 0; i < lstPicked.Count; i++)
        {
            // Turn ILTObject back into it's original CLTValue type
            // Pull the CQuestionInfo From it
            // and add that CQuestionInfo to the Quiz
            CQuestionInfo Question = (lstPicked[i] as CLTValue<CQuestionInfo>).Value;
            rTotalWeight += Question.rPointWeight;
            lstQuestions.Add(Question);
        }
    }
}
