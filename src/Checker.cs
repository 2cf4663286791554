/*
 * A trigger volume passes each entering Pickable object that is not named "used" to every Family
 * object, and each Family decides whether to react.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Checker : MonoBehaviour
{
    public GameObject[] familyMembers;
	public GameObject GM;
	 void Start()
    {
        StartCoroutine(Delay());
    }

    private void OnTriggerEnter (Collider other) {
		if(other.gameObject.tag == "Pickable" && other.gameObject.name != "used")
		{
			for(int i = 0; i < familyMembers.Length;i++)
			{
				familyMembers[i].GetComponent<Family>().CheckObject(other.gameObject);

			}
		}
	}
	/// <summary>
	/// Until this 0.1 s wait ends, familyMembers keeps its inspector value; after it, the list
	/// holds whatever Family-tagged objects exist then, including characters spawned by
	/// GameManager.Start.
	/// </summary>
	IEnumerator Delay()
	{
		yield return new WaitForSeconds(0.1f);
		familyMembers = GameObject.FindGameObjectsWithTag("Family");
	}
}
