using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Dequeues the value with the lowest priority first; equal priorities leave in the order they came.
/// </summary>
public class PriorityQueue<TPriority, TValue>
{
	private SortedDictionary<TPriority, Queue<TValue>> _queues = new SortedDictionary<TPriority, Queue<TValue>>();

	public bool IsEmpty
	{
		get { return _queues.Count == 0; }
	}

	public void Enqueue(TPriority priority, TValue value)
	{
		Queue<TValue> queue;
		if (!_queues.TryGetValue(priority, out queue))
		{
			queue = new Queue<TValue>();
			_queues.Add(priority, queue);
		}
		queue.Enqueue(value);
	}

	public TValue DequeueValue()
	{
		var first = _queues.First();
		var value = first.Value.Dequeue();
		if (first.Value.Count == 0)
			_queues.Remove(first.Key);
		return value;
	}
}
