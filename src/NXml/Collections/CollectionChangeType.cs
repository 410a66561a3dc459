/*
 * Kinds of change a collection reports: item added, removed, or all cleared.
 */
namespace NXml.Collections
{
	public enum CollectionChangeType
	{
		Add,
		Remove,
		Clear,
	}
}
