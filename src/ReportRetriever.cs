/*
 * Fills its Text with the report from the ReportHolder that survived the scene load.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ReportRetriever : MonoBehaviour 
{

	void Start () 
	{
		Text text 				= GetComponent<Text>();
		ReportHolder report 	= FindObjectOfType<ReportHolder>();
		text.text 				= report.GetReport();
	}

}
