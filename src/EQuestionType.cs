// Lets the question classes name CQuestionInfo.EQuestionType as plain EQuestionType.
global using EQuestionType = CQuestionInfo.EQuestionType;
