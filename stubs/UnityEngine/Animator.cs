// Stand-in for Unity's engine: an animator's parameters plus placeholder clips that send animation events after a time. Written for this project's callers; not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// A placeholder clip: when its key is reached, ev is sent to the object after seconds of game time.
		[Serializable]
		class Clip
		{
			public string key = "";
			public float seconds;
			public AnimationEvent ev;
		}
		class Pending { public Clip clip; public float left; }

		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, int> ints = new Dictionary<string, int>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		HashSet<string> triggers = new HashSet<string>();
		List<Clip> clips = new List<Clip>();
		List<Pending> pending = new List<Pending>();
		HashSet<string> touched = new HashSet<string>();
		bool entered;
		Dictionary<string, bool> tickBools = new Dictionary<string, bool>();	// values as of the last tick
		Dictionary<string, int> tickInts = new Dictionary<string, int>();
		Dictionary<string, float> tickFloats = new Dictionary<string, float>();

		// The host's table of placeholder clips (several per key allowed). A key is one or more conditions joined by '&':
		//   "name"        the parameter was just set: a trigger fired, a bool went from false to true, an int or float changed;
		//   "name=value"  the parameter now has that value (bool true/false, int, float), e.g. "action=3", "moving=false".
		// Parameters set during a frame are looked at together at the animator's tick (after Update), against their values
		// at the previous tick: a clip is scheduled when a parameter named in its key changed (or its trigger fired), that
		// condition holds and every other condition holds now (a plain name that did not change holds only for a bool that
		// is true). E.g. "moving=false&action=4": an animal stopped walking and its action is 4; setting action=4 and
		// moving=true in the same frame schedules nothing.
		// The key "entry" stands for the default state: it is reached at the animator's first tick.
		// After seconds of game time (ticking only while the animator is enabled and its object active) the
		// event is sent: gameObject.SendMessage(method, AnimationEvent, DontRequireReceiver). Pending events keep running
		// when the parameter changes again; a new change schedules another.
		public void AddClip(string _key, float _seconds, string _eventMethod, string _stringParameter = "")
		{
			clips.Add(new Clip { key = _key, seconds = _seconds, ev = new AnimationEvent { functionName = _eventMethod, stringParameter = _stringParameter } });
		}

		public bool GetBool(string _name) { return IsBoolTrue(_name) || triggers.Contains(_name); }
		public int GetInteger(string _name) { int v; return ints.TryGetValue(_name, out v) ? v : 0; }
		public float GetFloat(string _name) { float v; return floats.TryGetValue(_name, out v) ? v : 0f; }

		public void SetBool(string _name, bool _value) { bools[_name] = _value; touched.Add(_name); }
		public void SetInteger(string _name, int _value) { ints[_name] = _value; touched.Add(_name); }
		public void SetFloat(string _name, float _value) { floats[_name] = _value; touched.Add(_name); }
		// A trigger stays set (GetBool gives true) until the animator's next tick, as if a transition took it.
		public void SetTrigger(string _name) { triggers.Add(_name); touched.Add(_name); }

		bool IsBoolTrue(string _name) { bool v; return bools.TryGetValue(_name, out v) && v; }
		// The parameter was "just set": a trigger fired, a bool went from false to true, an int or float changed since the last tick.
		bool JustSet(string _name)
		{
			if (triggers.Contains(_name)) return true;
			bool b; int i; float f;
			if (bools.TryGetValue(_name, out b) && b && !(tickBools.TryGetValue(_name, out b) && b)) return true;
			if (ints.ContainsKey(_name) && GetInteger(_name) != (tickInts.TryGetValue(_name, out i) ? i : 0)) return true;
			if (floats.ContainsKey(_name) && GetFloat(_name) != (tickFloats.TryGetValue(_name, out f) ? f : 0f)) return true;
			return false;
		}
		bool Changed(string _name)
		{
			bool b; int i; float f;
			return triggers.Contains(_name) || IsBoolTrue(_name) != (tickBools.TryGetValue(_name, out b) && b)
				|| GetInteger(_name) != (tickInts.TryGetValue(_name, out i) ? i : 0) || GetFloat(_name) != (tickFloats.TryGetValue(_name, out f) ? f : 0f);
		}
		bool HasValue(string _name, string _value)
		{
			bool b;
			if (bool.TryParse(_value, out b)) return IsBoolTrue(_name) == b;
			int i;
			if (!floats.ContainsKey(_name) && int.TryParse(_value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return GetInteger(_name) == i;
			float f;
			if (float.TryParse(_value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return Mathf.Approximately(floats.ContainsKey(_name) ? GetFloat(_name) : GetInteger(_name), f);
			return false;
		}

		// At the tick: the clips whose keys are reached by the parameters set since the last tick (see AddClip).
		void Schedule()
		{
			HashSet<string> changed = new HashSet<string>();
			foreach (string n in touched) if (Changed(n)) changed.Add(n);
			touched.Clear();
			if (changed.Count == 0) return;
			foreach (Clip c in clips)
			{
				bool about = false, ok = true;
				foreach (string part in c.key.Split('&'))
				{
					string cond = part.Trim();
					int eq = cond.IndexOf('=');
					string name = (eq < 0 ? cond : cond.Substring(0, eq)).Trim();
					bool holds = eq < 0 ? (changed.Contains(name) ? JustSet(name) : IsBoolTrue(name)) : HasValue(name, cond.Substring(eq + 1).Trim());
					if (!holds) { ok = false; break; }
					if (changed.Contains(name)) about = true;
				}
				if (about && ok) pending.Add(new Pending { clip = c, left = c.seconds });
			}
			foreach (string n in changed)
			{
				bool b; int i; float f;
				if (bools.TryGetValue(n, out b)) tickBools[n] = b;
				if (ints.TryGetValue(n, out i)) tickInts[n] = i;
				if (floats.TryGetValue(n, out f)) tickFloats[n] = f;
			}
		}

		protected internal override void EngineFrame()
		{
			if (!entered)
			{
				entered = true;
				foreach (Clip c in clips) if (c.key == "entry") pending.Add(new Pending { clip = c, left = c.seconds });
			}
			Schedule();
			triggers.Clear();
			if (pending.Count == 0) return;
			float dt = Time.deltaTime;
			List<Pending> due = new List<Pending>();
			foreach (Pending p in pending)
			{
				p.left -= dt;
				if (p.left <= 1e-5f) due.Add(p);
			}
			if (due.Count == 0) return;
			foreach (Pending p in due) pending.Remove(p);
			// Most overdue first; equal times keep the order they were scheduled in.
			foreach (Pending p in due.OrderBy(x => x.left).ToList())
			{
				if (destroyed || gameObject == null || !enabled || !gameObject.activeInHierarchy) { pending.Add(p); continue; }
				gameObject.SendMessage(p.clip.ev.functionName, p.clip.ev, SendMessageOptions.DontRequireReceiver);
			}
		}

		// A clone keeps the clip table (the engine copied it, with references into the prefab pointing to the clone) but
		// starts with default parameters and nothing pending.
		protected internal override void EngineCloned(Component _source)
		{
			bools = new Dictionary<string, bool>();
			ints = new Dictionary<string, int>();
			floats = new Dictionary<string, float>();
			triggers = new HashSet<string>();
			pending = new List<Pending>();
			touched = new HashSet<string>();
			entered = false;
			tickBools = new Dictionary<string, bool>();
			tickInts = new Dictionary<string, int>();
			tickFloats = new Dictionary<string, float>();
		}
	}
}
