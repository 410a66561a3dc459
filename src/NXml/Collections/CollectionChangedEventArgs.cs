/*
 * Immutable event data pairing the kind of collection change with the item it concerns; both
 * values are fixed at construction and exposed read-only.
 */
using System;
namespace NXml.Collections
{
	public class CollectionChangedEventArgs<T> : EventArgs
	{
		private readonly CollectionChangeType changeType;
		private readonly T item;

		public CollectionChangedEventArgs(CollectionChangeType changeType, T item)
		{
			this.item = item;
			this.changeType = changeType;
		}

		public CollectionChangeType ChangeType
		{
			get { return changeType; }
		}

		public T Item
		{
			get { return item; }
		}
	}
}
