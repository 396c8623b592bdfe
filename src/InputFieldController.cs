using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System.Security.Cryptography;

public class InputFieldController : MonoBehaviour
{
	public InputField inputField;
	public Text inputText;

	private bool skipNextInputChange;
	private int inputChangeCount = -1;
	
	private void Start()
	{
		// The workaround is only hooked up in a Linux player, never in the editor.
		if(SystemInfo.operatingSystemFamily == OperatingSystemFamily.Linux && !Application.isEditor)
		{
			inputField.onValueChanged.AddListener(delegate {InputChange();});
		}
	}
	
	private void InputChange() // In response to 'Strange behavior for input fields in Web Builds' = https://gamedev.stackexchange.com/a/108579
	{
		// A text that code sets arrives once, into a field that no one is typing in: it stays whole.
		if (!inputField.isFocused) return;

		// Early out
		if (skipNextInputChange)
		{
		 	skipNextInputChange = false;
			return;
		}

		inputChangeCount++;
		
		// Resetting to -1 keeps the odd/even alternation: -1 counts as odd, and the next change is
		// 0.
		if(inputChangeCount == 10001)
		{
			inputChangeCount = -1;
		}
		
		// Uber haxx
		if (inputChangeCount % 2 == 0)
		{
		 	string newText = inputField.text;
		 	if (newText.Length > 0)
		 	{
		 		newText = newText.Remove(newText.Length - 1, 1);
		 	}
		 	
		 	// Setting the text fires onValueChanged again; this flag makes that call return early.
		 	skipNextInputChange = true;
		 	inputField.text = newText; // pretends its empty on debug console upon the second pass
		 	inputText.text = newText; // the actual text display
		}
	}
}
