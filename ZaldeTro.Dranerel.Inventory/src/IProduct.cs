/*
 * Contract for a stock item: reorder thresholds, group, opening balance, default mark-up and
 * barcode, with naming, VAT and inactivation from its base interfaces.
 */
namespace ZaldeTro.Dranerel.Inventory;

using Base;

public interface IProduct : IBusinessObject,IInactivate,IVatable,INamedBusinessObject
{
	decimal OrderLevel { get; set; }
	decimal OptimumQuantity { get; set; }
	decimal EmergencyOrderLevel { get; set; }
	string Group { get; set; }
	decimal OpeningBalance { get; }
	decimal DefaultMarkUpPercent { get; set; }
	string Barcode { get; set; }
	/// <summary>
	/// Inventory.DeepCopy calls this so that its clone holds a separate product object.
	/// </summary>
	IProduct ShallowCopy();
}
