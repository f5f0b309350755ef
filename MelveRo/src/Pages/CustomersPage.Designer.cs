namespace MelveRo.Pages
{
    partial class CustomersPage
    {
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
        public decimal TotalPages { get; set; }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.EditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MarkPaidMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.DeleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Label5 = new System.Windows.Forms.Label();
            this.Label4 = new System.Windows.Forms.Label();
            this.SelectedCustomerNameLabel = new System.Windows.Forms.Label();
            this.SelectedBalanceLabel = new System.Windows.Forms.Label();
            this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.TransactionDGV = new System.Windows.Forms.DataGridView();
            this.TypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AmountColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TransactionDateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StatusColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AssociatedUserColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TransactionsMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ReprintMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.makeRecurringToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.AllRadioButton = new System.Windows.Forms.RadioButton();
            this.InvoiceRadioButton = new System.Windows.Forms.RadioButton();
            this.ReturnsRadioButton = new System.Windows.Forms.RadioButton();
            this.ReceiptRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.CustomersDGV = new System.Windows.Forms.DataGridView();
            this.CustomerIDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PhoneColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CurrentBalanceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CustomersMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newReceiptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.FromDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ToDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.LoadHistoryButton = new System.Windows.Forms.Button();
            this.HeaderLabel = new System.Windows.Forms.Label();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripDropDownButton2 = new System.Windows.Forms.ToolStripDropDownButton();
            this.allCustomersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.creditorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectedCustomerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddCustomerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.label3 = new System.Windows.Forms.Label();
            this.TotalBalancelabel = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.CustomerCountlabel = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.CreditorCountlabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.GotoLast = new System.Windows.Forms.PictureBox();
            this.GotoNext = new System.Windows.Forms.PictureBox();
            this.GotoPrevious = new System.Windows.Forms.PictureBox();
            this.CurrentPageTextBox = new System.Windows.Forms.TextBox();
            this.GotoFirst = new System.Windows.Forms.PictureBox();
            this.TotalPagesLabel = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.TableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TransactionDGV)).BeginInit();
            this.TransactionsMenuStrip.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CustomersDGV)).BeginInit();
            this.CustomersMenuStrip.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GotoLast)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GotoNext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GotoPrevious)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GotoFirst)).BeginInit();
            this.SuspendLayout();
            // 
            // EditMenuItem
            // 
            this.EditMenuItem.Enabled = false;
            this.EditMenuItem.Name = "EditMenuItem";
            this.EditMenuItem.Size = new System.Drawing.Size(181, 24);
            this.EditMenuItem.Text = "Edit";
            this.EditMenuItem.Click += new System.EventHandler(this.EditMenuItem_Click);
            // 
            // MarkPaidMenuItem1
            // 
            this.MarkPaidMenuItem1.Enabled = false;
            this.MarkPaidMenuItem1.Name = "MarkPaidMenuItem1";
            this.MarkPaidMenuItem1.Size = new System.Drawing.Size(181, 24);
            this.MarkPaidMenuItem1.Text = "Mark as Paid";
            this.MarkPaidMenuItem1.Click += new System.EventHandler(this.MarkPaidMenuItem1_Click);
            // 
            // DeleteMenuItem
            // 
            this.DeleteMenuItem.Name = "DeleteMenuItem";
            this.DeleteMenuItem.Size = new System.Drawing.Size(181, 24);
            this.DeleteMenuItem.Text = "Delete";
            this.DeleteMenuItem.Click += new System.EventHandler(this.DeleteMenuItem_Click);
            // 
            // Label5
            // 
            this.Label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Label5.AutoSize = true;
            this.Label5.Font = new System.Drawing.Font("Gadugi", 9F);
            this.Label5.ForeColor = System.Drawing.Color.White;
            this.Label5.Location = new System.Drawing.Point(249, 648);
            this.Label5.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.Label5.Name = "Label5";
            this.Label5.Size = new System.Drawing.Size(195, 19);
            this.Label5.TabIndex = 65;
            this.Label5.Text = "Selected Customer Balances";
            // 
            // Label4
            // 
            this.Label4.AutoSize = true;
            this.Label4.Font = new System.Drawing.Font("Gadugi", 14F);
            this.Label4.ForeColor = System.Drawing.Color.White;
            this.Label4.Location = new System.Drawing.Point(240, 85);
            this.Label4.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(22, 28);
            this.Label4.TabIndex = 64;
            this.Label4.Text = "-";
            // 
            // SelectedCustomerNameLabel
            // 
            this.SelectedCustomerNameLabel.AutoSize = true;
            this.SelectedCustomerNameLabel.Font = new System.Drawing.Font("Gadugi", 14F);
            this.SelectedCustomerNameLabel.ForeColor = System.Drawing.Color.White;
            this.SelectedCustomerNameLabel.Location = new System.Drawing.Point(296, 85);
            this.SelectedCustomerNameLabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.SelectedCustomerNameLabel.Name = "SelectedCustomerNameLabel";
            this.SelectedCustomerNameLabel.Size = new System.Drawing.Size(169, 28);
            this.SelectedCustomerNameLabel.TabIndex = 63;
            this.SelectedCustomerNameLabel.Text = "None Selected";
            // 
            // SelectedBalanceLabel
            // 
            this.SelectedBalanceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SelectedBalanceLabel.AutoSize = true;
            this.SelectedBalanceLabel.Font = new System.Drawing.Font("Gadugi", 16F, System.Drawing.FontStyle.Bold);
            this.SelectedBalanceLabel.ForeColor = System.Drawing.Color.White;
            this.SelectedBalanceLabel.Location = new System.Drawing.Point(435, 639);
            this.SelectedBalanceLabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.SelectedBalanceLabel.Name = "SelectedBalanceLabel";
            this.SelectedBalanceLabel.Size = new System.Drawing.Size(69, 32);
            this.SelectedBalanceLabel.TabIndex = 62;
            this.SelectedBalanceLabel.Text = "0.00";
            // 
            // TableLayoutPanel1
            // 
            this.TableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TableLayoutPanel1.ColumnCount = 6;
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 27.5F));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 17.5F));
            this.TableLayoutPanel1.Controls.Add(this.TransactionDGV, 2, 1);
            this.TableLayoutPanel1.Controls.Add(this.Panel1, 0, 1);
            this.TableLayoutPanel1.Controls.Add(this.CustomersDGV, 1, 1);
            this.TableLayoutPanel1.Controls.Add(this.textBox3, 1, 0);
            this.TableLayoutPanel1.Controls.Add(this.textBox4, 5, 0);
            this.TableLayoutPanel1.Controls.Add(this.FromDateTimePicker, 2, 0);
            this.TableLayoutPanel1.Controls.Add(this.ToDateTimePicker, 3, 0);
            this.TableLayoutPanel1.Controls.Add(this.LoadHistoryButton, 4, 0);
            this.TableLayoutPanel1.Location = new System.Drawing.Point(23, 168);
            this.TableLayoutPanel1.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.TableLayoutPanel1.Name = "TableLayoutPanel1";
            this.TableLayoutPanel1.RowCount = 2;
            this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel1.Size = new System.Drawing.Size(891, 428);
            this.TableLayoutPanel1.TabIndex = 61;
            // 
            // TransactionDGV
            // 
            this.TransactionDGV.AllowUserToAddRows = false;
            this.TransactionDGV.AllowUserToDeleteRows = false;
            this.TransactionDGV.AllowUserToResizeColumns = false;
            this.TransactionDGV.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Lavender;
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.TransactionDGV.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.TransactionDGV.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.TransactionDGV.BackgroundColor = System.Drawing.Color.CornflowerBlue;
            this.TransactionDGV.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Silver;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.TransactionDGV.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.TransactionDGV.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.TransactionDGV.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TypeColumn,
            this.IDColumn,
            this.AmountColumn,
            this.TransactionDateColumn,
            this.StatusColumn,
            this.AssociatedUserColumn});
            this.TableLayoutPanel1.SetColumnSpan(this.TransactionDGV, 4);
            this.TransactionDGV.ContextMenuStrip = this.TransactionsMenuStrip;
            this.TransactionDGV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TransactionDGV.Location = new System.Drawing.Point(339, 37);
            this.TransactionDGV.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.TransactionDGV.Name = "TransactionDGV";
            this.TransactionDGV.ReadOnly = true;
            this.TransactionDGV.RowHeadersVisible = false;
            this.TransactionDGV.RowHeadersWidth = 51;
            this.TransactionDGV.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.TransactionDGV.Size = new System.Drawing.Size(547, 387);
            this.TransactionDGV.TabIndex = 23;
            // 
            // TypeColumn
            // 
            this.TypeColumn.DataPropertyName = "TypeName";
            this.TypeColumn.HeaderText = "Type";
            this.TypeColumn.MinimumWidth = 6;
            this.TypeColumn.Name = "TypeColumn";
            this.TypeColumn.ReadOnly = true;
            // 
            // IDColumn
            // 
            this.IDColumn.DataPropertyName = "ID";
            this.IDColumn.HeaderText = "ID";
            this.IDColumn.MinimumWidth = 6;
            this.IDColumn.Name = "IDColumn";
            this.IDColumn.ReadOnly = true;
            // 
            // AmountColumn
            // 
            this.AmountColumn.DataPropertyName = "TotalAmount";
            this.AmountColumn.HeaderText = "Amount";
            this.AmountColumn.MinimumWidth = 6;
            this.AmountColumn.Name = "AmountColumn";
            this.AmountColumn.ReadOnly = true;
            // 
            // TransactionDateColumn
            // 
            this.TransactionDateColumn.DataPropertyName = "Created";
            this.TransactionDateColumn.HeaderText = "Date";
            this.TransactionDateColumn.MinimumWidth = 6;
            this.TransactionDateColumn.Name = "TransactionDateColumn";
            this.TransactionDateColumn.ReadOnly = true;
            // 
            // StatusColumn
            // 
            this.StatusColumn.DataPropertyName = "TransactionStatus";
            this.StatusColumn.HeaderText = "Status";
            this.StatusColumn.MinimumWidth = 6;
            this.StatusColumn.Name = "StatusColumn";
            this.StatusColumn.ReadOnly = true;
            // 
            // AssociatedUserColumn
            // 
            this.AssociatedUserColumn.DataPropertyName = "AssociatedUserName";
            this.AssociatedUserColumn.HeaderText = "Staff";
            this.AssociatedUserColumn.MinimumWidth = 6;
            this.AssociatedUserColumn.Name = "AssociatedUserColumn";
            this.AssociatedUserColumn.ReadOnly = true;
            // 
            // TransactionsMenuStrip
            // 
            this.TransactionsMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.TransactionsMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ViewMenuItem,
            this.ReprintMenuItem1,
            this.EditMenuItem,
            this.DeleteMenuItem,
            this.MarkPaidMenuItem1,
            this.makeRecurringToolStripMenuItem});
            this.TransactionsMenuStrip.Name = "ContextMenuStrip1";
            this.TransactionsMenuStrip.Size = new System.Drawing.Size(182, 148);
            // 
            // ViewMenuItem
            // 
            this.ViewMenuItem.Name = "ViewMenuItem";
            this.ViewMenuItem.Size = new System.Drawing.Size(181, 24);
            this.ViewMenuItem.Text = "View";
            this.ViewMenuItem.Click += new System.EventHandler(this.ViewMenuItem_Click);
            // 
            // ReprintMenuItem1
            // 
            this.ReprintMenuItem1.Name = "ReprintMenuItem1";
            this.ReprintMenuItem1.Size = new System.Drawing.Size(181, 24);
            this.ReprintMenuItem1.Text = "Reprint";
            this.ReprintMenuItem1.Click += new System.EventHandler(this.ReprintMenuItem1_Click);
            // 
            // makeRecurringToolStripMenuItem
            // 
            this.makeRecurringToolStripMenuItem.Name = "makeRecurringToolStripMenuItem";
            this.makeRecurringToolStripMenuItem.Size = new System.Drawing.Size(181, 24);
            this.makeRecurringToolStripMenuItem.Text = "Make Recurring";
            this.makeRecurringToolStripMenuItem.Click += new System.EventHandler(this.makeRecurringToolStripMenuItem_Click);
            // 
            // Panel1
            // 
            this.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.Panel1.Controls.Add(this.groupBox2);
            this.Panel1.Controls.Add(this.groupBox1);
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel1.Location = new System.Drawing.Point(5, 37);
            this.Panel1.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(79, 387);
            this.Panel1.TabIndex = 24;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.AllRadioButton);
            this.groupBox2.Controls.Add(this.InvoiceRadioButton);
            this.groupBox2.Controls.Add(this.ReturnsRadioButton);
            this.groupBox2.Controls.Add(this.ReceiptRadioButton);
            this.groupBox2.Location = new System.Drawing.Point(2, 229);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Size = new System.Drawing.Size(77, 153);
            this.groupBox2.TabIndex = 81;
            this.groupBox2.TabStop = false;
            // 
            // AllRadioButton
            // 
            this.AllRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AllRadioButton.AutoSize = true;
            this.AllRadioButton.Location = new System.Drawing.Point(8, 15);
            this.AllRadioButton.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.AllRadioButton.Name = "AllRadioButton";
            this.AllRadioButton.Size = new System.Drawing.Size(48, 24);
            this.AllRadioButton.TabIndex = 3;
            this.AllRadioButton.TabStop = true;
            this.AllRadioButton.Text = "All";
            this.AllRadioButton.UseVisualStyleBackColor = true;
            this.AllRadioButton.CheckedChanged += new System.EventHandler(this.AllRadioButton_CheckedChanged);
            // 
            // InvoiceRadioButton
            // 
            this.InvoiceRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.InvoiceRadioButton.AutoSize = true;
            this.InvoiceRadioButton.Location = new System.Drawing.Point(8, 51);
            this.InvoiceRadioButton.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.InvoiceRadioButton.Name = "InvoiceRadioButton";
            this.InvoiceRadioButton.Size = new System.Drawing.Size(83, 24);
            this.InvoiceRadioButton.TabIndex = 0;
            this.InvoiceRadioButton.TabStop = true;
            this.InvoiceRadioButton.Text = "Invoices";
            this.InvoiceRadioButton.UseVisualStyleBackColor = true;
            this.InvoiceRadioButton.CheckedChanged += new System.EventHandler(this.InvoiceRadioButton_CheckedChanged);
            // 
            // ReturnsRadioButton
            // 
            this.ReturnsRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ReturnsRadioButton.AutoSize = true;
            this.ReturnsRadioButton.Location = new System.Drawing.Point(8, 121);
            this.ReturnsRadioButton.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.ReturnsRadioButton.Name = "ReturnsRadioButton";
            this.ReturnsRadioButton.Size = new System.Drawing.Size(79, 24);
            this.ReturnsRadioButton.TabIndex = 2;
            this.ReturnsRadioButton.TabStop = true;
            this.ReturnsRadioButton.Text = "Returns";
            this.ReturnsRadioButton.UseVisualStyleBackColor = true;
            this.ReturnsRadioButton.CheckedChanged += new System.EventHandler(this.ReturnsRadioButton_CheckedChanged);
            // 
            // ReceiptRadioButton
            // 
            this.ReceiptRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ReceiptRadioButton.AutoSize = true;
            this.ReceiptRadioButton.Location = new System.Drawing.Point(8, 85);
            this.ReceiptRadioButton.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.ReceiptRadioButton.Name = "ReceiptRadioButton";
            this.ReceiptRadioButton.Size = new System.Drawing.Size(86, 24);
            this.ReceiptRadioButton.TabIndex = 1;
            this.ReceiptRadioButton.TabStop = true;
            this.ReceiptRadioButton.Text = "Receipts";
            this.ReceiptRadioButton.UseVisualStyleBackColor = true;
            this.ReceiptRadioButton.CheckedChanged += new System.EventHandler(this.ReceiptRadioButton_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.radioButton2);
            this.groupBox1.Controls.Add(this.radioButton1);
            this.groupBox1.Location = new System.Drawing.Point(0, 4);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Size = new System.Drawing.Size(76, 93);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(7, 48);
            this.radioButton2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(90, 24);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "Creditors";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.RadioButton2_CheckedChanged);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(7, 15);
            this.radioButton1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(48, 24);
            this.radioButton1.TabIndex = 0;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "All";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.RadioButton1_CheckedChanged);
            // 
            // CustomersDGV
            // 
            this.CustomersDGV.AllowUserToAddRows = false;
            this.CustomersDGV.AllowUserToDeleteRows = false;
            this.CustomersDGV.AllowUserToResizeColumns = false;
            this.CustomersDGV.AllowUserToResizeRows = false;
            this.CustomersDGV.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.CustomersDGV.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.CustomersDGV.BackgroundColor = System.Drawing.Color.CornflowerBlue;
            this.CustomersDGV.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.Silver;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.CustomersDGV.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.CustomersDGV.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.CustomersDGV.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CustomerIDColumn,
            this.NameColumn,
            this.PhoneColumn,
            this.CurrentBalanceColumn});
            this.CustomersDGV.ContextMenuStrip = this.CustomersMenuStrip;
            this.CustomersDGV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CustomersDGV.Location = new System.Drawing.Point(94, 37);
            this.CustomersDGV.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.CustomersDGV.Name = "CustomersDGV";
            this.CustomersDGV.ReadOnly = true;
            this.CustomersDGV.RowHeadersVisible = false;
            this.CustomersDGV.RowHeadersWidth = 51;
            this.CustomersDGV.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.CustomersDGV.Size = new System.Drawing.Size(235, 387);
            this.CustomersDGV.TabIndex = 23;
            this.CustomersDGV.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.CustomersDGV_CellDoubleClick);
            // 
            // CustomerIDColumn
            // 
            this.CustomerIDColumn.DataPropertyName = "ID";
            this.CustomerIDColumn.HeaderText = "Number";
            this.CustomerIDColumn.MinimumWidth = 6;
            this.CustomerIDColumn.Name = "CustomerIDColumn";
            this.CustomerIDColumn.ReadOnly = true;
            // 
            // NameColumn
            // 
            this.NameColumn.DataPropertyName = "Name";
            this.NameColumn.FillWeight = 200F;
            this.NameColumn.HeaderText = "Name";
            this.NameColumn.MinimumWidth = 6;
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ReadOnly = true;
            // 
            // PhoneColumn
            // 
            this.PhoneColumn.DataPropertyName = "Phone";
            this.PhoneColumn.HeaderText = "Phone";
            this.PhoneColumn.MinimumWidth = 6;
            this.PhoneColumn.Name = "PhoneColumn";
            this.PhoneColumn.ReadOnly = true;
            // 
            // CurrentBalanceColumn
            // 
            this.CurrentBalanceColumn.DataPropertyName = "CurrentBalance";
            this.CurrentBalanceColumn.HeaderText = "Balance";
            this.CurrentBalanceColumn.MinimumWidth = 6;
            this.CurrentBalanceColumn.Name = "CurrentBalanceColumn";
            this.CurrentBalanceColumn.ReadOnly = true;
            // 
            // CustomersMenuStrip
            // 
            this.CustomersMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.CustomersMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.newReceiptToolStripMenuItem});
            this.CustomersMenuStrip.Name = "ContextMenuStrip1";
            this.CustomersMenuStrip.Size = new System.Drawing.Size(163, 76);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(162, 24);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.EditToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(162, 24);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteToolStripMenuItem_Click);
            // 
            // newReceiptToolStripMenuItem
            // 
            this.newReceiptToolStripMenuItem.Name = "newReceiptToolStripMenuItem";
            this.newReceiptToolStripMenuItem.Size = new System.Drawing.Size(162, 24);
            this.newReceiptToolStripMenuItem.Text = "New Receipt";
            this.newReceiptToolStripMenuItem.Click += new System.EventHandler(this.NewReceiptToolStripMenuItem_Click);
            // 
            // textBox3
            // 
            this.textBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox3.Location = new System.Drawing.Point(92, 4);
            this.textBox3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox3.Name = "textBox3";
            this.textBox3.PlaceholderText = "Search Customers";
            this.textBox3.Size = new System.Drawing.Size(239, 27);
            this.textBox3.TabIndex = 73;
            this.textBox3.TextChanged += new System.EventHandler(this.TextBox3_TextChanged);
            // 
            // textBox4
            // 
            this.textBox4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox4.Location = new System.Drawing.Point(737, 4);
            this.textBox4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox4.Name = "textBox4";
            this.textBox4.PlaceholderText = "Search Transactions";
            this.textBox4.Size = new System.Drawing.Size(151, 27);
            this.textBox4.TabIndex = 74;
            this.textBox4.TextChanged += new System.EventHandler(this.TextBox4_TextChanged);
            // 
            // FromDateTimePicker
            // 
            this.FromDateTimePicker.CustomFormat = "dd/MM/yyyy hh:mm:ss tt";
            this.FromDateTimePicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FromDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.FromDateTimePicker.Location = new System.Drawing.Point(337, 3);
            this.FromDateTimePicker.Name = "FromDateTimePicker";
            this.FromDateTimePicker.Size = new System.Drawing.Size(172, 27);
            this.FromDateTimePicker.TabIndex = 75;
            // 
            // ToDateTimePicker
            // 
            this.ToDateTimePicker.CustomFormat = "dd/MM/yyyy hh:mm:ss tt";
            this.ToDateTimePicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ToDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ToDateTimePicker.Location = new System.Drawing.Point(515, 3);
            this.ToDateTimePicker.Name = "ToDateTimePicker";
            this.ToDateTimePicker.Size = new System.Drawing.Size(172, 27);
            this.ToDateTimePicker.TabIndex = 76;
            // 
            // LoadHistoryButton
            // 
            this.LoadHistoryButton.Image = global::MelveRo.Properties.Resources.Restart_16x;
            this.LoadHistoryButton.Location = new System.Drawing.Point(693, 3);
            this.LoadHistoryButton.Name = "LoadHistoryButton";
            this.LoadHistoryButton.Size = new System.Drawing.Size(38, 27);
            this.LoadHistoryButton.TabIndex = 77;
            this.LoadHistoryButton.UseVisualStyleBackColor = true;
            this.LoadHistoryButton.Click += new System.EventHandler(this.LoadHistoryButton_Click);
            // 
            // HeaderLabel
            // 
            this.HeaderLabel.Font = new System.Drawing.Font("Gadugi", 20F, System.Drawing.FontStyle.Bold);
            this.HeaderLabel.ForeColor = System.Drawing.Color.White;
            this.HeaderLabel.Location = new System.Drawing.Point(25, 72);
            this.HeaderLabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.HeaderLabel.Name = "HeaderLabel";
            this.HeaderLabel.Size = new System.Drawing.Size(206, 61);
            this.HeaderLabel.TabIndex = 50;
            this.HeaderLabel.Text = "Customers";
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton2,
            this.toolStripButton3,
            this.toolStripDropDownButton2,
            this.AddCustomerToolStripButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 35, 1, 0);
            this.toolStrip1.Size = new System.Drawing.Size(933, 62);
            this.toolStrip1.TabIndex = 72;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.Image = global::MelveRo.Properties.Resources.Refresh_greyThin_16x;
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(29, 24);
            this.toolStripButton2.Text = "toolStripButton2";
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton3.Image = global::MelveRo.Properties.Resources.Export_16x;
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(29, 24);
            this.toolStripButton3.Text = "toolStripButton3";
            // 
            // toolStripDropDownButton2
            // 
            this.toolStripDropDownButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButton2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.allCustomersToolStripMenuItem,
            this.creditorsToolStripMenuItem,
            this.selectedCustomerToolStripMenuItem});
            this.toolStripDropDownButton2.Image = global::MelveRo.Properties.Resources.Print_16x;
            this.toolStripDropDownButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton2.Name = "toolStripDropDownButton2";
            this.toolStripDropDownButton2.Size = new System.Drawing.Size(34, 24);
            this.toolStripDropDownButton2.Text = "toolStripDropDownButton2";
            // 
            // allCustomersToolStripMenuItem
            // 
            this.allCustomersToolStripMenuItem.Name = "allCustomersToolStripMenuItem";
            this.allCustomersToolStripMenuItem.Size = new System.Drawing.Size(216, 26);
            this.allCustomersToolStripMenuItem.Text = "All Customers";
            // 
            // creditorsToolStripMenuItem
            // 
            this.creditorsToolStripMenuItem.Name = "creditorsToolStripMenuItem";
            this.creditorsToolStripMenuItem.Size = new System.Drawing.Size(216, 26);
            this.creditorsToolStripMenuItem.Text = "Creditors";
            // 
            // selectedCustomerToolStripMenuItem
            // 
            this.selectedCustomerToolStripMenuItem.Name = "selectedCustomerToolStripMenuItem";
            this.selectedCustomerToolStripMenuItem.Size = new System.Drawing.Size(216, 26);
            this.selectedCustomerToolStripMenuItem.Text = "Selected Customer";
            // 
            // AddCustomerToolStripButton
            // 
            this.AddCustomerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AddCustomerToolStripButton.Image = global::MelveRo.Properties.Resources.Add_16x;
            this.AddCustomerToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AddCustomerToolStripButton.Name = "AddCustomerToolStripButton";
            this.AddCustomerToolStripButton.Size = new System.Drawing.Size(29, 24);
            this.AddCustomerToolStripButton.Text = "toolStripButton1";
            this.AddCustomerToolStripButton.Click += new System.EventHandler(this.AddCustomerToolStripButton_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Gadugi", 9F);
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(263, 609);
            this.label3.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(178, 19);
            this.label3.TabIndex = 76;
            this.label3.Text = "Total Customers Balances";
            // 
            // TotalBalancelabel
            // 
            this.TotalBalancelabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.TotalBalancelabel.AutoSize = true;
            this.TotalBalancelabel.Font = new System.Drawing.Font("Gadugi", 16F, System.Drawing.FontStyle.Bold);
            this.TotalBalancelabel.ForeColor = System.Drawing.Color.White;
            this.TotalBalancelabel.Location = new System.Drawing.Point(435, 600);
            this.TotalBalancelabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.TotalBalancelabel.Name = "TotalBalancelabel";
            this.TotalBalancelabel.Size = new System.Drawing.Size(69, 32);
            this.TotalBalancelabel.TabIndex = 75;
            this.TotalBalancelabel.Text = "0.00";
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Gadugi", 9F);
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point(24, 604);
            this.label7.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(116, 19);
            this.label7.TabIndex = 80;
            this.label7.Text = "Total Customers";
            // 
            // CustomerCountlabel
            // 
            this.CustomerCountlabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CustomerCountlabel.AutoSize = true;
            this.CustomerCountlabel.Font = new System.Drawing.Font("Gadugi", 16F, System.Drawing.FontStyle.Bold);
            this.CustomerCountlabel.ForeColor = System.Drawing.Color.White;
            this.CustomerCountlabel.Location = new System.Drawing.Point(134, 600);
            this.CustomerCountlabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.CustomerCountlabel.Name = "CustomerCountlabel";
            this.CustomerCountlabel.Size = new System.Drawing.Size(69, 32);
            this.CustomerCountlabel.TabIndex = 79;
            this.CustomerCountlabel.Text = "0.00";
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Gadugi", 9F);
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point(34, 643);
            this.label9.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(107, 19);
            this.label9.TabIndex = 78;
            this.label9.Text = "Total Creditors";
            // 
            // CreditorCountlabel
            // 
            this.CreditorCountlabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CreditorCountlabel.AutoSize = true;
            this.CreditorCountlabel.Font = new System.Drawing.Font("Gadugi", 16F, System.Drawing.FontStyle.Bold);
            this.CreditorCountlabel.ForeColor = System.Drawing.Color.White;
            this.CreditorCountlabel.Location = new System.Drawing.Point(134, 632);
            this.CreditorCountlabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.CreditorCountlabel.Name = "CreditorCountlabel";
            this.CreditorCountlabel.Size = new System.Drawing.Size(69, 32);
            this.CreditorCountlabel.TabIndex = 77;
            this.CreditorCountlabel.Text = "0.00";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.ColumnCount = 6;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel2.Controls.Add(this.GotoLast, 5, 0);
            this.tableLayoutPanel2.Controls.Add(this.GotoNext, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.GotoPrevious, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.CurrentPageTextBox, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.GotoFirst, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.TotalPagesLabel, 3, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(602, 609);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(312, 31);
            this.tableLayoutPanel2.TabIndex = 96;
            // 
            // GotoLast
            // 
            this.GotoLast.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GotoLast.Image = global::MelveRo.Properties.Resources.GoToLast_16x;
            this.GotoLast.Location = new System.Drawing.Point(265, 4);
            this.GotoLast.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.GotoLast.Name = "GotoLast";
            this.GotoLast.Size = new System.Drawing.Size(44, 23);
            this.GotoLast.TabIndex = 11;
            this.GotoLast.TabStop = false;
            // 
            // GotoNext
            // 
            this.GotoNext.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GotoNext.Image = global::MelveRo.Properties.Resources.Next_16x;
            this.GotoNext.Location = new System.Drawing.Point(219, 4);
            this.GotoNext.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.GotoNext.Name = "GotoNext";
            this.GotoNext.Size = new System.Drawing.Size(40, 23);
            this.GotoNext.TabIndex = 10;
            this.GotoNext.TabStop = false;
            // 
            // GotoPrevious
            // 
            this.GotoPrevious.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GotoPrevious.Image = global::MelveRo.Properties.Resources.Previous_16x;
            this.GotoPrevious.Location = new System.Drawing.Point(49, 4);
            this.GotoPrevious.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.GotoPrevious.Name = "GotoPrevious";
            this.GotoPrevious.Size = new System.Drawing.Size(40, 23);
            this.GotoPrevious.TabIndex = 9;
            this.GotoPrevious.TabStop = false;
            // 
            // CurrentPageTextBox
            // 
            this.CurrentPageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.CurrentPageTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CurrentPageTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.CurrentPageTextBox.Location = new System.Drawing.Point(92, 4);
            this.CurrentPageTextBox.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.CurrentPageTextBox.Name = "CurrentPageTextBox";
            this.CurrentPageTextBox.Size = new System.Drawing.Size(46, 19);
            this.CurrentPageTextBox.TabIndex = 6;
            // 
            // GotoFirst
            // 
            this.GotoFirst.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GotoFirst.Image = global::MelveRo.Properties.Resources.GoToFirst_16x;
            this.GotoFirst.Location = new System.Drawing.Point(3, 4);
            this.GotoFirst.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.GotoFirst.Name = "GotoFirst";
            this.GotoFirst.Size = new System.Drawing.Size(40, 23);
            this.GotoFirst.TabIndex = 8;
            this.GotoFirst.TabStop = false;
            // 
            // TotalPagesLabel
            // 
            this.TotalPagesLabel.AutoSize = true;
            this.TotalPagesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TotalPagesLabel.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.TotalPagesLabel.Location = new System.Drawing.Point(141, 0);
            this.TotalPagesLabel.Name = "TotalPagesLabel";
            this.TotalPagesLabel.Size = new System.Drawing.Size(72, 31);
            this.TotalPagesLabel.TabIndex = 12;
            this.TotalPagesLabel.Text = "of 1";
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.progressBar1.Location = new System.Drawing.Point(0, 62);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(933, 7);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 98;
            // 
            // CustomersPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.CustomerCountlabel);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.CreditorCountlabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.TotalBalancelabel);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.Label5);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.SelectedCustomerNameLabel);
            this.Controls.Add(this.SelectedBalanceLabel);
            this.Controls.Add(this.TableLayoutPanel1);
            this.Controls.Add(this.HeaderLabel);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "CustomersPage";
            this.Size = new System.Drawing.Size(933, 691);
            this.TableLayoutPanel1.ResumeLayout(false);
            this.TableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TransactionDGV)).EndInit();
            this.TransactionsMenuStrip.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CustomersDGV)).EndInit();
            this.CustomersMenuStrip.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GotoLast)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GotoNext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GotoPrevious)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GotoFirst)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
        internal System.Windows.Forms.ToolStripMenuItem EditMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem MarkPaidMenuItem1;
        internal System.Windows.Forms.ToolStripMenuItem DeleteMenuItem;
        internal System.Windows.Forms.Label Label5;
        internal System.Windows.Forms.Label Label4;
        internal System.Windows.Forms.Label SelectedCustomerNameLabel;
        internal System.Windows.Forms.Label SelectedBalanceLabel;
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel1;
        internal System.Windows.Forms.DataGridView TransactionDGV;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.RadioButton AllRadioButton;
        internal System.Windows.Forms.RadioButton ReturnsRadioButton;
        internal System.Windows.Forms.RadioButton ReceiptRadioButton;
        internal System.Windows.Forms.RadioButton InvoiceRadioButton;
        internal System.Windows.Forms.ToolStripMenuItem ViewMenuItem;
        internal System.Windows.Forms.ContextMenuStrip TransactionsMenuStrip;
        internal System.Windows.Forms.ToolStripMenuItem ReprintMenuItem1;
        internal System.Windows.Forms.Label HeaderLabel;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        
        
        internal System.Windows.Forms.ContextMenuStrip CustomersMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton2;
        private System.Windows.Forms.ToolStripMenuItem allCustomersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem creditorsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectedCustomerToolStripMenuItem;
        internal System.Windows.Forms.DataGridView CustomersDGV;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.TextBox textBox4;
        internal System.Windows.Forms.Label label3;
        internal System.Windows.Forms.Label TotalBalancelabel;
        internal System.Windows.Forms.Label label7;
        internal System.Windows.Forms.Label CustomerCountlabel;
        internal System.Windows.Forms.Label label9;
        internal System.Windows.Forms.Label CreditorCountlabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ToolStripButton AddCustomerToolStripButton;
        private System.Windows.Forms.ToolStripMenuItem newReceiptToolStripMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn CustomerIDColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn NameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn PhoneColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn CurrentBalanceColumn;
        private System.Windows.Forms.ToolStripMenuItem makeRecurringToolStripMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn TypeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn IDColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn AmountColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TransactionDateColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn StatusColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn AssociatedUserColumn;
        internal System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.PictureBox GotoLast;
        private System.Windows.Forms.PictureBox GotoNext;
        private System.Windows.Forms.PictureBox GotoPrevious;
        internal System.Windows.Forms.TextBox CurrentPageTextBox;
        private System.Windows.Forms.PictureBox GotoFirst;
        private System.Windows.Forms.Label TotalPagesLabel;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.DateTimePicker FromDateTimePicker;
        private System.Windows.Forms.DateTimePicker ToDateTimePicker;
        private System.Windows.Forms.Button LoadHistoryButton;
    }
}
