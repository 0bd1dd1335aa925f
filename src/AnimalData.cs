using UnityEngine;

[System.Serializable]
public class AdoptionRequest
{
	public AnimalType animalType;
	public string locaID; // the text locaID
}

[System.Serializable]
public class AnimalInfo
{
	public AnimalType animalType;
	public int days;
	public int variation;
	public string name;
	/// <summary>
	/// Normal weight sits at 0.5; the equipment weight bonuses in AnimalBox move toward it.
	/// </summary>
	public float weight; // 0:underweight, 0.5:normal, 1:overweight
	public float wellness; // 0-3
	public float health; // 1: healthy, 0: unhealthy
	public int affliction; // index in afflictions list
	public GameObject prefab;

	public int numSnacks;
	public int numMedication;
	public int deliveryVar;

	[HideInInspector]
	public Animal instance;
	[HideInInspector]
	public bool ready;
}

[System.Serializable]
public class AfflictionInfo
{
	public string locaID;
	public Texture2D icon;
	/// <summary>
	/// Health after a medication is drawn from healthStartMin to healthStartMax.
	/// </summary>
	public float healthStartMin; // range of health after a medication (random)
	public float healthStartMax;
	public ItemType medicationItem; // the item which cures this affliction
	
	public float GetRandomHealth() {
		// For floats, Random.Range includes both ends.
		return Random.Range (healthStartMin, healthStartMax);
	}
}

public class AnimalData : MonoBehaviour
{
	public AfflictionInfo[] afflictions; // cold, flu, ...

	public Texture2D IconNoAffliction;
	// animal types
	public GameObject[] squirrels;
	public GameObject[] skunks;
	public GameObject[] marmots;
	public GameObject[] wolfs;
	public GameObject[] raccoons;
	public GameObject[] bears;
	public GameObject[] owls;
	public GameObject[] deers;
	public GameObject[] beavers;

	public AdoptionRequest[] adoptionTexts; // list of adoption texts
	public Texture2D[] adoptionPics; // list of adoption pics
	public Texture2D[] transporterPics; // list of animal transporter pics
	public AnimalInfo[] specialAnimals;
	public AnimalType[] freeAnimalTypes;
	/// <summary>
	/// Count of name entries available to animals.
	/// </summary>
	public int numNames = 63;

	public static AnimalData instance;

	void Awake() {
		// Stores the single global instance used by all static methods; they fail if it runs
		// before Awake or with no AnimalData present.
		instance = this;
		enabled = false;
	}

	/// <summary>
	/// checks the medication
	/// </summary>
	/// <returns><c>true</c> if right one; otherwise, <c>false</c>.</returns>
	public static bool IsRightMedication(int _affliction, ItemType _item) {
		// An affliction below 0 means none, so no item counts as the right medication.
		if (_affliction < instance.afflictions.Length && _affliction >= 0) {
			return instance.afflictions[_affliction].medicationItem == _item;
		}
		
		return false;
	}

	/// <summary>
	/// returns an animal variation array
	/// </summary>
	/// <param name="_animal">AnimalType</param>
	/// <returns>GameObject[]</returns>
	public static GameObject[] GetVariations(AnimalType _animal) {
		switch (_animal) {
		case AnimalType.squirrel:
			return instance.squirrels;
		case AnimalType.skunk:
			return instance.skunks;
		case AnimalType.marmot:
			return instance.marmots;
		case AnimalType.wolf:
			return instance.wolfs;
		case AnimalType.raccoon:
			return instance.raccoons;
		case AnimalType.bear:
			return instance.bears;
		case AnimalType.owl:
			return instance.owls;
		case AnimalType.deer:
			return instance.deers;
		case AnimalType.beaver:
			return instance.beavers;
		}
		
		// A type with no array here, for example AnimalType.all, gives null, which AddAnimal
		// reports as an error.
		return null;
	}

	/// <summary>
	/// retrieves a random adoption request id
	/// </summary>
	/// <param name="_type">animal type to retrieve an adoption request for</param>
	/// <returns></returns>
	public static int GetAdoptionID(AnimalType _type) {
		int numMatches = 0;
		for (int i = 0; i < instance.adoptionTexts.Length; i ++) {
			// Texts marked AnimalType.all count for every type.
			if(instance.adoptionTexts[i].animalType == AnimalType.all || instance.adoptionTexts[i].animalType == _type) {
				numMatches ++;
			}
		}
		// Picks the r-th matching text uniformly. With 3 matches, r is 0, 1 or 2, and the second
		// loop returns the index of that match.
		int r = Random.Range (0, numMatches);
		for (int i = 0; i < instance.adoptionTexts.Length; i ++) {
			if(instance.adoptionTexts[i].animalType == AnimalType.all || instance.adoptionTexts[i].animalType == _type) {
				if(r == 0) {
					return i;
				}
				r --;
			}
		}

		// With no matching text, numMatches is 0 and this gives 0, which may be a text meant for another
		// type.
		return 0;
	}

	/// <summary>
	/// retrieves an adoption request text
	/// </summary>
	/// <param name="_index">index of request</param>
	/// <returns>adoption request text</returns>
	public static string GetAdoptionText(int _index) {
		// The index is expected to come from GetAdoptionID and is not range-checked.
		return LocaManager.GetString (instance.adoptionTexts[_index].locaID);
	}
}
