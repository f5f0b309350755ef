namespace ZaldeTro.Dranerel.Base
{
    /// <summary>
    /// With the exception of CreditorType that involves stakeholders and other bodies 
    /// this is the interface that defines properties for every other individual given the distint first middle and last name delimitation 
    /// </summary>
    public interface IPerson
    {
        /// <summary>
        /// Country and City are outside this contract; Person adds them on its own.
        /// </summary>
        string FirstName { get; set; }
        string OtherNames { get; set; }
        string Address { get; set; }
        string Phone { get; set; }
        string Email { get; set; }
    }
}
