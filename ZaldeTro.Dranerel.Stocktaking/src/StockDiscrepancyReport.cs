/*
 * A report over one stock take that carries the discrepancy lines and sums their cost and sale
 * differences on every read. The supervisor and stock date are copied from the stock take when the
 * report is built, and can then be changed on their own.
 */
using System;
using System.Collections.Generic;
using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.Stocktaking;
public  class StockDiscrepancyReport: BusinessObject
{
    StockTakeDocument stockTake;
    string stockSupervisor;
    /// <summary>
    /// reportDate is set when the report object is created, not when the stock take ran.
    /// </summary>
    DateTime stockDate, reportDate= DateTime.Now;
    List<IDiscrepancyReportItem> reportItems;

    /// <summary>
    /// Stores the given list itself, so later changes to it show in the totals; stock and its
    /// CreatedBy are dereferenced here.
    /// </summary>
    public StockDiscrepancyReport(StockTakeDocument stock, List<IDiscrepancyReportItem> items)
    {
        stockTake = stock;
        reportItems = items;
        stockDate = stock.StockDate;
        stockSupervisor = stock.CreatedBy.Name;
    }
    public string StockSupervisor
    {
        get => stockSupervisor;
        set => stockSupervisor = value;
    }

    public DateTime StockDate
    {
        get => stockDate;
        set => stockDate = value;
    }

    public DateTime ReportDate
    {
        get => reportDate;
        set => reportDate = value;
    }

    public StockTakeDocument StockTake
    {
        get => stockTake;
    }

    public List<IDiscrepancyReportItem> ReportItems
    {
        get => reportItems;
    }
    

    /// <summary>
    /// Recomputed on each read; an empty list gives 0, and lines of -7.50 and +4.00 give -3.50.
    /// </summary>
    public decimal NetDifferenceCost
    {
        get {
            decimal val = default(decimal);
            foreach (IDiscrepancyReportItem item in reportItems)
            {
                val+= item.DifferenceInTotalCost;
            }
                return val;
          }
           
    }
    /// <summary>
    /// The same sum, taken over the sale-price differences.
    /// </summary>
    public decimal NetDifferenceSale
    {
        get {
            decimal val = default(decimal);
            foreach (IDiscrepancyReportItem item in reportItems)
            {
                val+= item.DifferenceInTotalPrice;
            }
                return val;
          }
           
    }
}
