using MelveRo.Controls;
using MelveRo.NonUI_Classes;
using ZaldeTro.Dranerel.Stocktaking;

namespace MelveRo.Pages
{
    /// <summary>
    /// Page for a new stock take: it hosts the counting control for the document it was opened with.
    /// </summary>
    public class NewStocktakingPage : IFensatixPage
    {
        private readonly StockCountControl counting;

        public NewStocktakingPage(StockTakeDocument doc)
        {
            counting = new StockCountControl(doc) { Dock = DockStyle.Fill };
            Controls.Add(counting);
            Name = "NewStocktakingPage";
        }

        public override Task LoadDataAsync() => counting.LoadDataAsync();
    }
}
