/*
 * Tests RentelioPathMap on a fixed five-node graph: A* by node or by nearest position, tag
 * searches ranked by path length, and node removal. xUnit builds a fresh instance for each test,
 * so edits to edges or nodes never carry into another test.
 */
using UnityEngine;
using Xunit;

public class PathTests
{
	readonly RentelioPathMap map = new RentelioPathMap();
	readonly RentelioPathNode a, b, c, d, e;

	// a - b - c along x, and a - d - c around through z = 3; e stands alone.
	public PathTests()
	{
		a = Node(0, 0);
		b = Node(2, 0);
		c = Node(4, 0, "shop");
		d = Node(2, 3, "shop");
		e = Node(10, 0, "shop");
		Link(a, b);
		Link(b, c);
		Link(a, d);
		Link(d, c);
	}

	RentelioPathNode Node(float x, float z, params string[] tags)
	{
		var n = new RentelioPathNode(new Vector3(x, 0, z), tags);
		map.AddNode(n);
		return n;
	}

	static void Link(RentelioPathNode from, RentelioPathNode to)
	{
		// Edges are one-way, so each link adds one edge in each direction.
		from.edges.Add(new RentelioPathEdge(from, to));
		to.edges.Add(new RentelioPathEdge(to, from));
	}

	[Fact]
	public void AStarFindsTheShortestPassablePath()
	{
		Assert.Equal(new[] { a, b, c }, map.AStarSearch(a, c));
		Assert.Equal(new[] { a, b, c }, map.AStarSearch(new Vector3(0.4f, 0, 0.3f), new Vector3(3.8f, 0, -1)));
		// Closes only b's edge to c, so a-b-c, of length 4, gives way to a-d-c, about 7.21.
		b.edges.ForEach(x => x.passable = x.endNode != c);
		Assert.Equal(new[] { a, d, c }, map.AStarSearch(a, c));
		Assert.Null(map.AStarSearch(a, e));
		Assert.Equal(new[] { a }, map.AStarSearch(a, a));
	}

	[Fact]
	public void TagSearchesGoByPathLength()
	{
		Assert.Equal(new[] { a, d }, map.SearchNearestWithTag(a, "shop", "school"));
		Assert.Null(map.SearchNearestWithTag(a));
		var all = map.GetAllWithTags(new Vector3(0.2f, 0, 0), "shop");
		// e carries the tag but has no edges, so only c and d are counted.
		Assert.Equal(2, all.Count);
		// Distances run from a, the node nearest the start point, not from the point itself: c is
		// 4 away, not 3.8.
		Assert.Equal(4, all[c], 3);
		Assert.Equal((float)System.Math.Sqrt(13), all[d], 3);
	}

	[Fact]
	public void RemovedNodeLeavesNoEdgeIntoIt()
	{
		map.RemoveNode(b);
		Assert.DoesNotContain(b, map.nodes);
		Assert.DoesNotContain(a.edges, x => x.endNode == b);
		Assert.DoesNotContain(c.edges, x => x.endNode == b);
		Assert.Equal(new[] { a, d, c }, map.AStarSearch(a, c));
	}
}
