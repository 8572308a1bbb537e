/*
 * Explode snaps each part to the parent origin, then tweens it for 0.5 seconds by a random x from
 * -0.5 to 0.5 and y from 0 to 7.
 */
using UnityEngine;

public class KatExplode : MonoBehaviour {
	
	public GameObject[] Parts;
	
	void Start()
	{
	}
	
	void Update()
	{
	}
	
	public void Explode()
	{
		for (int i = 0; i < Parts.Length; i++)
		{
			Parts[i].transform.localPosition = Vector3.zero;
			iTween.MoveBy(Parts[i], new Vector3(-0.5f + Random.value* 1f, Random.value* 7f, 0f), 0.5f);
		}
	}
}
