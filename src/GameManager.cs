/*
 * Declares a MonoBehaviour with an empty constructor and no other members.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

	public GameManager () {
	}

}
