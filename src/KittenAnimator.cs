using UnityEngine;

/// <summary>
/// Plays a sound, then, once its placement animation is done, rides its line off screen.
/// </summary>
public class KittenAnimator : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
	public AudioSource audioSource;

	private bool _shouldAnimate;
	private Assemblyline _connectedLine;

	void Start()
	{
		audioSource.clip = FKSingleton<SoundManager>.Instance.GetKittenSound();
		audioSource.Play();
	}

	// Update is called once per frame
	void Update ()
	{
		if (_shouldAnimate)
		{
			// Get the new position
			Vector3 newPos = gameObject.transform.position;
			float moveX;
			if (newPos.y > 0f)
			{
				// Lerp(0, size, dt) is size * dt for dt in [0,1]. The motion therefore scales with
				// frame time and game speed.
				moveX = Mathf.Lerp(0, _connectedLine.BlockSize, Time.smoothDeltaTime) * FKSingleton<Game>.Instance.GameSpeed;
			}
			else
			{
				moveX = Mathf.Lerp(0, _connectedLine.BlockSize, Time.smoothDeltaTime) * FKSingleton<Game>.Instance.GameSpeed;
			}

			// Set the y to the connected line
			newPos.y = _connectedLine.gameObject.transform.position.y;
			// The direction of the line decides the sign of the movement.
			newPos.x = (_connectedLine.direction == AssemblylineDirection.Up) ? newPos.x - moveX : newPos.x + moveX;
			gameObject.transform.position = newPos;

			// Destroys the object once it is well past the screen edge at |x| > 10.
			if (newPos.x > 10f || newPos.x < -10f)
			{
				// Target reached, kill itself
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Movement in Update starts only after this is called with the line to follow.
	/// </summary>
	void OnCompleteAnimation(Assemblyline connectedLine)
	{		
		// Set the assembly line
		_connectedLine = connectedLine;

		// Animation completed, change depth
		Vector3 newPos = gameObject.transform.position;
		// A depth of 3.5 places it in front of lines at z 3 and 4.
		newPos.z = 3.5f;
		gameObject.transform.position = newPos;
		
		// Done, should animate by update()
		_shouldAnimate = true;
	}
}
