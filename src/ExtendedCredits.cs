/*
 * Shows a list of portrait reference credits in a linked Text element. The text is emptied at
 * start. ToggleCreditsList flips a flag, writes the full list the first time the flag turns on,
 * and leaves the text as it is on later toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtendedCredits : MonoBehaviour {
	public GameObject creditsList;
	Text listText;
	bool isActive;

	void Start() {
		listText = creditsList.GetComponent<Text> ();
		listText.text = string.Empty;
	}
	public void ToggleCreditsList() {
		// Turning the flag off changes nothing else in this code; the text stays as it was.
		isActive = !isActive;
		if (isActive == true) {
			// Checking for empty text means the long string is built only once. Each name and
			// separator line ends with the platform newline, except the last one.
			if (listText.text.Length == 0) {
				listText.text = 
					"Portrait Reference Credits:" + System.Environment.NewLine +
					"-----------------------------------------------" + System.Environment.NewLine +
					"stockartist-one" + System.Environment.NewLine +
					"Nora Vale" + System.Environment.NewLine +
					"Brushstock/Ilsa Marten" + System.Environment.NewLine +
					"Oskar \"Ember\" Dunmore" + System.Environment.NewLine +
					"Petra Lindqvist" + System.Environment.NewLine +
					"Gideon Marsh" + System.Environment.NewLine +
					"Cora Blythe" + System.Environment.NewLine +
					"Rory T. Wexley" + System.Environment.NewLine +
					"Tess Hollow" + System.Environment.NewLine +
					"Idris Kellan" + System.Environment.NewLine +
					"Mira Solberg" + System.Environment.NewLine +
					"Bruno Castell" + System.Environment.NewLine +
					"Noel P. Varga" + System.Environment.NewLine +
					"Omar Teller Quinby" + System.Environment.NewLine +
					"Juniper" + System.Environment.NewLine +
					"Kip Lorne" + System.Environment.NewLine +
					"Dune Pell" + System.Environment.NewLine +
					"Everett Crane" + System.Environment.NewLine +
					"Lydia Fenwick" + System.Environment.NewLine +
					"Desmond Ray Hartigan" + System.Environment.NewLine +
					"Yvette Corral" + System.Environment.NewLine +
					"Iris Bankes-Moor" + System.Environment.NewLine +
					"Tobias Reed" + System.Environment.NewLine +
					"Greta Vanni" + System.Environment.NewLine +
					"Callum Brisk" + System.Environment.NewLine +
					"Leila Farouk" + System.Environment.NewLine +
					"Tariq Noor" + System.Environment.NewLine +
					"Solene Marchetti" + System.Environment.NewLine +
					"Felix Ambroos" + System.Environment.NewLine +
					"Elena Roble" + System.Environment.NewLine +
					"Vince 'Kestrel' Ashby" + System.Environment.NewLine +
					"Rita Sarmento" + System.Environment.NewLine +
					"Duncan Pryce" + System.Environment.NewLine +
					"Yasmin Dara Qadir" + System.Environment.NewLine +
					"-----------------------------------------------";
			}
		}
	}
}
