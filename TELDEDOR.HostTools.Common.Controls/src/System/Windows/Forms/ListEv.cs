/*
 * Collection<T> routes Add and Insert through InsertItem and the indexer setter through SetItem,
 * so overriding those two hooks makes each add and each replace raise its event. Remove and Clear
 * go through hooks that are not overridden here and raise nothing.
 */
using System.Collections.ObjectModel;

namespace System.Windows.Forms
{
  /// <summary>
  /// A list that raises AfterAdd once an item is added and AfterSet once an item is replaced
  /// through the indexer.
  /// </summary>
  public class ListEv<T> : Collection<T>
  {
    public class ItemEventArgs : EventArgs
    {
      public ItemEventArgs(T item)
      {
        Item = item;
      }

      public T Item { get; private set; }
    }

    public class OldNewItemEventArgs : EventArgs
    {
      public OldNewItemEventArgs(T oldItem, T newItem)
      {
        OldItem = oldItem;
        NewItem = newItem;
      }

      public T OldItem { get; private set; }
      public T NewItem { get; private set; }
    }

    public event EventHandler<ItemEventArgs> AfterAdd;
    public event EventHandler<OldNewItemEventArgs> AfterSet;

    protected override void InsertItem(int index, T item)
    {
      base.InsertItem(index, item);
      // The event fires after the base insert, so handlers already see the item in the list.
      if (AfterAdd != null) AfterAdd(this, new ItemEventArgs(item));
    }

    protected override void SetItem(int index, T item)
    {
      // The old item must be read before base.SetItem overwrites it; read afterwards, OldItem
      // would equal NewItem.
      T oldItem = this[index];
      base.SetItem(index, item);
      if (AfterSet != null) AfterSet(this, new OldNewItemEventArgs(oldItem, item));
    }
  }
}
