/*
 * Moves a pedestrian around a waypoint loop with the same drive, stop and wait cycle as the car
 * animator. It switches the people object's legacy animation between "Walk" and "Idle" at each
 * stop and restart, unless car is set. PlayIdle, PlayStop and PlayWalk let detectors change the
 * animation from outside.
 */
using UnityEngine;
using System.Collections;

public class SimplePeopleAnimator : MonoBehaviour
{
	public GameObject people;
	public bool car=false;
	public float accel = 0.8f;
	public float inertia= 0.9f;
	public float speedLimit = 10.0f;
	public float minSpeed = 1.0f;
	private float currentSpeed= 0.0f;
	private float functionState = 0f;
	private bool accelState=false;
	private bool slowState=false;
	public float stopTime = 1.0f;
	private Transform waypoint;
	public Transform[] waypoints;
	public int WPindexPointer;
	public float rotationDamping = 6.0f;
	public bool smoothRotation = true;
	// Use this for initialization
	void Start () {
		functionState = 0f;
		waypoint = waypoints[WPindexPointer];
		
		// Walk is only played when this is not a car and a people object is assigned.
		if (!car && people)	people.animation.Play("Walk");
	}
	
	/// <summary>
	/// Only hides the waypoint renderers; the loop ends with waypoint set to the last waypoint, and
	/// Update then resets it.
	/// </summary>
	public void Init(){
		for (int i=0;i<waypoints.Length;i++)
		{
			waypoint = waypoints[i];
			waypoint.gameObject.GetComponent<Renderer>().enabled=false;
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if (functionState == 0f) 
		{
			Accell();
		}
		if (functionState == 1f && currentSpeed > 0f) 
		{
			StartCoroutine(Slow());
		}
		
		waypoint = waypoints[WPindexPointer];
	}
	
	void Accell() 
	{
		if (!accelState) {
			accelState=true;
			slowState=false;
		}
		if (waypoint!=null) {
			if (smoothRotation) {
				var rotation = Quaternion.LookRotation(waypoint.position - transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationDamping);
				
			}
		}
		// The clamp runs after Translate, so that frame can move faster than the limit. With accel
		// 0.8, a speed of 9.6 becomes 10.24 for the move and is then clamped to 10.
		currentSpeed = currentSpeed + accel*accel;
		transform.Translate(0.0f, 0.0f, Time.deltaTime * currentSpeed);
		float dist = Vector3.Distance(transform.position, waypoint.position);
		if (dist < 1.0f) {
			ReachWaypoint();
		}
		
		if (currentSpeed >= speedLimit) {
			currentSpeed = speedLimit;
		}
	}
	
	void ReachWaypoint() {
		// Idle starts as soon as the waypoint is reached, while the body is still slowing down.
		if (!car && people)	people.animation.Play("Idle");
		functionState=1f;
		WPindexPointer++;
		if (WPindexPointer >= waypoints.Length) {
			WPindexPointer = 0;	
		}
		
	}
	
	IEnumerator Slow() 
	{
		if (!slowState) {
			accelState=false;
			slowState=true;
		}
		currentSpeed = currentSpeed * inertia;
		transform.Translate(0, 0, Time.deltaTime * currentSpeed);
		if (currentSpeed <= minSpeed) {
			currentSpeed = 0;
			yield return new WaitForSeconds(stopTime);
			// Walk resumes only after the stopTime wait, just before driving restarts.
			if (!car && people)	people.animation.Play("Walk");
			functionState=0f;
		}
	}
	
	public void PlayIdle()
	{
		if (people)	people.animation.Play("Idle");
	}

	/// <summary>
	/// Disabling the Animation component after Idle holds the pose, and later Play calls will not
	/// resume it while it stays disabled.
	/// </summary>
	public void PlayStop()
	{
		if (people){
			people.animation.Play("Idle");
			people.animation.enabled=false;
		}
	}
	
	public void PlayWalk()
	{
		if(people)	people.animation.Play("Walk");
	}
}
