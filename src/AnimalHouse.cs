using UnityEngine;

/// <summary>
/// base class for an animal house
/// contains all separate boxes an their animals
/// </summary>
public class AnimalHouse : MonoBehaviour
{
	public AnimalType animalType; // animal this house is used for
	public AnimalBox[] boxes; // all the boxes
	public GameObject contentObject; // content in front stage - maybe useless now

	// Use this for initialization
	void Start () {
		// Holds data only and needs no per-frame update.
		enabled = false;
	}
}
