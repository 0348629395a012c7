// Stand-in for the iTween tweening library: ValueTo, MoveTo and ScaleTo with iTween's argument
// tables, each tween a component on its target GameObject that moves over Time and reports by
// SendMessage (onupdate with the value, oncomplete to oncompletetarget); StopByName ends tweens
// by name, Stop a GameObject's tweens of one kind ("value", "move", "scale"). Written from the
// calls in src/.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutCubic, easeInOutCubic, easeOutCirc, easeOutExpo }

	enum Kind { Value, Move, Scale }

	Kind kind;
	string tweenName;
	float time = 1f, delay, elapsed;
	EaseType easeType = EaseType.easeOutExpo;
	bool isLocal, started;
	object from, to;
	string onUpdate, onComplete;
	GameObject onUpdateTarget, onCompleteTarget;

	public static void ValueTo(GameObject target, Hashtable args) { launch(target, args, Kind.Value); }

	public static void MoveTo(GameObject target, Hashtable args) { launch(target, args, Kind.Move); }

	public static void ScaleTo(GameObject target, Hashtable args) { launch(target, args, Kind.Scale); }

	public static void StopByName(string name)
	{
		foreach (var tween in FindObjectsOfType<iTween>())
			if (tween.tweenName == name) Destroy(tween);
	}

	public static void Stop(GameObject target, string type)
	{
		foreach (var tween in target.GetComponents<iTween>())
			if (string.Equals(tween.kind.ToString(), type, StringComparison.OrdinalIgnoreCase)) Destroy(tween);
	}

	// The table is read at once, so the caller may change and reuse it for the next tween.
	static void launch(GameObject target, Hashtable args, Kind kind)
	{
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.tweenName = args["name"] as string;
		if (args.ContainsKey("time")) tween.time = Convert.ToSingle(args["time"]);
		if (args.ContainsKey("delay")) tween.delay = Convert.ToSingle(args["delay"]);
		if (args["easetype"] is EaseType) tween.easeType = (EaseType)args["easetype"];
		else if (args["easetype"] is string) tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), (string)args["easetype"], true);
		tween.isLocal = args["islocal"] is bool && (bool)args["islocal"];
		tween.from = args["from"];
		// Only the "position", "scale" or "to" value is read, as a ready Vector3 for moves and
		// scales; iTween also takes x, y and z, a Transform, paths and more.
		tween.to = kind == Kind.Move ? args["position"] : kind == Kind.Scale ? args["scale"] : args["to"];
		tween.onUpdate = args["onupdate"] as string;
		tween.onComplete = args["oncomplete"] as string;
		tween.onUpdateTarget = args["onupdatetarget"] as GameObject ?? target;
		tween.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
	}

	void Update()
	{
		if (delay > 0f) { delay -= Time.deltaTime; return; }
		if (!started) {
			started = true;
			if (kind == Kind.Move) from = isLocal ? transform.localPosition : transform.position;
			else if (kind == Kind.Scale) from = transform.localScale;
		}
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		object value = lerp(from, to, ease(t));
		if (kind == Kind.Move) {
			if (isLocal) transform.localPosition = (Vector3)value;
			else transform.position = (Vector3)value;
		} else if (kind == Kind.Scale) transform.localScale = (Vector3)value;
		if (!string.IsNullOrEmpty(onUpdate) && onUpdateTarget != null) onUpdateTarget.SendMessage(onUpdate, value, SendMessageOptions.DontRequireReceiver);
		if (t < 1f) return;
		Destroy(this);
		if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null) onCompleteTarget.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
	}

	float ease(float t)
	{
		switch (easeType) {
		case EaseType.easeOutCubic: t -= 1f; return t * t * t + 1f;
		case EaseType.easeInOutCubic: if (t < 0.5f) return 4f * t * t * t; t -= 1f; return 4f * t * t * t + 1f;
		case EaseType.easeOutCirc: t -= 1f; return Mathf.Sqrt(1f - t * t);
		case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		default: return t;
		}
	}

	static object lerp(object a, object b, float t)
	{
		if (b is Vector3) { var va = (Vector3)a; return va + ((Vector3)b - va) * t; }
		if (b is Color) { var ca = (Color)a; return ca + ((Color)b - ca) * t; }
		// Any other value must convert to a float here, or this throws. That includes the Vector2
		// and Rect that iTween's ValueTo also tweens.
		float fa = Convert.ToSingle(a), fb = Convert.ToSingle(b);
		return fa + (fb - fa) * t;
	}
}
