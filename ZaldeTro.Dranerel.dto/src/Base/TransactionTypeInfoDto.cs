/*
 * Names a transaction type by full name, short name and prefix, all defaulting to empty strings so
 * none is null after either constructor.
 */
using System;

namespace ZaldeTro.Dranerel.dto.Base
{
    public class TransactionTypeInfoDto
    {
        public string FullyQualifiedName { get; set; }= String.Empty;
        public string Prefix { get; set; }= String.Empty;
        public string ShortName { get; set; }= String.Empty;
        public TransactionTypeInfoDto() {

        }
        /// <summary>
        /// Arguments map across names: description fills ShortName and typeCode fills Prefix. For
        /// example, ("Sale", "S", "SL") gives ShortName "S" and Prefix "SL".
        /// </summary>
        public TransactionTypeInfoDto(string name, string description, string typeCode)
        {
            FullyQualifiedName = name;
            ShortName = description;
            Prefix = typeCode;
        }

    }
}
