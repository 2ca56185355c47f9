// Stand-in for Unity's RuntimeAnimatorController: an Animator controller as plain data (layers, state machines, states, transitions, behaviours).
using System;

namespace UnityEngine
{
	/// <summary>
	/// An Animator controller asset. The behaviours of states and state machines are templates: each Animator works on its
	/// own copies. Paths name states relative to the layer: "State" or "Sub.State"; a path naming a
	/// sub-state machine means its default state.
	/// </summary>
	public class RuntimeAnimatorController : ScriptableObject
	{
		public Layer[] layers = new Layer[0];

		[Serializable]
		public class Layer
		{
			public string name;
			/// <summary>Weight at start; the first layer always has 1.</summary>
			public float defaultWeight;
			public StateMachine stateMachine = new StateMachine();
		}

		[Serializable]
		public class StateMachine
		{
			public string name;
			/// <summary>Name of the state or sub-state machine entered first.</summary>
			public string defaultState;
			public State[] states = new State[0];
			public StateMachine[] stateMachines = new StateMachine[0];
			public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
			/// <summary>Transitions from any state; read on a layer's top state machine only.</summary>
			public Transition[] anyStateTransitions = new Transition[0];
		}

		[Serializable]
		public class State
		{
			public string name;
			/// <summary>Seconds for normalizedTime to reach 1.</summary>
			public float length = 1f;
			public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
			public Transition[] transitions = new Transition[0];
			/// <summary>Name of the clip the state plays (nothing is played; null: no clip).</summary>
			public string clip;
			/// <summary>The clip's animation events, called on every loop of the state.</summary>
			public AnimationEventData[] events = new AnimationEventData[0];
			/// <summary>The clip's curves, written each frame the state plays.</summary>
			public CurveData[] curves = new CurveData[0];
		}

		/// <summary>
		/// A clip's curve on a serialized field of a component: the object at path under the Animator's ("" for its own), the
		/// component of the type (full or short name), the field by name (e.g. "m_Alpha"). Keys are over the state's
		/// normalized time, the first or last value held outside them; a bool field is true where the value is not 0.
		/// </summary>
		[Serializable]
		public class CurveData
		{
			public string path;
			public string type;
			public string propertyName;
			public AnimationCurve curve = new AnimationCurve();
		}

		/// <summary>An animation event: the method called by name on the Animator's object at a normalized time of the clip.</summary>
		[Serializable]
		public class AnimationEventData
		{
			public float time;
			public string functionName;
			public float floatParameter;
			public string stringParameter;
		}

		[Serializable]
		public class Transition
		{
			/// <summary>Path of the state (or sub-state machine) to go to.</summary>
			public string destination;
			public Condition[] conditions = new Condition[0];
			/// <summary>Above 0: the transition also waits until the state's normalizedTime reaches it.</summary>
			public float exitTime;
		}

		[Serializable]
		public class Condition
		{
			public string parameter;
			public ConditionMode mode;
			public float threshold;
		}

		/// <summary>If/IfNot test a bool or trigger; the others compare a float or int with the threshold.</summary>
		public enum ConditionMode { If, IfNot, Greater, Less, Equals, NotEqual }
	}
}
