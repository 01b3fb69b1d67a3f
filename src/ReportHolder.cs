/*
 * Keeps a growing report text alive across scene loads.
 */
using UnityEngine;

public class ReportHolder : MonoBehaviour
{
	private string report;

	void Start ()
	{
		DontDestroyOnLoad(gameObject);
		report = "Police report: \n";
	}

	public string GetReport()
	{
		return report;
	}

	public void AddToReport(string chapter, string answer)
	{
		// Each entry is the chapter text, a blank line, then the answer.
		report += string.Format("\n{0}\n\n{1}\n", chapter, answer);
	}
}
