/*
 * A billing product carrying the AnimalType that Store uses to match it to a row.
 */
using UnityEngine;
using UbiBI.PlugIn.Billing;

public class StoreItemEx : StoreItemComponent
{
	public AnimalType animalType;
	
}
