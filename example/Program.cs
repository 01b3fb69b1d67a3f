// The start: does the Unity player's part. Builds the two scenes as the editor would have wired
// them, runs the loop, prints the screen and takes clicks as typed lines (1, 2, 3, toggle, quit).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	private static GameObject questions;
	private static GameObjectToggle toggle;

	public static void Main(string[] args)
	{
		// With no argument the texts come from Texts beside the executable. Player.running is
		// checked before each read, so after quit no further line is read.
		Console.Write(Load(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Texts")));
		string line;
		while (Player.running && (line = Console.ReadLine()) != null)
		{
			Console.Write(Click(line.Trim()));
		}
	}

	// Registers both scenes for the chapter texts in this folder, loads Story, returns its screen.
	public static string Load(string folder)
	{
		// Ordinal order keeps each chapter's oddness files adjacent and independent of culture,
		// e.g. chapter0-oddness0, chapter0-oddness1, chapter0-oddness2, chapter1-oddness0.
		string[] files = Directory.GetFiles(folder, "*.txt").OrderBy(f => f, StringComparer.Ordinal).ToArray();
		// Builders must be registered before LoadLevel looks the name up. The lambda keeps the
		// file list for every later reload of Story.
		Player.scenes["Story"] = () => Story(files);
		Player.scenes["PoliceReport"] = PoliceReport;
		Application.LoadLevel("Story");
		Player.Run(0);
		return Screen();
	}

	public static string Click(string line)
	{
		int number;
		// Numbers 1 to 3 count only while Story's panel is loaded; once the police report scene
		// replaces it, they are ignored. Answer n is the n-th of Answer1..Answer3 in child order.
		if (int.TryParse(line, out number) && number >= 1 && number <= 3 && Player.loaded.Contains(questions))
		{
			questions.GetComponentsInChildren<AnswerMessanger>()[number - 1].NotifyStoryManager();
			// The screen is taken before time passes so the answer's tint shows. Game time then
			// advances by the clip on the manager's AudioSource, 1 second for either clip Story
			// sets.
			string tinted = Screen();
			Player.Run(UnityEngine.Object.FindObjectOfType<StoryManager>().audio.clip.length);
			return tinted + Screen();
		}
		if (line == "toggle" && Player.loaded.Contains(toggle.gameObject))
		{
			toggle.Toggle();
			return Screen();
		}
		if (line == "quit")
		{
			UnityEngine.Object.FindObjectOfType<QuitApplication>().Quit();
		}
		return "";
	}

	// The active Texts in scene order, each answer label with its number and tint, and the bar.
	private static string Screen()
	{
		StringBuilder screen = new StringBuilder();
		int number = 0;
		// Objects print in creation order. A Text whose parent has a Button is an answer label,
		// numbered 1, 2, 3 and shown with its button's image colour.
		foreach (GameObject g in Player.loaded.Where(o => o.activeInHierarchy))
		{
			Text text = g.GetComponent<Text>();
			Slider bar = g.GetComponent<Slider>();
			Button button = g.parent == null ? null : g.parent.GetComponent<Button>();
			if (button != null)
			{
				screen.AppendFormat("{0}: {1} {2}\n", ++number, text.text, button.image.color);
			}
			else if (text != null)
			{
				screen.AppendLine(text.text);
			}
			if (bar != null)
			{
				screen.AppendFormat("Drunkness: {0} of {1}\n", bar.value, bar.maxValue);
			}
		}
		return screen.AppendLine().ToString();
	}

	/// <summary>
	/// Creation order is screen order: passage, the three answer labels, score, then the drunkness
	/// bar.
	/// </summary>
	private static void Story(string[] files)
	{
		new GameObject("ReportHolder").AddComponent<ReportHolder>();
		GameObject story = new GameObject("StoryPanel");
		new GameObject("Passage", story).AddComponent<Text>();
		toggle = story.AddComponent<GameObjectToggle>();
		questions = new GameObject("QuestionsPanel");
		for (int i = 1; i <= 3; i++)
		{
			GameObject button = new GameObject("Answer" + i, questions);
			button.AddComponent<Image>();
			button.AddComponent<AnswerMessanger>();
			new GameObject("Label", button).AddComponent<Text>();
		}
		// Files are named chapterC-oddnessO.txt.
		int chapters = files.Select(f => Path.GetFileName(f).Split('-')[0]).Distinct().Count();
		TextModule module = new GameObject("TextModule").AddComponent<TextModule>();
		Set(module, "StoryPanel", story);
		Set(module, "QuestionsPanel", questions);
		Set(module, "numChapters", chapters);
		// E.g. 12 files over 4 chapters give 3 levels. An empty folder gives 0 chapters, and the
		// division throws DivideByZeroException.
		Set(module, "oddnessLevels", files.Length / chapters);
		Set(module, "textAssets", files.Select(f => new TextAsset(File.ReadAllText(f))).ToArray());
		Text score = new GameObject("Score").AddComponent<Text>();
		score.text = "Score: 0";
		StoryManager manager = new GameObject("StoryManager").AddComponent<StoryManager>();
		Set(manager, "answerPanel", questions);
		Set(manager, "drunknessBar", new GameObject("Drunkness").AddComponent<Slider>());
		Set(manager, "scoreLabel", score);
		Set(manager, "drunknessThreshold", 1);
		Set(manager, "winSound", new AudioClip { name = "win", length = 1 });
		Set(manager, "looseSound", new AudioClip { name = "lose", length = 1 });
		new GameObject("Quit").AddComponent<QuitApplication>();
	}

	private static void PoliceReport()
	{
		new GameObject("Report").AddComponent<ReportRetriever>();
		new GameObject("Quit").AddComponent<QuitApplication>();
	}

	// Sets a [SerializeField] field as Unity's loader does.
	private static void Set(object target, string field, object value)
	{
		// Only non-public instance fields are found. Any other name makes GetField return null and
		// SetValue throw NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
