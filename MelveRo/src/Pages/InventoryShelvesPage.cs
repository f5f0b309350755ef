/*
 * Shows the inventory items on the selected shelf at the current session's location, thirty rows
 * per page, along with totals at cost and at sale and an average markup. The shelf list is bound
 * to the cached shelf repository. Selecting a shelf filters the cached inventory, recomputes the
 * totals and page count, then shows page one through GotoPageAsync, which the navigation buttons
 * also call. Printing uses the whole filtered set, not only the visible page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.Inventory;
using MelveRo.NonUI_Classes;
using Inventory = ZaldeTro.Dranerel.Inventory.Inventory;

namespace MelveRo.Pages;

public partial class InventoryShelvesPage : IFensatixPage, ISupportPaging
{
    private readonly CachedShelfLocationRepository _cachedShelfLocationRepository;

    /// <summary>
    /// Holds every item for the selected shelf. It starts empty, so paging or printing before any
    /// selection sees no items.
    /// </summary>
    private IEnumerable<Inventory>
        allItems = Array.Empty<Inventory>();

    /// <summary>
    /// Offset of the first row on the current page; for example, page 3 at size 30 skips 60 rows.
    /// </summary>
    private int sumOfItems;

    public InventoryShelvesPage(CachedShelfLocationRepository cachedShelfLocationRepository)
    {
        InitializeComponent();
        // The designer defines the columns by DataPropertyName, and turning this off stops the
        // grid from adding a column for every other Inventory property.
        itmdgv.AutoGenerateColumns = false;
        _cachedShelfLocationRepository = cachedShelfLocationRepository;
        LBXAllShelves.DataSource = _cachedShelfLocationRepository.All;
    }

    public int PageSize { get; set; }

    public decimal TotalPages { get; set; }

    public int PageNumber { get; set; }

    private void LBXAllShelves_SelectedIndexChanged(object sender, EventArgs e)
    {
        var shelf = LBXAllShelves.SelectedItem?.ToString();
        if (shelf is not null)
        {
            var inventory = new List<Inventory>();
            // Shelf names match case-insensitively, and only items at the session's location are
            // kept.
            foreach (var i in App.Get<CachedInventoryRepository>().All.Where(i =>
                         string.Equals(i.Shelf, shelf, StringComparison.OrdinalIgnoreCase) &&
                         i.Location.ID == ActivitySession.CurrentSession.Location.ID))
                inventory.Add(i);

            allItems = new BindableCollection<Inventory>(inventory);
            decimal cost = inventory.Sum(x => x.TotalValueAtCost), sale = inventory.Sum(x => x.TotalValueAtSale);
            Label4.Text = cost.ToString("N2");
            Label5.Text = sale.ToString("N2");
            // Markup is a percentage of cost: a cost of 200 and a sale total of 250 give 25.00. A
            // zero cost shows 0 instead of dividing by zero.
            Label6.Text = (cost > 0 ? (sale - cost) / cost * 100 : 0).ToString("N2");
            PageSize = 30;
            PageNumber = 1;
            sumOfItems = 0;
            // For example, 61 items / 30 rounds up to 3 pages. An empty shelf keeps one page, so
            // GotoPageAsync(1) passes its range check and clears the grid.
            if (allItems.Any())
                TotalPages = Math.Ceiling(Convert.ToDecimal(allItems.Count()) / PageSize);
            else
                TotalPages = 1;
            CurrentPageTextBox.Text = PageNumber.ToString();
            TotalPagesLabel.Text = "of " + TotalPages;

            GotoFirst_Click(this, EventArgs.Empty);
        }
    }

    public override async Task ReloadDataAsync()
    {
        if (IsBusy) return;

        // The finally block resets the flag even if the refresh throws, so later reloads are not
        // blocked.
        IsBusy = true;
        try
        {
            await _cachedShelfLocationRepository.RefreshAsync(App.Settings.CompanyId);
        }
        finally
        {
            IsBusy = false;
        }
    }

    private void GotoNext_Click(object sender, EventArgs e)
    {
        GotoPageAsync(PageNumber + 1);
    }

    private void GotoPrevious_Click(object sender, EventArgs e)
    {
        GotoPageAsync(PageNumber - 1);
    }

    private void GotoFirst_Click(object sender, EventArgs e)
    {
        GotoPageAsync(1);
    }

    private void GotoLast_Click(object sender, EventArgs e)
    {
        GotoPageAsync(Convert.ToInt32(TotalPages));
    }

    public Task GotoPageAsync(int newPageNumber)
    {
        // An out-of-range request, such as Previous on page 1, is ignored and the current page
        // stays unchanged.
        if (newPageNumber < 1 || newPageNumber > TotalPages) return Task.CompletedTask;

        PageNumber = newPageNumber;

        sumOfItems = PageSize * (PageNumber - 1);

        itmdgv.DataSource = allItems.Skip(sumOfItems).Take(PageSize).ToList();

        CurrentPageTextBox.Text = PageNumber.ToString();
        TotalPagesLabel.Text = "of " + TotalPages;

        return Task.CompletedTask;
    }

    private void PrintAllItemsButton_Click(object sender, EventArgs e)
    {
        var title = "Inventory on Shelf: " + (string)LBXAllShelves.SelectedItem;
        var p = new PrintInventoryModel(allItems, title, false);
        p.Print(0);
    }

    #region Data Binding

    public override event PropertyChangedEventHandler PropertyChanged;

    protected override bool SetProperty<T>(T value, ref T storage, string propertyName)
    {
        // Returns false without raising PropertyChanged when the new value equals the stored one.
        if (object.Equals(storage, value))
            return false;

        storage = value;
        NotifyPropertyChanged(propertyName);
        return true;
    }

    protected override void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
}
