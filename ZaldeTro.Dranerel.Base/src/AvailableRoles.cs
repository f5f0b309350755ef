namespace ZaldeTro.Dranerel.Base
{
    /// <summary>
    /// For ease of reference, the user roles and codes are listed here.
    /// Other Dranerels can extends custom roles from the codes above 8
    /// This would serve as a good base for default roles and to establish Superuser
    /// </summary>
    public enum AvailableRoles
    {
        /// <summary>
        /// No member is 0, so default(AvailableRoles) names no role.
        /// </summary>
        Super = 1,
        Admin = 2,
        Sales = 3,
        /// <summary>
        /// Values continue from 3: Cashier 4, Inventory 5, Operations 6, Purchase 7,
        /// CustomerManager 8.
        /// </summary>
        Cashier,
        Inventory,
        Operations,
        Purchase,
        CustomerManager
    }
}
