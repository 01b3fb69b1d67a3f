/*
 * Loads every chapter text from the assigned TextAssets into story and question tables indexed by
 * chapter and oddness. On start it shows chapter 0 at oddness 0, and it fills the three answer
 * buttons for whatever module StoryManager asks for.
 */
using UnityEngine;
using UnityEngine.UI;

using System.IO;

public class TextModule : MonoBehaviour 
{
	private const int numQuestions = 3;
	
	[SerializeField]
	GameObject StoryPanel;
	[SerializeField]
	GameObject QuestionsPanel;
	[SerializeField]
	int numChapters;
	[SerializeField]
	int oddnessLevels;
	[SerializeField]
	TextAsset[] textAssets;

	private Text storyText;
	private AnswerMessanger[] answers;
	private string[,] storyContent;
	private string[,,] questions;

	public int GetChapters()
	{
		return numChapters;
	}

	public int GetOddnessLevels()
	{
		return oddnessLevels;
	}

	void Start()
	{
		storyText = StoryPanel.GetComponentInChildren<Text>();
		answers = QuestionsPanel.GetComponentsInChildren<AnswerMessanger>();

		LoadModules();

		ShowModule(0, 0);
	}

	public string GetChapterContent(int chapter, int oddness)
	{
		return storyContent[chapter, oddness];
	}
	
	public string GetQuestion(int chapter, int oddness, int number)
	{
		// Returns only the part before the colon, which is the answer text without its True or
		// False marker.
		string[] txtSplit = questions[chapter, oddness, number].Split(new char[] {':'});
		return txtSplit[0];
	}

	void LoadModules()
	{
		storyContent	= new string[numChapters, oddnessLevels];
		questions		= new string[numChapters, oddnessLevels, numQuestions];

		int count = 0;

		for(int c = 0; c < numChapters; c++)
		{
			for(int o = 0; o < oddnessLevels; o++)
			{
				// Assets are read chapter by chapter: with 2 oddness levels, chapter 1 at oddness
				// 0 is textAssets[2].
				string 		fileContent	= textAssets[count].text;
				
				string[] 	txtSplit	= fileContent.Split(new string[]{ "# Questions #" }, System.StringSplitOptions.None);
				storyContent[c, o]		= txtSplit[0];

				string[] 	questionText= txtSplit[1].Split(new char[] {'\n'});


				for(int q = 0; q < numQuestions; q++)
				{
					questions[c, o, q] = questionText[q+1];
				}

				count++;
			}
		}
	}

	public void ShowModule(int chapter, int oddness)
	{
		storyText.text = storyContent[chapter, oddness];

		for(int i = 0; i < numQuestions; i++)
		{
			string text = questions[chapter, oddness, i];
			string[] txtSplit = text.Split(new char[] {':'});

			// Button i is the i-th AnswerMessanger found under QuestionsPanel, so child order
			// decides which question it shows.
			Text answerLabel = answers[i].GetComponentInChildren<Text>();
			answerLabel.text = txtSplit[0];
			answers[i].SetAnserNumber(i);



			// True is checked first, so text containing both words counts as right.
			if(txtSplit[1].Contains("True"))
			{
				answers[i].SetRightAnser(true);
			}
			else if (txtSplit[1].Contains("False"))
			{
				answers[i].SetRightAnser(false);
			}
			else
			{
				throw new IOException("Question text must contain a true or false specifier of the format: question text:True");
			}
		}
	}
}
