/*
 * Types FinalTextString into the attached UI Text, one more character on each FixedUpdate step.
 * MakeVisibleAtEnd turns on once the text is complete or one character short of it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinalText : MonoBehaviour 
{
	public string FinalTextString = @"Report on Xenobiology Research Station Omega
====================================

Message Reads:
WARNING! STATION OMEGA HAS SUFFERED CRITICAL DAMAGE
CREW: MISSING, PRESUMED DEAD
WEAPON X PROJECT STATUS: IRREPARABLE
SUBJECT OMEGA STATUS: UNKNOWN

MESSAGE ENDS...";

	public Text MakeVisibleAtEnd;
	private Text m_text;
	private int m_reader;

	void Start () 
	{
		m_text = GetComponent<Text>();
		m_reader = 0;

		m_text.text = string.Empty;
	}

	void FixedUpdate () 
	{
		m_reader++;
		// The clamp stops the index at the string length, so Substring stays in range after the
		// whole text is shown.
		m_reader = Mathf.Clamp(m_reader, 0, FinalTextString.Length);

		m_text.text = FinalTextString.Substring(0, m_reader);

		MakeVisibleAtEnd.enabled = (m_reader >= FinalTextString.Length -1);
	}
}
