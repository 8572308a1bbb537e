using UnityEngine;

public class Saw : MonoBehaviour {
	
	public SpriteRenderer Blade;
	public AudioSource BladeAudio;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		// Make sure it is in the right state
		if (FKSingleton<Game>.Instance.Playing && Blade.sprite != FKSingleton<Data>.Instance.BladeNormal)
		{
			Blade.sprite = FKSingleton<Data>.Instance.BladeNormal;
		}
		
		// Rotate the blade
		Transform bladeTransform = Blade.gameObject.transform;
		
		// Rotate the blade using the new speed
		bladeTransform.Rotate(Vector3.forward, 2f*FKSingleton<Game>.Instance.GameSpeed);
		
		// We want to tween the rotation
		Quaternion initial = Blade.gameObject.transform.rotation;
		Quaternion target = bladeTransform.rotation;
		Blade.gameObject.transform.rotation = Quaternion.Slerp(initial, target, Time.deltaTime*5);
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		// Collisions are ignored outside play, so blocks moving during menus do not end a game.
		if (FKSingleton<Game>.Instance.Playing && other.gameObject.tag == "assemblylineblock")
		{
			AssemblylineBlock assemblylineBlock = other.gameObject.GetComponent<AssemblylineBlock>();
			
			// Only hit normal kitten faced items
			if (assemblylineBlock.CanHit && FKSingleton<Data>.Instance.IsKitten(assemblylineBlock.spriteRenderer.sprite))
			{
				// Play the sounds
				BladeAudio.Play();
				FKSingleton<SoundManager>.Instance.Splat.Play();

				// Set the save blade sprite
				Blade.sprite = FKSingleton<Data>.Instance.BladeBlood;

				// Create an explosion of the correct kitten on this position
				GameObject kittenSplat = Instantiate(FKSingleton<Data>.Instance.GetKittenSplat(assemblylineBlock.spriteRenderer.sprite), gameObject.transform.position, gameObject.transform.rotation) as GameObject;
				// Parented to the saw and lifted to a local y of 6.5, so the splat appears
				// relative to the saw.
				kittenSplat.transform.parent = gameObject.transform;
				Vector3 newPos = kittenSplat.transform.localPosition;
				newPos.y = 6.5f;
				kittenSplat.transform.localPosition = newPos;
				kittenSplat.GetComponent<KatExplode>().Explode();
				
				// Set the kitten to null
				assemblylineBlock.spriteRenderer.sprite = null;
				FKSingleton<Game>.Instance.SendMessage("GameOver");
			}
		}
	}
}
