namespace MelveRo.Controls
{
    partial class CustomerView
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label LastVisitLabel;
        internal System.Windows.Forms.Label BalanceLabel;
        internal System.Windows.Forms.Label SelectedItemLabel;
        internal System.Windows.Forms.ContextMenuStrip ContextMenuStrip1;
        internal System.Windows.Forms.ToolStripMenuItem ViewMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ReprintMenuItem1;
        private System.Windows.Forms.ComboBox ItemsComboBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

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
            LastVisitLabel = new System.Windows.Forms.Label();
            BalanceLabel = new System.Windows.Forms.Label();
            SelectedItemLabel = new System.Windows.Forms.Label();
            ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            ViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ReprintMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            ItemsComboBox = new System.Windows.Forms.ComboBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ContextMenuStrip1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // LastVisitLabel
            // 
            LastVisitLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            LastVisitLabel.AutoSize = true;
            LastVisitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            LastVisitLabel.ForeColor = System.Drawing.SystemColors.Control;
            LastVisitLabel.Location = new System.Drawing.Point(385, 13);
            LastVisitLabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            LastVisitLabel.Name = "LastVisitLabel";
            LastVisitLabel.Size = new System.Drawing.Size(80, 20);
            LastVisitLabel.TabIndex = 14;
            LastVisitLabel.Text = "Loading...";
            // 
            // BalanceLabel
            // 
            BalanceLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            BalanceLabel.AutoSize = true;
            BalanceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            BalanceLabel.ForeColor = System.Drawing.SystemColors.Control;
            BalanceLabel.Location = new System.Drawing.Point(599, 0);
            BalanceLabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            BalanceLabel.Name = "BalanceLabel";
            BalanceLabel.Size = new System.Drawing.Size(90, 20);
            BalanceLabel.TabIndex = 12;
            BalanceLabel.Text = "Loading...";
            BalanceLabel.TextChanged += new System.EventHandler(CustomerBalanceLabel_TextChanged);
            // 
            // SelectedItemLabel
            // 
            SelectedItemLabel.AutoSize = true;
            SelectedItemLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F);
            SelectedItemLabel.ForeColor = System.Drawing.SystemColors.Control;
            SelectedItemLabel.Location = new System.Drawing.Point(5, 0);
            SelectedItemLabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            SelectedItemLabel.Name = "SelectedItemLabel";
            SelectedItemLabel.Size = new System.Drawing.Size(134, 31);
            SelectedItemLabel.TabIndex = 11;
            SelectedItemLabel.Text = "Loading...";
            // 
            // ContextMenuStrip1
            // 
            ContextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            ContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ViewMenuItem, ReprintMenuItem1 });
            ContextMenuStrip1.Name = "ContextMenuStrip1";
            ContextMenuStrip1.Size = new System.Drawing.Size(127, 52);
            // 
            // ViewMenuItem
            // 
            ViewMenuItem.Name = "ViewMenuItem";
            ViewMenuItem.Size = new System.Drawing.Size(126, 24);
            ViewMenuItem.Text = "View";
            // 
            // ReprintMenuItem1
            // 
            ReprintMenuItem1.Name = "ReprintMenuItem1";
            ReprintMenuItem1.Size = new System.Drawing.Size(126, 24);
            ReprintMenuItem1.Text = "Reprint";
            // 
            // ItemsComboBox
            // 
            ItemsComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            ItemsComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            tableLayoutPanel1.SetColumnSpan(ItemsComboBox, 2);
            ItemsComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ItemsComboBox.FormattingEnabled = true;
            ItemsComboBox.Location = new System.Drawing.Point(3, 57);
            ItemsComboBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            ItemsComboBox.Name = "ItemsComboBox";
            ItemsComboBox.Size = new System.Drawing.Size(688, 28);
            ItemsComboBox.TabIndex = 15;
            ItemsComboBox.SelectedIndexChanged += new System.EventHandler(ItemsComboBox_SelectedIndexChanged);
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(ItemsComboBox, 0, 1);
            tableLayoutPanel1.Controls.Add(SelectedItemLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(BalanceLabel, 1, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 53F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            tableLayoutPanel1.Size = new System.Drawing.Size(694, 92);
            tableLayoutPanel1.TabIndex = 16;
            // 
            // CustomerView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(LastVisitLabel);
            Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            Name = "CustomerView";
            Size = new System.Drawing.Size(694, 92);
            ContextMenuStrip1.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
