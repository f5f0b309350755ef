using System.Drawing;
using System.Windows.Forms;

namespace MelveRo.Controls
{
    partial class NewSupplierPaymentControl : UserControl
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
            components = new System.ComponentModel.Container();
            Label4 = new Label();
            Label3 = new Label();
            Label2 = new Label();
            BTNSave = new Button();
            ChangeLabel = new Label();
            TotalTextBox = new TextBox();
            SaleIDComboBox = new ComboBox();
            AccountComboBox = new ComboBox();
            ToolTip1 = new ToolTip(components);
            BTNCancel = new Button();
            AmountTextBox = new TextBox();
            SuppliersComboBox = new ComboBox();
            ExplanationTextBox = new TextBox();
            CreditCheckBox = new CheckBox();
            SuspendLayout();
            // 
            // Label4
            // 
            Label4.AutoSize = true;
            Label4.ForeColor = Color.White;
            Label4.Location = new Point(35, 62);
            Label4.Margin = new Padding(4, 0, 4, 0);
            Label4.Name = "Label4";
            Label4.Size = new Size(32, 15);
            Label4.TabIndex = 71;
            Label4.Text = "Total";
            // 
            // Label3
            // 
            Label3.AutoSize = true;
            Label3.ForeColor = Color.White;
            Label3.Location = new Point(32, 313);
            Label3.Margin = new Padding(4, 0, 4, 0);
            Label3.Name = "Label3";
            Label3.Size = new Size(45, 15);
            Label3.TabIndex = 70;
            Label3.Text = "Invoice";
            // 
            // Label2
            // 
            Label2.AutoSize = true;
            Label2.ForeColor = Color.White;
            Label2.Location = new Point(32, 369);
            Label2.Margin = new Padding(4, 0, 4, 0);
            Label2.Name = "Label2";
            Label2.Size = new Size(52, 15);
            Label2.TabIndex = 69;
            Label2.Text = "Account";
            // 
            // BTNSave
            // 
            BTNSave.Location = new Point(158, 457);
            BTNSave.Margin = new Padding(4, 3, 4, 3);
            BTNSave.Name = "BTNSave";
            BTNSave.Size = new Size(96, 27);
            BTNSave.TabIndex = 68;
            BTNSave.Text = "Submit";
            ToolTip1.SetToolTip(BTNSave, "Submit Without Printing");
            BTNSave.UseVisualStyleBackColor = true;
            BTNSave.Click += BTNSave_Click;
            // 
            // ChangeLabel
            // 
            ChangeLabel.AutoSize = true;
            ChangeLabel.Font = new Font("Microsoft Sans Serif", 18F, FontStyle.Bold, GraphicsUnit.Point);
            ChangeLabel.ForeColor = SystemColors.ControlLightLight;
            ChangeLabel.Location = new Point(32, 183);
            ChangeLabel.Margin = new Padding(4, 0, 4, 0);
            ChangeLabel.Name = "ChangeLabel";
            ChangeLabel.Size = new Size(62, 29);
            ChangeLabel.TabIndex = 67;
            ChangeLabel.Text = "0.00";
            // 
            // TotalTextBox
            // 
            TotalTextBox.Enabled = false;
            TotalTextBox.Font = new Font("Microsoft Sans Serif", 20.25F, FontStyle.Bold, GraphicsUnit.Point);
            TotalTextBox.Location = new Point(35, 80);
            TotalTextBox.Margin = new Padding(4, 3, 4, 3);
            TotalTextBox.Name = "TotalTextBox";
            TotalTextBox.Size = new Size(221, 38);
            TotalTextBox.TabIndex = 65;
            // 
            // SaleIDComboBox
            // 
            SaleIDComboBox.AutoCompleteMode = AutoCompleteMode.Suggest;
            SaleIDComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            SaleIDComboBox.Enabled = false;
            SaleIDComboBox.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point);
            SaleIDComboBox.FormattingEnabled = true;
            SaleIDComboBox.Location = new Point(32, 329);
            SaleIDComboBox.Margin = new Padding(4, 3, 4, 3);
            SaleIDComboBox.Name = "SaleIDComboBox";
            SaleIDComboBox.Size = new Size(221, 28);
            SaleIDComboBox.TabIndex = 64;
            // 
            // AccountComboBox
            // 
            AccountComboBox.AutoCompleteMode = AutoCompleteMode.Suggest;
            AccountComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            AccountComboBox.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point);
            AccountComboBox.FormattingEnabled = true;
            AccountComboBox.Location = new Point(32, 388);
            AccountComboBox.Margin = new Padding(4, 3, 4, 3);
            AccountComboBox.Name = "AccountComboBox";
            AccountComboBox.Size = new Size(221, 28);
            AccountComboBox.TabIndex = 63;
            // 
            // BTNCancel
            // 
            BTNCancel.Location = new Point(32, 457);
            BTNCancel.Margin = new Padding(4, 3, 4, 3);
            BTNCancel.Name = "BTNCancel";
            BTNCancel.Size = new Size(108, 27);
            BTNCancel.TabIndex = 72;
            BTNCancel.Text = "Cancel";
            ToolTip1.SetToolTip(BTNCancel, "Cancel");
            BTNCancel.UseVisualStyleBackColor = true;
            BTNCancel.Click += BTNCancel_Click;
            // 
            // AmountTextBox
            // 
            AmountTextBox.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Bold, GraphicsUnit.Point);
            AmountTextBox.Location = new Point(35, 142);
            AmountTextBox.Margin = new Padding(4, 3, 4, 3);
            AmountTextBox.Name = "AmountTextBox";
            AmountTextBox.PlaceholderText = "Amount";
            AmountTextBox.Size = new Size(221, 38);
            AmountTextBox.TabIndex = 66;
            ToolTip1.SetToolTip(AmountTextBox, "Use this Box to Calculate Change");
            // 
            // SuppliersComboBox
            // 
            SuppliersComboBox.Enabled = false;
            SuppliersComboBox.FormattingEnabled = true;
            SuppliersComboBox.Location = new Point(35, 20);
            SuppliersComboBox.Margin = new Padding(4, 3, 4, 3);
            SuppliersComboBox.Name = "SuppliersComboBox";
            SuppliersComboBox.Size = new Size(221, 23);
            SuppliersComboBox.TabIndex = 73;
            // 
            // ExplanationTextBox
            // 
            ExplanationTextBox.Location = new Point(32, 245);
            ExplanationTextBox.Multiline = true;
            ExplanationTextBox.Name = "ExplanationTextBox";
            ExplanationTextBox.PlaceholderText = "Explanation";
            ExplanationTextBox.Size = new Size(224, 54);
            ExplanationTextBox.TabIndex = 74;
            // 
            // CreditCheckBox
            // 
            CreditCheckBox.AutoSize = true;
            CreditCheckBox.ForeColor = SystemColors.ControlLightLight;
            CreditCheckBox.Location = new Point(32, 422);
            CreditCheckBox.Margin = new Padding(4, 3, 4, 3);
            CreditCheckBox.Name = "CreditCheckBox";
            CreditCheckBox.Size = new Size(58, 19);
            CreditCheckBox.TabIndex = 75;
            CreditCheckBox.Text = "Credit";
            CreditCheckBox.UseVisualStyleBackColor = true;
            // 
            // NewSupplierPaymentControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(32, 64, 32);
            Controls.Add(CreditCheckBox);
            Controls.Add(ExplanationTextBox);
            Controls.Add(Label4);
            Controls.Add(Label3);
            Controls.Add(Label2);
            Controls.Add(BTNSave);
            Controls.Add(ChangeLabel);
            Controls.Add(TotalTextBox);
            Controls.Add(SaleIDComboBox);
            Controls.Add(AccountComboBox);
            Controls.Add(SuppliersComboBox);
            Controls.Add(BTNCancel);
            Controls.Add(AmountTextBox);
            Name = "NewSupplierPaymentControl";
            Size = new Size(289, 505);
            Load += NewSupplierPaymentControl_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        internal Label Label4;
        internal Label Label3;
        internal Label Label2;
        internal Button BTNSave;
        internal ToolTip ToolTip1;
        internal Label ChangeLabel;
        internal TextBox TotalTextBox;
        internal ComboBox SaleIDComboBox;
        internal ComboBox AccountComboBox;
        internal Button BTNCancel;
        internal TextBox AmountTextBox;
        internal ComboBox SuppliersComboBox;
        private TextBox ExplanationTextBox;
        internal CheckBox CreditCheckBox;
    }
}
