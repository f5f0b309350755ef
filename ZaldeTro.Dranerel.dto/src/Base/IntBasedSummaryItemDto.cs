/*
 * Pairs an integer header with a decimal value for summary lists; the parameterless constructor
 * leaves both at zero.
 */
namespace ZaldeTro.Dranerel.dto.Base
{
    public class IntBasedSummaryItemDto
    {
        public int Header { get; set; }
        public decimal Value { get; set; }


        public IntBasedSummaryItemDto(int header, decimal value)
        {
            Header = header;
            Value = value;
        }

        public IntBasedSummaryItemDto() { }
    }
}
