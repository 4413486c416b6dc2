using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	/// <summary>
	/// Give the assigned equipment a random item.
	/// </summary>

	void OnClick ()
	{
		// Clicks do nothing until an equipment is assigned.
		if (equipment == null) return;

		// Retrieve the items from the database
		List<InvBaseItem> items = InvDatabase.list[0].items;

		// Don't continue if there are no items in the database
		if (items.Count == 0) return;

		// How many different quality of items are there?
		const int kNumQualities = 12;

		// Pick a random item
		int index = Random.Range(0, items.Count);
		// Random.Range excludes items.Count, so the index is always valid. Only the first database
		// in InvDatabase.list is used, and the list position is passed to InvGameItem as the item
		// ID.
		InvBaseItem bi = items[index];

		// Create the game item
		InvGameItem gi = new InvGameItem(index, bi);

		// Random quality
		gi.quality = (InvGameItem.Quality)Random.Range(0, kNumQualities);

		// Random item level
		gi.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);

		// Pass it to the equipment
		equipment.Equip(gi);
	}
}
