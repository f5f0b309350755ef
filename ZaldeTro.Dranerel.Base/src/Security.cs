/*
 * Static credential helpers: one turns a SHA-512 digest of a string into uppercase hex, and one
 * builds short random codes from fixed character pools. Both rely on System.Security.Cryptography
 * and keep no state between calls.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ZaldeTro.Dranerel.Base
{
    public class Security
    {
        /// <summary>
        /// The string is encoded as UTF-8 before hashing, so the same text always gives the same
        /// 64-byte digest; a null string makes GetBytes throw.
        /// </summary>
        private static byte[] GetHash(string str)
        {
            using (HashAlgorithm algorithm = SHA512.Create())
            {
                var strBytes = Encoding.UTF8.GetBytes(str);
                return algorithm.ComputeHash(strBytes);
            }
        }
        /// <summary>
        /// Each byte becomes two uppercase hex digits, so 10 becomes "0A", and the result is always
        /// 128 characters long.
        /// </summary>
        public static string GetHashString(string str)
        {
            var sb = new StringBuilder();
            foreach (var b in GetHash(str))
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }

        /// <summary>
        /// Always returns eight characters in a fixed order: lower consonant, upper consonant,
        /// special, digit, special, one entry from the vowel array, special, digit.
        /// </summary>
        public static string GetRandomPassCode()
        {
            char[] chrPassCode = Array.Empty<char>();

            char[] chrSpecial = { '!', '@', '#', '$', '%', '^', '&', '*', '(', ')', '_', '-', '=', '+' };
            char[] chrNumbers = { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0' };

            char[] chrLowerVowels = { 'A', 'E', 'I', 'O', 'U' };
            char[] chrLowerConsonants = { 'b', 'c', 'd', 'f', 'g', 'h', 'j', 'k', 'l', 'm', 'n', 'p', 'q', 'r', 's', 't', 'v', 'w', 'x', 'y', 'z' };
            char[] chrUpperConsonants = { 'B', 'C', 'D', 'F', 'G', 'H', 'J', 'K', 'L', 'M', 'N', 'P', 'Q', 'R', 'S', 'T', 'V', 'W', 'X', 'Y', 'Z' };

            // add any lower consonant
            int iRandom = RandomNumberGenerator.GetInt32(chrLowerConsonants.Length);
            // GetInt32(Length) gives an index from 0 to Length-1, so the lookup never goes out of
            // range; each Append builds a new array.
            chrPassCode = chrPassCode.Append(chrLowerConsonants[iRandom]).ToArray();

            // add any upper consonant
            int iRandom1 = RandomNumberGenerator.GetInt32(chrUpperConsonants.Length);
            chrPassCode = chrPassCode.Append(chrUpperConsonants[iRandom1]).ToArray();

            //add a special character
            int iRandom5 = RandomNumberGenerator.GetInt32(chrSpecial.Length);
            chrPassCode = chrPassCode.Append(chrSpecial[iRandom5]).ToArray();

            //add a number
            int iRandom2 = RandomNumberGenerator.GetInt32(chrNumbers.Length);
            chrPassCode = chrPassCode.Append(chrNumbers[iRandom2]).ToArray();

            //Add another  special
            int iRandom6 = RandomNumberGenerator.GetInt32(chrSpecial.Length);
            chrPassCode = chrPassCode.Append(chrSpecial[iRandom6]).ToArray();

            //add vowel
            int iRandom3 = RandomNumberGenerator.GetInt32(chrLowerVowels.Length);
            chrPassCode = chrPassCode.Append(chrLowerVowels[iRandom3]).ToArray();

            //Add another special
            int iRandom7 = RandomNumberGenerator.GetInt32(chrSpecial.Length);
            chrPassCode = chrPassCode.Append(chrSpecial[iRandom7]).ToArray();

            //And another number
            int iRandom4 = RandomNumberGenerator.GetInt32(chrNumbers.Length);
            chrPassCode = chrPassCode.Append(chrNumbers[iRandom4]).ToArray();

            return string.Join("", chrPassCode);
        }

    }
}
