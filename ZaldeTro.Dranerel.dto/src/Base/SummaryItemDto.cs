/*
 * Pairs a text label with a decimal value for the lists in SummaryModelDTO; the parameterless
 * constructor leaves Header empty, not null.
 */
namespace ZaldeTro.Dranerel.dto.Base
{
    public class SummaryItemDto
    {
        public string Header { get; set; } = string.Empty;
        public decimal Value { get; set; }


        public SummaryItemDto() { }    
        public SummaryItemDto(string header, decimal value)
        {
            Header = header;
            Value = value;
        }

    }
}
