using UnityEngine;

/// <summary>
/// Example script showing how to assign an array of item IDs to InvEquipment.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// Array of item IDs. Because Lucky 13 items are pre-existing, no database of items need to be created
	/// for this to work -- they are automatically added to the Item database when InvDatabase's Awake function is called.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Runs once. Destroy(this) at the end removes only this component, so InvEquipment and the
	/// equipped items stay on the object.
	/// </summary>
	void Start ()
	{
		// A null or empty array equips nothing, but the component is still removed.
		if (itemIDs != null && itemIDs.Length > 0)
		{
			// Equipement is required for any of the item-specific operations to work
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			// How many item qualities are there? (Normal, Magic, etc.)
			int qualityLevels = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];

				// Retrieve the base item using its numeric ID, such as 854629
				InvBaseItem bi = InvDatabase.FindByID(itemID);
	            
				// Unknown IDs are logged and skipped. Random.Range with ints excludes its upper
				// bound, so a qualityLevels value of 12 yields qualities 0 to 11.
				if (bi != null)
				{
					// Create the game item
					InvGameItem gi = new InvGameItem(itemID, bi);

					// Give it a random quality
					gi.quality = (InvGameItem.Quality)Random.Range(0, qualityLevels);

					// Random item level
					gi.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);

					// Add it to the equipment
					eq.Equip(gi);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}

		// This is just an example, so we destroy itself after the equipment has been set up
		Destroy(this);
	}
}
