/*
 * Wraps a collection so that counting, adding, removing, clearing, searching and copying each run
 * under one private lock. CollectionChanged is raised after each add, remove or clear. The lock
 * object is exposed as SyncRoot, so derived lookups can hold it across a whole scan.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace NXml.Collections
{
	public class SynchronizedCollection<T> : ICollection<T>
		where T : class
	{
		/// <summary>
		/// Raised after the lock is released, so handlers may call back into the collection. Clear
		/// reports a null item, and Remove fires only when an item was actually removed.
		/// </summary>
		public event EventHandler<CollectionChangedEventArgs<T>> CollectionChanged;

		private readonly object syncRoot;
		private readonly ICollection<T> items;

		public SynchronizedCollection()
			: this(new List<T>())
		{
		}

		public SynchronizedCollection(ICollection<T> items)
		{
			// Keeps the given collection itself, not a copy. Changes made through another
			// reference to it take no lock and raise no event.
			this.items = items;
			syncRoot = new object();
		}

		public int Count
		{
			get
			{
				lock (syncRoot)
				{
					return items.Count;
				}
			}
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return syncRoot; }
		}

		public void Add(T item)
		{
			lock (syncRoot)
			{
				items.Add(item);
			}
			// The handler is copied first, so a handler removed meanwhile can't leave it null.
			EventHandler<CollectionChangedEventArgs<T>> handler = CollectionChanged;
			if (handler != null)
			{
				handler(this, new CollectionChangedEventArgs<T>(CollectionChangeType.Add, item));
			}
		}

		/// <summary>
		/// Adds one item at a time, so other threads may interleave between items and one event
		/// fires per item.
		/// </summary>
		public void AddRange(IEnumerable<T> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}
			foreach (T item in items)
			{
				Add(item);
			}
		}

		public void Clear()
		{
			lock (syncRoot)
			{
				items.Clear();
			}
			EventHandler<CollectionChangedEventArgs<T>> handler = CollectionChanged;
			if (handler != null)
			{
				handler(this, new CollectionChangedEventArgs<T>(CollectionChangeType.Clear, null));
			}
		}

		public bool Contains(T item)
		{
			lock (syncRoot)
			{
				return items.Contains(item);
			}
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			lock (syncRoot)
			{
				items.CopyTo(array, arrayIndex);
			}
		}

		public bool Remove(T item)
		{
			bool result;
			lock (syncRoot)
			{
				result = items.Remove(item);
			}
			EventHandler<CollectionChangedEventArgs<T>> handler = CollectionChanged;
			if (result && handler != null)
			{
				handler(this, new CollectionChangedEventArgs<T>(CollectionChangeType.Remove, item));
			}
			return result;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
