/*
 * Controls the tactical action panel whose buttons follow a target on screen. Start resets state
 * and hides the panel. SetTargets points every button's tracker at one transform. The attack
 * button reveals a default-attack button, and that button forwards to the GameController's fire
 * action.
 */
using UnityEngine;

public class TacticalElementControl : MonoBehaviour {

    // Dynamic Populate
    public GameObject gameMain; // Populates from Scene 
    GameController gameController;

    [System.Serializable]
    public enum TacticalState {neutral, attack, skills, items, defend };

    /// Enable and Disable this
    public GameObject tacticalElementPanel; // Populates from RootObjects

	public GameObject attackButton; // Populates from RootObjects
    public GameObject attackDefaultButton;
	public GameObject itemsButton; // Populates from RootObjects
	public GameObject defendButton; // Populates from RootObjects
	public GameObject skillsButton; // Populates from RootObjects

	public bool tacticalElementPanelActive;

    //State
    public int state;

    void Start() {
		state = 0;
		// gameMain must be assigned before Start. AttackDefaultButton relies on this reference.
		gameController = gameMain.GetComponent<GameController>();

        HideTacticalElementPanel();
    }

    public void ShowTacticalElementPanel() {
    }

    public void HideTacticalElementPanel() {
    	// Turns canvas OFF to hide combat with Station mode
        tacticalElementPanel.SetActive(false);
		tacticalElementPanelActive = false;
        // Hiding also removes the default attack button, so AttackButton has to show it again.
        attackDefaultButton.SetActive(false);

    }

	/// <summary>
	/// Each of the five buttons must carry a TacticalTargetTracker, or GetComponent returns null
	/// here.
	/// </summary>
	public void SetTargets(Transform target) {
		attackButton.GetComponent<TacticalTargetTracker> ().target = target;
        attackDefaultButton.GetComponent<TacticalTargetTracker>().target = target;
		itemsButton.GetComponent<TacticalTargetTracker> ().target = target;
        defendButton.GetComponent<TacticalTargetTracker> ().target = target;
		skillsButton.GetComponent<TacticalTargetTracker> ().target = target;
	}

    public void AttackButton() {
        
        attackDefaultButton.SetActive(true);
    }

    public void AttackDefaultButton() {
        gameController.TriggerFireAction();
    }

	public void ItemsButton() {
	}

	public void DefendButton() {
	}

	public void SkillsButton() {
		
	}
}
