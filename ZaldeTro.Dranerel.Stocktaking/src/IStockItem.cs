/*
 * Contract for one counted stock line, which raises property-change events and defines equality so
 * lines can be bound to and compared.
 */
using System;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.Stocktaking;

public  interface IStockItem:IEquatable<IStockItem>,System.ComponentModel.INotifyPropertyChanged
{

  Inventory.Inventory InventoryItem
  {
    get;
    set;
  }
  decimal Quantity
  {
    get;
    set;
  }
  DateTime ExpiryDate
  {
    get;
    set;
  }
  
  decimal CostPrice
  {
    get;
    set;
  }
  decimal SellingPrice
  {
    get;
    set;
  }

  IApplicationUser CountedBy
  {
    get;
    set;
  }
  /// <summary>
  /// Read-only totals derived from Quantity and the two prices.
  /// </summary>
  decimal TotalPrice { get; }
  decimal TotalCost { get; }

}
