// Stand-in for LanleVan Vignette's VignetteNode: a node asset with its id, its children (one per output) and its output rule.
using UnityEngine;

namespace LanleVan.Vignette.Graph
{
	public class VignetteNode : ScriptableObject
	{
		[SerializeField]
		private int nodeID;

		/// <summary>The node each output leads to, by output index.</summary>
		public VignetteNode[] Children = new VignetteNode[0];

		public int NodeID
		{
			get { return nodeID; }
		}

		/// <summary>How many outputs the node has: one, unless a node says otherwise.</summary>
		public virtual OutputRule OutputRule
		{
			get { return OutputRule.Static(1); }
		}

		/// <summary>Names of the outputs: their numbers, unless a node names them.</summary>
		public virtual string[] OutputLabels
		{
			get
			{
				int count = OutputRule.IsVariable ? Children.Length : OutputRule.Count;
				string[] labels = new string[count];
				for (int i = 0; i < count; i++)
				{
					labels[i] = i.ToString();
				}
				return labels;
			}
		}

		/// <summary>Called on every node of a graph once its nodes are collected; nothing to do here.</summary>
		public virtual void OnGraphStarted(VignetteGraph graph)
		{
		}
	}
}
