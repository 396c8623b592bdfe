/*
 * Each frame writes the ship object's x and y position, rounded to whole numbers, into this
 * object's Text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipCoordinates : MonoBehaviour {

  public GameObject shipObject;
  private Text text;
  
  void Start() {
    text = GetComponent<Text>();
  }
  
  void Update() {
    text.text = "Ship Coordinates\n" + Mathf.Round(shipObject.transform.position.x) + ", " + Mathf.Round(shipObject.transform.position.y);
  }

}
