/*
 * Holds one summary row: a name, a display label and a decimal value, all set by the constructor
 * and changeable afterward.
 */
namespace MelveRo.Controls
{
    public class TicketSummaryLine
    {
        public string LineName { get; set; }
        public string LineLabel { get; set; }
        public decimal LineValue { get; set; }

        public TicketSummaryLine(string lineName, string lineLabel, decimal lineValue)
        {
            LineName = lineName;
            LineLabel = lineLabel;
            LineValue = lineValue;
        }
    }
}
