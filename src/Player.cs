/*
 * Moves the player with capped physics forces and handles carrying. The first action press turns
 * on the picker trigger, and 0.2 s later PickObject takes whatever PlayerPicker stored in
 * pickedObject, holding it as a kinematic child. A second press drops it. The throw button drops
 * it and pushes it along the last movement direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Player : MonoBehaviour {

    //players speed
    public float speed = 0.5f, topSpeed = 6f;

	public int throwingForce = 5;

	Rigidbody rb;
	

    public GameObject picker;

	public GameObject pickedObjectTextBox;

	//Sonido de tirar basura
	public AudioSource audioSource;
	public AudioClip hit;

	public bool somethingPicked;

    public GameObject pickedObject;

	Rigidbody pickedBody;
	
	Vector3 movement;

	
	public GameObject GM;

	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody> ();
		GM = GameObject.FindGameObjectWithTag("GM");
	}

	// Update is called once per frame
	void Update () {
		//a button is pressed and nothing is picked
		if (Input.GetKeyDown("joystick button 0") || Input.GetKeyDown("space"))
		{
			if(!somethingPicked)
			{
				
				picker.SetActive(true);
				StartCoroutine(Delay());
				return;
             
				
			}
		}
		//a button is pressed and something is picked
		if (Input.GetKeyDown("joystick button 0") || Input.GetKeyDown("space"))
        {
            if (somethingPicked)
            {
				LeaveObject(); 
				return;
            }
		}
		if(Input.GetKeyDown("joystick button 2") || Input.GetKeyDown("e"))
		{
			if(somethingPicked)
			{
				LeaveObject();

				
				// LeaveObject clears pickedObject but keeps pickedBody, so the throw still reaches the
				// released body; movement is the last input direction, zero if none was given.
				pickedBody.AddForce(movement * throwingForce, ForceMode.Impulse); 
			}
		}
		
	}
	//Aplying movement
	private void FixedUpdate()
	{
		
		float moveHorizontal;
		float moveVertical;
	
		// When any joystick is reported, both axes are inverted.
		if (Input.GetJoystickNames().Length != 0)
        {
            moveHorizontal = -Input.GetAxis("Horizontal");
            moveVertical = -Input.GetAxis("Vertical");
        }
        else
        {
            moveHorizontal = Input.GetAxis("Horizontal");
            moveVertical = Input.GetAxis("Vertical");
        }
        
		// Input below 0.1 on both axes is ignored, so movement keeps its previous direction for
		// throws, and LookRotation never gets a zero vector.
		if(moveHorizontal >= 0.1f || moveVertical >= 0.1f || moveHorizontal <= -0.1f || moveVertical <= -0.1)
		{
		
			movement = new Vector3(moveHorizontal, 0.0f, moveVertical);
			
			// VelocityChange ignores mass and adds up to speed each physics step; the clamp below
			// limits the total.
			rb.AddForce(movement * speed, ForceMode.VelocityChange);
			transform.rotation = Quaternion.LookRotation(movement);
        }

		// The cap uses the full velocity, vertical part included.
		if (rb.velocity.magnitude > topSpeed)
            rb.velocity = rb.velocity.normalized * topSpeed;
		
    }

	void LeaveObject()
	{
		somethingPicked = false;
		// This assumes pickedObject and pickedBody are set, which is why callers check
		// somethingPicked first.
		pickedObject.transform.parent = null;
        pickedBody.isKinematic = false;
        pickedBody.useGravity = true;
        // Restores the radius that was shrunk to 0.2 while carrying.
        GetComponent<CapsuleCollider>().radius = 0.5f;
        pickedObject = null;

		GM.GetComponent<GameManager>().DisplayObjectPicked("");

		pickedObjectTextBox.SetActive(false);
	}

	void PickObject()
	{
		if(pickedObject != null)
		{   
			if (pickedObject.tag == "Pickable" || pickedObject.tag == "Family") {
				if (pickedObject.tag == "Family") {
					// A seated character held by a ConfigurableJoint loses the joint so it can be
					// carried.
					Destroy (pickedObject.GetComponent<ConfigurableJoint> ());
				}
				audioSource.PlayOneShot (hit, 1);
				GM.GetComponent<GameManager> ().DisplayObjectPicked (pickedObject.name);
				pickedObjectTextBox.SetActive(true);
				GetComponent<CapsuleCollider>().radius = .2f;
				somethingPicked = true;
				pickedBody = pickedObject.GetComponent<Rigidbody>();
				// Kinematic, with no gravity, so the object follows the player as a child instead
				// of being moved by physics.
				pickedBody.isKinematic = true;
				pickedBody.useGravity = false;
				pickedObject.transform.parent = transform;
				pickedObject.transform.position = pickedObject.transform.position + new Vector3(0,1,0);
				// If nothing valid was stored, the picker stays active until the next successful
				// pick.
				picker.SetActive(false);
			}
		}
	}

	IEnumerator Delay()
	{
		// The wait gives the freshly enabled picker physics steps for OnTriggerEnter to fill
		// pickedObject.
		yield return new WaitForSeconds(.2f);
		PickObject();
	}

}
