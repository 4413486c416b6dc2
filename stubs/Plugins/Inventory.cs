// Plug-in stand-in: NGUI's example inventory (InvBaseItem, InvGameItem, InvDatabase, InvEquipment): item databases and equipment slots.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket }

	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

[Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	readonly int m_BaseItemID;
	readonly InvBaseItem m_BaseItem;

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		m_BaseItemID = id;
		m_BaseItem = baseItem;
	}

	public int baseItemID { get { return m_BaseItemID; } }
	public InvBaseItem baseItem { get { return m_BaseItem; } }
}

// A database of the items put in its list; an item's full ID is (databaseID << 16) | id16.
public class InvDatabase : MonoBehaviour
{
	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// The enabled databases on active objects, in the order they were made.
	public static InvDatabase[] list
	{
		get { return Array.FindAll(FindObjectsOfType<InvDatabase>(), db => db.enabled); }
	}

	public static InvBaseItem FindByID(int id32)
	{
		int dbID = id32 >> 16, id16 = id32 & 0xFFFF;
		foreach (InvDatabase db in list)
			if (db.databaseID == dbID) return db.items.Find(item => item != null && item.id16 == id16);
		return null;
	}
}

// One item per slot: equippedItems[(int)slot - 1].
public class InvEquipment : MonoBehaviour
{
	InvGameItem[] m_Items = new InvGameItem[Enum.GetValues(typeof(InvBaseItem.Slot)).Length - 1];

	public InvGameItem[] equippedItems { get { return m_Items; } }

	// Puts the item in its slot and returns the item that was there; an item with no slot is returned unequipped.
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return null;
		InvBaseItem.Slot slot = item.baseItem.slot;
		if (slot == InvBaseItem.Slot.None)
		{
			Debug.LogWarning("Can't equip \"" + item.baseItem.name + "\": it has no slot");
			return item;
		}
		InvGameItem previous = m_Items[(int)slot - 1];
		m_Items[(int)slot - 1] = item;
		return previous;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		return slot == InvBaseItem.Slot.None ? null : m_Items[(int)slot - 1];
	}
}
