/*
 * Holds a line of dialogue set by DisplayDialogue and shows it in the strip's Text only when
 * StartFeedingText runs, which needs Start to have cached that Text first.
 */
using UnityEngine;

public class DialogueController : MonoBehaviour
{
	public GameObject 						dialogueStripObject;
	public GameObject 						dialogueStripTextObject;
	private UnityEngine.UI.Text				dialogueStripText;
	public string							targetText				= string.Empty;

    void Start ()
	{
		dialogueStripText		= dialogueStripTextObject.GetComponent<UnityEngine.UI.Text> ();
    }

	public void StartFeedingText()
	{
		dialogueStripText.text	= targetText;
	}

	public void DisplayDialogue(string dialogueText)
	{
		targetText			= dialogueText;
	}
}
