// Stand-in for LanleVan Vignette's VignetteGraph: a graph asset of nodes reached from its entry node.
using System.Collections.Generic;
using UnityEngine;

namespace LanleVan.Vignette.Graph
{
	/// <summary>
	/// CollectAllNodes lists in allNodes every node reachable from Entry through Children (entry first,
	/// depth first, each once), then those reachable from nodes listed before and not yet reached.
	/// </summary>
	public class VignetteGraph : ScriptableObject
	{
		[SerializeField]
		private VignetteNode entry;

		public List<VignetteNode> allNodes = new List<VignetteNode>();

		public VignetteNode Entry
		{
			get { return entry; }
		}

		public virtual void CollectAllNodes()
		{
			List<VignetteNode> listed = new List<VignetteNode>(allNodes);
			allNodes.Clear();
			Visit(entry);
			foreach (VignetteNode node in listed)
			{
				Visit(node);
			}
		}

		private void Visit(VignetteNode node)
		{
			if (node == null || allNodes.Contains(node))
			{
				return;
			}
			allNodes.Add(node);
			foreach (VignetteNode child in node.Children)
			{
				Visit(child);
			}
		}
	}
}
