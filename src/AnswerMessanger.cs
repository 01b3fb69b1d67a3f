/*
 * Drives one answer button. TextModule sets whether the button is right and what its index is. A
 * click tints it green or red and reports both to StoryManager, and a broadcast ShowNextModule
 * restores its first tint.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AnswerMessanger : MonoBehaviour
{
	[SerializeField]
	private Color rightColor = Color.green;
	[SerializeField]
	private Color wrongColor = Color.red;

	private StoryManager manager;
	private Button button;
	private Color startColor;
	private bool rightAnswer;
	private int number;
	
	void Start ()
	{
		manager		= FindObjectOfType<StoryManager>();
		button		= GetComponent<Button>();
		// This is captured once so that ShowNextModule can undo the right or wrong tint.
		startColor	= button.image.color;
	}

	public void SetRightAnser(bool isRight)
	{
		rightAnswer = isRight;
	}

	public void SetAnserNumber(int _number)
	{
		number = _number;
	}
	
	public void NotifyStoryManager()
	{
		if(rightAnswer)
		{
			button.image.color = rightColor;
		}
		else
		{
			button.image.color = wrongColor;
		}
		
		manager.GiveAnswer (rightAnswer, number);
	}

	public void ShowNextModule()
	{
		button.image.color = startColor;
	}
}
