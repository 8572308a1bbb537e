/*
 * Swings Pedal with a punch rotation and sends "HitObject", with the connected line, to the object
 * last seen entering the pedal's trigger.
 */
using UnityEngine;
using System.Collections;

public class AssemblylinePedal : MonoBehaviour {
	
	/* External objects */
	public GameObject Pedal;
	private GameObject _activeBlock;
	
	// Use this for initialization
	void Start () {
		iTween.Init(Pedal);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void SwingPedal (Assemblyline connectedLine) {
			iTween.Stop(Pedal);
			// Stopping the running tween and resetting rotation lets a new swing start from rest.
			Pedal.transform.localRotation = Quaternion.identity;
			StartCoroutine(AnimatePedal(connectedLine));
	}
	
	IEnumerator AnimatePedal(Assemblyline connectedLine) {
		yield return new WaitForSeconds(0.01f);
		Hashtable args = new Hashtable();
		args.Add("z", 100f);
		args.Add("time", 0.75);
		iTween.PunchRotation(Pedal, args);
		
		if (_activeBlock) {
			_activeBlock.SendMessage("HitObject", connectedLine, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		_activeBlock = other.gameObject;
	}
	
	void OnTriggerExit2D (Collider2D other) {
		// Any exit clears the reference, even if another collider is still inside.
		_activeBlock = null;
	}
}
