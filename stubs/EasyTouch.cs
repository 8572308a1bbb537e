// Small working replacement of the EasyTouch touch library: the touch events that the game's
// scripts listen to, and Touch, through which the host delivers a tap.
using System;
using System.Linq;
using UnityEngine;

public class Gesture
{
	/// <summary>
	/// In screen pixels, origin bottom left.
	/// </summary>
	public Vector2 position;

	/// <summary>
	/// The live object whose BoxCollider2D holds the touched point, the one nearest the camera.
	/// </summary>
	public GameObject pickObject;
}

public static class EasyTouch
{
	public static event Action<Gesture> On_TouchStart;
	public static event Action<Gesture> On_TouchUp;

	/// <summary>
	/// A finger put down at a screen pixel and lifted after whileDown, where the host lets time
	/// pass.
	/// </summary>
	public static void Touch(Vector2 position, Action whileDown = null)
	{
		Vector3 point = Engine.ScreenToWorld(position);
		var gesture = new Gesture
		{
			position = position,
			pickObject = UnityEngine.Object.FindObjectsOfType<BoxCollider2D>()
				.Where(c => c.enabled && c.WorldRect() is var r && r.minX <= point.x && point.x <= r.maxX && r.minY <= point.y && point.y <= r.maxY)
				.OrderBy(c => c.transform.position.z).Select(c => c.gameObject).FirstOrDefault()
		};
		Raise(On_TouchStart, gesture);
		whileDown?.Invoke();
		Raise(On_TouchUp, gesture);
	}

	static void Raise(Action<Gesture> handlers, Gesture gesture)
	{
		foreach (Action<Gesture> handler in handlers?.GetInvocationList() ?? new Delegate[0])
		{
			try
			{
				handler(gesture);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
		}
	}

	internal static void Clear()
	{
		On_TouchStart = null;
		On_TouchUp = null;
	}
}
