namespace MelveRo.Controls
{
    partial class CartControl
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
            this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.SearchPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SearchTextBox = new System.Windows.Forms.TextBox();
            this.QuantityLabel = new System.Windows.Forms.Label();
            this.QuantityNumericUpDown = new MelveRo.Controls.CustomNumericUpDown();
            this.CartCheckBox = new System.Windows.Forms.CheckBox();
            this.Panel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.ItemsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.ButtonsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.ItemsCountButton = new System.Windows.Forms.Button();
            this.ClearButton = new System.Windows.Forms.Button();
            this.SaveButton = new System.Windows.Forms.Button();
            this.SubmitButton = new System.Windows.Forms.Button();
            this.SubmitAsPaidCheckBox = new System.Windows.Forms.CheckBox();
            this.TableLayoutPanel1.SuspendLayout();
            this.SearchPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.QuantityNumericUpDown)).BeginInit();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TableLayoutPanel1
            // 
            this.TableLayoutPanel1.ColumnCount = 2;
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.TableLayoutPanel1.Controls.Add(this.SearchPanel, 1, 0);
            this.TableLayoutPanel1.Controls.Add(this.Panel1, 0, 1);
            this.TableLayoutPanel1.Controls.Add(this.ItemsFlowLayoutPanel, 1, 1);
            this.TableLayoutPanel1.Controls.Add(this.ButtonsPanel, 0, 2);
            this.TableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.TableLayoutPanel1.Name = "TableLayoutPanel1";
            this.TableLayoutPanel1.RowCount = 3;
            this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.TableLayoutPanel1.Size = new System.Drawing.Size(1000, 600);
            this.TableLayoutPanel1.TabIndex = 0;
            // 
            // SearchPanel
            // 
            this.SearchPanel.Controls.Add(this.SearchTextBox);
            this.SearchPanel.Controls.Add(this.QuantityLabel);
            this.SearchPanel.Controls.Add(this.QuantityNumericUpDown);
            this.SearchPanel.Controls.Add(this.CartCheckBox);
            this.SearchPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SearchPanel.Name = "SearchPanel";
            this.SearchPanel.TabIndex = 1;
            // 
            // SearchTextBox
            // 
            this.SearchTextBox.Name = "SearchTextBox";
            this.SearchTextBox.Size = new System.Drawing.Size(200, 27);
            this.SearchTextBox.TabIndex = 0;
            this.SearchTextBox.TextChanged += new System.EventHandler(this.SearchTextBox_TextChanged);
            this.SearchTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RaiseShortcuts);
            // 
            // QuantityLabel
            // 
            this.QuantityLabel.AutoSize = true;
            this.QuantityLabel.Name = "QuantityLabel";
            this.QuantityLabel.TabIndex = 1;
            this.QuantityLabel.Text = "Qty";
            // 
            // QuantityNumericUpDown
            // 
            this.QuantityNumericUpDown.DecimalPlaces = 2;
            this.QuantityNumericUpDown.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.QuantityNumericUpDown.Name = "QuantityNumericUpDown";
            this.QuantityNumericUpDown.Size = new System.Drawing.Size(80, 27);
            this.QuantityNumericUpDown.TabIndex = 2;
            this.QuantityNumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // CartCheckBox
            // 
            this.CartCheckBox.AutoSize = true;
            this.CartCheckBox.Name = "CartCheckBox";
            this.CartCheckBox.TabIndex = 3;
            this.CartCheckBox.Text = "Wholesale";
            // 
            // Panel1
            // 
            this.Panel1.AutoScroll = true;
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.Panel1.Name = "Panel1";
            this.Panel1.TabIndex = 2;
            this.Panel1.WrapContents = false;
            this.Panel1.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.Panel1_ControlRemoved);
            // 
            // ItemsFlowLayoutPanel
            // 
            this.ItemsFlowLayoutPanel.AutoScroll = true;
            this.ItemsFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItemsFlowLayoutPanel.Name = "ItemsFlowLayoutPanel";
            this.TableLayoutPanel1.SetRowSpan(this.ItemsFlowLayoutPanel, 2);
            this.ItemsFlowLayoutPanel.TabIndex = 3;
            // 
            // ButtonsPanel
            // 
            this.ButtonsPanel.Controls.Add(this.ItemsCountButton);
            this.ButtonsPanel.Controls.Add(this.ClearButton);
            this.ButtonsPanel.Controls.Add(this.SaveButton);
            this.ButtonsPanel.Controls.Add(this.SubmitButton);
            this.ButtonsPanel.Controls.Add(this.SubmitAsPaidCheckBox);
            this.ButtonsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ButtonsPanel.Name = "ButtonsPanel";
            this.ButtonsPanel.TabIndex = 4;
            // 
            // ItemsCountButton
            // 
            this.ItemsCountButton.Name = "ItemsCountButton";
            this.ItemsCountButton.Size = new System.Drawing.Size(60, 40);
            this.ItemsCountButton.TabIndex = 0;
            this.ItemsCountButton.Text = "0";
            // 
            // ClearButton
            // 
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new System.Drawing.Size(90, 40);
            this.ClearButton.TabIndex = 1;
            this.ClearButton.Text = "Clear";
            // 
            // SaveButton
            // 
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(90, 40);
            this.SaveButton.TabIndex = 2;
            this.SaveButton.Text = "Save";
            // 
            // SubmitButton
            // 
            this.SubmitButton.Name = "SubmitButton";
            this.SubmitButton.Size = new System.Drawing.Size(220, 40);
            this.SubmitButton.TabIndex = 3;
            this.SubmitButton.Text = "0.00";
            // 
            // SubmitAsPaidCheckBox
            // 
            this.SubmitAsPaidCheckBox.AutoSize = true;
            this.SubmitAsPaidCheckBox.Name = "SubmitAsPaidCheckBox";
            this.SubmitAsPaidCheckBox.TabIndex = 4;
            this.SubmitAsPaidCheckBox.Text = "Submit as paid";
            // 
            // CartControl
            // 
            this.Controls.Add(this.TableLayoutPanel1);
            this.Name = "CartControl";
            this.Size = new System.Drawing.Size(1000, 600);
            this.TableLayoutPanel1.ResumeLayout(false);
            this.SearchPanel.ResumeLayout(false);
            this.SearchPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.QuantityNumericUpDown)).EndInit();
            this.ButtonsPanel.ResumeLayout(false);
            this.ButtonsPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        protected System.Windows.Forms.TableLayoutPanel TableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel SearchPanel;
        private System.Windows.Forms.TextBox SearchTextBox;
        private System.Windows.Forms.Label QuantityLabel;
        protected MelveRo.Controls.CustomNumericUpDown QuantityNumericUpDown;
        protected System.Windows.Forms.CheckBox CartCheckBox;
        protected System.Windows.Forms.FlowLayoutPanel Panel1;
        private System.Windows.Forms.FlowLayoutPanel ItemsFlowLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel ButtonsPanel;
        protected System.Windows.Forms.Button ItemsCountButton;
        protected System.Windows.Forms.Button ClearButton;
        protected System.Windows.Forms.Button SaveButton;
        protected System.Windows.Forms.Button SubmitButton;
        private System.Windows.Forms.CheckBox SubmitAsPaidCheckBox;
    }
}
