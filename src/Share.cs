/*
 * Singleton whose StartShare is called from Game's end screen when the share button is picked.
 */
using UnityEngine;

public class Share : FKSingleton<Share>
{	
	void Start()
	{}
	
	void Update()
	{}
	
	public void StartShare()
	{}
	
	void onComplete_initFacebook ()
	{}
}
