/*
 * Lists a company's activity sessions in a grid and shows one chosen session's details and totals
 * in a side panel. ReloadDataAsync fetches the sessions, converts and sorts them, then binds them
 * to the grid. The grid's View menu item copies the selected row into Session, whose setter fills
 * the header labels; the handler then restores that session's transactions and fills the totals
 * labels. The Reprint Ticket button opens a SessionCloseControl for the current Session in a
 * separate window. Session is the state these handlers share, and both handlers stop with a
 * message while it is null.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Application;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelveRo.Controls;
using MelveRo.DataAccess;
using MelveRo.NonUI_Classes;

namespace MelveRo.Pages;

public class SessionsPage : IFensatixPage
{
	/// <summary>
	/// Backing field for Session. The View handler reads the totals through this field right after
	/// assigning Session, so both refer to the same object there.
	/// </summary>
	private ZaldeTro.Dranerel.Base.ActivitySession session;

	private IContainer components;
	internal BackgroundWorker BackgroundWorker1;
	internal LinkLabel CreditBalanceLabel;
	internal LinkLabel BankBalanceLabel;
	internal LinkLabel CashBalanceLabel;
	internal LinkLabel TransfersLabel;
	internal LinkLabel PaymentsLabel;
	internal LinkLabel ReceiptsLabel;
	internal ToolStripMenuItem ViewMenuItem;
	internal LinkLabel PurchasesLabel;
	internal LinkLabel ReturnsInLabel;
	internal LinkLabel SalesLabel;
	internal Label Label19;
	internal Label Label17;
	internal Label Label16;
	internal Label Label15;
	internal Label Label14;
	internal Label Label13;
	internal ContextMenuStrip ContextMenuStrip1;
	internal ToolStripMenuItem ReOpenMenuItem;
	internal ToolStripMenuItem CloseMenuItem;
	internal Label Label12;
	internal TableLayoutPanel TableLayoutPanel1;
	internal DataGridView DGVOpenSessions;
	internal Panel Panel1;
	internal Label Label11;
	internal Label Label10;
	internal Label Label9;
	internal Label Label8;
	internal Label DesignationLabel;
	internal Label PrincipalIDLabel;
	internal Label PrincipalNameLabel;
	internal Label Label7;
	internal Label Label6;
	internal Label Label5;
	internal Label Label4;
	internal Label TimeClosedLabel;
	internal Label Label2;
	internal Label TimeStartedLabel;
	internal Label Label3;
	internal Label StatusLabel;
	internal Label Label1;
	internal Label IDLabel;
	private Button button2;
	private Button button1;
	private DataGridViewTextBoxColumn IDColumn;
	private DataGridViewTextBoxColumn DeviceColumn;
	private DataGridViewTextBoxColumn LocationColumn;
	private DataGridViewTextBoxColumn UserColumn;
	private DataGridViewTextBoxColumn StartColumn;
	private DataGridViewTextBoxColumn EndColumn;
	private DataGridViewTextBoxColumn DurationColumn;
	private DataGridViewTextBoxColumn StatusColumn;

	/// <summary>
	/// The session shown in the side panel. The View handler sets it, and the Reprint Ticket button
	/// reads it.
	/// </summary>
	public ZaldeTro.Dranerel.Base.ActivitySession Session
	{
		get
		{
			return session;
		}
		set
		{
			// Labels refresh only when a different instance is assigned; re-assigning the same
			// object leaves them unchanged. The value must have a HostUser, since its ID and Name
			// are read here.
			if (session != value)
			{
				session = value;
				IDLabel.Text = Session.ID.ToString();
				StatusLabel.Text = Session.Status.ToString();
				TimeStartedLabel.Text = Session.StartTime.ToString();
				TimeClosedLabel.Text = Session.EndTime.ToString();
				PrincipalIDLabel.Text = Session.HostUser.ID.ToString();
				PrincipalNameLabel.Text = Session.HostUser.Name;
				// Raised only after every label holds the new values, so listeners see a
				// consistent panel.
				NotifyPropertyChanged("Session");
			}
		}
	}

	/// <summary>
	/// Raised by NotifyPropertyChanged, including from the Session setter and from SetProperty.
	/// </summary>
	public override event PropertyChangedEventHandler? PropertyChanged;

	public SessionsPage()
	{
		InitializeComponent();
		// Only the designer columns appear, each bound through its DataPropertyName.
		DGVOpenSessions.AutoGenerateColumns = false;
	}

	/// <summary>
	/// Takes the grid's selected row; without one it falls back to whichever session was set
	/// before.
	/// </summary>
	private async void ViewMenuItem_Click(object sender, EventArgs e)
	{
		if (DGVOpenSessions.SelectedRows.Count > 0)
		{
			// MultiSelect is off, so at most one row is selected. Its bound item is an element of
			// the array that ReloadDataAsync assigned as the DataSource.
			Session = (ActivitySession)DGVOpenSessions.SelectedRows[0].DataBoundItem;
		}
		if (Session == null)
		{
			MessageBox.Show("Select a session First!");
			return;
		}
		// The totals are read only after this restore finishes, so the labels show the restored
		// session's figures.
		await SessionBootstrapper.RestoreAllTransactionsAsync(Session);
		// N2 gives two decimals with group separators; under a culture that uses commas for
		// grouping, 1234.5 shows as "1,234.50".
		SalesLabel.Text = session.TotalSales.ToString("N2");
		ReturnsInLabel.Text = session.TotalReturns.ToString("N2");
		PurchasesLabel.Text = session.TotalPurchases.ToString("N2");
		ReceiptsLabel.Text = session.TotalCashReceipts.ToString("N2");
		PaymentsLabel.Text = session.TotalCashPayments.ToString("N2");
		TransfersLabel.Text = session.TotalCashTransfer.ToString("N2");
		CashBalanceLabel.Text = session.CashAtHandBalance.ToString("N2");
		BankBalanceLabel.Text = session.CashAtBankBalance.ToString("N2");
		CreditBalanceLabel.Text = session.TotalCredits.ToString("N2");
	}

	/// <summary>
	/// Loads every session for DtoBridge.CurrentCompanyId into the grid. IsBusy is cleared in the
	/// finally block, so a failed fetch does not block later reloads.
	/// </summary>
	public override async Task ReloadDataAsync()
	{
		// A reload that starts while another is running returns at once instead of queuing.
		if (IsBusy)
		{
			return;
		}
		IsBusy = true;
		try
		{
			// Rows that ToSessionEntity turns into null are dropped, and the highest ID is listed
			// first. ToArray gives the grid a fixed snapshot.
			DGVOpenSessions.DataSource = (await App.Get<IActivitySessionRepository>().GetAllSessionsAsync(DtoBridge.CurrentCompanyId))
				.Select(SessionBootstrapper.ToSessionEntity)
				.Where(x => x is not null)
				.OrderByDescending(x => x!.ID)
				.ToArray();
		}
		finally
		{
			IsBusy = false;
		}
	}


    protected override bool SetProperty<T>(T value, ref T storage, string propertyName)
    {
        // When the values are equal, nothing is stored, no event is raised, and the method returns
        // false.
        if (Equals(storage, value))
        {
            return false;
        }

        // The new value is stored before the event is raised, so handlers read the updated value.
        storage = value;
        NotifyPropertyChanged(propertyName);
        return true;
    }

    /// <summary>
    /// Called without an argument from a property, the caller's member name is passed, so
    /// PropertyChanged carries that property's name.
    /// </summary>
    protected override void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

	private void DGVOpenSessions_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
	{
		// Turns every bound value into its ToString text so object-typed columns such as HostUser
		// display as text. Null stays null.
		e.Value = e.Value?.ToString();
	}

	private void DGVClosedSessions_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
	{
		e.Value = e.Value?.ToString();
	}

	private void Button1_Click(object sender, EventArgs e)
	{
		if (Session == null)
		{
			MessageBox.Show("Select a session First!");
			return;
		}

		// Gets the current Session; the window created below is sized from this control's
		// dimensions.
		SessionCloseControl site = new (Session);

		Form form = new Form();
		// The window is made 25 pixels taller than the control it hosts.
		form.Height = site.Height + 25;
		form.Width = site.Width;
		form.StartPosition = FormStartPosition.CenterScreen;
		form.Controls.Add(site);
		// The window is modeless, so the page stays usable and several close windows can be open
		// at once.
		form.Show();
	}

	/// <summary>
	/// components owns the context menu. It is released only on an explicit Dispose (disposing
	/// true), not from a finalizer.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the page: a two-column table gives 75% to the grid and 25% to the detail panel. Each
	/// grid column binds to a session property through its DataPropertyName. The totals labels read
	/// "NaN" until View fills them. Layout is suspended while the controls are configured and
	/// resumed at the end, so positions are computed once.
	/// </summary>
	private void InitializeComponent()
	{
		components = new Container();
		DataGridViewCellStyle alternatingRowStyle = new DataGridViewCellStyle();
		IDColumn = new DataGridViewTextBoxColumn();
		DeviceColumn = new DataGridViewTextBoxColumn();
		LocationColumn = new DataGridViewTextBoxColumn();
		UserColumn = new DataGridViewTextBoxColumn();
		StartColumn = new DataGridViewTextBoxColumn();
		EndColumn = new DataGridViewTextBoxColumn();
		DurationColumn = new DataGridViewTextBoxColumn();
		StatusColumn = new DataGridViewTextBoxColumn();
		BackgroundWorker1 = new BackgroundWorker();
		CreditBalanceLabel = new LinkLabel();
		BankBalanceLabel = new LinkLabel();
		CashBalanceLabel = new LinkLabel();
		TransfersLabel = new LinkLabel();
		PaymentsLabel = new LinkLabel();
		ReceiptsLabel = new LinkLabel();
		ViewMenuItem = new ToolStripMenuItem();
		PurchasesLabel = new LinkLabel();
		ReturnsInLabel = new LinkLabel();
		SalesLabel = new LinkLabel();
		Label19 = new Label();
		Label17 = new Label();
		Label16 = new Label();
		Label15 = new Label();
		Label14 = new Label();
		Label13 = new Label();
		ContextMenuStrip1 = new ContextMenuStrip(components);
		ReOpenMenuItem = new ToolStripMenuItem();
		CloseMenuItem = new ToolStripMenuItem();
		Label12 = new Label();
		TableLayoutPanel1 = new TableLayoutPanel();
		DGVOpenSessions = new DataGridView();
		Panel1 = new Panel();
		button2 = new Button();
		button1 = new Button();
		Label11 = new Label();
		Label10 = new Label();
		Label9 = new Label();
		Label8 = new Label();
		DesignationLabel = new Label();
		PrincipalIDLabel = new Label();
		PrincipalNameLabel = new Label();
		Label7 = new Label();
		Label6 = new Label();
		Label5 = new Label();
		Label4 = new Label();
		TimeClosedLabel = new Label();
		Label2 = new Label();
		TimeStartedLabel = new Label();
		Label3 = new Label();
		StatusLabel = new Label();
		Label1 = new Label();
		IDLabel = new Label();
		ContextMenuStrip1.SuspendLayout();
		TableLayoutPanel1.SuspendLayout();
		((ISupportInitialize)DGVOpenSessions).BeginInit();
		Panel1.SuspendLayout();
		SuspendLayout();
		// 
		// IDColumn
		// 
		IDColumn.DataPropertyName = "ID";
		IDColumn.HeaderText = "ID";
		IDColumn.MinimumWidth = 6;
		IDColumn.Name = "IDColumn";
		// 
		// DeviceColumn
		// 
		DeviceColumn.DataPropertyName = "HostDevice";
		DeviceColumn.HeaderText = "Device";
		DeviceColumn.MinimumWidth = 6;
		DeviceColumn.Name = "DeviceColumn";
		// 
		// LocationColumn
		// 
		LocationColumn.DataPropertyName = "Location";
		LocationColumn.HeaderText = "Location";
		LocationColumn.MinimumWidth = 6;
		LocationColumn.Name = "LocationColumn";
		// 
		// UserColumn
		// 
		UserColumn.DataPropertyName = "HostUser";
		UserColumn.HeaderText = "User";
		UserColumn.MinimumWidth = 6;
		UserColumn.Name = "UserColumn";
		// 
		// StartColumn
		// 
		StartColumn.DataPropertyName = "StartTime";
		StartColumn.HeaderText = "Started";
		StartColumn.MinimumWidth = 6;
		StartColumn.Name = "StartColumn";
		// 
		// EndColumn
		// 
		EndColumn.DataPropertyName = "EndTime";
		EndColumn.HeaderText = "Ended";
		EndColumn.MinimumWidth = 6;
		EndColumn.Name = "EndColumn";
		// 
		// DurationColumn
		// 
		DurationColumn.DataPropertyName = "Duration";
		DurationColumn.HeaderText = "Duration";
		DurationColumn.MinimumWidth = 6;
		DurationColumn.Name = "DurationColumn";
		// 
		// StatusColumn
		// 
		StatusColumn.DataPropertyName = "Status";
		StatusColumn.HeaderText = "Status";
		StatusColumn.MinimumWidth = 6;
		StatusColumn.Name = "StatusColumn";
		// 
		// CreditBalanceLabel
		// 
		CreditBalanceLabel.AutoSize = true;
		CreditBalanceLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		CreditBalanceLabel.Location = new Point(134, 763);
		CreditBalanceLabel.Margin = new Padding(5, 0, 5, 0);
		CreditBalanceLabel.Name = "CreditBalanceLabel";
		CreditBalanceLabel.Size = new Size(39, 17);
		CreditBalanceLabel.TabIndex = 39;
		CreditBalanceLabel.TabStop = true;
		CreditBalanceLabel.Text = "NaN";
		// 
		// BankBalanceLabel
		// 
		BankBalanceLabel.AutoSize = true;
		BankBalanceLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		BankBalanceLabel.Location = new Point(123, 723);
		BankBalanceLabel.Margin = new Padding(5, 0, 5, 0);
		BankBalanceLabel.Name = "BankBalanceLabel";
		BankBalanceLabel.Size = new Size(39, 17);
		BankBalanceLabel.TabIndex = 39;
		BankBalanceLabel.TabStop = true;
		BankBalanceLabel.Text = "NaN";
		// 
		// CashBalanceLabel
		// 
		CashBalanceLabel.AutoSize = true;
		CashBalanceLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		CashBalanceLabel.Location = new Point(127, 685);
		CashBalanceLabel.Margin = new Padding(5, 0, 5, 0);
		CashBalanceLabel.Name = "CashBalanceLabel";
		CashBalanceLabel.Size = new Size(39, 17);
		CashBalanceLabel.TabIndex = 39;
		CashBalanceLabel.TabStop = true;
		CashBalanceLabel.Text = "NaN";
		// 
		// TransfersLabel
		// 
		TransfersLabel.AutoSize = true;
		TransfersLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		TransfersLabel.Location = new Point(121, 647);
		TransfersLabel.Margin = new Padding(5, 0, 5, 0);
		TransfersLabel.Name = "TransfersLabel";
		TransfersLabel.Size = new Size(39, 17);
		TransfersLabel.TabIndex = 39;
		TransfersLabel.TabStop = true;
		TransfersLabel.Text = "NaN";
		// 
		// PaymentsLabel
		// 
		PaymentsLabel.AutoSize = true;
		PaymentsLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		PaymentsLabel.Location = new Point(123, 607);
		PaymentsLabel.Margin = new Padding(5, 0, 5, 0);
		PaymentsLabel.Name = "PaymentsLabel";
		PaymentsLabel.Size = new Size(39, 17);
		PaymentsLabel.TabIndex = 39;
		PaymentsLabel.TabStop = true;
		PaymentsLabel.Text = "NaN";
		// 
		// ReceiptsLabel
		// 
		ReceiptsLabel.AutoSize = true;
		ReceiptsLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		ReceiptsLabel.Location = new Point(119, 567);
		ReceiptsLabel.Margin = new Padding(5, 0, 5, 0);
		ReceiptsLabel.Name = "ReceiptsLabel";
		ReceiptsLabel.Size = new Size(39, 17);
		ReceiptsLabel.TabIndex = 39;
		ReceiptsLabel.TabStop = true;
		ReceiptsLabel.Text = "NaN";
		// 
		// ViewMenuItem
		// 
		ViewMenuItem.Name = "ViewMenuItem";
		ViewMenuItem.Size = new Size(137, 24);
		ViewMenuItem.Text = "View";
		ViewMenuItem.Click += ViewMenuItem_Click;
		// 
		// PurchasesLabel
		// 
		PurchasesLabel.AutoSize = true;
		PurchasesLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		PurchasesLabel.Location = new Point(129, 471);
		PurchasesLabel.Margin = new Padding(5, 0, 5, 0);
		PurchasesLabel.Name = "PurchasesLabel";
		PurchasesLabel.Size = new Size(39, 17);
		PurchasesLabel.TabIndex = 39;
		PurchasesLabel.TabStop = true;
		PurchasesLabel.Text = "NaN";
		// 
		// ReturnsInLabel
		// 
		ReturnsInLabel.AutoSize = true;
		ReturnsInLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		ReturnsInLabel.Location = new Point(128, 435);
		ReturnsInLabel.Margin = new Padding(5, 0, 5, 0);
		ReturnsInLabel.Name = "ReturnsInLabel";
		ReturnsInLabel.Size = new Size(39, 17);
		ReturnsInLabel.TabIndex = 39;
		ReturnsInLabel.TabStop = true;
		ReturnsInLabel.Text = "NaN";
		// 
		// SalesLabel
		// 
		SalesLabel.AutoSize = true;
		SalesLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		SalesLabel.Location = new Point(107, 407);
		SalesLabel.Margin = new Padding(5, 0, 5, 0);
		SalesLabel.Name = "SalesLabel";
		SalesLabel.Size = new Size(39, 17);
		SalesLabel.TabIndex = 38;
		SalesLabel.TabStop = true;
		SalesLabel.Text = "NaN";
		// 
		// Label19
		// 
		Label19.AutoSize = true;
		Label19.ForeColor = SystemColors.ActiveCaptionText;
		Label19.Location = new Point(17, 763);
		Label19.Margin = new Padding(5, 0, 5, 0);
		Label19.Name = "Label19";
		Label19.Size = new Size(111, 20);
		Label19.TabIndex = 36;
		Label19.Text = "Credits Balance";
		// 
		// Label17
		// 
		Label17.AutoSize = true;
		Label17.ForeColor = SystemColors.ActiveCaptionText;
		Label17.Location = new Point(41, 647);
		Label17.Margin = new Padding(5, 0, 5, 0);
		Label17.Name = "Label17";
		Label17.Size = new Size(70, 20);
		Label17.TabIndex = 26;
		Label17.Text = "Transfers:";
		// 
		// Label16
		// 
		Label16.AutoSize = true;
		Label16.ForeColor = SystemColors.ActiveCaptionText;
		Label16.Location = new Point(17, 723);
		Label16.Margin = new Padding(5, 0, 5, 0);
		Label16.Name = "Label16";
		Label16.Size = new Size(97, 20);
		Label16.TabIndex = 22;
		Label16.Text = "Bank Balance";
		// 
		// Label15
		// 
		Label15.AutoSize = true;
		Label15.ForeColor = SystemColors.ActiveCaptionText;
		Label15.Location = new Point(17, 685);
		Label15.Margin = new Padding(5, 0, 5, 0);
		Label15.Name = "Label15";
		Label15.Size = new Size(99, 20);
		Label15.TabIndex = 21;
		Label15.Text = "Cash Balance:";
		// 
		// Label14
		// 
		Label14.AutoSize = true;
		Label14.ForeColor = SystemColors.ActiveCaptionText;
		Label14.Location = new Point(41, 607);
		Label14.Margin = new Padding(5, 0, 5, 0);
		Label14.Name = "Label14";
		Label14.Size = new Size(74, 20);
		Label14.TabIndex = 20;
		Label14.Text = "Payments:";
		// 
		// Label13
		// 
		Label13.AutoSize = true;
		Label13.ForeColor = SystemColors.ActiveCaptionText;
		Label13.Location = new Point(41, 567);
		Label13.Margin = new Padding(5, 0, 5, 0);
		Label13.Name = "Label13";
		Label13.Size = new Size(68, 20);
		Label13.TabIndex = 19;
		Label13.Text = "Receipts:";
		// 
		// ContextMenuStrip1
		// 
		ContextMenuStrip1.ImageScalingSize = new Size(20, 20);
		ContextMenuStrip1.Items.AddRange(new ToolStripItem[] { ViewMenuItem, ReOpenMenuItem, CloseMenuItem });
		ContextMenuStrip1.Name = "ContextMenuStrip1";
		ContextMenuStrip1.Size = new Size(138, 76);
		// 
		// ReOpenMenuItem
		// 
		ReOpenMenuItem.Name = "ReOpenMenuItem";
		ReOpenMenuItem.Size = new Size(137, 24);
		ReOpenMenuItem.Text = "Re-Open";
		// 
		// CloseMenuItem
		// 
		CloseMenuItem.Name = "CloseMenuItem";
		CloseMenuItem.Size = new Size(137, 24);
		CloseMenuItem.Text = "Close";
		// 
		// Label12
		// 
		Label12.AutoSize = true;
		Label12.ForeColor = SystemColors.ActiveCaptionText;
		Label12.Location = new Point(17, 533);
		Label12.Margin = new Padding(5, 0, 5, 0);
		Label12.Name = "Label12";
		Label12.Size = new Size(125, 20);
		Label12.TabIndex = 18;
		Label12.Text = "Cash Transactions";
		// 
		// TableLayoutPanel1
		// 
		TableLayoutPanel1.ColumnCount = 2;
		TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 75f));
		TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
		TableLayoutPanel1.Controls.Add(DGVOpenSessions, 0, 0);
		TableLayoutPanel1.Controls.Add(Panel1, 1, 0);
		TableLayoutPanel1.Dock = DockStyle.Fill;
		TableLayoutPanel1.Location = new Point(0, 0);
		TableLayoutPanel1.Margin = new Padding(5, 4, 5, 4);
		TableLayoutPanel1.Name = "TableLayoutPanel1";
		TableLayoutPanel1.Padding = new Padding(14, 39, 14, 16);
		TableLayoutPanel1.RowCount = 1;
		TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		TableLayoutPanel1.Size = new Size(933, 939);
		TableLayoutPanel1.TabIndex = 1;
		// 
		// DGVOpenSessions
		// 
		DGVOpenSessions.AllowUserToAddRows = false;
		alternatingRowStyle.BackColor = Color.FromArgb(0, 192, 192);
		DGVOpenSessions.AlternatingRowsDefaultCellStyle = alternatingRowStyle;
		DGVOpenSessions.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
		DGVOpenSessions.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		DGVOpenSessions.Columns.AddRange(new DataGridViewColumn[] { IDColumn, DeviceColumn, LocationColumn, UserColumn, StartColumn, EndColumn, DurationColumn, StatusColumn });
		DGVOpenSessions.ContextMenuStrip = ContextMenuStrip1;
		DGVOpenSessions.Dock = DockStyle.Fill;
		DGVOpenSessions.Location = new Point(19, 43);
		DGVOpenSessions.Margin = new Padding(5, 4, 5, 4);
		DGVOpenSessions.MultiSelect = false;
		DGVOpenSessions.Name = "DGVOpenSessions";
		DGVOpenSessions.RowHeadersVisible = false;
		DGVOpenSessions.RowHeadersWidth = 51;
		DGVOpenSessions.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		DGVOpenSessions.Size = new Size(668, 876);
		DGVOpenSessions.TabIndex = 0;
		DGVOpenSessions.CellFormatting += DGVOpenSessions_CellFormatting;
		// 
		// Panel1
		// 
		Panel1.Controls.Add(button2);
		Panel1.Controls.Add(button1);
		Panel1.Controls.Add(CreditBalanceLabel);
		Panel1.Controls.Add(BankBalanceLabel);
		Panel1.Controls.Add(CashBalanceLabel);
		Panel1.Controls.Add(TransfersLabel);
		Panel1.Controls.Add(PaymentsLabel);
		Panel1.Controls.Add(ReceiptsLabel);
		Panel1.Controls.Add(PurchasesLabel);
		Panel1.Controls.Add(ReturnsInLabel);
		Panel1.Controls.Add(SalesLabel);
		Panel1.Controls.Add(Label19);
		Panel1.Controls.Add(Label17);
		Panel1.Controls.Add(Label16);
		Panel1.Controls.Add(Label15);
		Panel1.Controls.Add(Label14);
		Panel1.Controls.Add(Label13);
		Panel1.Controls.Add(Label12);
		Panel1.Controls.Add(Label11);
		Panel1.Controls.Add(Label10);
		Panel1.Controls.Add(Label9);
		Panel1.Controls.Add(Label8);
		Panel1.Controls.Add(DesignationLabel);
		Panel1.Controls.Add(PrincipalIDLabel);
		Panel1.Controls.Add(PrincipalNameLabel);
		Panel1.Controls.Add(Label7);
		Panel1.Controls.Add(Label6);
		Panel1.Controls.Add(Label5);
		Panel1.Controls.Add(Label4);
		Panel1.Controls.Add(TimeClosedLabel);
		Panel1.Controls.Add(Label2);
		Panel1.Controls.Add(TimeStartedLabel);
		Panel1.Controls.Add(Label3);
		Panel1.Controls.Add(StatusLabel);
		Panel1.Controls.Add(Label1);
		Panel1.Controls.Add(IDLabel);
		Panel1.Dock = DockStyle.Fill;
		Panel1.Location = new Point(697, 43);
		Panel1.Margin = new Padding(5, 4, 5, 4);
		Panel1.Name = "Panel1";
		Panel1.Size = new Size(217, 876);
		Panel1.TabIndex = 2;
		// 
		// button2
		// 
		button2.Location = new Point(27, 839);
		button2.Margin = new Padding(3, 4, 3, 4);
		button2.Name = "button2";
		button2.Size = new Size(143, 31);
		button2.TabIndex = 41;
		button2.Text = "View Activities";
		button2.UseVisualStyleBackColor = true;
		// 
		// button1
		// 
		button1.Location = new Point(27, 800);
		button1.Margin = new Padding(3, 4, 3, 4);
		button1.Name = "button1";
		button1.Size = new Size(143, 31);
		button1.TabIndex = 40;
		button1.Text = "Reprint Ticket";
		button1.UseVisualStyleBackColor = true;
		button1.Click += Button1_Click;
		// 
		// Label11
		// 
		Label11.AutoSize = true;
		Label11.ForeColor = SystemColors.ActiveCaptionText;
		Label11.Location = new Point(41, 471);
		Label11.Margin = new Padding(5, 0, 5, 0);
		Label11.Name = "Label11";
		Label11.Size = new Size(76, 20);
		Label11.TabIndex = 17;
		Label11.Text = "Purchases:";
		// 
		// Label10
		// 
		Label10.AutoSize = true;
		Label10.ForeColor = SystemColors.ActiveCaptionText;
		Label10.Location = new Point(41, 435);
		Label10.Margin = new Padding(5, 0, 5, 0);
		Label10.Name = "Label10";
		Label10.Size = new Size(77, 20);
		Label10.TabIndex = 16;
		Label10.Text = "Returns In:";
		// 
		// Label9
		// 
		Label9.AutoSize = true;
		Label9.ForeColor = SystemColors.ActiveCaptionText;
		Label9.Location = new Point(41, 401);
		Label9.Margin = new Padding(5, 0, 5, 0);
		Label9.Name = "Label9";
		Label9.Size = new Size(46, 20);
		Label9.TabIndex = 15;
		Label9.Text = "Sales:";
		// 
		// Label8
		// 
		Label8.AutoSize = true;
		Label8.ForeColor = SystemColors.ActiveCaptionText;
		Label8.Location = new Point(17, 371);
		Label8.Margin = new Padding(5, 0, 5, 0);
		Label8.Name = "Label8";
		Label8.Size = new Size(155, 20);
		Label8.TabIndex = 14;
		Label8.Text = "Inventory Transactions";
		// 
		// DesignationLabel
		// 
		DesignationLabel.AutoSize = true;
		DesignationLabel.ForeColor = SystemColors.ActiveCaptionText;
		DesignationLabel.Location = new Point(130, 312);
		DesignationLabel.Margin = new Padding(5, 0, 5, 0);
		DesignationLabel.Name = "DesignationLabel";
		DesignationLabel.Size = new Size(89, 20);
		DesignationLabel.TabIndex = 13;
		DesignationLabel.Text = "Designation";
		// 
		// PrincipalIDLabel
		// 
		PrincipalIDLabel.AutoSize = true;
		PrincipalIDLabel.ForeColor = SystemColors.ActiveCaptionText;
		PrincipalIDLabel.Location = new Point(130, 273);
		PrincipalIDLabel.Margin = new Padding(5, 0, 5, 0);
		PrincipalIDLabel.Name = "PrincipalIDLabel";
		PrincipalIDLabel.Size = new Size(24, 20);
		PrincipalIDLabel.TabIndex = 12;
		PrincipalIDLabel.Text = "ID";
		// 
		// PrincipalNameLabel
		// 
		PrincipalNameLabel.AutoSize = true;
		PrincipalNameLabel.ForeColor = SystemColors.ActiveCaptionText;
		PrincipalNameLabel.Location = new Point(101, 233);
		PrincipalNameLabel.Margin = new Padding(5, 0, 5, 0);
		PrincipalNameLabel.Name = "PrincipalNameLabel";
		PrincipalNameLabel.Size = new Size(52, 20);
		PrincipalNameLabel.TabIndex = 11;
		PrincipalNameLabel.Text = "Name:";
		// 
		// Label7
		// 
		Label7.AutoSize = true;
		Label7.ForeColor = SystemColors.ActiveCaptionText;
		Label7.Location = new Point(41, 273);
		Label7.Margin = new Padding(5, 0, 5, 0);
		Label7.Name = "Label7";
		Label7.Size = new Size(85, 20);
		Label7.TabIndex = 10;
		Label7.Text = "ID Number:";
		// 
		// Label6
		// 
		Label6.AutoSize = true;
		Label6.ForeColor = SystemColors.ActiveCaptionText;
		Label6.Location = new Point(41, 312);
		Label6.Margin = new Padding(5, 0, 5, 0);
		Label6.Name = "Label6";
		Label6.Size = new Size(92, 20);
		Label6.TabIndex = 9;
		Label6.Text = "Designation:";
		// 
		// Label5
		// 
		Label5.AutoSize = true;
		Label5.ForeColor = SystemColors.ActiveCaptionText;
		Label5.Location = new Point(41, 233);
		Label5.Margin = new Padding(5, 0, 5, 0);
		Label5.Name = "Label5";
		Label5.Size = new Size(52, 20);
		Label5.TabIndex = 8;
		Label5.Text = "Name:";
		// 
		// Label4
		// 
		Label4.AutoSize = true;
		Label4.ForeColor = SystemColors.ActiveCaptionText;
		Label4.Location = new Point(17, 200);
		Label4.Margin = new Padding(5, 0, 5, 0);
		Label4.Name = "Label4";
		Label4.Size = new Size(66, 20);
		Label4.TabIndex = 7;
		Label4.Text = "Principal";
		// 
		// TimeClosedLabel
		// 
		TimeClosedLabel.AutoSize = true;
		TimeClosedLabel.ForeColor = SystemColors.ActiveCaptionText;
		TimeClosedLabel.Location = new Point(119, 153);
		TimeClosedLabel.Margin = new Padding(5, 0, 5, 0);
		TimeClosedLabel.Name = "TimeClosedLabel";
		TimeClosedLabel.Size = new Size(94, 20);
		TimeClosedLabel.TabIndex = 6;
		TimeClosedLabel.Text = "Time Closed:";
		// 
		// Label2
		// 
		Label2.AutoSize = true;
		Label2.ForeColor = SystemColors.ActiveCaptionText;
		Label2.Location = new Point(17, 153);
		Label2.Margin = new Padding(5, 0, 5, 0);
		Label2.Name = "Label2";
		Label2.Size = new Size(94, 20);
		Label2.TabIndex = 5;
		Label2.Text = "Time Closed:";
		// 
		// TimeStartedLabel
		// 
		TimeStartedLabel.AutoSize = true;
		TimeStartedLabel.ForeColor = SystemColors.ActiveCaptionText;
		TimeStartedLabel.Location = new Point(119, 101);
		TimeStartedLabel.Margin = new Padding(5, 0, 5, 0);
		TimeStartedLabel.Name = "TimeStartedLabel";
		TimeStartedLabel.Size = new Size(94, 20);
		TimeStartedLabel.TabIndex = 4;
		TimeStartedLabel.Text = "Time Started";
		// 
		// Label3
		// 
		Label3.AutoSize = true;
		Label3.ForeColor = SystemColors.ActiveCaptionText;
		Label3.Location = new Point(17, 101);
		Label3.Margin = new Padding(5, 0, 5, 0);
		Label3.Name = "Label3";
		Label3.Size = new Size(102, 20);
		Label3.TabIndex = 3;
		Label3.Text = "Time Opened:";
		// 
		// StatusLabel
		// 
		StatusLabel.AutoSize = true;
		StatusLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		StatusLabel.ForeColor = SystemColors.ActiveCaptionText;
		StatusLabel.Location = new Point(79, 56);
		StatusLabel.Margin = new Padding(5, 0, 5, 0);
		StatusLabel.Name = "StatusLabel";
		StatusLabel.Size = new Size(47, 17);
		StatusLabel.TabIndex = 2;
		StatusLabel.Text = "Open";
		// 
		// Label1
		// 
		Label1.AutoSize = true;
		Label1.ForeColor = SystemColors.ActiveCaptionText;
		Label1.Location = new Point(17, 56);
		Label1.Margin = new Padding(5, 0, 5, 0);
		Label1.Name = "Label1";
		Label1.Size = new Size(52, 20);
		Label1.TabIndex = 1;
		Label1.Text = "Status:";
		// 
		// IDLabel
		// 
		IDLabel.AutoSize = true;
		IDLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		IDLabel.ForeColor = SystemColors.ActiveCaptionText;
		IDLabel.Location = new Point(17, 17);
		IDLabel.Margin = new Padding(5, 0, 5, 0);
		IDLabel.Name = "IDLabel";
		IDLabel.Size = new Size(85, 17);
		IDLabel.TabIndex = 0;
		IDLabel.Text = "Session ID";
		// 
		// SessionsPage
		// 
		AutoScaleDimensions = new SizeF(8f, 20f);
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(TableLayoutPanel1);
		Margin = new Padding(3, 4, 3, 4);
		Name = "SessionsPage";
		Size = new Size(933, 939);
		ContextMenuStrip1.ResumeLayout(false);
		TableLayoutPanel1.ResumeLayout(false);
		((ISupportInitialize)DGVOpenSessions).EndInit();
		Panel1.ResumeLayout(false);
		Panel1.PerformLayout();
		ResumeLayout(false);
	}
}
