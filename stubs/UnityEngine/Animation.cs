// Stand-in for the Unity engine: Animator and its controllers, clips and events. No animation data
// exists: the animator keeps its parameters and the state it was told to play, whose normalized time
// runs with Time (a state lasts one second), and moves nothing; the events of the clip named as the
// state (before any, the controller's first clip) go to its object's scripts as that time passes
// them (EngineHost.AddClip lays clips out).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{

	public struct AnimatorStateInfo
	{
		internal int m_fullPath, m_short;
		internal float m_normalized, m_length, m_speed;
		internal bool m_loop;
		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_fullPath || h == m_short; }
		public int nameHash { get { return m_fullPath; } }
		public float normalizedTime { get { return m_normalized; } }
		public float length { get { return m_length; } }
		public float speed { get { return m_speed; } }
		public bool loop { get { return m_loop; } }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
		int m_state, m_statePath;
		float m_normalized, m_last = -1f, m_speed = 1f;
		RuntimeAnimatorController m_controller;
		// A new controller starts over from its default state (its first clip).
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_controller; }
			set { m_controller = value; m_state = m_statePath = 0; m_normalized = 0f; m_last = -1f; }
		}
		public Avatar avatar;

		public static int StringToHash(string name)
		{
			// CRC-32 of the UTF-8 name.
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		void Advance()
		{
			float now = Time.time, from = m_normalized;
			if (m_last >= 0f && enabled && gameObject.activeInHierarchy) m_normalized += (now - m_last) * m_speed;
			m_last = now;
			AnimationClip clip = !m_controller ? null : m_state == 0 ? m_controller.m_clips.FirstOrDefault() : m_controller.m_clips.FirstOrDefault(c => c && StringToHash(c.name) == m_state);
			if (clip != null)
				foreach (AnimationEvent e in clip.events)
					if (e.time / clip.length > from && e.time / clip.length <= m_normalized)
						gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
		}
		internal void Tick() { Advance(); }
		public float speed { get { return m_speed; } set { Advance(); m_speed = value; } }
		public void Update(float deltaTime) { Advance(); m_normalized += deltaTime * m_speed; }
		public void Rebind() { m_params.Clear(); m_state = m_statePath = 0; m_normalized = 0f; m_last = -1f; }
		public void StopPlayback() { }

		// One layer is kept; its states are named under it, as in "Base Layer.Name".
		public string GetLayerName(int layerIndex) { return "Base Layer"; }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			string shortName = stateName.Substring(stateName.LastIndexOf('.') + 1);
			Play(StringToHash(shortName), layer, normalizedTime);
			m_statePath = StringToHash(stateName.Contains(".") ? stateName : "Base Layer." + stateName);
		}
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
		{
			Advance();
			// Replaying the current state by either of its hashes keeps both names.
			if (stateNameHash != m_state && stateNameHash != m_statePath) m_state = m_statePath = stateNameHash;
			m_normalized = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
		}
		/// <summary>
		/// Always false, because the stub has no transitions and a state switches at once on Play.
		/// Unity reports true while a transition blends between states.
		/// </summary>
		public bool IsInTransition(int layerIndex) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Advance();
			// Length is always one second and loop always false, whatever the clip. Unity reports
			// the playing clip's own length and loop setting.
			return new AnimatorStateInfo { m_fullPath = m_statePath, m_short = m_state, m_normalized = m_normalized, m_length = 1f, m_speed = m_speed, m_loop = false };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		/// <summary>
		/// A parameter that was never set reads as the default value with no message. Unity logs a
		/// warning for a parameter the controller does not have.
		/// </summary>
		T Get<T>(int id) { object v; return m_params.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
		public void SetFloat(string name, float value) { m_params[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_params[id] = value; }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		/// <summary>
		/// The trigger is only stored. No transition reads it, so it changes no state and stays set
		/// until ResetTrigger or Rebind. Unity consumes a trigger when a transition fires.
		/// </summary>
		public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_params[id] = true; }
		public void ResetTrigger(string name) { m_params[StringToHash(name)] = false; }
		public void ResetTrigger(int id) { m_params[id] = false; }
	}

	public class Avatar : Object { }

	public class RuntimeAnimatorController : Object
	{
		internal AnimationClip[] m_clips = new AnimationClip[0];
		public AnimationClip[] animationClips { get { return (AnimationClip[])m_clips.Clone(); } }
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		RuntimeAnimatorController m_controller;
		AnimationClipPair[] m_pairs = new AnimationClipPair[0];
		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_controller; }
			set
			{
				m_controller = value;
				AnimationClip[] src = value ? value.animationClips : new AnimationClip[0];
				m_pairs = src.Select(c => new AnimationClipPair { originalClip = c, overrideClip = c }).ToArray();
				m_clips = src;
			}
		}
		// Gives copies: changes reach the controller only when the array is assigned back.
		public AnimationClipPair[] clips
		{
			get { return m_pairs.Select(p => new AnimationClipPair { originalClip = p.originalClip, overrideClip = p.overrideClip }).ToArray(); }
			set { m_pairs = value.Select(p => new AnimationClipPair { originalClip = p.originalClip, overrideClip = p.overrideClip }).ToArray(); m_clips = m_pairs.Select(p => p.overrideClip ?? p.originalClip).ToArray(); }
		}
		public AnimationClip this[string name]
		{
			get { AnimationClipPair p = m_pairs.FirstOrDefault(x => x.originalClip && x.originalClip.name == name); return p != null ? p.overrideClip : null; }
			set { foreach (AnimationClipPair p in m_pairs) if (p.originalClip && p.originalClip.name == name) p.overrideClip = value; }
		}
		public AnimationClip this[AnimationClip clip]
		{
			get { AnimationClipPair p = m_pairs.FirstOrDefault(x => x.originalClip == clip); return p != null ? p.overrideClip : null; }
			set { foreach (AnimationClipPair p in m_pairs) if (p.originalClip == clip) p.overrideClip = value; }
		}
	}

	public class AnimationClipPair
	{
		public AnimationClip originalClip;
		public AnimationClip overrideClip;
	}

	public sealed class AnimationClip : Object
	{
		List<AnimationEvent> m_events = new List<AnimationEvent>();
		public float length = 1f;
		public AnimationEvent[] events { get { return m_events.ToArray(); } set { m_events = new List<AnimationEvent>(value); } }
		public void AddEvent(AnimationEvent evt) { m_events.Add(evt); m_events.Sort((a, b) => a.time.CompareTo(b.time)); }
	}

	public sealed class AnimationEvent
	{
		public float time;
		public int intParameter;
		public string functionName = "", stringParameter = "";
		public Object objectReferenceParameter;
	}
}
