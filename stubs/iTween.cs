// Small working replacement of the iTween tweening library, with the calls and keys that the
// game's scripts use. Each tween is a component on the tweened object, run by the engine's loop.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad, easeInBack, easeOutBack, easeOutExpo }

	public enum LoopType { none, pingPong }

	Hashtable args;
	string kind;
	float time;
	float delay;
	float elapsed;
	EaseType ease;
	LoopType loop;
	bool done;
	Func<Action<float>> begin;
	Action<float> apply;

	/// <summary>
	/// A new tween replaces a running one of the same kind on the object; value tweens, of no
	/// kind, run beside each other, the newest setting last. begin reads the start
	/// values once the delay has passed and gives what sets the value for an eased progress.
	/// </summary>
	static void Launch(GameObject target, Hashtable args, string kind, Func<Transform, Action<float>> begin)
	{
		if (kind != null)
		{
			Stop(target, kind);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.kind = kind;
		tween.time = Number(args, "time", 1f);
		tween.delay = Number(args, "delay", 0f);
		tween.ease = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		tween.loop = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		tween.begin = () => begin(target.transform);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (done || elapsed < delay)
		{
			return;
		}
		apply ??= begin();
		float progress = time > 0f ? (elapsed - delay) / time : 1f;
		if (loop == LoopType.pingPong)
		{
			progress %= 2f;
			apply(Ease(progress > 1f ? 2f - progress : progress));
		}
		else if (progress < 1f)
		{
			apply(Ease(progress));
		}
		else
		{
			apply(1f);
			done = true;
			Destroy(this);
			if (args.Contains("oncomplete"))
			{
				GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
				target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	float Ease(float p)
	{
		const float s = 1.70158f;
		switch (ease)
		{
			case EaseType.linear:
				return p;
			case EaseType.easeOutQuad:
				return p * (2f - p);
			case EaseType.easeInBack:
				return p * p * ((s + 1f) * p - s);
			case EaseType.easeOutBack:
				p -= 1f;
				return p * p * ((s + 1f) * p + s) + 1f;
			default:
				return 1f - (float)Math.Pow(2, -10 * p);
		}
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	static Vector3 Vector(Hashtable args, Vector3 fallback)
	{
		return new Vector3(Number(args, "x", fallback.x), Number(args, "y", fallback.y), Number(args, "z", fallback.z));
	}

	static Vector3 Mix(Vector3 from, Vector3 to, float e)
	{
		return from + (to - from) * e;
	}

	static Color Mix(Color from, Color to, float e)
	{
		return new Color(from.r + (to.r - from.r) * e, from.g + (to.g - from.g) * e, from.b + (to.b - from.b) * e, from.a + (to.a - from.a) * e);
	}

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void Init(GameObject target)
	{
	}

	public static void Stop(GameObject target)
	{
		Stop(target, null);
	}

	static void Stop(GameObject target, string kind)
	{
		foreach (iTween tween in target.GetComponentsInChildren<iTween>().Where(t => t.gameObject == target && (kind == null || t.kind == kind)))
		{
			tween.done = true;
			Destroy(tween);
		}
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", t =>
		{
			Vector3 from = t.position, to = Vector(args, from);
			return e => t.position = Mix(from, to, e);
		});
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("time", time), "move", t =>
		{
			Vector3 from = t.localPosition;
			return e => t.localPosition = from + amount * e;
		});
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("x", scale.x, "y", scale.y, "z", scale.z, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "scale", t =>
		{
			Vector3 from = t.localScale, to = Vector(args, from);
			return e => t.localScale = Mix(from, to, e);
		});
	}

	public static void RotateFrom(GameObject target, Vector3 angles, float time)
	{
		RotateFrom(target, Hash("x", angles.x, "y", angles.y, "z", angles.z, "time", time));
	}

	/// <summary>
	/// From the given angles to the current ones.
	/// </summary>
	public static void RotateFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", t =>
		{
			Vector3 to = t.localRotation.eulerAngles, from = Vector(args, to);
			return e => t.localRotation = Quaternion.Euler(Mix(from, to, e));
		});
	}

	/// <summary>
	/// A swing out by the given angles that dies away where it began.
	/// </summary>
	public static void PunchRotation(GameObject target, Hashtable args)
	{
		args["easetype"] = EaseType.linear;
		Launch(target, args, "rotate", t =>
		{
			Vector3 start = t.localRotation.eulerAngles, amount = Vector(args, Vector3.zero);
			return p => t.localRotation = Quaternion.Euler(start + amount * ((float)Math.Sin(p * Math.PI * 4) * (1f - p)));
		});
	}

	/// <summary>
	/// Random turns up to the given angles, smaller and smaller, ending where it began.
	/// </summary>
	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("time", time, "easetype", EaseType.linear), "rotate", t =>
		{
			Vector3 start = t.localRotation.eulerAngles;
			return p => t.localRotation = Quaternion.Euler(start + Vector3.Scale(amount, new Vector3(UnityEngine.Random.value * 2 - 1, UnityEngine.Random.value * 2 - 1, UnityEngine.Random.value * 2 - 1)) * (1f - p));
		});
	}

	/// <summary>
	/// The colour of every SpriteRenderer on the object and its children.
	/// </summary>
	public static void ColorTo(GameObject target, Color color, float time)
	{
		Launch(target, Hash("time", time), "color", t => Colors(t, c => color, false));
	}

	/// <summary>
	/// From the given r, g, b or a to the current colour.
	/// </summary>
	public static void ColorFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, "color", t => Colors(t, c => new Color(Number(args, "r", c.r), Number(args, "g", c.g), Number(args, "b", c.b), Number(args, "a", c.a)), true));
	}

	static Action<float> Colors(Transform t, Func<Color, Color> other, bool from)
	{
		SpriteRenderer[] renderers = t.gameObject.GetComponentsInChildren<SpriteRenderer>();
		Color[] current = renderers.Select(r => r.color).ToArray();
		return e =>
		{
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].color = from ? Mix(other(current[i]), current[i], e) : Mix(current[i], other(current[i]), e);
			}
		};
	}

	/// <summary>
	/// Sends the value between from and to to onupdate on the object every step.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		float from = Number(args, "from", 0f), to = Number(args, "to", 0f);
		Launch(target, args, null, t =>
			e => target.SendMessage((string)args["onupdate"], from + (to - from) * e, SendMessageOptions.DontRequireReceiver));
	}
}
