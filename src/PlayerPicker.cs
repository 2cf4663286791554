/*
 * A trigger under the player stores the latest Pickable or Family object that enters it as the
 * Player's pickedObject, and clears it when that same object leaves.
 */
using UnityEngine;
public class PlayerPicker : MonoBehaviour {

    public GameObject Player;
    public GameObject GM;

    // Use this for initialization
    void Start()
    {
        
        // This needs a parent with a Player component, which the trigger handlers below use.
        Player = this.transform.parent.gameObject;
        GM = GameObject.FindGameObjectWithTag("GM");
    }

    private void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "Pickable" || other.gameObject.tag == "Family")
        {
            // A later entry overwrites an earlier one, so the most recent object is the one
            // picked.
            Player.GetComponent<Player>().pickedObject = other.gameObject;

        }

    }

    private void OnTriggerExit(Collider other) {
		// What leaves the picker is out of reach.
		if(Player.GetComponent<Player>().pickedObject == other.gameObject)
            Player.GetComponent<Player>().pickedObject = null;
    }
}
