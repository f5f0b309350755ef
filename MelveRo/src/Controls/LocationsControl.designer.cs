using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;

namespace MelveRo.Controls
{
    partial class LocationsControl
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
            ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            ViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ReprintMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            fromLocationComboBox = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            toLocationcomboBox = new System.Windows.Forms.ComboBox();
            ContextMenuStrip1.SuspendLayout();
            SuspendLayout();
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
            // fromLocationComboBox
            // 
            fromLocationComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            fromLocationComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            fromLocationComboBox.FormattingEnabled = true;
            fromLocationComboBox.Location = new System.Drawing.Point(3, 30);
            fromLocationComboBox.Name = "fromLocationComboBox";
            fromLocationComboBox.Size = new System.Drawing.Size(530, 23);
            fromLocationComboBox.TabIndex = 20;
            fromLocationComboBox.SelectedIndexChanged += fromLocationComboBox_SelectedIndexChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 12);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(38, 15);
            label1.TabIndex = 21;
            label1.Text = "From:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(3, 71);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(22, 15);
            label2.TabIndex = 23;
            label2.Text = "To:";
            // 
            // toLocationcomboBox
            // 
            toLocationcomboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            toLocationcomboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            toLocationcomboBox.FormattingEnabled = true;
            toLocationcomboBox.Location = new System.Drawing.Point(3, 89);
            toLocationcomboBox.Name = "toLocationcomboBox";
            toLocationcomboBox.Size = new System.Drawing.Size(530, 23);
            toLocationcomboBox.TabIndex = 22;
            toLocationcomboBox.SelectedIndexChanged += toLocationcomboBox_SelectedIndexChanged;
            // 
            // LocationsControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(label2);
            Controls.Add(toLocationcomboBox);
            Controls.Add(label1);
            Controls.Add(fromLocationComboBox);
            Name = "LocationsControl";
            Size = new System.Drawing.Size(607, 150);
            Load += LocationsControl_Load;
            ContextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        internal System.Windows.Forms.ContextMenuStrip ContextMenuStrip1;
        internal System.Windows.Forms.ToolStripMenuItem ViewMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ReprintMenuItem1;
        internal System.Windows.Forms.ComboBox fromLocationComboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        internal System.Windows.Forms.ComboBox toLocationcomboBox;
    }
}
