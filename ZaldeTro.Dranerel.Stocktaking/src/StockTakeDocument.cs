/*
 * A stock take record holding the counted lines, the creator, the participants and the stock date,
 * plus totals at cost and at sale computed from the lines. Adding a line subscribes to its
 * PropertyChanged. Both collection changes and line edits call NotifyPropertyChanged so listeners
 * can refresh the totals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.Stocktaking;
public class StockTakeDocument:BusinessObject,INotifyPropertyChanged
{
    /// <summary>
    /// Only stockDate has an initializer here, and the constructor overwrites it with today's date.
    /// </summary>
    DateTime docDate, stockDate=DateTime.Now;
    IApplicationUser createdBy;
    List<ApplicationUser> participants;
    ObservableCollection<IStockItem> items;
    decimal totalValueAtCost;
    decimal totalValueAtSale;
    public DateTime StockDate
    {
        get=>stockDate;
        set { 
            stockDate = value;
        }
    }

    public DateTime DocumentDate
    {
        get => docDate;
        set=>docDate = value;
    }

    public IApplicationUser CreatedBy
    {
        get=>createdBy; 
        set=>createdBy = value;
    }

    public List<ApplicationUser> Participants
    {
        get=>participants;
    }

    public ObservableCollection<IStockItem> Items
    {
        get=>items;
        set { 
            items = value; 
            }
    }

    /// <summary>
    /// The getter recomputes the sum on every read and stores it, so a value assigned through the
    /// setter is replaced at the next read.
    /// </summary>
    public decimal TotalValueAtCost
    {
        get {
            decimal val = default(decimal);
            val =items.Sum(x => x.TotalCost); 
            totalValueAtCost = val;
            return totalValueAtCost;
            } 
        set=> totalValueAtCost=value;
    }

    public decimal TotalValueAtSale
    {
        get {
            decimal val = default(decimal);
            val =items.Sum(x => x.TotalPrice);
            totalValueAtSale = val;
            return totalValueAtSale;
            } 
        set=>totalValueAtSale=value;
    }

    public StockTakeDocument()
    {
        // The creator is taken from the current session's host user at construction.
        createdBy = ActivitySession.CurrentSession.HostUser;
        stockDate=DateTime.Today;
        participants = new List<ApplicationUser>();
        items = new ObservableCollection<IStockItem>();
        items.CollectionChanged += Items_CollectionChanged;

    }

    /// <summary>
    /// Only Add actions subscribe to lines, and each new item is cast to StockItem; every action,
    /// including removals, still notifies.
    /// </summary>
    private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
        {
            if (e.NewItems != null)
                foreach (StockItem? item in e.NewItems)
                {
                    item.PropertyChanged += St_PropertyChanged;
                }
        }
        NotifyPropertyChanged();
    }

    private void St_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        NotifyPropertyChanged();
    }
}
