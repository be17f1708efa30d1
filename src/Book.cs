/*
 * Keeps all the program's records in one object: lab profile, settings and lists of patients,
 * doctors, categories, tests, profiles and reports. Each record is found by scanning its list for
 * an Id. Fmt turns digits, dates, ages and amounts into text with the invariant culture, so output
 * does not change with regional settings. ResultFlags marks a typed result as high, low or
 * abnormal and gives its short mark.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DorlaNor
{
    // The whole program's data in one object.
    public class Book
    {
        public LabProfile Profile = new LabProfile();
        public Settings Settings = new Settings();
        public List<Patient> Patients = new List<Patient>();
        public List<Doctor> Doctors = new List<Doctor>();
        public List<TestCategory> Categories = new List<TestCategory>();
        public List<LabTest> Tests = new List<LabTest>();
        public List<TestProfile> Profiles = new List<TestProfile>();
        public List<Report> Reports = new List<Report>();

        /// <summary>
        /// Returns one more than the largest id in the list, so ids need not be contiguous. An
        /// empty list, or one holding only zero or negative ids, gives 1, and ids {3, 7, 5} give 8.
        /// </summary>
        public int NextId(List<int> used)
        {
            int max = 0;
            foreach (int u in used) if (u > max) max = u;
            return max + 1;
        }

        /// <summary>
        /// Each ...Of lookup walks its list in order and returns the first record with that id, or
        /// null when none matches, so callers must check for null.
        /// </summary>
        public Patient PatientOf(int id)
        {
            foreach (Patient p in Patients) if (p.Id == id) return p;
            return null;
        }

        public Doctor DoctorOf(int id)
        {
            foreach (Doctor d in Doctors) if (d.Id == id) return d;
            return null;
        }

        public TestCategory CategoryOf(int id)
        {
            foreach (TestCategory c in Categories) if (c.Id == id) return c;
            return null;
        }

        public LabTest TestOf(int id)
        {
            foreach (LabTest t in Tests) if (t.Id == id) return t;
            return null;
        }

        public TestProfile ProfileOf(int id)
        {
            foreach (TestProfile p in Profiles) if (p.Id == id) return p;
            return null;
        }

        /// <summary>
        /// Gives an empty string rather than null when the category is missing.
        /// </summary>
        public string CategoryNameOf(int id)
        {
            TestCategory c = CategoryOf(id);
            return c == null ? "" : c.Name;
        }

        public Report ReportOf(int id)
        {
            foreach (Report r in Reports) if (r.Id == id) return r;
            return null;
        }

        /// <summary>
        /// Report numbers are matched ignoring case, so "r-12" finds "R-12". If two reports share a
        /// number, the first one wins.
        /// </summary>
        public Report ReportByNumber(string number)
        {
            foreach (Report r in Reports)
                if (string.Equals(r.Number, number, StringComparison.OrdinalIgnoreCase)) return r;
            return null;
        }
    }

    // ---------------------------------------------------------------------
    // Small shared helpers - formatting digits, dates, ages and numbers.
    // ---------------------------------------------------------------------
    public static class Fmt
    {
        /// <summary>
        /// Keeps only the digits 0 to 9, in order. For example, "+91 98-765" gives "9198765", and
        /// null gives an empty string.
        /// </summary>
        public static string Digits(string text)
        {
            if (text == null) return "";
            string d = "";
            for (int i = 0; i < text.Length; i++)
                if (text[i] >= '0' && text[i] <= '9') d += text[i];
            return d;
        }

        public static string Date(DateTime value, string pattern)
        {
            // DateTime.MinValue and any year before 1900 count as no date and print as nothing.
            if (value == DateTime.MinValue || value.Year < 1900) return "";
            string p = string.IsNullOrEmpty(pattern) ? "dd MMM yyyy" : pattern;
            // A pattern the formatter rejects falls back to dd MMM yyyy instead of throwing.
            try { return value.ToString(p, CultureInfo.InvariantCulture); }
            catch (FormatException) { return value.ToString("dd MMM yyyy", CultureInfo.InvariantCulture); }
        }

        public static string ShortDate(DateTime value)
        {
            return value == DateTime.MinValue ? "" : value.ToString("dd-MM-yy", CultureInfo.InvariantCulture);
        }

        public static string GenderText(Gender gender)
        {
            if (gender == Gender.Male) return "Male";
            if (gender == Gender.Female) return "Female";
            if (gender == Gender.Other) return "Other";
            return "";
        }

        public static string AgeGender(int age, Gender gender)
        {
            // A negative age means unknown and is left out. With both parts present the text reads
            // like "34 Years  /  Female"; otherwise only the part that exists is returned.
            string left = age >= 0 ? age.ToString(CultureInfo.InvariantCulture) + " Years" : "";
            string right = GenderText(gender);
            if (left.Length > 0 && right.Length > 0) return left + "  /  " + right;
            return left + right;
        }

        public static string AgeGenderShort(int age, Gender gender)
        {
            string left = age >= 0 ? age.ToString(CultureInfo.InvariantCulture) + " Y" : "";
            string right = GenderText(gender);
            if (left.Length > 0 && right.Length > 0) return left + " / " + right;
            return left + right;
        }

        public static string Money(double value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static string Number(double value, int decimals)
        {
            // Decimals are clamped to 0 through 6, so 3.14159 with 9 decimals prints "3.141590"
            // and with -1 prints "3".
            int d = decimals < 0 ? 0 : decimals;
            if (d > 6) d = 6;
            return value.ToString("F" + d.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }
    }

    // A numeric result is flagged against the test's low and high limits; a
    // text result is flagged when it is one of the known abnormal words.
    public static class ResultFlags
    {
        public static ResultFlag Compute(string result, double low, double high, bool hasLow, bool hasHigh)
        {
            string r = (result ?? "").Trim();
            if (r.Length == 0) return ResultFlag.None;

            double value;
            // A comma is read as a decimal point, so "4,5" parses as 4.5. The value is checked
            // against a limit only when that limit's Has flag is set, low first. A value equal to
            // a limit is not flagged.
            if (double.TryParse(r.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                if (hasLow && value < low) return ResultFlag.Low;
                if (hasHigh && value > high) return ResultFlag.High;
                return ResultFlag.None;
            }

            // Non-numeric text is flagged only when its whole trimmed, upper-cased form equals a
            // listed word, so "positive" matches but "weakly positive" does not.
            string upper = r.ToUpperInvariant();
            foreach (string word in AbnormalWords)
                if (upper == word) return ResultFlag.Abnormal;
            return ResultFlag.None;
        }

        public static string Label(ResultFlag flag)
        {
            if (flag == ResultFlag.High) return "H";
            if (flag == ResultFlag.Low) return "L";
            if (flag == ResultFlag.Abnormal) return "!";
            return "";
        }

        /// <summary>
        /// Plus signs alone do not parse as numbers, so they reach this list.
        /// </summary>
        private static readonly string[] AbnormalWords =
        {
            "POSITIVE", "REACTIVE", "DETECTED", "PRESENT", "ABNORMAL", "TRACE",
            "+", "++", "+++"
        };
    }
}
