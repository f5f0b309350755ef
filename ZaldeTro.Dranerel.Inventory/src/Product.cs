/*
 * Master record for a stock item: name, group, barcode, reorder thresholds, default mark-up, VAT
 * settings and stored balances and totals. New products start with order level 10, optimum 20 and
 * emergency level 2. The opening balance can be set only through the constructor, because its
 * setter is private and nothing else here calls it. Equality, hashing and the operators compare
 * only ID. GetVatAmount multiplies by the VAT rate as a fraction and rounds the result to the
 * nearest 10.
 */
namespace ZaldeTro.Dranerel.Inventory;
using System;
using ZaldeTro.Dranerel.Base;

[Serializable]
public class Product : NamedBusinessObject, IProduct,
	IEquatable<Product>
{
	protected decimal openingBalance;
	protected decimal orderLevel;
	/// <summary>
	/// Current balance and the two totals are stored values that callers must set; nothing in this
	/// class derives them from quantities or prices.
	/// </summary>
	protected decimal currentBalance;
	protected decimal totalValueAtCost;
	protected decimal totalValueAtSale;
	protected decimal optimumQuantity;
	protected decimal emergencyOrderLevel;

	public decimal OrderLevel
	{
		get { return orderLevel; }
		set { SetProperty(value, ref orderLevel, "OrderLevel"); }
	}
	public decimal OptimumQuantity
	{
		get { return optimumQuantity; }
		set { SetProperty(value, ref optimumQuantity, "OptimumQuantity"); }
	}
	public decimal EmergencyOrderLevel
	{
		get { return emergencyOrderLevel; }
		set { SetProperty(value, ref emergencyOrderLevel, "EmergencyOrderLevel"); }
	}
	public decimal OpeningBalance
	{
		get { return openingBalance; }
		private set { SetProperty(value,ref openingBalance,"OpeningBalance"); }
	}
	private string group;
	/// <summary>
	/// Public and separate from the Group name; assigning one does not update the other.
	/// </summary>
	public int groupID;
	private decimal defaultMarkUpPercent;
	private string barcode;

	public decimal DefaultMarkUpPercent
	{
		get { return defaultMarkUpPercent; }
		set { SetProperty(value, ref defaultMarkUpPercent, "DefaultMarkUpPercent"); }
	}

	public string Barcode
	{
		get { return barcode; }
		set { SetProperty(value, ref barcode, "Barcode"); }
	}

	public string Group
	{
		get { return group; }
		set { SetProperty(value, ref group, "Group"); }
	}

	public decimal CurrentBalance
	{
		get { return currentBalance; }
		set { SetProperty(value, ref currentBalance, "CurrentBalance"); }
	}
	public decimal TotalValueAtSale
	{
		get { return totalValueAtSale; }
		set { SetProperty(value, ref totalValueAtSale, "TotalValueAtSale"); }
	}
	public decimal TotalValueAtCost
	{
		get { return totalValueAtCost; }
		set { SetProperty(value, ref totalValueAtCost, "TotalValueAtCost"); }
	}

	private bool vatable;
	private decimal vatRate;

	public bool Vatable
	{
		get { return vatable; }
		set { SetProperty(value, ref vatable, "Vatable"); }
	}
	public decimal VatRate
	{
		get { return vatRate; }
		set { SetProperty(value, ref vatRate, "VatRate"); }
	}
	


	public Product(string productName, int createdBy, String group, int openingBal = 0) : base()
	{
		name = productName;
		associatedUser = createdBy;
		orderLevel = 10;
		optimumQuantity = 20;
		emergencyOrderLevel = 2;
		// The opening balance is an int parameter stored as a decimal, so a fractional opening
		// balance can't be passed here.
		openingBalance = openingBal;
		this.group = group;
	}

	public bool Equals(Product? other)
	{
		if (other == null) return false;
		if (ID == other.ID) return true;
		return false;
	}

	public override bool Equals(Object? obj)
	{
		if (obj is not Product other) return false;
		if (ID == other.ID) return true;
		return false;
	}

	public override int GetHashCode()
	{
		return ID.GetHashCode();
	}

	/// <summary>
	/// Null-safe through object.Equals: two nulls are equal, and a single null is not equal to
	/// anything.
	/// </summary>
	public static bool operator ==(Product left, Product right)
	{
		return object.Equals(left, right);
	}

	public static bool operator !=(Product left, Product right)
	{
		return !object.Equals(left, right);
	}

	/// <summary>
	/// Memberwise copy: the copy has the same ID, so it is still equal to the original.
	/// </summary>
	public IProduct ShallowCopy()
	{
		return (Product)MemberwiseClone();
	}
	public decimal GetVatAmount(decimal baseAmount)
	{
		// The rate is applied as a fraction: a base of 250 at rate 0.16 gives 40, which is already
		// a multiple of 10.
		decimal amt = baseAmount * VatRate;
		return RoundToNearest10(amt);
	}

	public static decimal RoundToNearest10(decimal amount)
	{
		// Halves round away from zero at the tens: 45 becomes 4.5, then 5, then 50; 44 gives 40,
		// and −45 gives −50.
		return Math.Round(amount / 10, 0, MidpointRounding.AwayFromZero) * 10;
	}

}
