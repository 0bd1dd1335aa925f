/*
 * Serializable inventory item definition: sprite, prefab and drop sound, the animals, tab and
 * season it belongs to, and its weight, health and wellness bonuses, plus runtime flags hidden
 * from the Inspector.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemData
{
	public string			id;
	public Sprite			sprite;
	public AnimalType[]		animals;
	public ItemType			type;
	public Inventory.ItemTab tab;
	public Season			season;
	public GameObject		prefab;
	public AudioClip		soundDrop;
	public float			weightBonus;
	public float			healthBonus;
	public float			wellnessBonus = 0.1f;
   
	[HideInInspector]
	public bool		available = false;
	[HideInInspector]
	public bool		highlight;
	public bool		free = true;
	public bool		enabled = true;
	[HideInInspector]
	public bool inUse = true;
}
