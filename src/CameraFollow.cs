/*
 * Keeps camTransform at the scene's starting offset from Target, easing toward that spot each
 * physics step with SmoothDamp.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{

	public float SmoothTime = 0.3f;
	public Transform Target;
	public Transform camTransform;


	private Vector3 velocity = Vector3.zero;
	public Vector3 Offset;

	// Use this for initialization
	void Start ()
	{
		// The offset comes from the scene layout, so any Offset value set in the inspector is
		// replaced here.
		Offset = camTransform.position - Target.position;
	}
	
	void FixedUpdate ()
	{
		Vector3 targetPosition = Target.position + Offset;
		camTransform.position = Vector3.SmoothDamp (transform.position, targetPosition, ref velocity, SmoothTime);
	}


}
