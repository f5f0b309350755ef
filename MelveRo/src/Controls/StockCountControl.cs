/*
 * Lists the lines of a stock-take document in a grid bound to shownItems, then saves them in one
 * of three ways chosen by the document's ID and AddingItems. In adding mode, LoadDataAsync fills
 * shownItems with zero-quantity lines for inventory items at the session's location that the
 * document lacks. Saving reads shownItems, so LoadDataAsync must run first. A new document (ID 0)
 * goes whole to SaveAndAdoptAsync. Counted added lines go alone to AddItemsAsync and are copied
 * into Document only when the status is true. Otherwise the whole document is sent to UpdateAsync.
 */
using System.ComponentModel;
using MelveRo.DataAccess;
using MelveRo.NonUI_Classes;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.Stocktaking;

namespace MelveRo.Controls
{
    /// <summary>
    /// Counts the items of a stock-take document. A new document is saved whole; in edit mode the
    /// counted quantities are updated; with AddingItems the inventory items the document lacks are
    /// listed, and those counted are added to it.
    /// </summary>
    public partial class StockCountControl : IFensatixPage
    {
        public StockTakeDocument Document { get; }

        public bool EditMode { get; }

        public bool AddingItems { get; set; }

        /// <summary>
        /// The grid's data source; a BindingList, so the Clear and Add calls in LoadDataAsync show
        /// up in the grid at once.
        /// </summary>
        private readonly BindingList<IStockItem> shownItems = new();

        public StockCountControl(StockTakeDocument doc, bool editMode = false)
        {
            InitializeComponent();
            Document = doc;
            EditMode = editMode;
            ItemsDgv.AutoGenerateColumns = false;
            ItemsDgv.DataSource = shownItems;
            // OnPropertyChanged writes a picked date into StockDate immediately rather than when
            // the picker loses focus.
            StockDatePicker.DataBindings.Add("Value", Document, nameof(StockTakeDocument.StockDate), true, DataSourceUpdateMode.OnPropertyChanged);
        }

        public override Task LoadDataAsync()
        {
            shownItems.Clear();
            if (AddingItems)
            {
                // A set of the document's inventory IDs, so each inventory item is checked against
                // the document in one lookup.
                var counted = Document.Items.Select(x => x.InventoryItem.ID).ToHashSet();
                foreach (var inventory in App.Get<CachedInventoryRepository>().All.Where(x => !counted.Contains(x.ID) && x.Location.ID == ActivitySession.CurrentSession.Location.ID))
                    shownItems.Add(new StockItem(inventory, 0, ActivitySession.CurrentSession.HostUser));
            }
            else
            {
                foreach (var item in Document.Items)
                    shownItems.Add(item);
            }
            // For example, ID 0 gives "New Stock Take" even when AddingItems is set, and ID 12 in
            // adding mode gives "Add Items to Stock Take 12".
            TitleLabel.Text = Document.ID == 0 ? "New Stock Take" : AddingItems ? $"Add Items to Stock Take {Document.ID}" : $"Stock Take {Document.ID}";
            return Task.CompletedTask;
        }

        private void ItemsDgv_CellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
        {
            // Columns are not generated from the item type, so the Item column gets its text here
            // from the bound line's inventory item.
            if (e.ColumnIndex == ItemColumn.Index && ItemsDgv.Rows[e.RowIndex].DataBoundItem is IStockItem item)
            {
                e.Value = item.InventoryItem.Name;
                e.FormattingApplied = true;
            }
        }

        private async void SaveButton_Click(object? sender, EventArgs e)
        {
            // Commits a cell still being edited, so its quantity is in shownItems before anything
            // is sent.
            ItemsDgv.EndEdit();
            var repository = App.Get<IStocktakeDocumentRepository>();
            try
            {
                FensatixResponse result;
                if (Document.ID == 0)
                {
                    result = await repository.SaveAndAdoptAsync(Document, DtoBridge.CurrentCompanyId);
                }
                else if (AddingItems)
                {
                    // The counted lines are mapped through a document of their own, so only they
                    // are sent.
                    var newItems = shownItems.Where(x => x.Quantity != 0).ToList();
                    var added = new StockTakeDocument();
                    foreach (var item in newItems)
                        added.Items.Add(item);
                    result = await repository.AddItemsAsync(Document.ID, added.ToDto().Items);
                    // Document gains the lines only after a true status, so a failed attempt
                    // leaves it unchanged and a reload lists those items again.
                    if (result.Status)
                    {
                        foreach (var item in newItems)
                            Document.Items.Add(item);
                    }
                }
                else
                {
                    result = await repository.UpdateAsync(Document.ToDto());
                }
                // The response text is shown whether the status is true or false; only exceptions
                // get the "Failed" suffix.
                MessageBox.Show(result.Response, "Galrirex Says:");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ": Failed", "Galrirex Says:");
            }
        }
    }
}
