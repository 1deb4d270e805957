// Stand-in for the GoKit tween library: Go.to tweens a Transform's Vector3 property each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only four ease types exist in this stub; GoKit itself offers many more.
/// </summary>
public enum GoEaseType { Linear, ExpoOut, BackOut, BackInOut }

public class GoTweenConfig
{
	internal readonly List<string> properties = new List<string>();
	internal readonly List<Vector3> ends = new List<Vector3>();
	internal readonly List<bool> onlyY = new List<bool>();
	internal readonly List<bool> relative = new List<bool>();
	internal GoEaseType easeType = GoEaseType.Linear;
	internal float delay;
	internal Action<GoTween> completed;

	public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative)
	{
		return Add(propertyName, endValue, false, isRelative);
	}

	public GoTweenConfig vector3YProp(string propertyName, float endValue, bool isRelative = false)
	{
		return Add(propertyName, new Vector3(0, endValue, 0), true, isRelative);
	}

	GoTweenConfig Add(string propertyName, Vector3 endValue, bool y, bool isRelative)
	{
		properties.Add(propertyName);
		ends.Add(endValue);
		onlyY.Add(y);
		relative.Add(isRelative);
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
	public GoTweenConfig onComplete(Action<GoTween> onComplete) { completed = onComplete; return this; }
}

public class GoTween
{
	readonly Transform target;
	readonly float duration;
	readonly GoTweenConfig config;
	readonly List<Vector3> starts = new List<Vector3>();
	float elapsed;

	internal GoTween(Transform target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
	}

	public void destroy() { Go._tweens.Remove(this); }

	/// <summary>Returns false once the tween has ended.</summary>
	internal bool Advance(float deltaTime)
	{
		if (target == null)
			return false;
		elapsed += deltaTime;
		if (elapsed < config.delay)
			return true;
		if (starts.Count == 0)
			foreach (string p in config.properties)
				starts.Add(Get(p));
		float t = duration <= 0 ? 1f : Mathf.Clamp01((elapsed - config.delay) / duration);
		float e = Ease(config.easeType, t);
		for (int i = 0; i < starts.Count; i++)
		{
			Vector3 start = starts[i];
			Vector3 end = config.relative[i] ? start + config.ends[i] : config.ends[i];
			if (config.onlyY[i])
				end = new Vector3(start.x, end.y, start.z);
			Set(config.properties[i], start + (end - start) * e);
		}
		if (t < 1f)
			return true;
		if (config.completed != null)
			config.completed(this);
		return false;
	}

	// localPosition and localScale are fields of the engine stand-in's Transform; others are properties.
	Vector3 Get(string property)
	{
		System.Reflection.FieldInfo f = typeof(Transform).GetField(property);
		return (Vector3)(f != null ? f.GetValue(target) : typeof(Transform).GetProperty(property).GetValue(target));
	}

	void Set(string property, Vector3 value)
	{
		System.Reflection.FieldInfo f = typeof(Transform).GetField(property);
		if (f != null)
			f.SetValue(target, value);
		else
			typeof(Transform).GetProperty(property).SetValue(target, value);
	}

	static float Ease(GoEaseType type, float t)
	{
		const float s = 1.70158f;
		switch (type)
		{
			case GoEaseType.ExpoOut:
				return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case GoEaseType.BackOut:
				t -= 1f;
				return t * t * ((s + 1f) * t + s) + 1f;
			case GoEaseType.BackInOut:
				float s2 = s * 1.525f;
				t *= 2f;
				if (t < 1f)
					return 0.5f * (t * t * ((s2 + 1f) * t - s2));
				t -= 2f;
				return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
			default:
				return t;
		}
	}
}

/// <summary>Keeps the live tweens and advances them from a hidden object that survives scene loads.</summary>
public class Go : MonoBehaviour
{
	public static List<GoTween> _tweens = new List<GoTween>();
	static Go runner;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("GoKit");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<Go>();
		}
		// The target is cast to Transform, so any other target throws here; GoKit itself tweens
		// properties of any object.
		GoTween tween = new GoTween((Transform)target, duration, config);
		_tweens.Add(tween);
		return tween;
	}

	void Update()
	{
		foreach (GoTween tween in _tweens.ToArray())
			if (_tweens.Contains(tween) && !tween.Advance(Time.deltaTime))
				_tweens.Remove(tween);
	}
}
