using MelveRo.Controls;

namespace MelveRo.Pages
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class StockTakingPage : global::MelveRo.NonUI_Classes.IFensatixPage
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is not null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var DataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            ToolStrip1 = new System.Windows.Forms.ToolStrip();
            ToolStripComboBox1 = new System.Windows.Forms.ToolStripComboBox();
            NewStockDocToolStripButton = new System.Windows.Forms.ToolStripButton();
            TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            DataGridView6 = new System.Windows.Forms.DataGridView();
            ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            ViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ReprintMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            EditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            DeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            AddItemsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            progressBar1 = new System.Windows.Forms.ProgressBar();
            ToolStrip1.SuspendLayout();
            TableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DataGridView6).BeginInit();
            ContextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // ToolStrip1
            // 
            ToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ToolStripComboBox1, NewStockDocToolStripButton });
            ToolStrip1.Location = new System.Drawing.Point(0, 0);
            ToolStrip1.Name = "ToolStrip1";
            ToolStrip1.Padding = new System.Windows.Forms.Padding(0, 30, 1, 0);
            ToolStrip1.Size = new System.Drawing.Size(862, 53);
            ToolStrip1.TabIndex = 12;
            ToolStrip1.Text = "ToolStrip1";
            // 
            // ToolStripComboBox1
            // 
            ToolStripComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            ToolStripComboBox1.Items.AddRange(new object[] { "Stock Take Documents", "Discrepancy Reports" });
            ToolStripComboBox1.Name = "ToolStripComboBox1";
            ToolStripComboBox1.Size = new System.Drawing.Size(200, 23);
            ToolStripComboBox1.SelectedIndexChanged += ToolStripComboBox1_SelectedIndexChanged;
            // 
            // NewStockDocToolStripButton
            // 
            NewStockDocToolStripButton.Image = global::MelveRo.Properties.Resources.Add_16x;
            NewStockDocToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            NewStockDocToolStripButton.Name = "NewStockDocToolStripButton";
            NewStockDocToolStripButton.Size = new System.Drawing.Size(51, 20);
            NewStockDocToolStripButton.Text = "New";
            NewStockDocToolStripButton.ToolTipText = "New Customer";
            NewStockDocToolStripButton.Click += NewStockDocToolStripButton_Click;
            // 
            // TableLayoutPanel1
            // 
            TableLayoutPanel1.BackColor = System.Drawing.Color.LightSeaGreen;
            TableLayoutPanel1.ColumnCount = 2;
            TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
            TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
            TableLayoutPanel1.Controls.Add(DataGridView6, 0, 0);
            TableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            TableLayoutPanel1.Location = new System.Drawing.Point(0, 53);
            TableLayoutPanel1.Name = "TableLayoutPanel1";
            TableLayoutPanel1.RowCount = 1;
            TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
            TableLayoutPanel1.Size = new System.Drawing.Size(862, 495);
            TableLayoutPanel1.TabIndex = 13;
            // 
            // DataGridView6
            // 
            DataGridView6.AllowUserToAddRows = false;
            DataGridView6.AllowUserToDeleteRows = false;
            DataGridView6.AllowUserToResizeColumns = false;
            DataGridView6.AllowUserToResizeRows = false;
            DataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            DataGridView6.AlternatingRowsDefaultCellStyle = DataGridViewCellStyle1;
            DataGridView6.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            DataGridView6.BackgroundColor = System.Drawing.Color.LightSeaGreen;
            DataGridView6.BorderStyle = System.Windows.Forms.BorderStyle.None;
            DataGridView6.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridView6.ContextMenuStrip = ContextMenuStrip1;
            DataGridView6.Dock = System.Windows.Forms.DockStyle.Fill;
            DataGridView6.Location = new System.Drawing.Point(4, 3);
            DataGridView6.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            DataGridView6.Name = "DataGridView6";
            DataGridView6.RowHeadersVisible = false;
            DataGridView6.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            DataGridView6.Size = new System.Drawing.Size(423, 489);
            DataGridView6.TabIndex = 4;
            // 
            // ContextMenuStrip1
            // 
            ContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ViewMenuItem, ReprintMenuItem1, EditMenuItem, DeleteToolStripMenuItem, AddItemsMenuItem });
            ContextMenuStrip1.Name = "ContextMenuStrip1";
            ContextMenuStrip1.Size = new System.Drawing.Size(129, 114);
            ContextMenuStrip1.Opening += ContextMenuStrip1_Opening;
            // 
            // ViewMenuItem
            // 
            ViewMenuItem.Image = global::MelveRo.Properties.Resources.View_16x;
            ViewMenuItem.Name = "ViewMenuItem";
            ViewMenuItem.Size = new System.Drawing.Size(128, 22);
            ViewMenuItem.Text = "View";
            ViewMenuItem.Click += ViewMenuItem_Click;
            // 
            // ReprintMenuItem1
            // 
            ReprintMenuItem1.Image = global::MelveRo.Properties.Resources.Print_16x;
            ReprintMenuItem1.Name = "ReprintMenuItem1";
            ReprintMenuItem1.Size = new System.Drawing.Size(128, 22);
            ReprintMenuItem1.Text = "Print";
            // 
            // EditMenuItem
            // 
            EditMenuItem.Image = global::MelveRo.Properties.Resources.Edit_16x;
            EditMenuItem.Name = "EditMenuItem";
            EditMenuItem.Size = new System.Drawing.Size(128, 22);
            EditMenuItem.Text = "Edit";
            EditMenuItem.Click += EditMenuItem_Click;
            // 
            // DeleteToolStripMenuItem
            // 
            DeleteToolStripMenuItem.Image = global::MelveRo.Properties.Resources.Cancel_16x;
            DeleteToolStripMenuItem.Name = "DeleteToolStripMenuItem";
            DeleteToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            DeleteToolStripMenuItem.Text = "Delete";
            DeleteToolStripMenuItem.Click += DeleteStockDocMenuItem_Click;
            // 
            // AddItemsMenuItem
            // 
            AddItemsMenuItem.Image = global::MelveRo.Properties.Resources.Add_16x;
            AddItemsMenuItem.Name = "AddItemsMenuItem";
            AddItemsMenuItem.Size = new System.Drawing.Size(128, 22);
            AddItemsMenuItem.Text = "Add Items";
            AddItemsMenuItem.Click += AddItemsMenuItem_Click;
            // 
            // progressBar1
            // 
            progressBar1.Dock = System.Windows.Forms.DockStyle.Top;
            progressBar1.Location = new System.Drawing.Point(0, 53);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(862, 5);
            progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            progressBar1.TabIndex = 98;
            // 
            // StockTakingPage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(progressBar1);
            Controls.Add(TableLayoutPanel1);
            Controls.Add(ToolStrip1);
            Name = "StockTakingPage";
            Size = new System.Drawing.Size(862, 548);
            ToolStrip1.ResumeLayout(false);
            ToolStrip1.PerformLayout();
            TableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)DataGridView6).EndInit();
            ContextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();

        }

        internal System.Windows.Forms.ToolStrip ToolStrip1;
        internal System.Windows.Forms.ToolStripButton NewStockDocToolStripButton;

        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel1;
        internal System.Windows.Forms.DataGridView DataGridView6;
        internal System.Windows.Forms.ContextMenuStrip ContextMenuStrip1;
        internal System.Windows.Forms.ToolStripMenuItem ViewMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ReprintMenuItem1;
        internal System.Windows.Forms.ToolStripMenuItem EditMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem AddItemsMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem DeleteToolStripMenuItem;
        internal System.Windows.Forms.ToolStripComboBox ToolStripComboBox1;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
