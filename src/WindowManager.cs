/*
 * Keeps download items in two public lists split by state, plus a third list of items queued as
 * Pending, and answers queries, state changes and reordering over them. State queries look in
 * HiddenItems for Hidden and scan ShownItems for every other state, comparing each item's State.
 * An item's State and the list holding it must therefore change together, which SetItemState,
 * ChangeState, TakeFirstByState and RemoveItem handle. Some methods take a lock on this instance
 * while others read the lists without it. Reordering works only on ShownItems, and the static
 * helpers at the end set form, size and dialog properties or run a call on a control's thread.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Management; 
namespace App.Ui{ 
public class WindowManager
{
	/// <summary>
	/// Holds the items whose State is not Hidden; its order is what GetPreviousIndex and
	/// GetNextIndex change.
	/// </summary>
	public System.Collections.ArrayList ShownItems;
	/// <summary>
	/// Holds Hidden items; Hidden queries take its whole contents without checking State, and index
	/// 0 counts as its first item.
	/// </summary>
	public System.Collections.ArrayList HiddenItems;
	/// <summary>
	/// Records items set to Pending, once each because both adders check Contains first;
	/// SetItemState takes an item out when it moves to any other state, and HasItems counts it.
	/// </summary>
	public System.Collections.ArrayList PendingItems;
//-----------------------------------------------------------
	public WindowManager()
	{ 
	
		// All three lists start empty, so the methods can enumerate them without null checks.
		ShownItems = new System.Collections.ArrayList();
		HiddenItems = new System.Collections.ArrayList();
		PendingItems = new System.Collections.ArrayList();
	}
//-----------------------------------------------------------
	private void CollectFlagged(System.Collections.ArrayList target, System.Collections.ICollection source)
	{ 
	
		// A null source adds nothing and leaves target as it was.
		if (source != null) 
		{
			foreach (DownloadItem item in source)
			{
				if (item.Flagged)
				{
					EntryList.AddToList(target, item, 225, 209);
				}
			}
		}
	}
//-----------------------------------------------------------
	public System.Collections.ArrayList GetAllItems()
	{
		System.Collections.ArrayList items = new System.Collections.ArrayList();
		this.CollectFlagged(items, this.ShownItems);
		// If no shown item is flagged, the whole of ShownItems is used instead: with [A flagged,
		// B] the result is [A], and with [A, B] both unflagged it is [A, B]. Either way the caller
		// gets a new list, not ShownItems itself.
		if (CollectionTools.GetCount(items, 602, 536) == 0)
		{
			items.AddRange(this.ShownItems);
		}
		return items;
	}
//-----------------------------------------------------------
	public System.Collections.ArrayList GetItems()
	{
		return this.GetAllItems();
	}
//-----------------------------------------------------------
	public static bool ContainsState(DownloadItem[] items, DownloadItem.ItemState state)
	{
		// Returns true at the first match; an empty array gives false.
		foreach (DownloadItem item in items)
		{
			if (item.State == state)
			{
				return true;
			}
		}
		return false;
	}
//-----------------------------------------------------------
	public DownloadItem FindByName(string name)
	{
		// Holds the lock on this instance for the whole search; shown items are checked before
		// hidden ones, and the first name match wins.
		lock (this)
		{
			foreach (System.Collections.ArrayList list in new System.Collections.ArrayList[]
			{
				this.ShownItems,
				this.HiddenItems
			})
			{
				foreach (DownloadItem item in list)
				{
					if (CharValidator.SameText(item.Name, name, 498, 436))
					{
						return item;
					}
				}
			}
		}
		return null;
	}
//-----------------------------------------------------------
	public System.Collections.ArrayList FilterItems(ToolBarBehavior.FilterMode mode, Category category)
	{
		System.Collections.ArrayList items = new System.Collections.ArrayList();
		System.Collections.ArrayList result;
		lock (this)
		{
			// All puts hidden items before shown ones; Visible and Active both copy ShownItems;
			// any other mode throws.
			switch (mode)
			{
			case ToolBarBehavior.FilterMode.All:
				items.AddRange(this.HiddenItems);
				items.AddRange(this.ShownItems);
				break;
			case ToolBarBehavior.FilterMode.Visible:
				items.AddRange(this.ShownItems);
				break;
			case ToolBarBehavior.FilterMode.Hidden:
				items.AddRange(this.HiddenItems);
				break;
			case ToolBarBehavior.FilterMode.Active:
				items.AddRange(this.ShownItems);
				break;
			default:
				throw new System.Exception(TextFormatter.GetText(612960997, 2));
			}
			// With a category, only items whose Name matches one of its patterns are kept, in the
			// same order; without one, the copy is returned whole.
			if (category != null)
			{
				System.Collections.ArrayList matching = new System.Collections.ArrayList();
				foreach (DownloadItem item in items)
				{
					if (ItemList.MatchesAnyPattern(item.Name, category))
					{
						EntryList.AddToList(matching, item, 505, 457);
					}
				}
				items.Clear();
				result = matching;
			}
			else
			{
				result = items;
			}
		}
		return result;
	}
//-----------------------------------------------------------
	public System.Collections.ArrayList GetItemsByState(DownloadItem.ItemState state)
	{
		// For Hidden the live HiddenItems list itself is returned rather than a copy; other states
		// get a new list of matching shown items.
		if (state == DownloadItem.ItemState.Hidden)
		{
			return this.HiddenItems;
		}
		System.Collections.ArrayList items = new System.Collections.ArrayList();
		foreach (DownloadItem item in this.ShownItems)
		{
			if (item.State == state)
			{
				items.Add(item);
			}
		}
		return items;
	}
//-----------------------------------------------------------
	public System.Collections.ArrayList GetStartableItems()
	{
		// Stopped items come first, then Paused, then Failed, each group in ShownItems order.
		System.Collections.ArrayList items = this.GetItemsByState(DownloadItem.ItemState.Stopped);
		items.AddRange(this.GetItemsByState(DownloadItem.ItemState.Paused));
		items.AddRange(this.GetItemsByState(DownloadItem.ItemState.Failed));
		return items;
	}
//-----------------------------------------------------------
	public System.Collections.ArrayList GetStoppableItems()
	{
		// Waiting items come first, then Downloading ones.
		System.Collections.ArrayList items = this.GetItemsByState(DownloadItem.ItemState.Waiting);
		items.AddRange(this.GetItemsByState(DownloadItem.ItemState.Downloading));
		return items;
	}
//-----------------------------------------------------------
	public System.Collections.ArrayList GetCombinedItems()
	{
		System.Collections.ArrayList result;
		lock (this)
		{
			System.Collections.ArrayList items;
			// When both lists are empty the result is null rather than an empty list, so callers
			// must test for null; otherwise hidden items come before shown ones.
			if (this.ShownItems.Count + this.HiddenItems.Count == 0)
			{
				items = null;
			}
			else
			{
				items = new System.Collections.ArrayList();
				items.AddRange(this.HiddenItems);
				items.AddRange(this.ShownItems);
			}
			result = items;
		}
		return result;
	}
//-----------------------------------------------------------
	public void ChangeState(DownloadItem.ItemState state, DownloadItem item)
	{
		// The Contains check keeps repeated Pending calls from adding a duplicate to PendingItems.
		if (state == DownloadItem.ItemState.Pending)
		{
			if (!ItemCheckHelper.Contains(this.PendingItems, item, 157, 223))
			{
				EntryList.AddToList(this.PendingItems, item, 168, 152);
			}
		}
		item.State = state;
		// The item is appended without being taken out of any list it is already in, so it should
		// already be out of both, as SetItemState arranges before calling here.
		if (state == DownloadItem.ItemState.Hidden)
		{
			EntryList.AddToList(this.HiddenItems, item, 775, 823);
		}
		else
		{
			ShownItems.Add(item);
		}
	}
//-----------------------------------------------------------
	public DownloadItem TakeFirstByState(DownloadItem.ItemState state)
	{
		// Hidden items need no search because every one of them counts, so index 0 is taken when
		// the list is non-empty; shown items are searched for the first State match.
		System.Collections.ArrayList list = this.ShownItems;
		int index = -1;
		if (state == DownloadItem.ItemState.Hidden)
		{
			list = this.HiddenItems;
			if (CollectionTools.GetCount(list, 64, 2) > 0)
			{
				index = 0;
			}
		}
		else
		{
			for (int i = 0; i < CollectionTools.GetCount(ShownItems, 654, 716); i++)
			{
				if (((DownloadItem)ContextMenuHandler.GetItemAt(ShownItems, i, 332, 287)).State == state)
				{
					index = i;
					break;
				}
			}
		}
		// -1 means nothing matched, which includes an empty list.
		if (index == -1)
		{
			return null;
		}
		// The item leaves its list and its State becomes None, so later state queries no longer
		// see it.
		DownloadItem item = (DownloadItem)ContextMenuHandler.GetItemAt(list, index, 996, 951);
		item.State = DownloadItem.ItemState.None;
		list.RemoveAt(index);
		return item;
	}
//-----------------------------------------------------------
	public void RemoveItem(DownloadItem item)
	{
		lock (this)
		{
			System.Collections.ArrayList list;
			// The list is chosen from the current State before it is reset to None below; swapping
			// these steps would look for a hidden item in ShownItems.
			if (item.State == DownloadItem.ItemState.Hidden)
			{
				list = this.HiddenItems;
			}
			else
			{
				list = this.ShownItems;
			}
			ConnectionSettings2.RemoveItem(list, item, 571, 596);
			item.State = DownloadItem.ItemState.None;
		}
	}
//-----------------------------------------------------------
	public void SetItemState(DownloadItem item, DownloadItem.ItemState state)
	{
		// Setting the state an item already has touches no list.
		if (item.State == state)
		{
			return;
		}
		if (state == DownloadItem.ItemState.Pending)
		{
			if (!ItemCheckHelper.Contains(this.PendingItems, item, 441, 507))
			{
				EntryList.AddToList(this.PendingItems, item, 655, 703);
			}
		}
		else
		{
			ConnectionSettings2.RemoveItem(this.PendingItems, item, 143, 224);
		}
		// Moving to Hidden takes the item out of ShownItems and appends it to HiddenItems.
		if (state == DownloadItem.ItemState.Hidden)
		{
			ConnectionSettings2.RemoveItem(this.ShownItems, item, 1019, 916);
			EntryList.AddToList(this.HiddenItems, item, 775, 823);
			item.State = DownloadItem.ItemState.Hidden;
			return;
		}
		// Leaving Hidden removes the item from HiddenItems and lets ChangeState append it to the
		// end of ShownItems, and to PendingItems for Pending, where its Contains check keeps it
		// single.
		if (item.State == DownloadItem.ItemState.Hidden)
		{
			this.HiddenItems.Remove(item);
			item.State = state;
			this.ChangeState(state, item);
		}
		// Between two non-Hidden states only State changes, and the item keeps its place in
		// ShownItems.
		item.State = state;
	}
//-----------------------------------------------------------
	public DownloadItem FindFirstByState(DownloadItem.ItemState state)
	{
		// Unlike TakeFirstByState, the found item stays in its list and keeps its State; an empty
		// HiddenItems gives null.
		if (state == DownloadItem.ItemState.Hidden)
		{
			if (CollectionTools.GetCount(this.HiddenItems, 277, 343) <= 0)
			{
				return null;
			}
			return (DownloadItem)ContextMenuHandler.GetItemAt(this.HiddenItems, 0, 542, 589);
		}
		foreach (DownloadItem item in this.ShownItems)
		{
			if (item.State == state)
			{
				return item;
			}
		}
		return null;
	}
//-----------------------------------------------------------
	public void RemoveAllOfState(DownloadItem.ItemState state)
	{
		if (state == DownloadItem.ItemState.Hidden)
		{
		    ConnectionContext.ClearList(this.HiddenItems, 855, 857);
			return;
		}
		// Enumerating a Clone lets items be removed from ShownItems inside the loop; removing from
		// the list being enumerated would make its enumerator throw InvalidOperationException.
		foreach (DownloadItem item in (System.Collections.ArrayList)this.ShownItems.Clone())
		{
			if (item.State == state)
			{
				item.State = DownloadItem.ItemState.None;
				ConnectionSettings2.RemoveItem(this.ShownItems, item, 147, 252);
			}
		}
	}
//-----------------------------------------------------------
	public int CountByState(DownloadItem.ItemState state)
	{
		// Hidden counts the whole list; other states count the shown items whose State matches.
		if (state == DownloadItem.ItemState.Hidden)
		{
			return CollectionTools.GetCount(this.HiddenItems, 59, 121);
		}
		int count = 0;
		foreach (DownloadItem item in this.ShownItems)
		{
			if (item.State == state)
			{
				count++;
			}
		}
		return count;
	}
//-----------------------------------------------------------
	public bool HasMarkedItems()
	{
		foreach (DownloadItem item in this.ShownItems)
		{
			// Only a Marked item that is not Flagged makes the result true.
			if (item.State == DownloadItem.ItemState.Marked)
			{
				if (!item.Flagged)
				{
					return true;
				}
			}
		}
		return false;
	}
//-----------------------------------------------------------
	public bool HasItems()
	{
		bool result;
		lock (this)
		{
			// True when any shown item is Waiting or PendingItems is non-empty; CountByState runs
			// under the same lock, which the owning thread may take again.
			if (this.CountByState(DownloadItem.ItemState.Waiting) != 0)
			{
				result = true;
			}
			else
			{
				if (CollectionTools.GetCount(this.PendingItems, 939, 1001) != 0)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
		}
		return result;
	}
//-----------------------------------------------------------
	public DownloadItem FindItem(string name, string url, bool hidden)
	{
		System.Collections.ArrayList list;
		if (hidden)
		{
			list = this.HiddenItems;
		}
		else
		{
			list = this.ShownItems;
		}
		string key;
		// A non-null name selects matching on Name; only when name is null is url compared with
		// each item's Url, so FindItem(null, u, false) returns the first shown item whose Url
		// matches u.
		if (name != null)
		{
			key = name;
		}
		else
		{
			key = url;
		}
		bool byName;
		if (name != null)
		{
			byName = true;
		}
		else
		{
			byName = false;
		}
		foreach (DownloadItem item in list)
		{
			string value;
			if (byName)
			{
				value = item.Name;
			}
			else
			{
				value = item.Url;
			}
			if (CharValidator.SameText(value, key, 504, 446))
			{
				return item;
			}
		}
		return null;
	}
//-----------------------------------------------------------
	private void MoveItem(int from, int to, bool shift)
	{
		object item;
		// With shift the item is removed and reinserted at the other index, moving the items
		// between by one place; otherwise the two entries swap.
		if (shift)
		{
			item = ContextMenuHandler.GetItemAt(this.ShownItems, from, 964, 919);
			SystemHelpers.RemoveItemAt(this.ShownItems, from, 404, 463);
			ListInserter.InsertAt(this.ShownItems, to, item, 611, 622);
		}
		else
		{
			item = ContextMenuHandler.GetItemAt(this.ShownItems, to, 130, 209);
			this.ShownItems[to] = this.ShownItems[from];
			this.ShownItems[from] = item;
		}
	}
//-----------------------------------------------------------
	public int GetPreviousIndex(int index, bool shift)
	{
		int result;
		// Index 0, negatives and indexes past the last shown item come back unchanged with no
		// move. With [A, B, C, D] and index 2, a plain move gives [A, C, B, D] and returns 1,
		// while shift gives [C, A, B, D] and returns 0.
		if (index <= 0)
		{
			result = index;
		}
		else
		{
			if (index <= CollectionTools.GetCount(this.ShownItems, 68, 6) - 1)
			{
				int target;
				if (shift)
				{
					target = 0;
				}
				else
				{
					target = index - 1;
				}
				result = target;
				this.MoveItem(index, result, shift);
			}
			else
			{
				result = index;
			}
		}
		return result;
	}
//-----------------------------------------------------------
	public int GetNextIndex(int index, bool shift)
	{
		int result;
		if (index < 0)
		{
			result = index;
		}
		else
		{
			// A negative index, the last index or one past it comes back unchanged. With [A, B, C,
			// D] and index 1, a plain move gives [A, C, B, D] and returns 2; shift removes B and
			// inserts it at Count - 1, the end once B is out, giving [A, C, D, B] and returning 3.
			if (index >= CollectionTools.GetCount(this.ShownItems, 434, 496) - 1)
			{
				result = index;
			}
			else
			{
				int target;
				if (shift)
				{
					target = CollectionTools.GetCount(this.ShownItems, 551, 613) - 1;
				}
				else
				{
					target = index + 1;
				}
				result = target;
				this.MoveItem(index, result, shift);
			}
		}
		return result;
	}
//-----------------------------------------------------------
	internal static object InvokeOn(System.Windows.Forms.Control control, System.Delegate method, object[] args, int key1, int key2)
	{
		object obj = null;
		// A window disposed meanwhile (the program exiting after a power action) takes no call.
		if (control.IsDisposed)
		{
			return obj;
		}
		// Control.Invoke runs the delegate on the thread that owns the control's handle, waits for
		// it to finish and passes back its return value.
		obj = control.Invoke(method, args);
		return obj;
	}
//-----------------------------------------------------------
	internal static void SetTopMost(System.Windows.Forms.Form form, bool value, int key1, int key2)
	{
		form.TopMost = value;
	}
//-----------------------------------------------------------
	internal static void SetWidth(ref System.Drawing.Size size, int value, int key1, int key2)
	{
		// Size is a struct, so it comes by ref for the new Width to land in the caller's variable
		// instead of a copy.
		size.Width = value;
	}
//-----------------------------------------------------------
	internal static void SetCheckPathExists(System.Windows.Forms.FileDialog dialog, bool value, int key1, int key2)
	{
		dialog.CheckPathExists = value;
	}
}
}
