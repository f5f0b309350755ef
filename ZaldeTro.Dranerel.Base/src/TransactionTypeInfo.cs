/*
 * Describes a transaction type by its full name, short name and prefix.
 */
namespace ZaldeTro.Dranerel.Base
{
    public class TransactionTypeInfo
    {
        public string FullyQualifiedName { get; set; }
        public string Prefix { get; set; }
        public string ShortName { get; set; }

        /// <summary>
        /// The arguments come in the order name, shortName, prefix, which differs from the order
        /// the properties are declared in.
        /// </summary>
        public TransactionTypeInfo(string name, string shortName, string prefix)
        {
            FullyQualifiedName = name;
            Prefix = prefix;
            ShortName = shortName;
        }

        /// <summary>
        /// Shows only the ShortName.
        /// </summary>
        public override string ToString()
        {
            return ShortName;
        }
    }

}
