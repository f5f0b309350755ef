/*
 * Holds one product's stock at a business location and shelf: quantity on hand, cost, mark-up,
 * selling and wholesale prices, batch and dates. Name, description, group and barcode are read
 * from the wrapped product, and the VAT properties read and write that product too, so copies
 * sharing one product share those values. Setting MarkUp derives UnitPrice from the current unit
 * cost, so cost must be set first. Stock moves through RaiseQuantityOnHand and CutQuantityOnHand,
 * which both go through the QuantityOnHand setter, and most setters pass the property's name to
 * the base SetProperty helper.
 */
namespace ZaldeTro.Dranerel.Inventory;
using System;
using ZaldeTro.Dranerel.Base;

[Serializable]
public class Inventory : BusinessObject, ISaleable, IVatable
	{
		protected IBusinessLocation location = null;
		protected IProduct product;
		protected int productID;
		protected string? unitOfSale;
		protected string? shelf;
		protected internal int shelfID;
		protected string? batchNo;

		protected decimal unitCost;
		protected decimal markUp;
		protected decimal unitPrice;
		protected decimal wholesalePrice;
		protected DateTime lastUsed;
		protected int usageIndex = 0;
		protected decimal quantityOnHand = 0;
		protected decimal openingBalance = 0;
		protected DateTime manufacturingDate = new DateTime(2000, 12, 28);
		protected DateTime expiryDate = new DateTime(2000, 12, 28);
		protected bool isInactive = false;



		/// <summary>
		/// The mark-up is copied from the product's default straight into the field, bypassing the
		/// MarkUp setter, so UnitPrice is not derived here; assigning MarkUp the same value later
		/// also leaves it untouched, because that setter acts only on a change.
		/// </summary>
		public Inventory(Product product, int createdBy, IBusinessLocation _location, String shelf) : base()
		{
			this.product = product;
			associatedUser = createdBy;
			location = _location;

			markUp = product.DefaultMarkUpPercent;
			unitOfSale = "Pieces";
			this.shelf = shelf;
		}

		public void SetAssociatedUser(int associatedUser)
		{
			this.associatedUser = associatedUser;
		}






		public override String ToString()
		{
			return Product.Name;
		}

		/// <summary>
		/// The clone shares the same product and location objects, so VAT or name changes made
		/// through either copy show in both.
		/// </summary>
		public Inventory ShallowCopy()
		{
			return (Inventory)this.MemberwiseClone();
		}

		/// <summary>
		/// Only the product gets its own copy, assigned through the Product setter; location is
		/// still shared with the original.
		/// </summary>
		public Inventory DeepCopy()
		{
			Inventory other = (Inventory)MemberwiseClone();

			other.Product = Product.ShallowCopy();

			return other;
		}

		/// <summary>
		/// Both the format and the provider are ignored; the result is always the product name.
		/// </summary>
		public string ToString(string? format, IFormatProvider? formatProvider)
		{
			return ToString();
		}



		/// <summary>
		/// Adds without any sign or limit check and always returns true, so a negative amount
		/// lowers the balance.
		/// </summary>
		public bool RaiseQuantityOnHand(decimal quantityToAdd)
		{
			QuantityOnHand = QuantityOnHand + quantityToAdd;
			return true;
		}

		public bool CutQuantityOnHand(decimal quantityToRemove)
		{
			// Removing up to the entire remaining quantity succeeds; more fails and leaves the
			// balance unchanged.
			if (quantityOnHand >= quantityToRemove)
			{
				QuantityOnHand = QuantityOnHand - quantityToRemove;
				return true;
			}
			else
			{
				return false;
			}
		}




		public string Group
		{
			get
			{
				return Product.Group;
			}
		}
		public string Description {
			get
			{
				return Product.Name;
			}
		}
		/// <summary>
		/// Computed from the current fields on every read, unlike the stored totals on Product.
		/// </summary>
		public decimal TotalValueAtCost
		{
			get
			{
				return unitCost * quantityOnHand;
			}
		}
		public decimal TotalValueAtSale
		{
			get
			{
				return unitPrice * quantityOnHand;
			}
		}
		public string Name
		{
			get
			{
				return Product.Name;
			}
		}
		public string Barcode
		{
			get
			{
				return Product.Barcode;
			}
		}

		public IProduct Product
		{
			get { return product; }
			set { SetProperty(value, ref product, "Product"); }
		}
		
		public bool Vatable
		{
			get { return product.Vatable; }
			set { Product.Vatable = value; }
		}
		public decimal VatRate
		{
			get { return product.VatRate; }
			set { Product.VatRate = value; }
		}
		public decimal VatPerUnit
		{
			// VAT is the product's rate applied to the VAT-exclusive unit price, rounded to a
			// multiple of 10; for example a price of 60 at rate 0.16 gives 9.6, which rounds to
			// 10.
			get { return product.Vatable ? GetVatAmount(unitPrice) : decimal.Zero; }
		}
		public decimal VatInclusiveUnitPrice
		{
			// Continuing that example, 60 plus 10 of VAT gives 70.
			get { return  unitPrice + VatPerUnit; }
		}

		public decimal UnitCost {
			get {
				return unitCost;
			}
			set
			{
				if (unitCost != value)
				{
					unitCost = value;
					NotifyPropertyChanged("UnitCost");
				}
			}
		}
		public decimal MarkUp {
			get {
				return markUp;
			}
			set
			{
				if (markUp != value)
				{
					markUp = value;

					decimal percent = markUp / 100;
					// Rounds up to the next multiple of 10: cost 47 at mark-up 25 gives 47 × 1.25
					// = 58.75, then 5.875 becomes 6 after Math.Ceiling, so the price is 60. Later
					// changes to UnitCost do not recompute it.
					UnitPrice = (Math.Ceiling(unitCost * (1.0M + percent) / 10)) * 10;
					NotifyPropertyChanged("MarkUp");
				}
			}
		}

		public string Shelf
		{
			get { return shelf; }
			set { SetProperty(value, ref shelf, "Shelf"); }
		}
		public DateTime LastUsed
		{
			get { return lastUsed; }
			set { SetProperty(value, ref lastUsed, "LastUsed"); }
		}
		public string? BatchNo
		{
			get { return batchNo; }
			set { SetProperty(value, ref batchNo, "BatchNo"); }
		}
		public DateTime ManufacturingDate
		{
			get { return manufacturingDate; }
			set { SetProperty(value, ref manufacturingDate, "ManufacturingDate"); }
		}
		public DateTime ExpiryDate
		{
			get { return expiryDate; }
			set { SetProperty(value, ref expiryDate, "ExpiryDate"); }
		}
		public int UsageIndex
		{
			get { return usageIndex; }
			set { SetProperty(value, ref usageIndex, "UsageIndex"); }
		}

		/// <summary>
		/// Assigning this directly overrides any price that MarkUp derived.
		/// </summary>
		public decimal UnitPrice
		{
			get { return unitPrice; }
			set { SetProperty(value, ref unitPrice, "UnitPrice"); }
		}

		public decimal WholesalePrice
		{
			get { return wholesalePrice; }
			set { SetProperty(value, ref wholesalePrice, "WholesalePrice"); }
		}

		public decimal QuantityOnHand
		{
			get { return quantityOnHand; }
			set { SetProperty(value, ref quantityOnHand, "QuantityOnHand"); }
		}

		public decimal OpeningBalance
		{
			get { return openingBalance; }
			set { SetProperty(value, ref openingBalance, "OpeningBalance"); }
		}
		public string? UnitOfSale
		{
			get { return unitOfSale; }
			set { SetProperty(value, ref unitOfSale, "UnitOfSale"); }
		}
		public bool IsInactive
		{
			get { return isInactive; }
			set { SetProperty(value, ref isInactive, "IsInactive"); }
		}

		public IBusinessLocation? Location { get => location; set => SetProperty(value, ref location, "Location"); }
		
		
		
		public decimal GetVatAmount(decimal baseAmount)
		{
			return Product.GetVatAmount(baseAmount);
		}

		
	}
