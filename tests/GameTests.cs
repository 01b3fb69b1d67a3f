/*
 * Tests go through Program.Load and Program.Click, the same calls Main makes, and compare the
 * returned screen text. They also reach into Player.loaded and FindObjectOfType to inspect the
 * StoryManager, ReportHolder and answer scripts directly. Most tests build their own chapter texts
 * in a fresh temporary folder, so the passages and correct answers are known. One test reads the
 * shipped Texts instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Plays the scenes that Program builds, and checks what they show and the rules they rest on.
public class GameTests
{
	private static readonly string Shipped = Path.Combine(AppContext.BaseDirectory, "Texts");

	// The stand-in's state is static: each test begins from a fresh world.
	public GameTests()
	{
		// Player.scenes needs no reset, as each Load overwrites both entries.
		Player.loaded.Clear();
		Player.routines.Clear();
		Player.running = true;
	}

	// Chapters x 3 oddness levels; chapter c's passage at oddness o is "passage c.o".
	private static string Texts(int chapters, string answers)
	{
		// Each call gets a fresh folder; e.g. Texts(2, ...) writes six files, chapter0-oddness0 to
		// chapter1-oddness2, each with the same answers.
		string folder = Directory.CreateTempSubdirectory().FullName;
		for (int c = 0; c < chapters; c++)
		{
			for (int o = 0; o < 3; o++)
			{
				File.WriteAllText(Path.Combine(folder, $"chapter{c}-oddness{o}.txt"), $"passage {c}.{o}\n# Questions #\n{answers}\n");
			}
		}
		return folder;
	}

	[Fact]
	public void StoryStartShowsChapterZeroAndItsAnswers()
	{
		string screen = Program.Load(Shipped);
		string[] chapter = File.ReadAllText(Path.Combine(Shipped, "chapter0-oddness0.txt")).Split("# Questions #");
		// Each answer line is label:value; the label is the text before the colon.
		string[] labels = chapter[1].Trim().Split('\n').Select(l => l.Split(':')[0]).ToArray();
		Assert.StartsWith(chapter[0], screen);
		for (int i = 0; i < 3; i++)
		{
			Assert.Contains($"{i + 1}: {labels[i]} RGBA(1, 1, 1, 1)", screen);
		}
		Assert.Contains("Drunkness: 0 of 2", screen);
	}

	[Fact]
	public void AnswerWithoutTrueOrFalseFailsWithIOException()
	{
		Assert.Throws<IOException>(() => Program.Load(Texts(1, "a:True\nb:Maybe\nc:False")));
	}

	[Fact]
	public void RightAnswersScoreReportAndMakeTheNextPassageOdder()
	{
		Program.Load(Texts(3, "a:False\nb:True\nc:False"));
		// The returned string holds two screens, the tinted one then the next. The \d accepts any
		// chapter, while the oddness must rise to 1, then 2.
		string screens = Program.Click("2");
		Assert.Contains("2: b RGBA(0, 1, 0, 1)\n3: c RGBA(1, 1, 1, 1)\nScore: 1\nDrunkness: 1 of 2", screens);
		Assert.Equal("win", UnityEngine.Object.FindObjectOfType<StoryManager>().audio.clip.name);
		Assert.EndsWith("\npassage 0.0\n\n\nb\n", UnityEngine.Object.FindObjectOfType<ReportHolder>().GetReport());
		Assert.Matches(@"passage \d\.1\n\n1: a RGBA\(1, 1, 1, 1\)\n2: b RGBA\(1, 1, 1, 1\)", screens);
		Assert.Matches(@"passage \d\.2", Program.Click("2"));
		// A second click while the first answer's sound plays counts once.
		StoryManager manager = UnityEngine.Object.FindObjectOfType<StoryManager>();
		AnswerMessanger answer = Player.loaded.First(g => g.name == "Answer2").GetComponent<AnswerMessanger>();
		// Both calls come before any time passes. After Run(1) the test expects a score of 3: the
		// two earlier right answers plus this one.
		answer.NotifyStoryManager();
		answer.NotifyStoryManager();
		Player.Run(1);
		Assert.Equal(3, manager.score);
		Assert.Equal(3, Regex.Matches(UnityEngine.Object.FindObjectOfType<ReportHolder>().GetReport(), "passage").Count);
	}

	[Fact]
	public void WrongFirstAnswerTintsRedAndKeepsTheBarAtZero()
	{
		Program.Load(Texts(2, "a:False\nb:True\nc:False"));
		string screens = Program.Click("1");
		Assert.Contains("1: a RGBA(1, 0, 0, 1)", screens);
		Assert.Contains("Score: 0\nDrunkness: 0 of 2\n\npassage 1.0", screens);
		Assert.Equal("lose", UnityEngine.Object.FindObjectOfType<StoryManager>().audio.clip.name);
	}

	[Fact]
	public void LastAnswerShowsThePoliceReportOfEveryChapterOnceInPlayedOrder()
	{
		string screens = Program.Load(Texts(4, "a:True\nb:False\nc:False"));
		for (int i = 0; i < 4; i++)
		{
			screens += Program.Click("2");
		}
		// Tinted screens repeat the passage just answered, so Distinct is needed. The sort lets
		// the test accept any chapter order.
		string[] played = Regex.Matches(screens, @"passage \d\.0").Select(m => m.Value).Distinct().ToArray();
		Assert.Equal(new[] { "passage 0.0", "passage 1.0", "passage 2.0", "passage 3.0" }, played.OrderBy(p => p));
		// The police report scene has no StoryManager, and Story's objects are no longer loaded.
		Assert.Null(UnityEngine.Object.FindObjectOfType<StoryManager>());
		Assert.EndsWith("Police report: \n" + string.Concat(played.Select(p => $"\n{p}\n\n\nb\n")) + "\n\n", screens);
	}

	[Fact]
	public void ToggleHidesThePassageAndShowsItAgain()
	{
		Program.Load(Texts(1, "a:True\nb:False\nc:False"));
		Assert.DoesNotContain("passage 0.0", Program.Click("toggle"));
		Assert.Contains("passage 0.0", Program.Click("toggle"));
	}

	[Fact]
	public void QuitEndsTheProgramBeforeTheNextLine()
	{
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// quit comes first, so Main stops before reading 1 and no green tint is printed.
		Console.SetIn(new StringReader("quit\n1\n"));
		Program.Main(new[] { Texts(1, "a:True\nb:False\nc:False") });
		Assert.DoesNotContain("RGBA(0, 1, 0, 1)", output.ToString());
	}
}
