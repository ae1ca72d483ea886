using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Items' table (Resources/itemsData), one row per Element.Item id 0..48, keyed by id. Columns:
/// 0 id, 1 shop type (0 never sold, 1 sold by stacks of 5 to 9, 2 pieces, 3 potions and spells),
/// 2 base price in gold, 3 value of the piece left on the board, 4 label, 5 family,
/// 6 player level from which the shop sells it.
/// </summary>
public class ItemsDataBase
{
	public Dictionary<string, string[]> itemsCarac;

	private static ItemsDataBase instance;

	private ItemsDataBase()
	{
		itemsCarac = TextUtilsTQ.getDataFromTable("itemsData");
	}

	public static ItemsDataBase Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ItemsDataBase();
			}
			return instance;
		}
	}

	/// <summary>
	/// Shop type of the item, -1 when the id has no row.
	/// </summary>
	public int getItemTypeFromId(short pId)
	{
		string[] values;
		if (itemsCarac.TryGetValue(pId.ToString(), out values))
		{
			return int.Parse(values[1]);
		}
		return -1;
	}
}
