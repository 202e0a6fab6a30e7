using System.Collections.Generic;
using UnityEngine;

public class RentelioPathNode
{
	public Vector3 position;
	public List<RentelioPathEdge> edges = new List<RentelioPathEdge>();
	public List<string> tags = new List<string>();

	public RentelioPathNode(Vector3 position, params string[] tags)
	{
		this.position = position;
		this.tags.AddRange(tags);
	}

	/// <summary>
	/// Drops every edge from this node to n.
	/// </summary>
	public void RemoveEdge(RentelioPathNode n)
	{
		edges.RemoveAll(e => e.endNode == n);
	}

	/// <summary>
	/// True when the node has any of the given tags.
	/// </summary>
	public bool HasTag(params string[] args)
	{
		foreach (var t in args)
		{
			if (tags.Contains(t)) return true;
		}
		return false;
	}
}

/// <summary>
/// A one-way link; add one to each node's edges for a two-way path.
/// </summary>
public class RentelioPathEdge
{
	public RentelioPathNode startNode;
	public RentelioPathNode endNode;
	public bool passable = true;

	public RentelioPathEdge(RentelioPathNode startNode, RentelioPathNode endNode)
	{
		this.startNode = startNode;
		this.endNode = endNode;
	}

	/// <summary>
	/// The straight-line distance between the two nodes.
	/// </summary>
	public float Weight
	{
		get { return Vector3.Distance(startNode.position, endNode.position); }
	}
}
