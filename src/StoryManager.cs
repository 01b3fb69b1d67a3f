/*
 * Runs the quiz flow. It shuffles the chapters after chapter 0, and each answer updates score and
 * drunkness, appends to ReportHolder's report and plays a win or lose clip. After the clip ends,
 * it shows the next chapter at an oddness equal to the drunkness. Once every chapter is answered,
 * the PoliceReport scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class StoryManager : MonoBehaviour
{
	[SerializeField]
	private GameObject answerPanel;
	[SerializeField]
	private Slider drunknessBar;
	[SerializeField]
	private Text scoreLabel;
	[SerializeField]
	private int drunknessThreshold = 1;
	[SerializeField]
	private AudioClip winSound;
	[SerializeField]
	private AudioClip looseSound;
	
	private TextModule textModule;
	private ReportHolder reportHolder;
	private int[] chapterSequence;
	private int numChapters;
	private int numOddnesslevels;
	private int progression;
	private int drunkness;
	private int currentOddnessLevel;
	private bool answerGiven;

	public int score { get; private set; }
	
	void Start()
	{
		textModule 			= FindObjectOfType<TextModule>();
		reportHolder 		= FindObjectOfType<ReportHolder>();
		
		numChapters 		= textModule.GetChapters();
		numOddnesslevels 	= textModule.GetOddnessLevels();
		drunknessBar.minValue = 0;
		// Example: 3 oddness levels and a threshold of 1 give a bar from 0 to 2, which is also the
		// drunkness range.
		drunknessBar.maxValue = numOddnesslevels*drunknessThreshold - 1;
		GenerateStorySequence();
	}
	
	void GenerateStorySequence()
	{
		// list of ints from 1 to numChapters - 1
		List<int> numbers	= new List<int>(numChapters);
		// actual sequence, we need numChapters - 1 random numbers
		// because the first chapter has to be chapter one every time
		chapterSequence		= new int[numChapters-1];
		
		// Example: numChapters 4 fills the list with 1, 2, 3, and the loop below may turn it into
		// the sequence 3, 1, 2, each chapter exactly once.
		for(int i = 1; i < numChapters; i++)
		{
			numbers.Add(i);
		}
		
		int chapterCount = 0;
		
		while(numbers.Count > 0)
		{
			// randomly pick a number from the list and remove it
			int pick = UnityEngine.Random.Range(0, numbers.Count);
			chapterSequence[chapterCount] = numbers[pick];
			numbers.RemoveAt(pick);
			chapterCount++;
		}
		
		Debug.Log("================= Chapter Sequence =================");
		for(int i = 0; i < chapterSequence.Length ; i ++)
		{
			Debug.Log(string.Format("Chapter {0}", chapterSequence[i]));
		}
		Debug.Log("================= Chapter Sequence =================");
	}
	
	public void GiveAnswer(bool right, int answerNumber)
	{
		// one answer a passage: further clicks while the feedback sound plays are ignored
		if(answerGiven)
		{
			return;
		}
		answerGiven = true;

		// every right answer increases the score, oddness level and drunkliness
		if(right)
		{
			score++;
			currentOddnessLevel++;
			drunkness++;
		}
		// for wrong answers drunkliness decreases
		else
		{
			drunkness--;
		}

		// Keeps drunkness within the bar, so a wrong answer at 0 stays at 0.
		drunkness = Mathf.Clamp(drunkness, 0, (int)drunknessBar.maxValue);

		drunknessBar.value = drunkness;
		scoreLabel.text = string.Format("Score: {0}", score);
		
		// Progression 0 means chapter 0 is on screen, shown by TextModule itself. Otherwise the
		// on-screen chapter is chapterSequence[progression - 1]. The report always takes the
		// oddness-0 version of the text.
		if(progression == 0)
		{
			string chapterContent 	= textModule.GetChapterContent(0, 0);
			string answer 			= textModule.GetQuestion(0, 0, answerNumber);
			
			reportHolder.AddToReport(chapterContent, answer);
		}
		else
		{
			string chapterContent	= textModule.GetChapterContent(chapterSequence[progression - 1], 0);
			string answer			= textModule.GetQuestion(chapterSequence[progression - 1], 0, answerNumber);
			
			reportHolder.AddToReport(chapterContent, answer);
		}

		if(right)
		{
			audio.Stop();
			audio.clip = winSound;
			audio.Play();
		}
		else
		{
			audio.Stop();
			audio.clip = looseSound;
			audio.Play();
		}

		StartCoroutine(ProceedToNextModule());

	}

	IEnumerator ProceedToNextModule()
	{
		// The clip chosen in GiveAnswer sets the pause before the next chapter.
		yield return new WaitForSeconds(audio.clip.length);
		answerGiven = false;

		// Reaches every AnswerMessanger under the panel, so the buttons drop their right or wrong
		// tint.
		answerPanel.BroadcastMessage("ShowNextModule", SendMessageOptions.DontRequireReceiver);
		
		// Progression reaches the sequence length only after the last shuffled chapter has been
		// answered.
		if(progression >= chapterSequence.Length)
		{
			Application.LoadLevel("PoliceReport");
		}
		else
		{
			// Example: drunkness 2 with 3 oddness levels shows the oddness-2 text. The clamp only
			// matters when the bar allows more than numOddnesslevels - 1.
			currentOddnessLevel = Mathf.CeilToInt(drunkness);
			currentOddnessLevel = Mathf.Clamp(currentOddnessLevel, 0, numOddnesslevels - 1);
			
			Debug.Log(string.Format("Next up, chapter {0}, oddness {1}", chapterSequence[progression], currentOddnessLevel));
			textModule.ShowModule(chapterSequence[progression], currentOddnessLevel);
			
			progression++;
		}
	}
}
