/*
 * One counted line in a stock take, tying an inventory item to a counted quantity, the user who
 * counted it, and prices and expiry copied from the item. A setter raises PropertyChanged only
 * when its value actually changes, and StockTakeDocument listens for these events. Two lines are
 * equal when their inventory items share an ID, whatever their quantities.
 */
using System;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.Stocktaking;
public class StockItem: IStockItem
{
    Inventory.Inventory inventoryItem;
    decimal quantity;
    DateTime expiryDate;
    decimal costPrice;
    decimal sellingPrice;
    IApplicationUser countedBy;

    /// <summary>
    /// Copies expiry, cost and price at construction, so later edits to the inventory item do not
    /// reach this line; item is dereferenced here.
    /// </summary>
    public StockItem(Inventory.Inventory item, decimal qty, IApplicationUser countedBy)
    {
        inventoryItem = item;
        quantity = qty;
        expiryDate = item.ExpiryDate;
        costPrice = item.UnitCost;
        sellingPrice = item.UnitPrice;
        this.countedBy= countedBy;
    }

    public Inventory.Inventory InventoryItem
    {
        get { return inventoryItem; }
        set
        {
            // Compares the two items through the == operator of BusinessObject; when they are
            // equal, no event is raised.
            if ((BusinessObject)inventoryItem == (BusinessObject)value) return;
            inventoryItem = value;
            NotifyPropertyChanged();
        }
    }

    public decimal Quantity
    {
        get { return quantity; }
        set
        {
            if (quantity == value) return;
            quantity = value;
            NotifyPropertyChanged();
        }
    }

    public DateTime ExpiryDate
    {
        get { return expiryDate; }
        set
        {
            if (expiryDate == value) return;
            expiryDate = value;
            NotifyPropertyChanged();
        }
    }

    public decimal CostPrice
    {
        get { return costPrice; }
        set
        {
            if (costPrice == value) return;
            costPrice = value;
            NotifyPropertyChanged();
        }
    }

    public decimal SellingPrice
    {
        get { return sellingPrice; }
        set
        {
            if (sellingPrice == value) return;
            sellingPrice = value;
            NotifyPropertyChanged();
        }
    }

    public IApplicationUser CountedBy
    {
        get { return countedBy; }
        set
        {
            if (countedBy == value) return;
            countedBy = value;
            NotifyPropertyChanged();
        }
    }
    /// <summary>
    /// Computed on read with no event of their own; a change to Quantity or a price only notifies
    /// under that property's name.
    /// </summary>
    public decimal TotalPrice => quantity * sellingPrice;
    public decimal TotalCost => quantity * costPrice;
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name, e.g. "Quantity" when called from the
    /// Quantity setter.
    /// </summary>
    void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }

    public bool Equals(IStockItem other)
    {
        if (other == null)
            return false;

        return inventoryItem.ID.Equals(other.InventoryItem.ID);
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        // Requires the exact same runtime type, so a subclass instance never equals a StockItem.
        if (obj.GetType() != GetType())
            return false;

        return Equals((IStockItem)obj);
    }

    public override int GetHashCode()
    {
        return inventoryItem.ID.GetHashCode();
    }

    public override string ToString()
    {
        return inventoryItem?.Name ?? "Dranerel.Inventory.StockTaking.StockItem";
    }
}
