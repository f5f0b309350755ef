namespace MelveRo.Controls
{
    partial class CopayerPaymentDialog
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
            this.CopayerLabel = new System.Windows.Forms.Label();
            this.NUDAmountLabel = new System.Windows.Forms.Label();
            this.NUDAmount = new System.Windows.Forms.NumericUpDown();
            this.CBXAdjustmentTypeLabel = new System.Windows.Forms.Label();
            this.CBXAdjustmentType = new System.Windows.Forms.ComboBox();
            this.TXTReferenceLabel = new System.Windows.Forms.Label();
            this.TXTReference = new System.Windows.Forms.TextBox();
            this.TXTNotesLabel = new System.Windows.Forms.Label();
            this.TXTNotes = new System.Windows.Forms.TextBox();
            this.BTNSave = new System.Windows.Forms.Button();
            this.BTNCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // CopayerLabel
            // 
            this.CopayerLabel.Location = new System.Drawing.Point(20, 20);
            this.CopayerLabel.Name = "CopayerLabel";
            this.CopayerLabel.Size = new System.Drawing.Size(320, 27);
            this.CopayerLabel.TabIndex = 0;
            this.CopayerLabel.AutoSize = true;
            // 
            // NUDAmountLabel
            // 
            this.NUDAmountLabel.AutoSize = true;
            this.NUDAmountLabel.Location = new System.Drawing.Point(20, 59);
            this.NUDAmountLabel.Name = "NUDAmountLabel";
            this.NUDAmountLabel.TabIndex = 1;
            this.NUDAmountLabel.Text = "Amount";
            // 
            // NUDAmount
            // 
            this.NUDAmount.Location = new System.Drawing.Point(20, 81);
            this.NUDAmount.Name = "NUDAmount";
            this.NUDAmount.Size = new System.Drawing.Size(320, 27);
            this.NUDAmount.TabIndex = 2;
            this.NUDAmount.DecimalPlaces = 2;
            this.NUDAmount.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            // 
            // CBXAdjustmentTypeLabel
            // 
            this.CBXAdjustmentTypeLabel.AutoSize = true;
            this.CBXAdjustmentTypeLabel.Location = new System.Drawing.Point(20, 120);
            this.CBXAdjustmentTypeLabel.Name = "CBXAdjustmentTypeLabel";
            this.CBXAdjustmentTypeLabel.TabIndex = 3;
            this.CBXAdjustmentTypeLabel.Text = "Type";
            // 
            // CBXAdjustmentType
            // 
            this.CBXAdjustmentType.Location = new System.Drawing.Point(20, 142);
            this.CBXAdjustmentType.Name = "CBXAdjustmentType";
            this.CBXAdjustmentType.Size = new System.Drawing.Size(320, 27);
            this.CBXAdjustmentType.TabIndex = 4;
            this.CBXAdjustmentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // TXTReferenceLabel
            // 
            this.TXTReferenceLabel.AutoSize = true;
            this.TXTReferenceLabel.Location = new System.Drawing.Point(20, 181);
            this.TXTReferenceLabel.Name = "TXTReferenceLabel";
            this.TXTReferenceLabel.TabIndex = 5;
            this.TXTReferenceLabel.Text = "Reference Number";
            // 
            // TXTReference
            // 
            this.TXTReference.Location = new System.Drawing.Point(20, 203);
            this.TXTReference.Name = "TXTReference";
            this.TXTReference.Size = new System.Drawing.Size(320, 27);
            this.TXTReference.TabIndex = 6;
            // 
            // TXTNotesLabel
            // 
            this.TXTNotesLabel.AutoSize = true;
            this.TXTNotesLabel.Location = new System.Drawing.Point(20, 242);
            this.TXTNotesLabel.Name = "TXTNotesLabel";
            this.TXTNotesLabel.TabIndex = 7;
            this.TXTNotesLabel.Text = "Notes";
            // 
            // TXTNotes
            // 
            this.TXTNotes.Location = new System.Drawing.Point(20, 264);
            this.TXTNotes.Name = "TXTNotes";
            this.TXTNotes.Size = new System.Drawing.Size(320, 60);
            this.TXTNotes.TabIndex = 8;
            this.TXTNotes.Multiline = true;
            // 
            // BTNSave
            // 
            this.BTNSave.Location = new System.Drawing.Point(20, 344);
            this.BTNSave.Name = "BTNSave";
            this.BTNSave.Size = new System.Drawing.Size(120, 35);
            this.BTNSave.TabIndex = 9;
            this.BTNSave.Text = "OK";
            this.BTNSave.Click += new System.EventHandler(this.BTNSave_Click);
            // 
            // BTNCancel
            // 
            this.BTNCancel.Location = new System.Drawing.Point(160, 344);
            this.BTNCancel.Name = "BTNCancel";
            this.BTNCancel.Size = new System.Drawing.Size(120, 35);
            this.BTNCancel.TabIndex = 10;
            this.BTNCancel.Text = "Cancel";
            this.BTNCancel.Click += new System.EventHandler(this.BTNCancel_Click);
            // 
            // CopayerPaymentDialog
            // 
            this.Controls.Add(this.CopayerLabel);
            this.Controls.Add(this.NUDAmountLabel);
            this.Controls.Add(this.NUDAmount);
            this.Controls.Add(this.CBXAdjustmentTypeLabel);
            this.Controls.Add(this.CBXAdjustmentType);
            this.Controls.Add(this.TXTReferenceLabel);
            this.Controls.Add(this.TXTReference);
            this.Controls.Add(this.TXTNotesLabel);
            this.Controls.Add(this.TXTNotes);
            this.Controls.Add(this.BTNSave);
            this.Controls.Add(this.BTNCancel);
            this.Name = "CopayerPaymentDialog";
            this.ClientSize = new System.Drawing.Size(360, 399);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal System.Windows.Forms.Label CopayerLabel;
        private System.Windows.Forms.Label NUDAmountLabel;
        internal System.Windows.Forms.NumericUpDown NUDAmount;
        private System.Windows.Forms.Label CBXAdjustmentTypeLabel;
        internal System.Windows.Forms.ComboBox CBXAdjustmentType;
        private System.Windows.Forms.Label TXTReferenceLabel;
        internal System.Windows.Forms.TextBox TXTReference;
        private System.Windows.Forms.Label TXTNotesLabel;
        internal System.Windows.Forms.TextBox TXTNotes;
        internal System.Windows.Forms.Button BTNSave;
        internal System.Windows.Forms.Button BTNCancel;
    }
}
