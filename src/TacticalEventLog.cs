using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Circular log of the last 128 messages. It is rendered oldest first so the newest line ends up at
/// the bottom.
/// </summary>
public class TacticalEventLog : MonoBehaviour
{
    public GameObject logBackpanel;
    public Text logText;
    public Scrollbar verticalScrollbar;
    private int currentIndex;
    /// <summary>
    /// The size comes from the const below; a const can be used before its declaration.
    /// </summary>
    private string[] logStrings = new string[logLength];
    private const int logLength = 128;

    // Use this for initialization
    private void Start()
    {
        LogEvent("Commander event log activated.");
    }

    // Add message to the stack
    public void LogEvent(string message)
    {
        // The index advances before the write, so the first message lands in slot 1. Once 128
        // messages are logged, each new one overwrites the oldest.
        currentIndex++;
        if (currentIndex >= logLength)
        {
            currentIndex = 0;
        }
        logStrings[currentIndex] = ColorCodeMessage(message);
        UpdateLog();
    }

    // Update log text to new content
    private void UpdateLog()
    {
        logText.text = string.Empty;
        // Slots after currentIndex hold the oldest entries. Slots not yet written are null and
        // print as empty lines.
        for (int i = currentIndex + 1; i < logLength; i++)
        {
            logText.text += logStrings[i] + System.Environment.NewLine;
        }

        for (int i = 0; i <= currentIndex; i++)
        {
            logText.text += logStrings[i] + System.Environment.NewLine;
        }
        // Force view to bottom of scroll window.
        verticalScrollbar.value = 0.0f;
    }

    // Dynamically color-code text for display.  Not used at present
    private string ColorCodeMessage(string message)
    {
        var orgMessage = message;
        return orgMessage;
    }
}
