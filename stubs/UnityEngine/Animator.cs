// Stand-in for Unity's engine (UnityEngine): Animator playing clips of a RuntimeAnimatorController (name, length, events);
// events fire once each as the clip's time passes (scaled by speed) and are sent like SendMessage to the animator's object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		[NonSerialized] AnimationClip clip;
		[NonSerialized] List<AnimationEvent> pending = new List<AnimationEvent>();
		[NonSerialized] float clipTime;
		[NonSerialized] string state;

		public string CurrentState { get { return state; } }

		public void Play(string stateName) { Play(stateName, -1, 0f); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			// States are found by clip name here; Unity looks a state up by its own name, which
			// may differ from its clip's.
			AnimationClip found = Clip(stateName);
			pending.Clear();
			if (found == null)
			{
				// An unknown state here stops playback and clears the state; Unity only warns and
				// keeps playing the current state.
				Debug.LogWarning("Animator.Play: state '" + stateName + "' not found on '" + name + "'");
				clip = null;
				state = null;
				return;
			}
			clip = found;
			state = stateName;
			clipTime = float.IsNaN(normalizedTime) || normalizedTime <= 0f ? 0f : normalizedTime * found.length;
			foreach (AnimationEvent e in found.events) if (e.time >= clipTime) pending.Add(e);
			pending.Sort((a, b) => a.time.CompareTo(b.time));
		}

		internal AnimationClip Clip(string stateName)
		{
			return runtimeAnimatorController == null ? null : runtimeAnimatorController.clips.Find(c => c != null && c.name == stateName);
		}

		internal override void Tick(float dt)
		{
			if (clip == null) return;
			clipTime += dt * speed;
			while (pending.Count > 0 && pending[0].time <= clipTime + 1e-5f && clip != null)
			{
				AnimationEvent e = pending[0];
				pending.RemoveAt(0);
				Engine.SendAnimationEvent(gameObject, e);
			}
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public List<AnimationClip> clips = new List<AnimationClip>();
		public RuntimeAnimatorController(string name, params AnimationClip[] clips) { this.name = name; this.clips.AddRange(clips); }
	}

	public class AnimationClip : Object
	{
		public float length;
		public List<AnimationEvent> events = new List<AnimationEvent>();
		public AnimationClip(string name, float length, params AnimationEvent[] events) { this.name = name; this.length = length; this.events.AddRange(events); }
		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public AnimationEvent(float time, string functionName, string stringParameter = null) { this.time = time; this.functionName = functionName; this.stringParameter = stringParameter; }
	}
}
