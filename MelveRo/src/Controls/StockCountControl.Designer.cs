namespace MelveRo.Controls
{
    partial class StockCountControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.TopPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.StockDateLabel = new System.Windows.Forms.Label();
            this.StockDatePicker = new System.Windows.Forms.DateTimePicker();
            this.SaveButton = new System.Windows.Forms.Button();
            this.ItemsDgv = new System.Windows.Forms.DataGridView();
            this.ItemColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExpiryColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CostColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PriceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QuantityColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TopPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ItemsDgv)).BeginInit();
            this.SuspendLayout();
            // 
            // TopPanel
            // 
            this.TopPanel.Controls.Add(this.TitleLabel);
            this.TopPanel.Controls.Add(this.StockDateLabel);
            this.TopPanel.Controls.Add(this.StockDatePicker);
            this.TopPanel.Controls.Add(this.SaveButton);
            this.TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopPanel.Name = "TopPanel";
            this.TopPanel.Size = new System.Drawing.Size(800, 45);
            this.TopPanel.TabIndex = 0;
            // 
            // TitleLabel
            // 
            this.TitleLabel.AutoSize = true;
            this.TitleLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.TitleLabel.Margin = new System.Windows.Forms.Padding(3, 8, 20, 0);
            this.TitleLabel.Name = "TitleLabel";
            this.TitleLabel.TabIndex = 0;
            this.TitleLabel.Text = "Stock Take";
            // 
            // StockDateLabel
            // 
            this.StockDateLabel.AutoSize = true;
            this.StockDateLabel.Margin = new System.Windows.Forms.Padding(3, 12, 3, 0);
            this.StockDateLabel.Name = "StockDateLabel";
            this.StockDateLabel.TabIndex = 1;
            this.StockDateLabel.Text = "Stock Date";
            // 
            // StockDatePicker
            // 
            this.StockDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.StockDatePicker.Margin = new System.Windows.Forms.Padding(3, 8, 20, 0);
            this.StockDatePicker.Name = "StockDatePicker";
            this.StockDatePicker.Size = new System.Drawing.Size(120, 27);
            this.StockDatePicker.TabIndex = 2;
            // 
            // SaveButton
            // 
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(100, 35);
            this.SaveButton.TabIndex = 3;
            this.SaveButton.Text = "Save";
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // ItemsDgv
            // 
            this.ItemsDgv.AllowUserToAddRows = false;
            this.ItemsDgv.AllowUserToDeleteRows = false;
            this.ItemsDgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.ItemsDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.ItemColumn, this.ExpiryColumn, this.CostColumn, this.PriceColumn, this.QuantityColumn });
            this.ItemsDgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItemsDgv.Name = "ItemsDgv";
            this.ItemsDgv.RowHeadersVisible = false;
            this.ItemsDgv.TabIndex = 1;
            this.ItemsDgv.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.ItemsDgv_CellFormatting);
            // 
            // ItemColumn
            // 
            this.ItemColumn.HeaderText = "Item";
            this.ItemColumn.Name = "ItemColumn";
            this.ItemColumn.ReadOnly = true;
            // 
            // ExpiryColumn
            // 
            this.ExpiryColumn.DataPropertyName = "ExpiryDate";
            this.ExpiryColumn.DefaultCellStyle.Format = "d";
            this.ExpiryColumn.HeaderText = "Expiry";
            this.ExpiryColumn.Name = "ExpiryColumn";
            // 
            // CostColumn
            // 
            this.CostColumn.DataPropertyName = "CostPrice";
            this.CostColumn.DefaultCellStyle.Format = "N2";
            this.CostColumn.HeaderText = "Cost";
            this.CostColumn.Name = "CostColumn";
            this.CostColumn.ReadOnly = true;
            // 
            // PriceColumn
            // 
            this.PriceColumn.DataPropertyName = "SellingPrice";
            this.PriceColumn.DefaultCellStyle.Format = "N2";
            this.PriceColumn.HeaderText = "Price";
            this.PriceColumn.Name = "PriceColumn";
            this.PriceColumn.ReadOnly = true;
            // 
            // QuantityColumn
            // 
            this.QuantityColumn.DataPropertyName = "Quantity";
            this.QuantityColumn.HeaderText = "Counted";
            this.QuantityColumn.Name = "QuantityColumn";
            // 
            // StockCountControl
            // 
            this.Controls.Add(this.ItemsDgv);
            this.Controls.Add(this.TopPanel);
            this.Name = "StockCountControl";
            this.Size = new System.Drawing.Size(800, 600);
            this.TopPanel.ResumeLayout(false);
            this.TopPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ItemsDgv)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.FlowLayoutPanel TopPanel;
        private System.Windows.Forms.Label TitleLabel;
        private System.Windows.Forms.Label StockDateLabel;
        private System.Windows.Forms.DateTimePicker StockDatePicker;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.DataGridView ItemsDgv;
        private System.Windows.Forms.DataGridViewTextBoxColumn ItemColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExpiryColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn CostColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn PriceColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn QuantityColumn;
    }
}
