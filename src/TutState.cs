/*
 * Serializable settings for one tutorial step: the ActionType it waits for, its loca text,
 * highlighted item, target, which buttons are enabled, and a popupDelay that defaults to 2.
 */
using UnityEngine;

[System.Serializable]
public class TutState
{
	public ActionType requiredAction;
	public string loca;
	public string highlightedItem;
	public TutorialAction tutorialAction;
	public Inventory.ItemTab inventoryTab;
	public ParticleSystem particles;
	public TutorialTarget target;
	public bool pretendInactive;
	
	public bool inTutorialBox = true;
	
	public bool btnBackActive;
	public bool btnShopActive;
	public bool btnAchievementsActive;
	public bool btnClockoutActive;
	public bool btnMapActive;
	
	public float popupDelay = 2;
	
}
