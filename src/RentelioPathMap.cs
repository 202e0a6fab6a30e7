using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RentelioPathMap {

	public List<RentelioPathNode> nodes = new List<RentelioPathNode>();

	public RentelioPathMap() { }

	public void AddNode(RentelioPathNode n) {
		// A node already in the list is ignored.
		if (!nodes.Contains(n)) {
			nodes.Add(n);
		}
	}

	public void RemoveNode(RentelioPathNode n) {
		if (nodes.Contains(n)) {
			for (int i = 0; i < nodes.Count; i++) {
				// Edges from the other nodes into n are dropped so searches over the remaining
				// nodes cannot step into n.
				if (nodes[i] != n) { nodes[i].RemoveEdge(n); }
			}
			nodes.Remove(n);
		}
	}

	public RentelioPathNode GetClosestNode(Vector3 pos) {
		// Squared distances are compared. If every node is farther than about 1000 units, nodes[0]
		// is returned. An empty list throws.
		float closest = 999999;
		RentelioPathNode closestNode = nodes[0];
		for (int i = 0; i < nodes.Count; i++) {
			float sqrDistance = Vector3.SqrMagnitude(pos - nodes[i].position);
			if (sqrDistance < closest) {
				closestNode = nodes[i];
				closest = sqrDistance;
			}
		}

		return closestNode;
	}

	public List<RentelioPathNode> AStarSearch(Vector3 start, Vector3 end) {
		// Both positions are snapped to their nearest nodes before searching.
		return AStarSearch(GetClosestNode(start), GetClosestNode(end));
	}

	//A-Star Search method specialized for pathfinding

	//The discovered path is returned as a List
	public List<RentelioPathNode> AStarSearch(RentelioPathNode start, RentelioPathNode dest) {
		//Discovered nodes
		HashSet<RentelioPathNode> expanded = new HashSet<RentelioPathNode>();
		//Nodes to expand
		PriorityQueue<float, RentelioPathNode> frontierNodes = new PriorityQueue<float, RentelioPathNode>();
		//Distance from start node
		Dictionary<RentelioPathNode, float> gScores = new Dictionary<RentelioPathNode, float>();
		Dictionary<RentelioPathNode, float> hScores = new Dictionary<RentelioPathNode, float>();
		//Discovered path
		Dictionary<RentelioPathNode, RentelioPathNode> cameFrom = new Dictionary<RentelioPathNode, RentelioPathNode>();

		frontierNodes.Enqueue(0, start);
		gScores.Add(start, 0);
		// Start points to itself so it has a cameFrom entry; if start equals dest the path is just
		// [start]. A missing route returns null.
		cameFrom.Add(start, start);

		while (!frontierNodes.IsEmpty) {
			RentelioPathNode next = frontierNodes.DequeueValue();
			// A node can sit in the queue several times with different priorities; only its first
			// dequeue counts and later copies are skipped here.
			if (expanded.Contains(next)) { continue; }
			// Stopping when the destination is dequeued, not when it is first reached, means its
			// gScore can no longer be lowered by a later path.
			if (next == dest) { break; }

			expanded.Add(next);

			for (int i = 0; i < next.edges.Count; i++) {
				RentelioPathEdge edge = next.edges[i];
				//Skip nodes with an impassable edge and already expanded nodes
				if (expanded.Contains(edge.endNode) || !edge.passable) {
					continue;
				}

				//The distance from the start to this node on the last known path
				float pathLen = gScores[next] + edge.Weight;


				if (gScores.ContainsKey(edge.endNode)) {
					//If the path is shorter than the last known path, replace the last known path
					if (gScores[edge.endNode] > pathLen) {
						//g(n)
						gScores[edge.endNode] = pathLen;
						cameFrom[edge.endNode] = next;
						frontierNodes.Enqueue(pathLen + hScores[edge.endNode], edge.endNode);
					}
				} else {
					gScores[edge.endNode] = pathLen;
					cameFrom[edge.endNode] = next;
					//f(n) = g(n) + h(n)
					//g(n) = distance from start to this node
					//h(n) = the euclidean distance between this node and the destination node
					hScores[edge.endNode] = Vector3.Distance(edge.endNode.position, dest.position);
					frontierNodes.Enqueue(pathLen + hScores[edge.endNode], edge.endNode);
				}


			}
		}

		//If a path has been constructed
		if (cameFrom.ContainsKey(dest)) {
			List<RentelioPathNode> path = new List<RentelioPathNode>();
			RentelioPathNode currentNode = dest;

			path.Add(dest);
			while (currentNode != start) {
				currentNode = cameFrom[currentNode];
				path.Add(currentNode);
			}

			path.Reverse();

			return path;
		} else {
			return null;
		}
	}

	public List<RentelioPathNode> SearchNearestWithTag(RentelioPathNode start, params string[] args) {
		//Discovered nodes
		HashSet<RentelioPathNode> expanded = new HashSet<RentelioPathNode>();
		//Nodes to expand
		PriorityQueue<float, RentelioPathNode> frontierNodes = new PriorityQueue<float, RentelioPathNode>();
		//Distance from start node
		Dictionary<RentelioPathNode, float> gScores = new Dictionary<RentelioPathNode, float>();
		//Discovered path
		Dictionary<RentelioPathNode, RentelioPathNode> cameFrom = new Dictionary<RentelioPathNode, RentelioPathNode>();

		RentelioPathNode foundNode = null;

		// With no tags this returns null before any search.
		if (args.Length == 0) { return null; }

		frontierNodes.Enqueue(0, start);
		gScores.Add(start, 0);
		cameFrom.Add(start, start);

		while (!frontierNodes.IsEmpty) {
			RentelioPathNode next = frontierNodes.DequeueValue();
			if (expanded.Contains(next)) { continue; }
			for (int i = 0; i < args.Length; i++) {
				// The tag test runs at dequeue, so the first match is the one with the shortest
				// path length from start, and start itself can match.
				if (next.tags.Contains(args[i])) {
					foundNode = next; break;
				}
			}
			if (foundNode != null) { break; }

			expanded.Add(next);

			for (int i = 0; i < next.edges.Count; i++) {
				RentelioPathEdge edge = next.edges[i];
				//Skip nodes with an impassable edge and already expanded nodes
				if (expanded.Contains(edge.endNode) || !edge.passable) {
					continue;
				}

				//The distance from the start to this node on the last known path
				float pathLen = gScores[next] + edge.Weight;


				if (gScores.ContainsKey(edge.endNode)) {
					//If the path is shorter than the last known path, replace the last known path
					if (gScores[edge.endNode] > pathLen) {
						//g(n)
						gScores[edge.endNode] = pathLen;
						cameFrom[edge.endNode] = next;
						frontierNodes.Enqueue(pathLen, edge.endNode);
					}
				} else {
					gScores[edge.endNode] = pathLen;
					cameFrom[edge.endNode] = next;
					//f(n) = g(n)
					//g(n) = distance from start to this node
					frontierNodes.Enqueue(pathLen, edge.endNode);
				}
			}
		}

		if (foundNode == null) {
			return null;
		}

		List<RentelioPathNode> path = new List<RentelioPathNode>();
		RentelioPathNode currentNode = foundNode;

		path.Add(foundNode);
		while (currentNode != start) {
			currentNode = cameFrom[currentNode];
			path.Add(currentNode);
		}

		path.Reverse();

		return path;

	}

	public Dictionary<RentelioPathNode, float> GetAllWithTags(Vector3 pos, params string[] args) {
		return GetAllWithTags(GetClosestNode(pos), args);
	}

	public Dictionary<RentelioPathNode, float> GetAllWithTags(RentelioPathNode start, params string[] args) {
		//Discovered nodes
		HashSet<RentelioPathNode> expanded = new HashSet<RentelioPathNode>();
		//Nodes to expand
		PriorityQueue<float, RentelioPathNode> frontierNodes = new PriorityQueue<float, RentelioPathNode>();
		//Distance from start node
		Dictionary<RentelioPathNode, float> gScores = new Dictionary<RentelioPathNode, float>();

		Dictionary<RentelioPathNode, float> found = new Dictionary<RentelioPathNode, float>();

		// With no tags this returns an empty dictionary. Otherwise every node reachable from start
		// over passable edges is visited.
		if (args.Length == 0) { return found; }

		frontierNodes.Enqueue(0, start);
		gScores.Add(start, 0);

		while (!frontierNodes.IsEmpty) {
			RentelioPathNode next = frontierNodes.DequeueValue();
			if (expanded.Contains(next)) { continue; }
			// The distance is read at dequeue, when it is final, and the expanded check above
			// stops a node from being added twice.
			if(next.HasTag(args))
				found.Add(next, gScores[next]);

			expanded.Add(next);

			for (int i = 0; i < next.edges.Count; i++) {
				RentelioPathEdge edge = next.edges[i];
				//Skip nodes with an impassable edge and already expanded nodes
				if (expanded.Contains(edge.endNode) || !edge.passable) {
					continue;
				}

				//The distance from the start to this node on the last known path
				float pathLen = gScores[next] + edge.Weight;


				if (gScores.ContainsKey(edge.endNode)) {
					//If the path is shorter than the last known path, replace the last known path
					if (gScores[edge.endNode] > pathLen) {
						//g(n)
						gScores[edge.endNode] = pathLen;
						frontierNodes.Enqueue(pathLen, edge.endNode);
					}
				} else {
					gScores[edge.endNode] = pathLen;
					//f(n) = g(n)
					//g(n) = distance from start to this node
					frontierNodes.Enqueue(pathLen, edge.endNode);
				}
			}
		}

		return found;

	}



}
