/// <summary>
/// The afflictions by their index in AnimalData.afflictions, so the list in the scene must keep
/// this order. An animal with a rash looks dirty.
/// </summary>
public enum MedicineType {
	cold,
	flu,
	rash,
	injury
}
