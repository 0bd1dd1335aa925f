using UnityEngine;

/// <summary>
/// Store item component.
/// </summary>
public class StoreItemComponent : MonoBehaviour
{
	#region members
	
	public string appleSKU;
	public string amazonSKU;
	public string googleSKU;
	
	public string NameLocaId;
	public string DescriptionLocaId;
	public string priceLocaId;
	
	public Texture2D Icon;
	
	/// <summary>
	/// Defines if the item can purchased more than once.
	/// </summary>
	public bool Consumable;
	
	private bool validated;

	#endregion
	
	#region getter
	
	/// <summary>
	/// Gets the product identifier.
	/// </summary>
	/// <value>The product identifier.</value>
	public string ProductId
	{
		get
		{
			// Always the Google SKU; appleSKU and amazonSKU are not read here.
			return this.googleSKU;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="StoreItemComponent"/> was validated by the web service
	/// </summary>
	/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
	public bool IsValid
	{
		get
		{
			// False until Validate is called; calling InitForStore afterwards clears it again.
			return this.validated;
		}
	}
	
	#endregion
	
	#region methods
	
	/// <summary>
	/// Initializes as store component.
	/// </summary>
	public void InitForStore()
	{
		this.validated = false;
	}
	
	/// <summary>
	/// Validate the specified product.
	/// </summary>
	public void Validate()
	{
		this.validated = true;
	}
	
	#endregion
}
