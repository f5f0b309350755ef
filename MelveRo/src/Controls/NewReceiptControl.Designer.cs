using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace MelveRo.Controls
{
    partial class NewReceiptControl : UserControl
    {
        
        //UserControl overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components is not null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        internal Label Label4;
        internal Label Label3;
        internal Label Label2;
        internal Button BTNSave;
        internal ToolTip ToolTip1;
        internal Label ChangeLabel;
        internal TextBox SaleTotalTextBox;
        internal ComboBox SaleIDComboBox;
        internal ComboBox AccountComboBox;
        internal Button BTNCancel;
        internal TextBox AmountTextBox;
        internal ComboBox CustomersComboBox;
        internal CheckBox CreditCheckBox;
        private TextBox ExplanationTextBox;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ToolTip1 = new ToolTip(components);
            ExplanationTextBox = new TextBox();
            SuspendLayout();
            Label4 = new Label();
            Label4.AutoSize = true;
            Label4.ForeColor = Color.White;
            Label4.Location = new Point(35, 62);
            Label4.Margin = new Padding(4, 0, 4, 0);
            Label4.Name = "Label4";
            Label4.Size = new Size(32, 15);
            Label4.TabIndex = 47;
            Label4.Text = "Total";

            Label3 = new Label();
            Label3.AutoSize = true;
            Label3.ForeColor = Color.White;
            Label3.Location = new Point(32, 310);
            Label3.Margin = new Padding(4, 0, 4, 0);
            Label3.Name = "Label3";
            Label3.Size = new Size(45, 15);
            Label3.TabIndex = 46;
            Label3.Text = "Invoice";

            Label2 = new Label();
            Label2.AutoSize = true;
            Label2.ForeColor = Color.White;
            Label2.Location = new Point(32, 370);
            Label2.Margin = new Padding(4, 0, 4, 0);
            Label2.Name = "Label2";
            Label2.Size = new Size(52, 15);
            Label2.TabIndex = 45;
            Label2.Text = "Account";

            BTNSave = new Button();
            BTNSave.Location = new Point(158, 457);
            BTNSave.Margin = new Padding(4, 3, 4, 3);
            BTNSave.Name = "BTNSave";
            BTNSave.Size = new Size(96, 27);
            BTNSave.TabIndex = 44;
            BTNSave.Text = "Submit";
            ToolTip1.SetToolTip(BTNSave, "Submit Without Printing");
            BTNSave.UseVisualStyleBackColor = true;
            BTNSave.Click += BTNSave_Click;

            ChangeLabel = new Label();
            ChangeLabel.AutoSize = true;
            ChangeLabel.Font = new Font("Microsoft Sans Serif", 18.0f, FontStyle.Bold, GraphicsUnit.Point);
            ChangeLabel.ForeColor = SystemColors.ControlLightLight;
            ChangeLabel.Location = new Point(32, 183);
            ChangeLabel.Margin = new Padding(4, 0, 4, 0);
            ChangeLabel.Name = "ChangeLabel";
            ChangeLabel.Size = new Size(62, 29);
            ChangeLabel.TabIndex = 43;
            ChangeLabel.Text = "0.00";

            SaleTotalTextBox = new TextBox();
            SaleTotalTextBox.Enabled = false;
            SaleTotalTextBox.Font = new Font("Microsoft Sans Serif", 20.25f, FontStyle.Bold, GraphicsUnit.Point);
            SaleTotalTextBox.Location = new Point(35, 80);
            SaleTotalTextBox.Margin = new Padding(4, 3, 4, 3);
            SaleTotalTextBox.Name = "SaleTotalTextBox";
            SaleTotalTextBox.Size = new Size(221, 38);
            SaleTotalTextBox.TabIndex = 41;

            SaleIDComboBox = new ComboBox();
            SaleIDComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            SaleIDComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            SaleIDComboBox.Enabled = false;
            SaleIDComboBox.Font = new Font("Microsoft Sans Serif", 12.0f, FontStyle.Regular, GraphicsUnit.Point);
            SaleIDComboBox.FormattingEnabled = true;
            SaleIDComboBox.Location = new Point(32, 326);
            SaleIDComboBox.Margin = new Padding(4, 3, 4, 3);
            SaleIDComboBox.Name = "SaleIDComboBox";
            SaleIDComboBox.Size = new Size(221, 28);
            SaleIDComboBox.TabIndex = 40;

            AccountComboBox = new ComboBox();
            AccountComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            AccountComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            AccountComboBox.Font = new Font("Microsoft Sans Serif", 12.0f, FontStyle.Regular, GraphicsUnit.Point);
            AccountComboBox.FormattingEnabled = true;
            AccountComboBox.Location = new Point(32, 389);
            AccountComboBox.Margin = new Padding(4, 3, 4, 3);
            AccountComboBox.Name = "AccountComboBox";
            AccountComboBox.Size = new Size(221, 28);
            AccountComboBox.TabIndex = 39;

            BTNCancel = new Button();
            BTNCancel.Location = new Point(32, 457);
            BTNCancel.Margin = new Padding(4, 3, 4, 3);
            BTNCancel.Name = "BTNCancel";
            BTNCancel.Size = new Size(108, 27);
            BTNCancel.TabIndex = 48;
            BTNCancel.Text = "Cancel";
            ToolTip1.SetToolTip(BTNCancel, "Cancel");
            BTNCancel.UseVisualStyleBackColor = true;
            BTNCancel.Click += BTNCancel_Click;

            AmountTextBox = new TextBox();
            AmountTextBox.Font = new Font("Microsoft Sans Serif", 20.0f, FontStyle.Bold, GraphicsUnit.Point);
            AmountTextBox.Location = new Point(35, 142);
            AmountTextBox.Margin = new Padding(4, 3, 4, 3);
            AmountTextBox.Name = "AmountTextBox";
            AmountTextBox.PlaceholderText = "Amount";
            AmountTextBox.Size = new Size(221, 38);
            AmountTextBox.TabIndex = 42;
            ToolTip1.SetToolTip(AmountTextBox, "Use this Box to Calculate Change");

            CustomersComboBox = new ComboBox();
            CustomersComboBox.Enabled = false;
            CustomersComboBox.FormattingEnabled = true;
            CustomersComboBox.Location = new Point(35, 20);
            CustomersComboBox.Margin = new Padding(4, 3, 4, 3);
            CustomersComboBox.Name = "CustomersComboBox";
            CustomersComboBox.Size = new Size(221, 23);
            CustomersComboBox.TabIndex = 50;

            CreditCheckBox = new CheckBox();
            CreditCheckBox.AutoSize = true;
            CreditCheckBox.ForeColor = SystemColors.ControlLightLight;
            CreditCheckBox.Location = new Point(32, 423);
            CreditCheckBox.Margin = new Padding(4, 3, 4, 3);
            CreditCheckBox.Name = "CreditCheckBox";
            CreditCheckBox.Size = new Size(58, 19);
            CreditCheckBox.TabIndex = 62;
            CreditCheckBox.Text = "Credit";
            CreditCheckBox.UseVisualStyleBackColor = true;
            
            ExplanationTextBox.Location = new Point(35, 239);
            ExplanationTextBox.Multiline = true;
            ExplanationTextBox.Name = "ExplanationTextBox";
            ExplanationTextBox.PlaceholderText = "Explanation";
            ExplanationTextBox.Size = new Size(218, 57);
            ExplanationTextBox.TabIndex = 63;
            
            AutoScaleDimensions = new SizeF(7.0f, 15.0f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(0, 64, 64);
            Controls.Add(ExplanationTextBox);
            Controls.Add(CreditCheckBox);
            Controls.Add(Label4);
            Controls.Add(Label3);
            Controls.Add(Label2);
            Controls.Add(BTNSave);
            Controls.Add(ChangeLabel);
            Controls.Add(SaleTotalTextBox);
            Controls.Add(SaleIDComboBox);
            Controls.Add(AccountComboBox);
            Controls.Add(CustomersComboBox);
            Controls.Add(BTNCancel);
            Controls.Add(AmountTextBox);
            Name = "NewReceiptControl";
            Size = new Size(289, 505);
            Load += NewReceiptControl_Load;
            ResumeLayout(false);
            PerformLayout();
            
        }
    }
}
