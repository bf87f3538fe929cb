using System.Collections.Generic;

namespace Jalrinia.Util
{
    /// <summary>
    /// A queue whose every operation takes one lock.
    /// </summary>
    public class ThreadSafeQueue<T>
    {
        private readonly Queue<T> queue = new Queue<T>();

        public void Clear()
        {
            lock (queue) queue.Clear();
        }

        public void Enqueue(T item)
        {
            lock (queue) queue.Enqueue(item);
        }

        public T Dequeue()
        {
            lock (queue) return queue.Dequeue();
        }

        public bool TryDequeue(out T item)
        {
            lock (queue)
            {
                if (queue.Count == 0)
                {
                    item = default(T);
                    return false;
                }
                item = queue.Dequeue();
                return true;
            }
        }

        /// <summary>
        /// The head of the queue, or the default value when it is empty.
        /// </summary>
        public T Peek()
        {
            lock (queue) return queue.Count > 0 ? queue.Peek() : default(T);
        }
    }
}
