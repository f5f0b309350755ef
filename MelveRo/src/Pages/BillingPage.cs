using MelveRo.Controls;
using MelveRo.NonUI_Classes;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.MonetaryTransactions;

namespace MelveRo.Pages
{
    /// <summary>
    /// Billing page: opens or reprints a queued or past bill from its minimal record, loading the
    /// full inventory or money transaction it stands for.
    /// </summary>
    public class BillingPage : IFensatixPage
    {
        private readonly MinimalBusinessTransactionExtension transactions;

        public BillingPage(MinimalBusinessTransactionExtension transactions)
        {
            this.transactions = transactions;
            Name = "BillingPage";
        }

        /// <summary>Shows the bill in its view window; a record that can't be loaded is reported.</summary>
        public async Task ViewTransactionAsync(MinimalBusinessTransaction item)
        {
            UserControl view;
            if (await transactions.ToInventoryTransactionAsync(item) is { } inventoryTransaction)
                view = new InventoryTransactionView(inventoryTransaction);
            else if (await transactions.ToMonetaryTransactionAsync(item) is { } monetaryTransaction)
                view = new MonetaryTransactionView(monetaryTransaction);
            else
            {
                MessageBox.Show("The transaction could not be found.", "Galrirex Says:");
                return;
            }
            Form form = new()
            {
                Height = view.Height + 25,
                Width = view.Width,
                StartPosition = FormStartPosition.CenterScreen
            };
            form.Controls.Add(view);
            form.Show();
        }

        /// <summary>Sends the bill to the printer through the print dialog.</summary>
        public async Task ReprintTransactionAsync(MinimalBusinessTransaction item)
        {
            if (await transactions.ToInventoryTransactionAsync(item) is { } inventoryTransaction)
                new InventoryTransactionPrintHelper(inventoryTransaction, false).Print(0);
            else if (await transactions.ToMonetaryTransactionAsync(item) is { } monetaryTransaction)
                new MonetaryTransactionPrintHelper(monetaryTransaction).Print(0);
            else
                MessageBox.Show("The transaction could not be found.", "Galrirex Says:");
        }
    }
}
