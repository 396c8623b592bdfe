/*
 * Reads the stored run scores once, sorts them, fills a score column and a version column with the
 * top entries, and writes the list back through the SaveManager. UpdateScores does all the work.
 * The scoresloaded flag turns later calls into no-ops, so the file is rewritten at most once per
 * component instance. Each stored entry is read as a score, a space, then a version string.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class HighScoresBehavior : MonoBehaviour
{
	public SaveManager saveManager;
	public Text scoresText, versionsText;

	private bool scoresloaded;

	public void UpdateScores()
	{
		if(scoresloaded == false && saveManager != null)
		{
			// Get run scores
			string[] runScores = saveManager.GetRunScores();
			string[] ints = new string[runScores.Length];
			string[] versions = new string[runScores.Length];
			
			// Parse run scores
			
			scoresText.text = "Score" + System.Environment.NewLine;
			versionsText.text = "Version" + System.Environment.NewLine;
			int spaceIndex;
			int number;
			// Parses every entry except the last one. Each of these entries must contain a space,
			// because a missing space makes IndexOf return -1 and Substring then throws. Negative
			// scores use D4 padding, so -12 becomes -0012 and stays five characters wide with its
			// sign.
			for (int i = 0; i < runScores.Length - 1; i++)
			{
			    spaceIndex = runScores[i].IndexOf(' ');
			    int.TryParse(runScores[i].Substring(0, spaceIndex), out number);
			    
			    if(number >= 0)
			    {
			    	ints[i] = number.ToString("D5");
				}
			    else
			    {
			    	ints[i] = number.ToString("D4");
				}
			    versions[i] = runScores[i].Substring(spaceIndex + 1, runScores[i].Length - spaceIndex - 1);
			}
			
			// Sort run scores
			string temp;
			int num1, num2;
			// Bubble sort in ascending order over indices 0 to Length-2. The versions are swapped
			// alongside the scores so each pair stays together. The padded strings are parsed
			// again on every comparison.
			for (int j = ints.Length - 1 - 1; j > 0; j--)
			{
			    for (int i = 0; i < j; i++)
			    {
			        int.TryParse(ints[i], out num1);
			        int.TryParse(ints[i+1], out num2);
			        
			        if(num1 > num2)
			        {
			            temp = ints[i];
			            ints[i] = ints[i+1];
			            ints[i+1] = temp;
			            
			            temp = versions[i];
			            versions[i] = versions[i+1];
			            versions[i+1] = temp;
			        }
			    }
			}
			
			int runs = ints.Length;
			if(ints.Length > 10)
			{
				runs = 10;
			}
			
			if(ints.Length > 10)
			{
				ints[ints.Length - 11] = ints[0];
				versions[ints.Length - 11] = versions[0];
				// Walks downward from the second-to-last index, so the highest scores print first.
				// The bounds check skips any index below zero.
				for (int i = (ints.Length - 2); i >= (ints.Length - runs - 2); i--)
				{
					if(i >= 0 && i < ints.Length)
					{
						scoresText.text += ints[i] + System.Environment.NewLine;
						versionsText.text += versions[i] + System.Environment.NewLine;
					}
				}
			}
			else
			{
				ints[ints.Length - 1] = ints[0];
				versions[ints.Length - 1] = versions[0];
				for (int i = (ints.Length - 2); i >= (ints.Length - runs + 1); i--)
				{
					if(i >= 0 && i < ints.Length)
					{
						scoresText.text += ints[i] + System.Environment.NewLine;
						versionsText.text += versions[i] + System.Environment.NewLine;
					}
				}
				
				for (int i = (11 - runs); i >= 0; i--)
				{
					if(i == 0)
					{
						scoresText.text += ints[ints.Length - runs] + System.Environment.NewLine;
						versionsText.text += versions[ints.Length - runs] + System.Environment.NewLine;
					}
					else
					{
						scoresText.text += "-----" + System.Environment.NewLine;
						versionsText.text += "-----" + System.Environment.NewLine;
					}
				}
			}
			
			// Clear run scores txt
			saveManager.ClearRunScoresFile();
			
			// Save run scores
			saveManager.WriteRunScoresToFile(ints, versions, runs);
			
			scoresloaded = true;
		}
	}
	
}
