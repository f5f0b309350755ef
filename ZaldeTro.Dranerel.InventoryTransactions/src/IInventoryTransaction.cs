/*
 * Defines an inventory transaction: an observable cart of line items with a note, other charges
 * and a discount, plus change notification. OrderStatus lists order states.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public interface IInventoryTransaction : IBusinessTransaction, INotifyPropertyChanged
    {
        ObservableCollection<ICartItem> CartItems { get; set; }
        string Note { get; set; }

        decimal OtherCharges { get; set; }
        decimal Discount { get; set; }
    }

    public enum OrderStatus
    {
        Default,
        Declined,
        Approved,
        Sent,
        Filled
    }
}
