namespace ZaldeTro.Dranerel.Service;
using System;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;

/// <summary>
/// A saleable service offered at a location. It mirrors ServiceDTO: it is built with one unit on
/// hand, its wholesale price is its unit price, and it holds no stock.
/// </summary>
[Serializable]
public class Service : NamedBusinessObject, ISaleable, IVatable
{
	protected BusinessLocation? location;
	protected string? barcode;
	protected string? description;
	protected string unitOfSale = "Pieces";
	protected string group;
	protected decimal unitPrice;
	protected decimal unitCost;
	protected decimal quantityOnHand;
	protected int usageIndex;
	protected DateTime lastUsed;
	protected DateTime expiryDate = new DateTime(DateTime.Now.Year + 3, 12, 31);
	protected bool vatable;
	protected decimal vatRate;

	public Service(string name, int associatedUserId, BusinessLocation location, decimal unitPrice, string unitOfSale, string group)
	{
		this.name = name;
		associatedUser = associatedUserId;
		this.location = location;
		this.unitPrice = unitPrice;
		this.unitOfSale = unitOfSale;
		this.group = group;
		quantityOnHand = 1;
	}

	public BusinessLocation? Location { get => location; set => SetProperty(value, ref location); }
	public string? Barcode { get => barcode; set => SetProperty(value, ref barcode); }
	public string? Description { get => description; set => SetProperty(value, ref description); }
	public string UnitOfSale { get => unitOfSale; set => SetProperty(value, ref unitOfSale); }
	public string Group { get => group; set => SetProperty(value, ref group); }
	public decimal UnitPrice { get => unitPrice; set => SetProperty(value, ref unitPrice); }
	public decimal WholesalePrice => unitPrice;
	public decimal UnitCost { get => unitCost; set => SetProperty(value, ref unitCost); }
	public decimal QuantityOnHand { get => quantityOnHand; set => SetProperty(value, ref quantityOnHand); }
	public int UsageIndex { get => usageIndex; set => SetProperty(value, ref usageIndex); }
	public DateTime LastUsed { get => lastUsed; set => SetProperty(value, ref lastUsed); }
	public DateTime ExpiryDate { get => expiryDate; set => SetProperty(value, ref expiryDate); }
	public bool Vatable { get => vatable; set => SetProperty(value, ref vatable); }
	public decimal VatRate { get => vatRate; set => SetProperty(value, ref vatRate); }

	public decimal VatPerUnit => vatable ? GetVatAmount(unitPrice) : decimal.Zero;
	public decimal VatInclusiveUnitPrice => unitPrice + VatPerUnit;

	/// <summary>
	/// VatRate is a fraction, rounded to the nearest 10 as for products.
	/// </summary>
	public decimal GetVatAmount(decimal baseAmount) => Product.RoundToNearest10(baseAmount * vatRate);

	/// <summary>
	/// A service holds no stock: both accept any amount and leave QuantityOnHand as it is.
	/// </summary>
	public bool RaiseQuantityOnHand(decimal quantityToAdd) => true;
	public bool CutQuantityOnHand(decimal quantityToRemove) => true;

	public string ToString(string? format, IFormatProvider? formatProvider) => ToString();
}
