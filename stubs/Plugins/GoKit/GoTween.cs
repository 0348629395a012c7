// Stand-in for the GoKit tween library: GoTween (tweens named properties of any object by
// reflection: transform position/scale/euler angles, material colours, custom float properties),
// written from the calls in src/.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Tweens named properties or fields of any object by reflection, looking first on the target and
/// then on its transform, and binds them on the first apply. Each frame it sets a value lerped from
/// the start value by the eased time. GoKit instead builds a dedicated tween property for each kind
/// of property, such as position or scale.
/// </summary>
public class GoTween : AbstractGoTween
{
	public object target { get; private set; }
	public GoEaseType easeType;
	readonly GoTweenProperty[] properties;
	GoTweenProperty.Binding[] bindings;
	readonly Func<float, float, float, float, float> ease;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		copyHandlers(config);
		easeType = config.easeType;
		ease = GoTweenUtils.easeFunctionForType(easeType, this);
		properties = config.properties.ToArray();
	}

	internal GoTween(object target, float duration, GoTweenProperty property, int id)
	{
		this.target = target;
		this.duration = duration;
		this.id = id;
		ease = GoTweenUtils.easeFunctionForType(GoEaseType.Linear, this);
		properties = new[] { property };
	}

	protected override void apply(float time, bool backward)
	{
		if (bindings == null) {
			bindings = new GoTweenProperty.Binding[properties.Length];
			for (int i = 0; i < properties.Length; i++) bindings[i] = properties[i].bind(target);
		}
		float t = duration > 0f ? ease(Math.Min(time, duration), 0f, 1f, duration) : 1f;
		foreach (var binding in bindings) binding.apply(t);
	}

	protected override bool targetAlive()
	{
		var obj = target as UnityEngine.Object;
		return ReferenceEquals(obj, null) ? target != null : obj != null;
	}

	internal override bool killTarget(object target)
	{
		if (!Equals(this.target, target)) return false;
		destroy();
		return true;
	}
}

internal class GoTweenProperty
{
	readonly string name, materialProperty;
	readonly object end;
	readonly bool relative;

	internal GoTweenProperty(string name, object end, bool relative, string materialProperty)
	{
		this.name = name;
		this.end = end;
		this.relative = relative;
		this.materialProperty = materialProperty;
	}

	internal sealed class Binding
	{
		internal Func<object> get;
		internal Action<object> set;
		internal object from, to;
		internal Func<object, object, float, object> custom;

		internal void apply(float t)
		{
			if (set != null) set(custom != null ? custom(from, to, t) : lerp(from, to, t));
		}
	}

	// What the shake tween uses instead of a lerp: from is the rest value, to the magnitude.
	internal Func<object, object, float, object> custom;

	internal Binding bind(object target)
	{
		var binding = new Binding { custom = custom };
		if (materialProperty != null) {
			var material = target as Material;
			if (material == null) {
				var go = target is Component ? ((Component)target).gameObject : target as GameObject;
				var renderer = go != null ? go.GetComponent<Renderer>() : null;
				material = renderer != null ? renderer.material : null;
			}
			if (material == null) return binding;
			binding.get = () => material.GetColor(materialProperty);
			binding.set = v => material.SetColor(materialProperty, (Color)v);
		} else if (!bindMember(binding, target)) {
			object owner = target is Component ? ((Component)target).transform : target is GameObject ? ((GameObject)target).transform : null;
			if (owner == null || !bindMember(binding, owner)) {
				Debug.LogWarning("GoKit: " + target + " has no property " + name);
				return binding;
			}
		}
		binding.from = binding.get();
		binding.to = custom != null ? end : relative ? add(binding.from, end) : end;
		return binding;
	}

	bool bindMember(Binding binding, object owner)
	{
		// The most derived declaration wins, so a member hidden with 'new' is no ambiguity.
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (var type = owner.GetType(); type != null; type = type.BaseType) {
			var property = type.GetProperty(name, flags);
			if (property != null && property.CanRead && property.CanWrite) {
				binding.get = () => property.GetValue(owner, null);
				binding.set = v => property.SetValue(owner, convert(v, property.PropertyType), null);
				return true;
			}
			var field = type.GetField(name, flags);
			if (field != null) {
				binding.get = () => field.GetValue(owner);
				binding.set = v => field.SetValue(owner, convert(v, field.FieldType));
				return true;
			}
		}
		return false;
	}

	static object convert(object value, Type type)
	{
		return type.IsPrimitive && value.GetType() != type ? Convert.ChangeType(value, type) : value;
	}

	static object add(object a, object b)
	{
		if (a is Vector3) return (Vector3)a + (Vector3)b;
		if (a is Color) return (Color)a + (Color)b;
		return Convert.ToSingle(a) + Convert.ToSingle(b);
	}

	static object lerp(object a, object b, float t)
	{
		if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
		if (a is Vector2) return (Vector2)a + ((Vector2)b - (Vector2)a) * t;
		if (a is Color) { Color ca = (Color)a, cb = (Color)b; return ca + (cb - ca) * t; }
		float fa = Convert.ToSingle(a), fb = Convert.ToSingle(b);
		return fa + (fb - fa) * t;
	}
}
