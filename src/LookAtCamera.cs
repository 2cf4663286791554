using UnityEngine;
using UnityEngine.SceneManagement;

public class LookAtCamera : MonoBehaviour
{

	GameObject cam;

	// Use this for initialization
	void Start ()
	{
		cam = GameObject.FindGameObjectWithTag ("MainCamera");
	}
	
	// Update is called once per frame
	void Update () {
		var cameraDirection = cam.transform.position - transform.position;

		// Zeroing y keeps the object upright, turning only around the vertical axis.
		cameraDirection.y = 0.0f;

		Quaternion rotacion = Quaternion.LookRotation(cameraDirection);
		// A Slerp factor of 1 returns the target rotation outright.
		this.transform.rotation = Quaternion.Slerp(transform.rotation, rotacion, 1);
    }
}
