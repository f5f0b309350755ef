/*
 * Holds company name, affiliation, address, phone, receipt footer and logo as plain settable
 * strings, with no change notification.
 */
namespace ZaldeTro.Dranerel.Base;
public class CompanyInfo
{
    public string CompanyAffiliation { get; set; }
    public string CompanyName { get; set; }
    public string CompanyAddress { get; set; }
    public string CompanyPhone { get; set; }
    public string ReceiptFooter { get; set; }
    public string CompanyLogo { get; set; }

    /// <summary>
    /// Copies each argument as given; nulls and empty strings are accepted.
    /// </summary>
    public CompanyInfo(string companyAffiliation, string companyName, string companyAddress, string companyPhone, string receiptFooter, string companyLogo)
    {
        CompanyAffiliation = companyAffiliation;
        CompanyName = companyName;
        CompanyAddress = companyAddress;
        CompanyPhone = companyPhone;
        ReceiptFooter = receiptFooter;
        CompanyLogo = companyLogo;
    }

}
