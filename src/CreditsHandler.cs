/*
 * On start, fills the attached Text with the six credit names in a random order, then a blank
 * line, then the game version read from the ConfigManager on the object named "_ConfigManager".
 */
using UnityEngine;
using UnityEngine.UI;


public class CreditsHandler : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
        var configMgr = GameObject.Find ("_ConfigManager").GetComponent<ConfigManager> ();
        var textComp = this.gameObject.GetComponent<Text> ();

        var noob = this.GetRandomCreditsOrderString () + configMgr.GetGameVersion ();

        textComp.text = noob;
    }

    string GetRandomCreditsOrderString ()
    {
        string randomString = string.Empty;
        var creditMaxCount = 6;
        var creditNames = new string[creditMaxCount];
        creditNames [0] = "Alex Rowan (Code/Design)";
        creditNames [1] = "Sam Kerrow (Character Art)";
        creditNames [2] = "Robin Tallis (Environment Art)";
        creditNames [3] = "Casey Moreland (Portraits)";
        creditNames [4] = "Jordan Fielder (Audio)";
        creditNames [5] = "Morgan Ashcombe (Icons)";

        //generate random index from source

    

        //while source has elements
        for (int i = 0; i < creditMaxCount;)
        {
            // The integer Range excludes its upper bound, so the index is 0 to 5; repeated picks
            // are simply retried, and i counts names taken rather than attempts.
            int index = UnityEngine.Random.Range (0, creditMaxCount);
           
                // An emptied slot marks a name already used, so each name appears exactly once.
                if (!creditNames [index].Equals (string.Empty))
                {
                
                    //append + at it to random string
                    randomString += creditNames [index] + System.Environment.NewLine;

                    //remove from source
                    creditNames [index] = string.Empty;
                    i++;
                }
        }

        // This extra line break separates the list from the version appended in Start.
        randomString += System.Environment.NewLine;

        return randomString;
    }
}
