// Stand-in for Unity's Animator: parameters, layers, and a state machine run from a RuntimeAnimatorController's data (only float and bool fields are animated).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps parameters by name hash. With a controller, each frame every layer takes at most one step: a pending Play,
	/// entering its default state, or the first transition whose conditions hold (AnyState transitions first; triggers a
	/// transition tests are consumed). Leaving a state calls OnStateExit and then OnStateMachineExit for the sub-state
	/// machines left; entering calls OnStateMachineEnter for the sub-state machines entered and then OnStateEnter. A frame
	/// without a step calls OnStateUpdate. Then the current state's curves are written into the fields they animate.
	/// </summary>
	public class Animator : Behaviour
	{
		[SerializeField] private RuntimeAnimatorController m_Controller;
		[SerializeField] private bool m_ApplyRootMotion;
		[SerializeField] private AnimatorUpdateMode m_UpdateMode;

		[NonSerialized] private Dictionary<int, double> m_Params;
		[NonSerialized] private HashSet<int> m_Triggers;
		[NonSerialized] private LayerRuntime[] m_Layers;

		/// <summary>
		/// Any parameter hash is stored when it is set, whether or not the controller declares it.
		/// Unity instead warns that the parameter does not exist and ignores the call.
		/// </summary>
		private Dictionary<int, double> Params { get { return m_Params ?? (m_Params = new Dictionary<int, double>()); } }
		private HashSet<int> Triggers { get { return m_Triggers ?? (m_Triggers = new HashSet<int>()); } }

		#region Parameters

		/// <summary>CRC-32 of the name's UTF-8 bytes: the same name always gives the same hash.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? string.Empty))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return unchecked((int)~crc);
		}

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { Triggers.Add(id); Params[id] = 1; }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { Triggers.Add(id); Params[id] = 0; }

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { Params[id] = value ? 1 : 0; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return Get(id) != 0; }

		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { Params[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { return (float)Get(id); }

		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { Params[id] = value; }

		private double Get(int id)
		{
			double value;
			return Params.TryGetValue(id, out value) ? value : 0;
		}

		#endregion

		/// <summary>
		/// The value is only stored: this stub never moves the object by root motion, whereas Unity
		/// applies the animation's root movement to the transform when this is set.
		/// </summary>
		public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				if (value == m_Controller) return;
				m_Controller = value;
				m_Layers = null;
			}
		}

		#region Layers and states

		private class Node
		{
			public string name;
			public string path;
			public int fullPathHash;
			public Node parent;
			public RuntimeAnimatorController.State state;
			public RuntimeAnimatorController.StateMachine machine;
			public AnimationClip clip;
			public readonly List<Node> children = new List<Node>();
			public StateMachineBehaviour[] behaviours;
		}

		private class LayerRuntime
		{
			public string name;
			public float weight;
			public Node root;
			public Node current;
			public float time;
			public Node pending;
			public float pendingTime;
			public readonly Dictionary<string, Node> byPath = new Dictionary<string, Node>();
		}

		private LayerRuntime[] Layers
		{
			get
			{
				if (m_Layers == null && m_Controller != null) m_Layers = Build(m_Controller);
				return m_Layers ?? new LayerRuntime[0];
			}
		}

		public int layerCount { get { return Layers.Length; } }
		public string GetLayerName(int layerIndex) { return Layers[layerIndex].name; }
		public float GetLayerWeight(int layerIndex) { return Layers[layerIndex].weight; }
		public void SetLayerWeight(int layerIndex, float weight) { Layers[layerIndex].weight = weight; }

		/// <summary>-1 when no layer has the name.</summary>
		public int GetLayerIndex(string layerName)
		{
			LayerRuntime[] layers = Layers;
			for (int i = 0; i < layers.Length; i++)
			{
				if (layers[i].name == layerName) return i;
			}
			return -1;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			LayerRuntime[] layers = Layers;
			return layerIndex >= 0 && layerIndex < layers.Length ? StateInfo(layers[layerIndex]) : default(AnimatorStateInfo);
		}

		/// <summary>The current state's clip at full weight; empty when the state names no clip.</summary>
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			LayerRuntime[] layers = Layers;
			if (layerIndex < 0 || layerIndex >= layers.Length || layers[layerIndex].current == null || layers[layerIndex].current.clip == null) return new AnimatorClipInfo[0];
			return new[] { new AnimatorClipInfo { clip = layers[layerIndex].current.clip, weight = 1f } };
		}

		/// <summary>
		/// Goes to the state at the layer's next step. The name is a state name, a path in the layer ("Sub.State") or a
		/// full path ("Layer.Sub.State"); layer -1 searches all layers.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			LayerRuntime[] layers = Layers;
			for (int i = 0; i < layers.Length; i++)
			{
				if (layer != -1 && layer != i) continue;
				Node node = Find(layers[i], stateName);
				if (node == null) continue;
				layers[i].pending = node;
				layers[i].pendingTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
				return;
			}
			if (m_Controller != null) Debug.LogWarning("Animator.Play: state '" + stateName + "' not found on " + name);
		}

		/// <summary>Nothing blends here, so a cross-fade goes to the state like Play.</summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			Play(stateName, layer, normalizedTimeOffset);
		}

		private static Node Find(LayerRuntime layer, string path)
		{
			Node node;
			if (path == null) return null;
			if (!layer.byPath.TryGetValue(path, out node) && path.StartsWith(layer.name + ".", StringComparison.Ordinal))
				layer.byPath.TryGetValue(path.Substring(layer.name.Length + 1), out node);
			if (node == null)
			{
				foreach (Node candidate in layer.byPath.Values)
				{
					if (candidate.state != null && candidate.name == path) { node = candidate; break; }
				}
			}
			return Resolve(node);
		}

		/// <summary>A sub-state machine stands for its default state (or its first state).</summary>
		private static Node Resolve(Node node)
		{
			while (node != null && node.state == null)
			{
				Node next = node.children.Find(c => c.name == node.machine.defaultState);
				node = next ?? node.children.Find(c => c.state != null) ?? (node.children.Count > 0 ? node.children[0] : null);
			}
			return node;
		}

		private AnimatorStateInfo StateInfo(LayerRuntime layer)
		{
			Node node = layer.current;
			if (node == null) return default(AnimatorStateInfo);
			float length = node.state.length > 0 ? node.state.length : 1f;
			return new AnimatorStateInfo
			{
				fullPathHash = node.fullPathHash,
				shortNameHash = StringToHash(node.name),
				m_PathHash = StringToHash(node.path),
				normalizedTime = layer.time / length,
				length = length,
			};
		}

		private LayerRuntime[] Build(RuntimeAnimatorController controller)
		{
			RuntimeAnimatorController.Layer[] data = controller.layers ?? new RuntimeAnimatorController.Layer[0];
			var layers = new LayerRuntime[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				layers[i] = new LayerRuntime { name = data[i].name ?? string.Empty, weight = i == 0 ? 1f : data[i].defaultWeight };
				layers[i].root = BuildMachine(layers[i], data[i].stateMachine ?? new RuntimeAnimatorController.StateMachine(), null, string.Empty);
			}
			return layers;
		}

		private Node BuildMachine(LayerRuntime layer, RuntimeAnimatorController.StateMachine machine, Node parent, string path)
		{
			var node = new Node { name = machine.name, path = path, parent = parent, machine = machine, behaviours = CreateBehaviours(machine.behaviours) };
			node.fullPathHash = StringToHash(path.Length == 0 ? layer.name : layer.name + "." + path);
			foreach (RuntimeAnimatorController.StateMachine sub in machine.stateMachines ?? new RuntimeAnimatorController.StateMachine[0])
			{
				Node child = BuildMachine(layer, sub, node, Join(path, sub.name));
				node.children.Add(child);
				layer.byPath[child.path] = child;
			}
			foreach (RuntimeAnimatorController.State state in machine.states ?? new RuntimeAnimatorController.State[0])
			{
				string statePath = Join(path, state.name);
				var child = new Node { name = state.name, path = statePath, parent = node, state = state, behaviours = CreateBehaviours(state.behaviours) };
				if (!string.IsNullOrEmpty(state.clip)) child.clip = new AnimationClip { name = state.clip };
				child.fullPathHash = StringToHash(layer.name + "." + statePath);
				node.children.Add(child);
				layer.byPath[statePath] = child;
			}
			return node;
		}

		private static string Join(string path, string name) { return path.Length == 0 ? name : path + "." + name; }

		#endregion

		#region Behaviours

		/// <summary>This Animator's own copies of the controller's behaviours.</summary>
		private static StateMachineBehaviour[] CreateBehaviours(StateMachineBehaviour[] templates)
		{
			var result = new List<StateMachineBehaviour>();
			foreach (StateMachineBehaviour template in templates ?? new StateMachineBehaviour[0])
			{
				if (template != null) result.Add(Instantiate(template));
			}
			return result.ToArray();
		}

		/// <summary>The behaviours of the state machines around a state (outermost first), then the state's own.</summary>
		private static List<StateMachineBehaviour> BehavioursOf(Node state)
		{
			var result = new List<StateMachineBehaviour>();
			for (Node n = state; n != null; n = n.parent) result.InsertRange(0, n.behaviours);
			return result;
		}

		#endregion

		#region Stepping

		private void Update()
		{
			LayerRuntime[] layers = Layers;
			for (int i = 0; i < layers.Length; i++)
			{
				Step(i, layers[i]);
				// Layer weights are never applied here. Each layer writes its curves at full
				// strength, so a later layer simply overwrites the same field, whereas Unity
				// blends layers by their weights.
				ApplyCurves(layers[i]);
			}
		}

		/// <summary>Writes each curve of the layer's state at its normalized time; a curve whose target is missing is skipped.</summary>
		private void ApplyCurves(LayerRuntime layer)
		{
			if (layer.current == null) return;
			float time = StateInfo(layer).normalizedTime;
			foreach (RuntimeAnimatorController.CurveData data in layer.current.state.curves ?? new RuntimeAnimatorController.CurveData[0])
			{
				Transform target = string.IsNullOrEmpty(data.path) ? transform : transform.Find(data.path);
				Component component = target == null ? null : Array.Find(target.GetComponents<Component>(), c => c.GetType().FullName == data.type || c.GetType().Name == data.type);
				FieldInfo field = null;
				for (Type t = component?.GetType(); t != null && field == null; t = t.BaseType)
					field = t.GetField(data.propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (field == null) continue;
				float value = data.curve.Evaluate(time);
				field.SetValue(component, field.FieldType == typeof(bool) ? (value != 0f) : value);
			}
		}

		private void Step(int index, LayerRuntime layer)
		{
			if (layer.pending != null)
			{
				Node target = layer.pending;
				layer.pending = null;
				Switch(index, layer, target, layer.pendingTime);
				return;
			}
			if (layer.current == null)
			{
				Node first = Resolve(layer.root);
				if (first != null) Switch(index, layer, first, 0f);
				return;
			}
			RuntimeAnimatorController.Transition transition = FindTransition(layer);
			if (transition != null)
			{
				Node target = Find(layer, transition.destination);
				if (target == null) Debug.LogError("Animator: transition to unknown state '" + transition.destination + "' on " + name);
				else
				{
					Consume(transition);
					// The switch is instant, with the destination current at once from time zero,
					// whereas Unity blends from the old state to the new one over the transition's
					// duration.
					Switch(index, layer, target, 0f);
					return;
				}
			}
			float before = StateInfo(layer).normalizedTime;
			// Every update mode steps in Update here, and only UnscaledTime changes which delta is
			// used. Unity instead steps AnimatePhysics animators in the physics loop.
			layer.time += m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
			AnimatorStateInfo info = StateInfo(layer);
			FireEvents(layer.current, before, info);
			foreach (StateMachineBehaviour behaviour in BehavioursOf(layer.current)) behaviour.OnStateUpdate(this, info, index);
		}

		private RuntimeAnimatorController.Transition FindTransition(LayerRuntime layer)
		{
			float normalizedTime = StateInfo(layer).normalizedTime;
			foreach (RuntimeAnimatorController.Transition[] list in new[] { layer.root.machine.anyStateTransitions, layer.current.state.transitions })
			{
				foreach (RuntimeAnimatorController.Transition transition in list ?? new RuntimeAnimatorController.Transition[0])
				{
					if (Passes(transition, normalizedTime)) return transition;
				}
			}
			return null;
		}

		/// <summary>A transition needs a condition or an exit time; every condition must hold.</summary>
		private bool Passes(RuntimeAnimatorController.Transition transition, float normalizedTime)
		{
			RuntimeAnimatorController.Condition[] conditions = transition.conditions ?? new RuntimeAnimatorController.Condition[0];
			if (transition.exitTime > 0 ? normalizedTime < transition.exitTime : conditions.Length == 0) return false;
			foreach (RuntimeAnimatorController.Condition condition in conditions)
			{
				double value = Get(StringToHash(condition.parameter));
				bool holds;
				switch (condition.mode)
				{
					case RuntimeAnimatorController.ConditionMode.If: holds = value != 0; break;
					case RuntimeAnimatorController.ConditionMode.IfNot: holds = value == 0; break;
					case RuntimeAnimatorController.ConditionMode.Greater: holds = value > condition.threshold; break;
					case RuntimeAnimatorController.ConditionMode.Less: holds = value < condition.threshold; break;
					case RuntimeAnimatorController.ConditionMode.Equals: holds = value == condition.threshold; break;
					default: holds = value != condition.threshold; break;
				}
				if (!holds) return false;
			}
			return true;
		}

		private void Consume(RuntimeAnimatorController.Transition transition)
		{
			foreach (RuntimeAnimatorController.Condition condition in transition.conditions ?? new RuntimeAnimatorController.Condition[0])
			{
				int id = StringToHash(condition.parameter);
				if (condition.mode == RuntimeAnimatorController.ConditionMode.If && Triggers.Contains(id)) Params[id] = 0;
			}
		}

		private void Switch(int index, LayerRuntime layer, Node target, float normalizedTime)
		{
			Node old = layer.current;
			var entered = new List<Node>();
			for (Node m = target.parent; m != null && m.parent != null && !Contains(m, old); m = m.parent) entered.Insert(0, m);
			if (old != null)
			{
				AnimatorStateInfo oldInfo = StateInfo(layer);
				foreach (StateMachineBehaviour behaviour in BehavioursOf(old)) behaviour.OnStateExit(this, oldInfo, index);
				for (Node m = old.parent; m != null && m.parent != null && !Contains(m, target); m = m.parent)
				{
					foreach (StateMachineBehaviour behaviour in m.behaviours) behaviour.OnStateMachineExit(this, m.fullPathHash);
				}
			}
			layer.current = target;
			layer.time = normalizedTime * (target.state.length > 0 ? target.state.length : 1f);
			foreach (Node m in entered)
			{
				foreach (StateMachineBehaviour behaviour in m.behaviours) behaviour.OnStateMachineEnter(this, m.fullPathHash);
			}
			AnimatorStateInfo info = StateInfo(layer);
			foreach (StateMachineBehaviour behaviour in BehavioursOf(target)) behaviour.OnStateEnter(this, info, index);
		}

		/// <summary>Calls the state's animation events whose time (on any loop) lies in (from, info.normalizedTime].</summary>
		private void FireEvents(Node node, float from, AnimatorStateInfo info)
		{
			foreach (RuntimeAnimatorController.AnimationEventData e in node.state.events ?? new RuntimeAnimatorController.AnimationEventData[0])
			{
				if ((float)System.Math.Floor(info.normalizedTime - e.time) <= (float)System.Math.Floor(from - e.time)) continue;
				gameObject.SendMessage(e.functionName, new AnimationEvent
				{
					floatParameter = e.floatParameter,
					stringParameter = e.stringParameter,
					animatorStateInfo = info,
					animatorClipInfo = new AnimatorClipInfo { clip = node.clip, weight = 1f },
				});
			}
		}

		/// <summary>Whether the node is the machine or lies inside it.</summary>
		private static bool Contains(Node machine, Node node)
		{
			for (Node n = node; n != null; n = n.parent)
			{
				if (n == machine) return true;
			}
			return false;
		}

		#endregion
	}
}
