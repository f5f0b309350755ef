/*
 * Lets a user pick which figures of an activity session go on a printed closing ticket, then
 * prints the ticket and closes the session. The constructor works out combined totals, builds the
 * detail lines and ticks the default boxes. Each box's CheckedChanged handler adds or removes one
 * named TicketSummaryLine in the balances or totals list. PrintDocument1_PrintPage later reads
 * those lists and draws each non-empty one as a section. Button1 prints and then closes the
 * session through the repository, Button3 closes it without printing, and Button2 only closes the
 * hosting form.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Application;
using ZaldeTro.Dranerel.Service;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using MelveRo.DataAccess;
using DataColumn = System.Data.DataColumn;
using DataGridView = System.Windows.Forms.DataGridView;
using DataGridViewCellEventArgs = System.Windows.Forms.DataGridViewCellEventArgs;
using DataRow = System.Data.DataRow;
using DataTable = System.Data.DataTable;
using DialogResult = System.Windows.Forms.DialogResult;
using Font = System.Drawing.Font;

namespace MelveRo.Controls;

/// <summary>
/// The ticket's content lives in the three lists and the detail array below, which the handlers
/// fill and the print routine reads.
/// </summary>
public class SessionCloseControl: UserControl
{
  /// <summary>
  /// This is the session being closed. Handlers read its figures, the close buttons pass it to the
  /// repository, and Button1 compares its ID with the current session's ID.
  /// </summary>
  private ActivitySession Session { get; set; }
  /// <summary>
  /// These are the sums of the cash and bank parts. For example, cash payments of 120 and bank
  /// payments of 80 give 200 on the Total Payments line.
  /// </summary>
  private readonly decimal totPayments;
  private readonly decimal totReceipts;
  private readonly decimal totExpenses;

  /// <summary>
  /// These are read from App.Settings when the control is built, and are centred under the company
  /// name at print time.
  /// </summary>
  private readonly string[] headers = {App.Settings.CompanyAddress, App.Settings.CompanyPhone };
  /// <summary>
  /// The constructor appends three entries to this array, and each is printed left-aligned in the
  /// order it was added.
  /// </summary>
  private readonly string[] principalDetails = Array.Empty<string>();

  /// <summary>
  /// Each list holds the lines of one ticket section, in the order they were added. LineName is the
  /// key a handler uses to find its line again, so a name appears at most once per list.
  /// </summary>
  private readonly List<TicketSummaryLine> balances = new();
  private readonly List<TicketSummaryLine> totals = new();
  private readonly List<TicketSummaryLine> summaries = new();


  public SessionCloseControl(ActivitySession session)
  {
    // InitializeComponent does not create PrintDocument1, so it is made here, before its PrintPage
    // handler is attached.
    PrintDocument1 = new System.Drawing.Printing.PrintDocument();
    // This must run before the wiring below, because it creates the check boxes and buttons that
    // the handlers are attached to.
    InitializeComponent();

    // Handlers are attached before the boxes are ticked below, so each default tick already adds
    // its line to the lists.
    PrintDocument1.PrintPage += PrintDocument1_PrintPage;

    TotalSalesCheckBox.CheckedChanged += TotalSalesCheckBox_CheckedChanged;
    TotalReturnsCheckBox.CheckedChanged += TotalReturnsCheckBox_CheckedChanged;
    TotalReceiptsCheckBox.CheckedChanged += TotalReceiptsCheckBox_CheckedChanged;
    TotalPaymentsCheckBox.CheckedChanged += TotalPaymentsCheckBox_CheckedChanged;
    TotalPurchasesCheckBox.CheckedChanged += TotalPurchasesCheckBox_CheckedChanged;
    TotalCashTransfersCheckBox.CheckedChanged += TotalCashTransfersCheckBox_CheckedChanged;
    TotalBankTransfersCheckBox.CheckedChanged += TotalBankTransfersCheckBox_CheckedChanged;
    TotalExpensesCheckBox.CheckedChanged += TotalExpensesCheckBox_CheckedChanged;
    TotalCreditsCheckBox.CheckedChanged += TotalCreditsCheckBox_CheckedChanged;
    CashBalanceCheckBox.CheckedChanged += CashAtHandBalanceCheckBox_CheckedChanged;
    BankBalanceCheckBox.CheckedChanged += BankBalanceCheckBox_CheckedChanged;
    TotalWalletChargesCheckBox.CheckedChanged += TotalWalletChargesCheckBox_CheckedChanged;
    Button1.Click += Button1_Click;
    Button2.Click += Button2_Click;
    // button4 is wired inside InitializeComponent rather than here.
    Button3.Click += Button3_Click;

    // Session must be set before any box is ticked, because the handlers read it.
    Session = session;
    // These totals are worked out once here. Later changes to the session do not show on the
    // ticket.
    totPayments = session.TotalCashPayments + session.TotalBankPayments;
    totReceipts = session.TotalCashReceipts + session.TotalBankReceipts;
    totExpenses = session.BankExpenses + session.CashExpenses;
    // Append yields a new sequence, and ToArray rebuilds the array each time. principalDetails
    // therefore ends up with exactly these three entries, in this order.
    principalDetails = principalDetails.Append($"Principal: {session.HostUser.Name}").ToArray();
    principalDetails = principalDetails.Append($"Session ID: {Session.ID}").ToArray();
    // The ticket time is fixed when the control is built, not when the page is printed.
    principalDetails = principalDetails.Append("Ticket Time: " + DateTime.Now).ToArray();

    // The lists are new from their field initializers, so these calls find nothing to remove.
    // Lines come only from the ticks that follow.
    totals.Clear();
    balances.Clear();
    summaries.Clear();

    // Setting Checked raises CheckedChanged only when the value changes. Each default tick
    // therefore adds its line exactly once.
    TotalSalesCheckBox.Checked = true;
    // By default, Balances gets Cash, Bank and then Total Balance, and Totals gets Sales, Returns
    // and then Wallet Charges, in tick order.
    TotalReturnsCheckBox.Checked = true;
    CashBalanceCheckBox.Checked = true;
    BankBalanceCheckBox.Checked = true;
    TotalWalletChargesCheckBox.Checked = true;
    // This is added after the cash and bank balance ticks, so Total Balance prints last under
    // Balances.
    balances.Add(new TicketSummaryLine("TotalBalance", "Total Balance:", Session.CashBalance));
  }

  /// <summary>
  /// The value is read from Session at tick time. Unticking and re-ticking re-reads it and moves
  /// the line to the end of totals.
  /// </summary>
  private void TotalWalletChargesCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(TotalWalletChargesCheckBox.Checked) {
      totals.Add(new TicketSummaryLine("TotalWalletCharges", "Total Wallet Charges:", Session.TotalWalletSales));
      return;
    }

    // First throws if no line has this name. Lines are only added by a tick and removed by an
    // untick, so each untick finds exactly the one line its tick added.
    totals.Remove(totals.Where(itm => itm.LineName == "TotalWalletCharges").First());
    }

  /// <summary>
  /// Lines print in the order their boxes were ticked, not in the order the boxes appear on screen.
  /// </summary>
  private void PrintDocument1_PrintPage(object sender, PrintPageEventArgs e)
  {
    MelveRo.NonUI_Classes.PrinterPage.UseHundredthsOfAnInch(sender, e);
    // Only Top and Left are read below: Top sets the first row, and Left adds to the 20-unit
    // indent, so detail lines start at x = 30. HasMorePages is never set, so the document ends
    // after this one page.
    Margins margins = new() {Left = 10, Top = 30, Bottom = 30, Right = 10};

    // This is the running y position. Each drawn row moves it down by the measured height of its
    // text, or by a fixed gap.
    int stRowPointY = margins.Top;

    Font normalFont = new("Microsoft YaHei", 12, FontStyle.Bold);
    Font bodyFont = new("Microsoft Sans Serif", 10);
    Font boldFont = new("Rockwell Extra Bold", 12, FontStyle.Bold);

    // The text is centred in a 283-wide band. For example, text 183 wide is drawn at x = (283 -
    // 183) / 2 = 50.
    e.Graphics?.DrawString(App.Settings.CompanyName, normalFont, Brushes.Black,(283 - TextRenderer.MeasureText(App.Settings.CompanyName, normalFont).Width) / 2f,stRowPointY);

    // The first header row starts directly below the company name.
    stRowPointY += TextRenderer.MeasureText(App.Settings.CompanyName, normalFont).Height;

    for (int ctr = 0; ctr <= headers.Length-1; ctr++)
    {
      // Blank header entries are skipped and take no vertical space.
      if(String.IsNullOrWhiteSpace(headers[ctr])) continue;
      e.Graphics?.DrawString(headers[ctr], bodyFont, Brushes.Black,(283 - TextRenderer.MeasureText(headers[ctr], bodyFont).Width) / 2f,stRowPointY);
      stRowPointY += TextRenderer.MeasureText(headers[ctr], bodyFont).Height;

    }

    e.Graphics?.DrawString("CLOSING TICKET", boldFont, Brushes.Black,(283 - TextRenderer.MeasureText( "CLOSING TICKET", boldFont).Width) / 2f,stRowPointY);

    // The cursor moves by the height of the company name in normalFont, not of the heading itself.
    // Each section heading below uses the same step.
    stRowPointY += TextRenderer.MeasureText(App.Settings.CompanyName, normalFont).Height;

    // This adds a fixed 15-unit gap before the detail lines.
    stRowPointY += 15;

    for (int ctr = 0; ctr <= principalDetails.Length - 1; ctr++)
    {
      // The detail lines are left-aligned at x = 20 + 10 = 30, not centred.
      e.Graphics?.DrawString(principalDetails[ctr], bodyFont, Brushes.Black, 20 + margins.Left, stRowPointY);
      stRowPointY += TextRenderer.MeasureText(principalDetails[ctr], bodyFont).Height;
    }

    // A section with no lines is left out entirely, heading included.
    if(balances.Count > 0)
    {
      // Each section starts 15 units below whatever was drawn before it.
      stRowPointY += 15;
      e.Graphics?.DrawString("Balances", boldFont, Brushes.Black,(283 - TextRenderer.MeasureText( "Balances", boldFont).Width) / 2f,stRowPointY);
      stRowPointY += TextRenderer.MeasureText(App.Settings.CompanyName, normalFont).Height;

      for(int ctr = 0; ctr <= balances.Count - 1; ctr++)
      {
        // The label ends in a colon with no space, and Strings.FormatNumber with its defaults
        // follows the regional settings. For example, "Total Sales:" and 1250 print as "Total
        // Sales:1,250.00" under US settings.
        e.Graphics?.DrawString(balances[ctr].LineLabel + Strings.FormatNumber(balances[ctr].LineValue), bodyFont, Brushes.Black, 20 + margins.Left, stRowPointY);
        // The row height is measured on LineName, not on the printed label and value.
        stRowPointY += TextRenderer.MeasureText(balances[ctr].LineName, bodyFont).Height;
      }
    }
    if(totals.Count > 0)
    {
      stRowPointY += 15;
      e.Graphics?.DrawString("Totals", boldFont, Brushes.Black,(283 - TextRenderer.MeasureText( "Totals", boldFont).Width) / 2f,stRowPointY);
      stRowPointY += TextRenderer.MeasureText(App.Settings.CompanyName, normalFont).Height;

      for(int ctr = 0; ctr <= totals.Count - 1; ctr++)
      {
        e.Graphics?.DrawString(totals[ctr].LineLabel + Strings.FormatNumber(totals[ctr].LineValue), bodyFont, Brushes.Black,20 + margins.Left, stRowPointY);
        stRowPointY += TextRenderer.MeasureText(totals[ctr].LineName, bodyFont).Height;
      }
    }
    if(summaries.Count > 0)
    {
      stRowPointY += 15;
      e.Graphics?.DrawString("Summaries", boldFont, Brushes.Black,(283 - TextRenderer.MeasureText( "Summaries", boldFont).Width) / 2f,stRowPointY);
      stRowPointY += TextRenderer.MeasureText(App.Settings.CompanyName, normalFont).Height;

      for(int ctr = 0; ctr <= summaries.Count - 1; ctr++)
      {
        e.Graphics?.DrawString(summaries[ctr].LineLabel + Strings.FormatNumber(summaries[ctr].LineValue), bodyFont, Brushes.Black,20 + margins.Left, stRowPointY);
        stRowPointY += TextRenderer.MeasureText(summaries[ctr].LineName, bodyFont).Height;
      }
    }

    // This leaves a fixed 100-unit gap after the last section before the closing rule.
    stRowPointY += 100;

    Pen linePen = new(Color.Black, 3);
    // This draws a rule 3 units thick from x 20 to x 150 at the current row.
    e.Graphics?.DrawLine(linePen, 20, stRowPointY, 150, stRowPointY);
    stRowPointY += 20;

    Font footerFont = new("Microsoft Sans Serif", 8);
    // The footer is drawn 20 units below the rule, in a smaller font.
    e.Graphics?.DrawString("end of page", footerFont, Brushes.Black, 10, stRowPointY);

  }

  /// <summary>
  /// The total is read from Session when the box is ticked, so the printed value is the one current
  /// at the last tick.
  /// </summary>
  private void TotalSalesCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(TotalSalesCheckBox.Checked)
    {
      totals.Add(new TicketSummaryLine("TotalSales", "Total Sales:", Session.TotalSales));
      return;
    }

    // Where rhs is the line this box's tick put in totals, removing it leaves the other lines in
    // their order.
    totals.Remove(totals.Where(itm => itm.LineName == "TotalSales").First());
  }

  private void TotalReturnsCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(TotalReturnsCheckBox.Checked)
    {
      totals.Add(new TicketSummaryLine("TotalReturns", "Total Returns:", Session.TotalReturns));
      return;
    }

    totals.Remove(totals.Where(itm => itm.LineName == "TotalReturns").First());

  }

  /// <summary>
  /// This uses the receipt sum fixed in the constructor, unlike the lines read from Session at tick
  /// time.
  /// </summary>
  private void TotalReceiptsCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(TotalReceiptsCheckBox.Checked)
    {
      totals.Add(new TicketSummaryLine("TotalReceipts", "Total Receipts:", totReceipts));
      return;
    }

    totals.Remove(totals.Where(itm => itm.LineName == "TotalReceipts").First());
  }

  private void TotalPaymentsCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(TotalPaymentsCheckBox.Checked)
    {
      totals.Add(new TicketSummaryLine("TotalPayments", "Total Payments:", totPayments));
      return;
    }

    totals.Remove(totals.Where(itm => itm.LineName == "TotalPayments").First());
  }

  private void TotalPurchasesCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(TotalPurchasesCheckBox.Checked)
    {
      totals.Add(new TicketSummaryLine("TotalPurchases", "Total Purchases:", Session.TotalPurchases));
      return;
    }

    totals.Remove(totals.Where(itm => itm.LineName == "TotalPurchases").First());
  }

  private void TotalCashTransfersCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(TotalCashTransfersCheckBox.Checked)
    {
      // The printed label reads "Cash to Bank Transfers:", while the box itself says "Total Cash
      // Transfers".
      totals.Add(new TicketSummaryLine("TotalCashTransfers", "Cash to Bank Transfers:", Session.TotalCashTransfer));
      return;
    }

    totals.Remove(totals.Where(itm => itm.LineName == "TotalCashTransfers").First());

  }

  private void TotalBankTransfersCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(TotalBankTransfersCheckBox.Checked)
    {
      totals.Add(new TicketSummaryLine("TotalBankTransfers", "Bank to Cash Transfers:", Session.TotalBankTransfer));
      return;
    }

    totals.Remove(totals.Where(itm => itm.LineName == "TotalBankTransfers").First());

  }

  private void TotalExpensesCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(TotalExpensesCheckBox.Checked)
    {
      totals.Add(new TicketSummaryLine("TotalExpenses", "Total Expenses:", totExpenses));
      return;
    }

    totals.Remove(totals.Where(itm => itm.LineName == "TotalExpenses").First());

  }

  private void TotalCreditsCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(TotalCreditsCheckBox.Checked)
    {
      totals.Add(new TicketSummaryLine("TotalCredits", "Total Credits:", Session.TotalCredits));
      return;
    }

    totals.Remove(totals.Where(itm => itm.LineName == "TotalCredits").First());

  }


  /// <summary>
  /// This handler writes to balances, not totals, so the line prints under the Balances heading.
  /// </summary>
  private void CashAtHandBalanceCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(CashBalanceCheckBox.Checked)
    {
      balances.Add(new TicketSummaryLine("CashAtHandBalance", "Cash Balance:", Session.CashAtHandBalance));
      return;

    }

    balances.Remove(balances.Where(itm => itm.LineName == "CashAtHandBalance").First());
  }

  private void BankBalanceCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(BankBalanceCheckBox.Checked)
    {
      // The Bank Balance line takes its value from Session.CashAtBankBalance.
      balances.Add(new TicketSummaryLine("BankBalance", "Bank Balance:", Session.CashAtBankBalance));
      return;

    }

    balances.Remove(balances.Where(itm => itm.LineName == "BankBalance").First());
  }

  /// <summary>
  /// When nothing is selected, the session is closed and the app always restarts, with no print
  /// dialog.
  /// </summary>
  private async void Button1_Click(object sender, EventArgs e)
  {
    // 0_0 is zero written with a digit separator. The non-short-circuit & evaluates all three
    // counts, and the branch runs only when every list is empty.
    if(balances.Count == 0_0 & summaries.Count == 0_0 & totals.Count == 0_0)
    {
      // The session goes to the repository as a DTO built by DtoBridge, and the close is awaited
      // before the restart.
      await App.Get<IActivitySessionRepository>().CloseAsync(DtoBridge.ToDto(Session));
      Application.Restart();

      return;
    }

    // Closing goes ahead even if the print dialog was cancelled and nothing printed.
    PrintTicket();
    // Print runs synchronously inside PrintTicket, so the close starts only after printing has
    // finished or the dialog was dismissed.
    await App.Get<IActivitySessionRepository>().CloseAsync(DtoBridge.ToDto(Session));

    // After printing, the app restarts only when the closed session is the current one.
    if(Session.ID == ActivitySession.CurrentSession.ID) Application.Restart();
  }

  /// <summary>
  /// This is created in the constructor, and its PrintPage event draws the whole ticket.
  /// </summary>
  internal PrintDocument PrintDocument1;
  public void PrintTicket()
  {
    // If the dialog is cancelled, nothing is printed and the printer settings stay as they were.
    if(PrintDialog1.ShowDialog() == DialogResult.OK)
    {
      // The settings chosen in the dialog are copied across first, so the ticket goes to the
      // printer the user picked.
      PrintDocument1.PrinterSettings = PrintDialog1.PrinterSettings;
      // Print raises PrintPage, which lays out the ticket from the lists as they stand at this
      // moment.
      PrintDocument1.Print();
    }
  }

  /// <summary>
  /// Only the hosting form is closed, and the session is left open.
  /// </summary>
  private void Button2_Click(object sender, EventArgs e)
  {
    // This needs the control to be hosted on a form, because ParentForm is the form that contains
    // it.
    ParentForm.Close();
  }

  /// <summary>
  /// Closes the session and always restarts, whether or not this is the current session.
  /// </summary>
  private async void Button3_Click(object sender, EventArgs e)
  {
    // Unlike Button1, this path never opens the print dialog.
    await App.Get<IActivitySessionRepository>().CloseAsync(DtoBridge.ToDto(Session));
    Application.Restart();
  }

  /// <summary>
  /// The lodgement form is shown modeless, so this screen stays usable while it is open.
  /// </summary>
  private  void button4_Click(object sender, EventArgs e)
  {
    // The new transfer control fills a plain form created just for it.
    var lodgementControl = new NewCashTransferControl();
    lodgementControl.Dock = DockStyle.Fill;

    var lodgementForm = new Form();
    lodgementForm.Height = lodgementControl.Height + 25; // adding title bar height
    lodgementForm.Width = lodgementControl.Width;
    lodgementForm.Text = "New Cash Lodgement";
    lodgementForm.StartPosition = FormStartPosition.CenterParent; // position form to center of the parent


    // When the lodgement control is removed from its form, the form closes itself.
    lodgementForm.ControlRemoved += (b, d) =>
      {
        lodgementForm.Close();
      };

    lodgementForm.Controls.Add(lodgementControl);
    lodgementForm.Show();
  }

  /// <summary>
  /// InitializeComponent never assigns this, so Dispose skips it. The base UserControl disposes the
  /// child controls.
  /// </summary>
  private IContainer components;
  internal PrintDialog PrintDialog1;
  internal Button Button3;
  internal CheckBox CashBalanceCheckBox;
  internal CheckBox BankBalanceCheckBox;
  internal Button Button2;
  internal Button Button1;
  internal Label Label3;
  internal Label Label2;
  internal CheckBox SalesByHourCheckBox;
  internal CheckBox SalesByGroupCheckBox;
  internal Label Label1;
  internal CheckBox TotalBankTransfersCheckBox;
  internal CheckBox TotalExpensesCheckBox;
  internal CheckBox TotalCreditsCheckBox;
  internal CheckBox TotalCashTransfersCheckBox;
  internal CheckBox TotalPurchasesCheckBox;
  internal CheckBox TotalPaymentsCheckBox;
  internal CheckBox TotalReceiptsCheckBox;
  internal CheckBox TotalReturnsCheckBox;
  internal CheckBox TotalSalesCheckBox;
  internal Button button4;
  internal CheckBox TotalWalletChargesCheckBox;

  /// <summary>
  /// Only components is disposed here, and base.Dispose runs in every case.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if(disposing && components != null)
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  /// <summary>
  /// This creates every child control, sets its text, size and position, and adds it to Controls
  /// between SuspendLayout and ResumeLayout, so layout runs once. Every check box starts unticked,
  /// which is why the constructor's ticks raise CheckedChanged.
  /// </summary>
  private void InitializeComponent()
  {
    PrintDialog1 = new PrintDialog();
    Button3 = new Button();
    CashBalanceCheckBox = new CheckBox();
    BankBalanceCheckBox = new CheckBox();
    Button2 = new Button();
    Button1 = new Button();
    Label3 = new Label();
    Label2 = new Label();
    SalesByHourCheckBox = new CheckBox();
    SalesByGroupCheckBox = new CheckBox();
    Label1 = new Label();
    TotalBankTransfersCheckBox = new CheckBox();
    TotalExpensesCheckBox = new CheckBox();
    TotalCreditsCheckBox = new CheckBox();
    TotalCashTransfersCheckBox = new CheckBox();
    TotalPurchasesCheckBox = new CheckBox();
    TotalPaymentsCheckBox = new CheckBox();
    TotalReceiptsCheckBox = new CheckBox();
    TotalReturnsCheckBox = new CheckBox();
    TotalSalesCheckBox = new CheckBox();
    button4 = new Button();
    TotalWalletChargesCheckBox = new CheckBox();
    SuspendLayout();
    //
    // PrintDialog1
    //
    PrintDialog1.AllowSomePages = true;
    PrintDialog1.UseEXDialog = true;
    //
    // Button3
    //
    Button3.ForeColor = Color.FromArgb(0, 192, 0);
    Button3.Location = new Point(83, 500);
    Button3.Name = "Button3";
    Button3.Size = new Size(239, 23);
    Button3.TabIndex = 38;
    Button3.Text = "Proceed Without Printing";
    Button3.UseVisualStyleBackColor = true;
    //
    // CashBalanceCheckBox
    //
    CashBalanceCheckBox.AutoSize = true;
    CashBalanceCheckBox.Location = new Point(216, 74);
    CashBalanceCheckBox.Name = "CashBalanceCheckBox";
    CashBalanceCheckBox.Size = new Size(96, 19);
    CashBalanceCheckBox.TabIndex = 37;
    CashBalanceCheckBox.Text = "Cash Balance";
    CashBalanceCheckBox.UseVisualStyleBackColor = true;
    //
    // BankBalanceCheckBox
    //
    BankBalanceCheckBox.AutoSize = true;
    BankBalanceCheckBox.Location = new Point(216, 104);
    BankBalanceCheckBox.Name = "BankBalanceCheckBox";
    BankBalanceCheckBox.Size = new Size(96, 19);
    BankBalanceCheckBox.TabIndex = 36;
    BankBalanceCheckBox.Text = "Bank Balance";
    BankBalanceCheckBox.UseVisualStyleBackColor = true;
    //
    // Button2
    //
    Button2.ForeColor = Color.Red;
    Button2.Location = new Point(213, 471);
    Button2.Name = "Button2";
    Button2.Size = new Size(109, 23);
    Button2.TabIndex = 35;
    Button2.Text = "Cancel";
    Button2.UseVisualStyleBackColor = true;
    //
    // Button1
    //
    Button1.ForeColor = Color.FromArgb(0, 192, 0);
    Button1.Location = new Point(83, 471);
    Button1.Name = "Button1";
    Button1.Size = new Size(124, 23);
    Button1.TabIndex = 34;
    Button1.Text = "Print && Proceed";
    Button1.UseVisualStyleBackColor = true;
    //
    // Label3
    //
    Label3.AutoSize = true;
    Label3.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
    Label3.Location = new Point(33, 38);
    Label3.Name = "Label3";
    Label3.Size = new Size(39, 15);
    Label3.TabIndex = 33;
    Label3.Text = "Totals";
    //
    // Label2
    //
    Label2.AutoSize = true;
    Label2.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
    Label2.Location = new Point(216, 228);
    Label2.Name = "Label2";
    Label2.Size = new Size(69, 15);
    Label2.TabIndex = 32;
    Label2.Text = "Summaries";
    //
    // SalesByHourCheckBox
    //
    SalesByHourCheckBox.AutoSize = true;
    SalesByHourCheckBox.Location = new Point(216, 275);
    SalesByHourCheckBox.Name = "SalesByHourCheckBox";
    SalesByHourCheckBox.Size = new Size(135, 19);
    SalesByHourCheckBox.TabIndex = 31;
    SalesByHourCheckBox.Text = "Sales By Hour of Day";
    SalesByHourCheckBox.UseVisualStyleBackColor = true;
    //
    // SalesByGroupCheckBox
    //
    SalesByGroupCheckBox.AutoSize = true;
    SalesByGroupCheckBox.Location = new Point(216, 246);
    SalesByGroupCheckBox.Name = "SalesByGroupCheckBox";
    SalesByGroupCheckBox.Size = new Size(157, 19);
    SalesByGroupCheckBox.TabIndex = 30;
    SalesByGroupCheckBox.Text = "Sales by Inventory Group";
    SalesByGroupCheckBox.UseVisualStyleBackColor = true;
    //
    // Label1
    //
    Label1.AutoSize = true;
    Label1.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
    Label1.Location = new Point(216, 56);
    Label1.Name = "Label1";
    Label1.Size = new Size(55, 15);
    Label1.TabIndex = 29;
    Label1.Text = "Balances";
    //
    // TotalBankTransfersCheckBox
    //
    TotalBankTransfersCheckBox.AutoSize = true;
    TotalBankTransfersCheckBox.Location = new Point(33, 293);
    TotalBankTransfersCheckBox.Name = "TotalBankTransfersCheckBox";
    TotalBankTransfersCheckBox.Size = new Size(124, 19);
    TotalBankTransfersCheckBox.TabIndex = 28;
    TotalBankTransfersCheckBox.Text = "Total Bank Transfer";
    TotalBankTransfersCheckBox.UseVisualStyleBackColor = true;
    //
    // TotalExpensesCheckBox
    //
    TotalExpensesCheckBox.AutoSize = true;
    TotalExpensesCheckBox.Location = new Point(33, 331);
    TotalExpensesCheckBox.Name = "TotalExpensesCheckBox";
    TotalExpensesCheckBox.Size = new Size(102, 19);
    TotalExpensesCheckBox.TabIndex = 27;
    TotalExpensesCheckBox.Text = "Total Expenses";
    TotalExpensesCheckBox.UseVisualStyleBackColor = true;
    //
    // TotalCreditsCheckBox
    //
    TotalCreditsCheckBox.AutoSize = true;
    TotalCreditsCheckBox.Location = new Point(33, 367);
    TotalCreditsCheckBox.Name = "TotalCreditsCheckBox";
    TotalCreditsCheckBox.Size = new Size(127, 19);
    TotalCreditsCheckBox.TabIndex = 26;
    TotalCreditsCheckBox.Text = "Total Credits Issued";
    TotalCreditsCheckBox.UseVisualStyleBackColor = true;
    //
    // TotalCashTransfersCheckBox
    //
    TotalCashTransfersCheckBox.AutoSize = true;
    TotalCashTransfersCheckBox.Location = new Point(33, 255);
    TotalCashTransfersCheckBox.Name = "TotalCashTransfersCheckBox";
    TotalCashTransfersCheckBox.Size = new Size(129, 19);
    TotalCashTransfersCheckBox.TabIndex = 25;
    TotalCashTransfersCheckBox.Text = "Total Cash Transfers";
    TotalCashTransfersCheckBox.UseVisualStyleBackColor = true;
    //
    // TotalPurchasesCheckBox
    //
    TotalPurchasesCheckBox.AutoSize = true;
    TotalPurchasesCheckBox.Location = new Point(33, 217);
    TotalPurchasesCheckBox.Name = "TotalPurchasesCheckBox";
    TotalPurchasesCheckBox.Size = new Size(107, 19);
    TotalPurchasesCheckBox.TabIndex = 24;
    TotalPurchasesCheckBox.Text = "Total Purchases";
    TotalPurchasesCheckBox.UseVisualStyleBackColor = true;
    //
    // TotalPaymentsCheckBox
    //
    TotalPaymentsCheckBox.AutoSize = true;
    TotalPaymentsCheckBox.Location = new Point(33, 179);
    TotalPaymentsCheckBox.Name = "TotalPaymentsCheckBox";
    TotalPaymentsCheckBox.Size = new Size(106, 19);
    TotalPaymentsCheckBox.TabIndex = 23;
    TotalPaymentsCheckBox.Text = "Total Payments";
    TotalPaymentsCheckBox.UseVisualStyleBackColor = true;
    //
    // TotalReceiptsCheckBox
    //
    TotalReceiptsCheckBox.AutoSize = true;
    TotalReceiptsCheckBox.Location = new Point(33, 141);
    TotalReceiptsCheckBox.Name = "TotalReceiptsCheckBox";
    TotalReceiptsCheckBox.Size = new Size(98, 19);
    TotalReceiptsCheckBox.TabIndex = 22;
    TotalReceiptsCheckBox.Text = "Total Receipts";
    TotalReceiptsCheckBox.UseVisualStyleBackColor = true;
    //
    // TotalReturnsCheckBox
    //
    TotalReturnsCheckBox.AutoSize = true;
    TotalReturnsCheckBox.Location = new Point(33, 103);
    TotalReturnsCheckBox.Name = "TotalReturnsCheckBox";
    TotalReturnsCheckBox.Size = new Size(94, 19);
    TotalReturnsCheckBox.TabIndex = 21;
    TotalReturnsCheckBox.Text = "Total Returns";
    TotalReturnsCheckBox.UseVisualStyleBackColor = true;
    //
    // TotalSalesCheckBox
    //
    TotalSalesCheckBox.AutoSize = true;
    TotalSalesCheckBox.Location = new Point(33, 65);
    TotalSalesCheckBox.Name = "TotalSalesCheckBox";
    TotalSalesCheckBox.Size = new Size(80, 19);
    TotalSalesCheckBox.TabIndex = 20;
    TotalSalesCheckBox.Text = "Total Sales";
    TotalSalesCheckBox.UseVisualStyleBackColor = true;
    //
    // button4
    //
    button4.ForeColor = Color.FromArgb(0, 192, 0);
    button4.Location = new Point(83, 426);
    button4.Name = "button4";
    button4.Size = new Size(239, 39);
    button4.TabIndex = 39;
    button4.Text = "Add Lodgement";
    button4.UseVisualStyleBackColor = true;
    button4.Click += button4_Click;
    //
    // TotalWalletChargesCheckBox
    //
    TotalWalletChargesCheckBox.AutoSize = true;
    TotalWalletChargesCheckBox.Location = new Point(33, 401);
    TotalWalletChargesCheckBox.Name = "TotalWalletChargesCheckBox";
    TotalWalletChargesCheckBox.Size = new Size(105, 19);
    TotalWalletChargesCheckBox.TabIndex = 40;
    TotalWalletChargesCheckBox.Text = "Wallet Charges";
    TotalWalletChargesCheckBox.UseVisualStyleBackColor = true;
    //
    // SessionCloseControl
    //
    AutoScaleDimensions = new SizeF(7F, 15F);
    AutoScaleMode = AutoScaleMode.None;
    BackColor = Color.SteelBlue;
    Controls.Add(TotalWalletChargesCheckBox);
    Controls.Add(button4);
    Controls.Add(Button3);
    Controls.Add(CashBalanceCheckBox);
    Controls.Add(BankBalanceCheckBox);
    Controls.Add(Button2);
    Controls.Add(Button1);
    Controls.Add(Label3);
    Controls.Add(Label2);
    Controls.Add(SalesByHourCheckBox);
    Controls.Add(SalesByGroupCheckBox);
    Controls.Add(Label1);
    Controls.Add(TotalBankTransfersCheckBox);
    Controls.Add(TotalExpensesCheckBox);
    Controls.Add(TotalCreditsCheckBox);
    Controls.Add(TotalCashTransfersCheckBox);
    Controls.Add(TotalPurchasesCheckBox);
    Controls.Add(TotalPaymentsCheckBox);
    Controls.Add(TotalReceiptsCheckBox);
    Controls.Add(TotalReturnsCheckBox);
    Controls.Add(TotalSalesCheckBox);
    Name = "SessionCloseControl";
    Size = new Size(407, 551);
    ResumeLayout(false);
    PerformLayout();
  }
}
