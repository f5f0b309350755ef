namespace MelveRo.Controls
{
    partial class PurchaseItemView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ShelfLabel = new Label();
            GroupLabel = new Label();
            RemoveButton = new Button();
            DiscountNumericUpDown = new NumericUpDown();
            LineTotalLabel = new Label();
            PriceTextBox = new TextBox();
            DiscountComboBox = new ComboBox();
            QuantityNumericUpDown = new NumericUpDown();
            NameLabel = new Label();
            DescriptionLabel = new Label();
            ((System.ComponentModel.ISupportInitialize)DiscountNumericUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize)QuantityNumericUpDown).BeginInit();
            SuspendLayout();
            // 
            // ShelfLabel
            // 
            ShelfLabel.AutoSize = true;
            ShelfLabel.BackColor = Color.Transparent;
            ShelfLabel.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
            ShelfLabel.Location = new Point(6, 45);
            ShelfLabel.Name = "Label7";
            ShelfLabel.Size = new Size(18, 13);
            ShelfLabel.TabIndex = 11;
            // 
            // GroupLabel
            // 
            GroupLabel.AutoSize = true;
            GroupLabel.BackColor = Color.Transparent;
            GroupLabel.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
            GroupLabel.Location = new Point(6, 57);
            GroupLabel.Name = "Label6";
            GroupLabel.Size = new Size(84, 13);
            GroupLabel.TabIndex = 10;
            // 
            // RemoveButton
            // 
            RemoveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            RemoveButton.Image = Properties.Resources.Cancel_16x;
            RemoveButton.Location = new Point(563, 92);
            RemoveButton.Name = "Button1";
            RemoveButton.Size = new Size(15, 15);
            RemoveButton.TabIndex = 7;
            RemoveButton.UseVisualStyleBackColor = true;
            RemoveButton.Click += Button1_Click;
            // 
            // DiscountNumericUpDown
            // 
            DiscountNumericUpDown.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            DiscountNumericUpDown.BackColor = SystemColors.Control;
            DiscountNumericUpDown.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            DiscountNumericUpDown.Location = new Point(412, 87);
            DiscountNumericUpDown.Name = "DiscountNumericUpDown";
            DiscountNumericUpDown.Size = new Size(75, 20);
            DiscountNumericUpDown.TabIndex = 6;
            // 
            // LineTotalLabel
            // 
            LineTotalLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            LineTotalLabel.BackColor = Color.Transparent;
            LineTotalLabel.Font = new Font("Franklin Gothic Heavy", 9F, FontStyle.Italic, GraphicsUnit.Point);
            LineTotalLabel.Location = new Point(474, 5);
            LineTotalLabel.ForeColor = Color.DarkRed;
            LineTotalLabel.Name = "LineTotalLabel";
            LineTotalLabel.Size = new Size(104, 40);
            LineTotalLabel.TabIndex = 5;
            LineTotalLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // PriceTextBox
            // 
            PriceTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            PriceTextBox.AutoSize = true;
            PriceTextBox.Font = new Font("Microsoft Sans Serif", 8.0F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point);
            PriceTextBox.Location = new Point(6, 87);
            PriceTextBox.Name = "PriceTextBox";
            PriceTextBox.Size = new Size(64, 13);
            PriceTextBox.TabIndex = 4;
            // 
            // DiscountComboBox
            // 
            DiscountComboBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            DiscountComboBox.BackColor = SystemColors.Control;
            DiscountComboBox.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Italic, GraphicsUnit.Point);
            DiscountComboBox.Location = new Point(334, 87);
            DiscountComboBox.FormattingEnabled = true;
            DiscountComboBox.Items.AddRange(new object[] { "Amount", "Percent" });
            DiscountComboBox.Name = "DiscountComboBox";
            DiscountComboBox.Size = new Size(75, 20);
            DiscountComboBox.TabIndex = 3;
            // 
            // QuantityNumericUpDown
            // 
            QuantityNumericUpDown.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            QuantityNumericUpDown.BackColor = SystemColors.Control;
            QuantityNumericUpDown.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            QuantityNumericUpDown.Name = "QuantityNumericUpDown";
            QuantityNumericUpDown.Location = new Point(492, 87);
            QuantityNumericUpDown.Size = new Size(70, 20);
            QuantityNumericUpDown.TabIndex = 1;
            // 
            // NameLabel
            // 
            NameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            NameLabel.AutoSize = true;
            NameLabel.BackColor = Color.Transparent;
            NameLabel.Font = new Font("Franklin Gothic Heavy", 10F, FontStyle.Italic, GraphicsUnit.Point);
            NameLabel.Name = "NameLabel";
            NameLabel.Size = new Size(102, 18);
            NameLabel.Location = new Point(6, 5);
            NameLabel.TabIndex = 0;
            // 
            // DescriptionLabel
            // 
            DescriptionLabel.AutoSize = true;
            DescriptionLabel.BackColor = Color.Transparent;
            DescriptionLabel.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
            DescriptionLabel.Location = new Point(6, 27);
            DescriptionLabel.Name = "DescriptionLabel";
            DescriptionLabel.Size = new Size(84, 13);
            DescriptionLabel.TabIndex = 8;
            // 
            // PurchaseItemView
            // 
            Controls.Add(ShelfLabel);
            Controls.Add(GroupLabel);
            Controls.Add(RemoveButton);
            Controls.Add(DiscountNumericUpDown);
            Controls.Add(LineTotalLabel);
            Controls.Add(PriceTextBox);
            Controls.Add(DiscountComboBox);
            Controls.Add(QuantityNumericUpDown);
            Controls.Add(NameLabel);
            Controls.Add(DescriptionLabel);
            BackColor = Color.CornflowerBlue;
            Font = new Font("Microsoft Sans Serif", 8.0F, FontStyle.Regular, GraphicsUnit.Point);
            Size = new Size(581, 110);
            MouseClick += CartItemView_MouseClick;
            ((System.ComponentModel.ISupportInitialize)DiscountNumericUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize)QuantityNumericUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        internal Label ShelfLabel;
        internal Label GroupLabel;
        internal Button RemoveButton;
        internal NumericUpDown DiscountNumericUpDown;
        internal Label LineTotalLabel;
        internal TextBox PriceTextBox;
        internal ComboBox DiscountComboBox;
        internal NumericUpDown QuantityNumericUpDown;
        internal Label NameLabel;
        internal Label DescriptionLabel;

        #endregion
    }
}
