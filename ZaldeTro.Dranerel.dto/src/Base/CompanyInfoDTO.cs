/*
 * Carries company details for display and has no behavior. Name and affiliation may be null, and
 * the other strings start empty.
 */
namespace ZaldeTro.Dranerel.dto.Base;

public class CompanyInfoDTO
{
    public string? CompanyName { get; set; }
    public string? CompanyAffiliation { get; set; }
    public string CompanyAddress { get; set; } = "";
    public string CompanyPhone { get; set; } = "";
    public string ReceiptFooter { get; set; } = "";
    public string CompanyLogo { get; set; } = "";
}
