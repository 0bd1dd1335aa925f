/// <summary>
/// Gold paid when an animal of this type is adopted.
/// </summary>
[System.Serializable]
public class AdoptionGold
{
	public AnimalType animal;
	public int gold;
}
