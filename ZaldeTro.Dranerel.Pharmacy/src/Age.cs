/*
 * Represents a patient age as a count in one unit (years, months, weeks or days), or as free text,
 * parsed from strings like "5 months". Equality, hashing and the == and != operators all compare
 * ToString, which reports only the first non-zero unit in the order years, months, weeks, days,
 * and otherwise the text. So ages that render alike are equal, and an int or a parsable string can
 * be compared directly with an Age.
 */
using System;
using System.Linq;

namespace ZaldeTro.Dranerel.Pharmacy
{
    public class Age : IEquatable<Age>
    {
        private readonly int ageInYears;
        private readonly int ageInMonths;
        private readonly int ageInWeeks;
        private readonly int ageInDays;
        private readonly string ageInString;

        /// <summary>
        /// The defaults give the text "Adult" with 18 years, so new Age() renders as "18 Years";
        /// the text shows only when every count is zero.
        /// </summary>
        public Age(string ageInString = "Adult", int ageInYears = 18, int ageInMonths = 0, int ageInWeeks = 0, int ageInDays = 0)
        {
            this.ageInString = ageInString;
            this.ageInYears = ageInYears;
            this.ageInMonths = ageInMonths;
            this.ageInWeeks = ageInWeeks;
            this.ageInDays = ageInDays;
            
        }

        /// <summary>
        /// Only "&lt;number&gt; &lt;word&gt;" splits, and the word is matched case-insensitively,
        /// so "3 Weeks" gives 3 weeks. An unknown word keeps the number as years and the word as
        /// text. Any other input, such as "Newborn" or "5  years" with two spaces, becomes text
        /// with all counts zero.
        /// </summary>
        public static Age FromString(string age)
        {
            if (age.Contains(' '))
            {
                string[] parts = age.Split();
                if(parts.Length == 2 && int.TryParse(parts[0], out int value))
                {
                    return parts[1].ToLower() switch
                    {
                        "years" => new Age("", value, 0, 0, 0),
                        "months" => new Age("", 0, value, 0, 0),
                        "weeks" => new Age("", 0, 0, value, 0),
                        "days" => new Age("", 0, 0, 0, value),
                        _ => new Age(parts[1], value),
                    };
                }
            }
            return new Age(age, 0, 0, 0, 0);
        }

        /// <summary>
        /// Because this compares rendered text, 1 year and 6 months equals a plain 1 year, since
        /// both render as "1 Years".
        /// </summary>
        public bool Equals(Age? other) => other is not null && other.ToString().Equals(ToString());

        public override bool Equals([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] object? obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj is Age age)
            {
                return Equals(age);
            }

            if(obj is string s)
            {
                Age value = FromString(s);
                return Equals(value);
            }

            // An int counts as whole years, so an 18-year Age equals 18.
            if(obj is int i)
            {
                Age value = new("", i);
                return Equals(value);
            }

            return false;
        }

        public override int GetHashCode() =>
            ToString().GetHashCode();

        public static bool operator == (Age left, object right) =>
            Equals(left, right);

        public static bool operator != (Age left, object right) =>
            !Equals(left, right);

        public static bool operator >(Age left, Age right) => left.ageInYears > right.ageInYears ||
            left.ageInMonths > right.ageInMonths || left.ageInWeeks > right.ageInWeeks || 
            left.ageInDays > right.ageInDays;

        public static bool operator <(Age left, Age right) => left.ageInYears < right.ageInYears ||
            left.ageInMonths < right.ageInMonths || left.ageInWeeks < right.ageInWeeks || 
            left.ageInDays < right.ageInDays;


        public override string ToString()
        {
            if (ageInYears != 0)
            {
                return  (ageInYears) + " Years";
            } else if (ageInMonths != 0) {
                return  (ageInMonths) + " Months";
            } else if (ageInWeeks != 0) {
                return  (ageInWeeks) + " Weeks";
            } else if (ageInDays != 0) {
                return  (ageInDays) + " Days";
            }

            return ageInString;
        }

    }
}
