using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a shared talent description panel while the pointer is over any of the four active talent
/// icons.
/// </summary>
public class ActiveTalentTooltips : MonoBehaviour {

	public GameObject characterSheetHandlerObject;

	public GameObject activeTalent1;
	public GameObject activeTalent2;
	public GameObject activeTalent3;
	public GameObject activeTalent4;
	public Text activeTalent1Text;
	public Text activeTalent2Text;
	public Text activeTalent3Text;
	public Text activeTalent4Text;
	public GameObject highlightTalentDescription;
	public Text highlightTalentDescriptionText;

	/// <summary>
	/// Does nothing yet, so the text fields are never filled from the marine.
	/// </summary>
	public void SetCurrentMarine(Unit currentMarine) {

	}

	// Called from EventTrigger component on the ActiveTalent1 GameObject 
	public void ActiveTalent1MouseEnter() {
		// All four enter handlers only show the same panel and never change its text.
		this.highlightTalentDescription.SetActive(true);
	}


	// Called from EventTrigger component on the ActiveTalent2 GameObject 
	public void ActiveTalent2MouseEnter() {
		this.highlightTalentDescription.SetActive(true);
	}

	// Called from EventTrigger component on the ActiveTalent3 GameObject 
	public void ActiveTalent3MouseEnter() {
		this.highlightTalentDescription.SetActive(true);
	}

	// Called from EventTrigger component on the ActiveTalent4 GameObject 
	public void ActiveTalent4MouseEnter() {
		this.highlightTalentDescription.SetActive(true);
	}

	// Called from EventTrigger component on the ActiveTalent objects 
	public void ActiveTalentMouseExit() {
		this.highlightTalentDescription.SetActive(false);
	}

}
