/*
 * Lists the company's application users in a read-only grid and opens tool windows to create,
 * edit, re-role or reset the password of a selected user. The constructor binds the grid once to
 * the cached user repository. ReloadDataAsync later refreshes that same repository for
 * App.Settings.CompanyId instead of rebinding the grid. Each row action reads the first selected
 * row's bound ApplicationUser and returns early when nothing is selected. The editor and role
 * windows are shown non-modally, so the page stays usable while they are open.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using ZaldeTro.Dranerel.Transactions;
using Image = System.Drawing.Image;
using MelveRo.Controls;
using MelveRo.DataAccess;
using MelveRo.NonUI_Classes;
using DataTable = System.Data.DataTable;

namespace MelveRo.Pages;

public class UsersAndSecurityPage : IFensatixPage
{
    public override event PropertyChangedEventHandler PropertyChanged;
    private IContainer components;
    internal TableLayoutPanel TableLayoutPanel1;
    internal DataGridView DGVUsers;
    private ToolStrip toolStrip1;
    private ToolStripButton toolStripButton6;
    internal ContextMenuStrip ContextMenuStrip1;
    internal ToolStripMenuItem ViewMenuItem;
    internal ToolStripMenuItem PrintHistoryMenuItem;
    internal ToolStripMenuItem EditMenuItem;
    internal ToolStripMenuItem DeleteMenuItem;
    private ToolStripMenuItem exportHistoryToolStripMenuItem;
    private DataGridViewTextBoxColumn NameColumn;
    private DataGridViewTextBoxColumn DesignationColumn;
    private DataGridViewTextBoxColumn InactiveColumn;
    private ToolStripMenuItem ReassignRolesToolStripMenuItem;
    private ToolStripMenuItem resetPasswordToolStripMenuItem;

    public UsersAndSecurityPage()
    {
        InitializeComponent();
        // With column generation off, only the three designer columns (Name, Designation,
        // Isinactive) appear, whatever other properties the bound users carry.
        DGVUsers.AutoGenerateColumns = false;
        DGVUsers.DataSource = App.Get<CachedApplicationUserRepository>().All;
    }

    private void UsersAndSecurityPage_Load(object sender, EventArgs e)
    {
        // A page with no parent at load time gets a CornflowerBlue grid; otherwise the grid takes
        // the parent's background colour.
        DGVUsers.BackgroundColor = Parent == null ? Color.CornflowerBlue : Parent.BackColor;
    }

    private void toolStripButton6_Click(object sender, EventArgs e)
    {
        // Passing null opens the editor for a new user, whereas EditMenuItem_Click passes an
        // existing one.
        var userControl = new NewApplicationUserControl(null)
        {
            Location = new Point(0, 0)
        };

        var userAction = new Form
        {
            Height = userControl.Height + 25,
            Width = userControl.Width,
            Text = "New Application User"
        };

        userAction.Controls.Add(userControl);
        userAction.Show();
    }

    private void EditMenuItem_Click(object sender, EventArgs e)
    {
        // Get the selected row's data bound item
        if (DGVUsers.SelectedRows.Count == 0) return;
        // The editor gets a shallow copy of this user to work on, and the grid's own object
        // through UserCopy.
        var selectedUser = (ApplicationUser)DGVUsers.SelectedRows[0].DataBoundItem;

        // Create the user control with the selected user
        var userControl = new NewApplicationUserControl(selectedUser.ShallowCopy())
        {
            Location = new Point(0, 0),
            UserCopy = selectedUser // Store original user for reference
        };

        // Create and show the form
        var userAction = new Form
        {
            Height = userControl.Height + 25,
            Width = userControl.Width,
            Text = "New Application User"
        };
        userAction.Controls.Add(userControl);
        userAction.Show();
    }

    private void ReassignRolesToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (DGVUsers.SelectedRows.Count == 0) return;
        // Unlike the edit action, the role editor receives the grid's bound object itself, not a
        // copy.
        var userControl = new UserRolesControl((ApplicationUser)DGVUsers.SelectedRows[0].DataBoundItem)
        {
            Location = new Point(0, 0)
        };

        var userAction = new System.Windows.Forms.Form
        {
            Height = userControl.Height + 25,
            Width = userControl.Width,
            Text = "Set User Roles"
        };

        userAction.Controls.Add(userControl);
        userAction.Show();
    }

    private async void ResetPasswordToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // With FullRowSelect, SelectedRows holds whole rows.
        if (DGVUsers.SelectedRows.Count == 0) return;
        var selectedUser = (ApplicationUser)DGVUsers.SelectedRows[0].DataBoundItem;

        // The selected user is passed as a DTO, and the reply's Response text is shown to the
        // operator as the new password.
        var response = await App.Get<IApplicationUserRepository>().ResetPassCodeAsync(DtoBridge.ToDto(selectedUser));

        var msg = $"New Password is {response.Response}";
        MessageBox.Show(msg, @"Galrirex Says:");
    }

    public override async Task ReloadDataAsync()
    {
        // A reload requested while one is running is dropped, not queued. The finally block clears
        // IsBusy even when the refresh throws, so one failed refresh does not block later reloads.
        if (IsBusy) return; //Ensure only one task runs at a time

        IsBusy = true;
        try
        {
            await App.Get<CachedApplicationUserRepository>().RefreshAsync(App.Settings.CompanyId);
        }
        finally
        {
            IsBusy = false;
        }
    }

    protected override bool SetProperty<T>(T value, ref T storage, string propertyName)
    {
        // An equal value leaves storage untouched, raises no PropertyChanged and returns false, so
        // listeners hear only real changes.
        if (Equals(storage, value))
        {
            return false;
        }

        storage = value;
        NotifyPropertyChanged(propertyName);
        return true;
    }

    protected override void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected override void Dispose(bool disposing)
    {
        // The context menu was created with components as its container, so disposing components
        // also releases the menu.
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new Container();
        TableLayoutPanel1 = new TableLayoutPanel();
        DGVUsers = new DataGridView();
        NameColumn = new DataGridViewTextBoxColumn();
        DesignationColumn = new DataGridViewTextBoxColumn();
        InactiveColumn = new DataGridViewTextBoxColumn();
        ContextMenuStrip1 = new ContextMenuStrip(components);
        ViewMenuItem = new ToolStripMenuItem();
        PrintHistoryMenuItem = new ToolStripMenuItem();
        EditMenuItem = new ToolStripMenuItem();
        DeleteMenuItem = new ToolStripMenuItem();
        exportHistoryToolStripMenuItem = new ToolStripMenuItem();
        ReassignRolesToolStripMenuItem = new ToolStripMenuItem();
        resetPasswordToolStripMenuItem = new ToolStripMenuItem();
        toolStrip1 = new ToolStrip();
        toolStripButton6 = new ToolStripButton();
        SuspendLayout();
        TableLayoutPanel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)DGVUsers).BeginInit();
        //
        // TableLayoutPanel1
        //
        TableLayoutPanel1.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
        TableLayoutPanel1.ColumnCount = 1;
        TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        TableLayoutPanel1.Controls.Add(DGVUsers, 0, 0);
        TableLayoutPanel1.Location = new System.Drawing.Point(8, 84);
        TableLayoutPanel1.Size = new System.Drawing.Size(793, 385);
        //
        // DGVUsers
        //
        DGVUsers.AllowUserToAddRows = false;
        DGVUsers.AllowUserToDeleteRows = false;
        DGVUsers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        DGVUsers.BorderStyle = BorderStyle.None;
        DGVUsers.Columns.AddRange(new DataGridViewColumn[] { NameColumn, DesignationColumn, InactiveColumn });
        DGVUsers.ContextMenuStrip = ContextMenuStrip1;
        DGVUsers.Dock = DockStyle.Fill;
        DGVUsers.ReadOnly = true;
        DGVUsers.RowHeadersVisible = false;
        DGVUsers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        //
        // NameColumn
        //
        NameColumn.DataPropertyName = "Name";
        NameColumn.HeaderText = "Name";
        NameColumn.FillWeight = 200F;
        //
        // DesignationColumn
        //
        DesignationColumn.DataPropertyName = "Designation";
        DesignationColumn.HeaderText = "Designation";
        //
        // InactiveColumn
        //
        InactiveColumn.DataPropertyName = "Isinactive";
        InactiveColumn.HeaderText = "Inactive";
        InactiveColumn.FillWeight = 50F;
        //
        // ViewMenuItem
        //
        ViewMenuItem.Text = "View";
        //
        // PrintHistoryMenuItem
        //
        PrintHistoryMenuItem.Text = "Print History";
        //
        // EditMenuItem
        //
        EditMenuItem.Text = "Edit Basic Info";
        EditMenuItem.Click += EditMenuItem_Click;
        //
        // DeleteMenuItem
        //
        DeleteMenuItem.Text = "Delete";
        //
        // exportHistoryToolStripMenuItem
        //
        exportHistoryToolStripMenuItem.Text = "Export History";
        //
        // ReassignRolesToolStripMenuItem
        //
        ReassignRolesToolStripMenuItem.Text = "Reassign Roles";
        ReassignRolesToolStripMenuItem.Click += ReassignRolesToolStripMenuItem_Click;
        //
        // resetPasswordToolStripMenuItem
        //
        resetPasswordToolStripMenuItem.Text = "Reset Password";
        resetPasswordToolStripMenuItem.Click += ResetPasswordToolStripMenuItem_Click;
        //
        // ContextMenuStrip1
        //
        ContextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                                                                ViewMenuItem,
                                                                PrintHistoryMenuItem,
                                                                EditMenuItem,
                                                                DeleteMenuItem,
                                                                exportHistoryToolStripMenuItem,
                                                                ReassignRolesToolStripMenuItem,
                                                                resetPasswordToolStripMenuItem});
        //
        // toolStrip1
        //
        toolStrip1.Items.Add(toolStripButton6);
        toolStrip1.Location = new System.Drawing.Point(0, 0);
        toolStrip1.Padding = new Padding(0, 26, 1, 0);
        toolStrip1.Size = new System.Drawing.Size(816, 49);
        //
        // toolStripButton6
        //
        toolStripButton6.DisplayStyle = ToolStripItemDisplayStyle.Image;
        toolStripButton6.Image = Properties.Resources.Add_16x;
        toolStripButton6.Text = "New user";
        toolStripButton6.Click += toolStripButton6_Click;
        //
        // UsersAndSecurityPage
        //
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(toolStrip1);
        Controls.Add(TableLayoutPanel1);
        Name = "UsersAndSecurityPage";
        Size = new System.Drawing.Size(816, 489);
        Load += UsersAndSecurityPage_Load;
        TableLayoutPanel1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)DGVUsers).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
