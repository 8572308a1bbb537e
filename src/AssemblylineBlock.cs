/*
 * Drives one block on an assembly line. It picks a food or kitten sprite, reacts when it enters an
 * "assemblyline" trigger, and resolves a hit sent by the pedal. The _canHit flag gates both
 * reactions, and a hit clears it.
 */
using UnityEngine;

public class AssemblylineBlock : MonoBehaviour {
	
	/* External objects */
	public SpriteRenderer spriteRenderer;
	
	/// <summary>
	/// Starts false. Only RandomizeSprite with a previous block sets it true.
	/// </summary>
	private bool _canHit;
	
	public bool CanHit {
		get {
			return _canHit;
		}
	}
	
	void Start () {
		iTween.Init(spriteRenderer.gameObject);
	}
	
	void Update () {
	}
	
	void RandomizeSprite (AssemblylineBlock previousBlock = null) {
		// if there is a previous block, make sure this one is positioned and rotated correctly
		if (previousBlock != null) {
			spriteRenderer.gameObject.transform.localPosition = Vector3.zero;
			spriteRenderer.gameObject.transform.rotation = Quaternion.identity;
			
			_canHit = true;
			spriteRenderer.sprite = FKSingleton<Data>.Instance.GetRandomSprite(previousBlock.spriteRenderer.sprite);
		}
		else {
			// Kittens[0] is passed as the previous sprite. Once both tutorials are complete, this
			// block therefore gets food.
			spriteRenderer.sprite = FKSingleton<Data>.Instance.GetRandomSprite(FKSingleton<Data>.Instance.Kittens[0]);
		}
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		// During play, a hittable kitten swaps to its scared sprite and shakes 10 degrees on z for
		// 0.5 s.
		if (FKSingleton<Game>.Instance.Playing && _canHit && other.gameObject.tag == "assemblyline") {
			if (FKSingleton<Data>.Instance.IsKitten(spriteRenderer.sprite)) {
				spriteRenderer.sprite = FKSingleton<Data>.Instance.GetScaredSprite(spriteRenderer.sprite);
				iTween.ShakeRotation(spriteRenderer.gameObject, new Vector3(0, 0, 10), 0.5f);
			}
		}
	}
	
	void OnTriggerExit2D (Collider2D other) {
		
	}
	
	void HitObject (Assemblyline connectedLine) {
		if (spriteRenderer.sprite != null && _canHit) {
			// all blocks can only be hit once.
			_canHit = false;
			
			if (FKSingleton<Data>.Instance.IsKitten(spriteRenderer.sprite)) {
				// we saved a kitten, save it
				GameObject kittenAnimatorGameObject = Instantiate(FKSingleton<Data>.Instance.KittenAnimator, spriteRenderer.gameObject.transform.position, spriteRenderer.gameObject.transform.rotation) as GameObject;
				KittenAnimator kittenAnimator = kittenAnimatorGameObject.GetComponent<KittenAnimator>();
				kittenAnimator.spriteRenderer.sprite = FKSingleton<Data>.Instance.GetNormalSprite(spriteRenderer.sprite);
				// Moves the animator to x 0 at the line's height in 0.25 s, then calls
				// OnCompleteAnimation on it with that line.
				iTween.MoveTo(kittenAnimatorGameObject, iTween.Hash("x", 0, "y", connectedLine.gameObject.transform.position.y, "time", 0.25f,
																	"oncomplete", "OnCompleteAnimation", "oncompletetarget", kittenAnimatorGameObject, "oncompleteparams", connectedLine));
                
				FKSingleton<Game>.Instance.SendMessage("KittenSaved", spriteRenderer.sprite);
				// With a null sprite, any later HitObject call returns early.
				spriteRenderer.sprite = null;
			}
			else {
				// game over
				FKSingleton<Game>.Instance.SendMessage("GameOver");
				spriteRenderer.sprite = FKSingleton<Data>.Instance.GetFoodSplat(spriteRenderer.sprite);
                FKSingleton<SoundManager>.Instance.Splat.Play();
				// Blocks right of x 0 get a 180-degree flip.
				if (spriteRenderer.gameObject.transform.position.x > 0) {
					spriteRenderer.gameObject.transform.Rotate(Vector3.forward, 180);
				}
			}
		}
	}
}
