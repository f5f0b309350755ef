/*
 * Lets the user pick a source and a destination business location from two combo boxes, each
 * listing only locations that contain inventory, and exposes the picks as SourceLocation and
 * DestinationLocation. Each box's selection handler copies its selected item into the matching
 * field. ReloadData refreshes the location cache, refills both lists and clears both picks.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;

namespace MelveRo.Controls
{
    public partial class LocationsControl : UserControl
    {
        private BusinessLocation fromLocation;
        private BusinessLocation toLocation;

        public BusinessLocation SourceLocation
        {
            get => fromLocation;
            set => fromLocation = value;
        }

        public BusinessLocation DestinationLocation
        {
            get => toLocation;
            set => toLocation = value;
        }

        public void Reset_Selection()
        {
            // An index of -1 leaves each box with no selected item.
            fromLocationComboBox.SelectedIndex = -1;
            toLocationcomboBox.SelectedIndex = -1;
        }

        public LocationsControl()
        {
            InitializeComponent();
        }

        private void LocationsControl_Load(object sender, EventArgs e)
        {
            Reset_Selection();
        }

        private void fromLocationComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A cleared box has no selected item, so the field becomes null.
            fromLocation = (BusinessLocation)fromLocationComboBox.SelectedItem;
        }

        private void toLocationcomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            toLocation = (BusinessLocation)toLocationcomboBox.SelectedItem;
        }

        public async Task ReloadData()
        {
            // The cache is refreshed before both lists are filled from its All collection.
            await App.Get<CachedBusinessLocationRepository>().RefreshAsync(App.Settings.CompanyId);

            fromLocationComboBox.Items.Clear();
            toLocationcomboBox.Items.Clear();

            fromLocationComboBox.Items.AddRange(App.Get<CachedBusinessLocationRepository>().All.Where(x =>
                x.ContainsInventory).ToArray());

            toLocationcomboBox.Items.AddRange(App.Get<CachedBusinessLocationRepository>().All.Where(x =>
                x.ContainsInventory).ToArray());

            Reset_Selection();
            // The fields are nulled outright, so no location from before the reload survives it.
            fromLocation = null;
            toLocation = null;
        }
    }
}
