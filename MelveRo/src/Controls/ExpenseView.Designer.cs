namespace MelveRo.Controls
{
    partial class ExpenseView
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.DataGridView HistoryDGV;
        internal System.Windows.Forms.Label BalanceLabel;
        internal System.Windows.Forms.Label SelectedItemLabel;
        internal System.Windows.Forms.ContextMenuStrip ContextMenuStrip1;
        internal System.Windows.Forms.ToolStripMenuItem ViewMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ReprintMenuItem1;
        internal System.Windows.Forms.ComboBox ItemsComboBox;
        internal System.Windows.Forms.TextBox ExplanationTextBox;
        private System.Windows.Forms.Label label1;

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
            components = new System.ComponentModel.Container();
            HistoryDGV = new System.Windows.Forms.DataGridView();
            BalanceLabel = new System.Windows.Forms.Label();
            SelectedItemLabel = new System.Windows.Forms.Label();
            ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            ViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ReprintMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            ItemsComboBox = new System.Windows.Forms.ComboBox();
            ExplanationTextBox = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)HistoryDGV).BeginInit();
            ContextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // HistoryDGV
            // 
            HistoryDGV.AllowUserToAddRows = false;
            HistoryDGV.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            HistoryDGV.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            HistoryDGV.BackgroundColor = System.Drawing.Color.FromArgb(0, 64, 64);
            HistoryDGV.BorderStyle = System.Windows.Forms.BorderStyle.None;
            HistoryDGV.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            HistoryDGV.Location = new System.Drawing.Point(8, 118);
            HistoryDGV.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            HistoryDGV.Name = "HistoryDGV";
            HistoryDGV.RowHeadersVisible = false;
            HistoryDGV.Size = new System.Drawing.Size(593, 102);
            HistoryDGV.TabIndex = 18;
            HistoryDGV.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(HistoryDGV_CellMouseUp);
            // 
            // BalanceLabel
            // 
            BalanceLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            BalanceLabel.AutoSize = true;
            BalanceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            BalanceLabel.ForeColor = System.Drawing.SystemColors.Control;
            BalanceLabel.Location = new System.Drawing.Point(524, 7);
            BalanceLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            BalanceLabel.Name = "BalanceLabel";
            BalanceLabel.Size = new System.Drawing.Size(66, 17);
            BalanceLabel.TabIndex = 17;
            BalanceLabel.Text = "Balance";
            BalanceLabel.TextChanged += new System.EventHandler(BalanceLabel_TextChanged);
            // 
            // SelectedItemLabel
            // 
            SelectedItemLabel.AutoSize = true;
            SelectedItemLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            SelectedItemLabel.ForeColor = System.Drawing.SystemColors.Control;
            SelectedItemLabel.Location = new System.Drawing.Point(5, 4);
            SelectedItemLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            SelectedItemLabel.Name = "SelectedItemLabel";
            SelectedItemLabel.Size = new System.Drawing.Size(172, 26);
            SelectedItemLabel.TabIndex = 16;
            SelectedItemLabel.Text = "Customer Name";
            // 
            // ContextMenuStrip1
            // 
            ContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ViewMenuItem, ReprintMenuItem1 });
            ContextMenuStrip1.Name = "ContextMenuStrip1";
            ContextMenuStrip1.Size = new System.Drawing.Size(113, 48);
            // 
            // ViewMenuItem
            // 
            ViewMenuItem.Name = "ViewMenuItem";
            ViewMenuItem.Size = new System.Drawing.Size(112, 22);
            ViewMenuItem.Text = "View";
            // 
            // ReprintMenuItem1
            // 
            ReprintMenuItem1.Name = "ReprintMenuItem1";
            ReprintMenuItem1.Size = new System.Drawing.Size(112, 22);
            ReprintMenuItem1.Text = "Reprint";
            // 
            // ItemsComboBox
            // 
            ItemsComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            ItemsComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            ItemsComboBox.FormattingEnabled = true;
            ItemsComboBox.Location = new System.Drawing.Point(5, 40);
            ItemsComboBox.Name = "ItemsComboBox";
            ItemsComboBox.Size = new System.Drawing.Size(596, 23);
            ItemsComboBox.TabIndex = 20;
            ItemsComboBox.SelectedIndexChanged += new System.EventHandler(ComboBox1_SelectedIndexChanged);
            // 
            // ExplanationTextBox
            // 
            ExplanationTextBox.Location = new System.Drawing.Point(83, 69);
            ExplanationTextBox.Multiline = true;
            ExplanationTextBox.Name = "ExplanationTextBox";
            ExplanationTextBox.Size = new System.Drawing.Size(518, 43);
            ExplanationTextBox.TabIndex = 21;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(8, 69);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(69, 15);
            label1.TabIndex = 22;
            label1.Text = "Explanation";
            // 
            // ExpenseView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(label1);
            Controls.Add(ExplanationTextBox);
            Controls.Add(HistoryDGV);
            Controls.Add(BalanceLabel);
            Controls.Add(SelectedItemLabel);
            Controls.Add(ItemsComboBox);
            Name = "ExpenseView";
            Size = new System.Drawing.Size(607, 225);
            Load += new System.EventHandler(ExpenseView_Load);
            ((System.ComponentModel.ISupportInitialize)HistoryDGV).EndInit();
            ContextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
