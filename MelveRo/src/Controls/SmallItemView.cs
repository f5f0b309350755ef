/*
 * A cart screen fills this tile from one saleable item. The constructor or SetItem writes the name
 * and price text, binds the quantity label to that item's QuantityOnHand, and colours the tile
 * from location availability when the item is Inventory. The price text depends on the cost-based
 * flag, which the constructor argument, the IsCostBased setter and SetItem each use to choose
 * between UnitCost and UnitPrice. Because the binding holds the item object itself, any
 * QuantityOnHand change the item announces appears without rebuilding the tile. Clicks on the
 * tile, its layout panel or its labels all go to one handler, which raises AddToCart with the tile
 * as sender.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

namespace MelveRo.Controls
{
    /// <summary>
    /// Clickable product tile showing name, batch number, price or cost per unit of sale, and the
    /// bound quantity on hand. Clicking any child label also raises AddToCart.
    /// </summary>
    public class SmallItemView : Button
    {
        private ISaleable item;
        public ISaleable Item { get => item; set => item = value; }
        private bool isCostBased;
        /// <summary>
        /// The setter reads item, so it must be called after the constructor has assigned one.
        /// </summary>
        public bool IsCostBased { get => isCostBased;
            set {
                isCostBased = value;
                if (isCostBased)
                {
                    // Example: a UnitCost of 12.5 with UnitOfSale box shows 12.50/box, using the
                    // current culture's separators.
                    PriceLabel.Text = item.UnitCost.ToString("N2") + "/" + item.UnitOfSale;
                }
                else
                {
                    PriceLabel.Text = item.UnitPrice.ToString ("N2") + "/" + item.UnitOfSale;
                }
            }
        }
        public event EventHandler? AddToCart;
        private decimal actualQuantity;

        /// <summary>
        /// Stored separately from the bound QuantityOnHand, which cart lines change in memory.
        /// </summary>
        public void SetActualQuantity(decimal actualQuantity) => this.actualQuantity = actualQuantity;

        /// <summary>
        /// The tile takes the refreshed item, and its quantity label is bound to it.
        /// </summary>
        public void SetItem(ISaleable item)
        {
            this.item = item;
            ItemNameLabel.Text = item.Name;
            // The flag kept from the constructor or from IsCostBased chooses the price here, so a
            // refreshed item keeps the tile's current mode.
            if (isCostBased)
            {
                PriceLabel.Text = item.UnitCost.ToString("N2") + "/" +  item.UnitOfSale;
            }
            else
            {
                PriceLabel.Text = item.UnitPrice.ToString("N2") + "/" + item.UnitOfSale;
            }
            // WinForms refuses a second binding on the same Text property, so the old binding to
            // the previous item must be removed first.
            QuantityRemainingLabel.DataBindings.Clear();
            // Item already returns the new object here because the field was set at the top of the
            // method, so the label now follows the refreshed item.
            QuantityRemainingLabel.DataBindings.Add("Text",Item,"QuantityOnHand",true,DataSourceUpdateMode.OnPropertyChanged,null,"N2");

            // An item that is not Inventory keeps the BackColor left by the earlier item, and the
            // batch label is not rewritten in this method.
            if (item is Inventory inv)
            {
                SetAvailabilityIndicator(inv);
            }
        }

        /// <summary>
        /// isCostBased defaults to false, so a tile shows UnitPrice unless the caller asks for
        /// cost.
        /// </summary>
        public SmallItemView(ISaleable saleable, bool isCostBased = false)
        {
            InitializeComponent();
            item = saleable;
            ItemNameLabel.Text = saleable.Name;
            if (isCostBased)
            {
                PriceLabel.Text = saleable.UnitCost.ToString("N2") + "/" + saleable.UnitOfSale;
            }
            else
            {
                PriceLabel.Text = saleable.UnitPrice.ToString("N2") + "/" + saleable.UnitOfSale;
            }

            QuantityRemainingLabel.DataBindings.Clear();
            // The binding is formatted with N2 and updates the label whenever QuantityOnHand
            // raises a change, so cart adds and removals show here at once.
            QuantityRemainingLabel.DataBindings.Add("Text",Item,"QuantityOnHand",true,DataSourceUpdateMode.OnPropertyChanged,null,"N2");

            if (saleable is Inventory inv)
            {
                SetAvailabilityIndicator(inv);
                // The batch number is shown on the label named for constituents.
                ConstituentsLabel.Text = inv.BatchNo;
            }

            // Each child control receives its own clicks, so each one forwards to the same handler
            // that InitializeComponent attaches to the tile's Click.
            ItemNameLabel.Click += SmallItemView_Click;
            ConstituentsLabel.Click += SmallItemView_Click;
            PriceLabel.Click += SmallItemView_Click;
            QuantityRemainingLabel.Click += SmallItemView_Click;
            ManufacturerLabel.Click += SmallItemView_Click;
            TableLayoutPanel1.Click += SmallItemView_Click;
            // This is set after the label text above, so the price shown follows the argument
            // rather than the field's previous value.
            this.isCostBased = isCostBased;
            // Captured from QuantityOnHand before any cart line has reduced it through the
            // binding.
            actualQuantity = saleable.QuantityOnHand;
        }

        public void SetAvailabilityIndicator(Inventory inventory)
        {
            // The colour comes from product availability at the current session's location, not
            // from this batch's own quantity.
            var availability = App.Get<CachedInventoryRepository>()
                .GetAvailabilityAtLocation(inventory.Product, ActivitySession.CurrentSession.Location.ID);
            switch (availability)
            {
                case ProductAvailability.IsAtOrder:
                    this.BackColor = Color.Yellow;
                    break;
                case ProductAvailability.IsFinished:
                    this.BackColor = Color.PaleVioletRed;
                    break;
                // Any other availability value gets the default control colour.
                default:
                    this.BackColor = SystemColors.Control;
                    break;
            }
        }
        private void SmallItemView_Click(object? sender, EventArgs e)
        {
            // The tile is passed as sender, so listeners can read Item from it whichever label was
            // clicked.
            AddToCart?.Invoke(this, EventArgs.Empty);
        }

        #region Windows Form Designer generated code 
        //Required by designer
        private System.ComponentModel.IContainer? components;
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        internal System.Windows.Forms.Label ManufacturerLabel;
        internal System.Windows.Forms.Label PriceLabel;
        internal System.Windows.Forms.Label QuantityRemainingLabel;
        internal System.Windows.Forms.Label ConstituentsLabel;
        internal System.Windows.Forms.Label ItemNameLabel;
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ManufacturerLabel = new System.Windows.Forms.Label();
            PriceLabel = new System.Windows.Forms.Label();
            QuantityRemainingLabel = new System.Windows.Forms.Label();
            ConstituentsLabel = new System.Windows.Forms.Label();
            ItemNameLabel = new System.Windows.Forms.Label();
            TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            TableLayoutPanel1.SuspendLayout();
            SuspendLayout();

            TableLayoutPanel1.BackColor = Color.Transparent;
            TableLayoutPanel1.ColumnCount = 2;
            TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70.0f));
            TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30.0f));
            TableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            TableLayoutPanel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            TableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            TableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            TableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            TableLayoutPanel1.Padding = new System.Windows.Forms.Padding(5, 5, 5, 5);
            TableLayoutPanel1.Name = "TableLayoutPanel1";
            TableLayoutPanel1.RowCount = 3;
            TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50.0f));
            TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25.0f));
            TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25.0f));
            TableLayoutPanel1.Controls.Add(ItemNameLabel, 0, 0);
            TableLayoutPanel1.Controls.Add(ConstituentsLabel, 0, 1);
            TableLayoutPanel1.Controls.Add(PriceLabel, 0, 2);
            TableLayoutPanel1.Controls.Add(QuantityRemainingLabel, 1, 2);

            ManufacturerLabel.AutoSize = true;
            ManufacturerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point);
            ManufacturerLabel.ForeColor = Color.Maroon;
            ManufacturerLabel.Name = "MAnufacturerLabel";
            ManufacturerLabel.Size = new System.Drawing.Size(70, 13);
            ManufacturerLabel.TabIndex = 3;
            ManufacturerLabel.Location = new System.Drawing.Point(5, 36);

            PriceLabel.AutoSize = true;
            PriceLabel.ForeColor = Color.Purple;
            PriceLabel.Name = "PriceLabel";
            PriceLabel.Size = new System.Drawing.Size(33, 15);
            PriceLabel.TabIndex = 2;
            PriceLabel.Location = new System.Drawing.Point(5, 50);
            PriceLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;

            QuantityRemainingLabel.AutoSize = true;
            QuantityRemainingLabel.ForeColor = Color.DarkBlue;
            QuantityRemainingLabel.Name = "QuantityRemainingLabel";
            QuantityRemainingLabel.Size = new System.Drawing.Size(33, 15);
            QuantityRemainingLabel.TabIndex = 2;
            QuantityRemainingLabel.Location = new System.Drawing.Point(80, 45);
            QuantityRemainingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f, System.Drawing.FontStyle.Bold);
            QuantityRemainingLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;

            ConstituentsLabel.AutoSize = true;
            ConstituentsLabel.ForeColor = Color.Green;
            ConstituentsLabel.Name = "ConstituentsLabel";
            ConstituentsLabel.Size = new System.Drawing.Size(74, 15);
            ConstituentsLabel.TabIndex = 1;
            ConstituentsLabel.Location = new System.Drawing.Point(5, 20);

            ItemNameLabel.AutoSize = true;
            ItemNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            ItemNameLabel.ForeColor = Color.FromArgb(0, 0, 64);
            ItemNameLabel.Name = "ItemNameLabel";
            ItemNameLabel.Size = new System.Drawing.Size(67, 13);
            ItemNameLabel.TabIndex = 0;
            ItemNameLabel.Location = new System.Drawing.Point(5, 5);

            this.Size = new Size(200, 100);

            this.Controls.Add(TableLayoutPanel1);
            this.AutoSize = true;
            this.Click += SmallItemView_Click;
            ItemNameLabel.AutoEllipsis = true;
            
            TableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion 
    }
}
