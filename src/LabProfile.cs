/*
 * Holds the laboratory's own details and builds from them the header lines printed on reports.
 * AddressLines, ContactLine and RegistrationLine each pass trimmed parts through Join, which drops
 * blank fields so no stray separators appear.
 */
using System;
using System.Collections.Generic;

namespace DorlaNor
{
    // The laboratory itself, as it will appear on every printed report.
    public class LabProfile
    {
        public string Name = "";
        public string Address = "";
        public string City = "";
        public string State = "";
        public string Pin = "";
        public string Country = "India";
        public string Mobile = "";
        public string Telephone = "";
        public string Email = "";
        public string Website = "";
        public string TaxNumber = "";
        public string RegNo = "";
        public string Licence = "";
        public string Nabl = "";
        public string OwnerName = "";
        public string OwnerDegree = "";
        public string PathologistName = "";
        public string PathologistQualification = "";
        public string PathologistRegNo = "";
        public string LogoPath = "";
        public string SignaturePath = "";
        public string Footer = "";
        public string Disclaimer = "";
        public string Slogan = "";

        /// <summary>
        /// The lab counts as set up once its name is non-blank, even if every other field is empty.
        /// </summary>
        public bool IsConfigured { get { return Name.Trim().Length > 0; } }

        public List<string> AddressLines()
        {
            var lines = new List<string>();
            if (Address.Trim().Length > 0) lines.Add(Address.Trim());
            // For example, City "X", a blank State, Pin "123" and the default Country give "X,
            // 123, India". The list is empty when both the address and the place are blank.
            string place = Join(", ", City, State, Pin, Country);
            if (place.Length > 0) lines.Add(place);
            return lines;
        }

        public string ContactLine()
        {
            var bits = new List<string>();
            if (Mobile.Trim().Length > 0) bits.Add("Mobile: " + Mobile.Trim());
            if (Telephone.Trim().Length > 0) bits.Add("Tel: " + Telephone.Trim());
            if (Email.Trim().Length > 0) bits.Add("Email: " + Email.Trim());
            if (Website.Trim().Length > 0) bits.Add(Website.Trim());
            // Mobile, telephone and email carry a label, but the website is printed bare. With no
            // contact fields the line is empty.
            return Join("   |   ", bits.ToArray());
        }

        public string RegistrationLine()
        {
            var bits = new List<string>();
            if (RegNo.Trim().Length > 0) bits.Add("Reg. No: " + RegNo.Trim());
            if (Licence.Trim().Length > 0) bits.Add("Licence: " + Licence.Trim());
            if (TaxNumber.Trim().Length > 0) bits.Add("Tax No: " + TaxNumber.Trim());
            if (Nabl.Trim().Length > 0) bits.Add("NABL: " + Nabl.Trim());
            return Join("   |   ", bits.ToArray());
        }

        public string SloganOrDefault()
        {
            // A blank slogan prints the fixed default instead.
            return Slogan.Trim().Length > 0 ? Slogan.Trim() : "Accuracy  •  Care  •  Trust";
        }

        /// <summary>
        /// Null and whitespace-only parts are skipped and the rest are trimmed. The glue goes only
        /// between kept parts, so there are no leading, trailing or doubled separators.
        /// </summary>
        internal static string Join(string glue, params string[] parts)
        {
            var sb = new System.Text.StringBuilder();
            foreach (string p in parts)
            {
                if (p == null) continue;
                string t = p.Trim();
                if (t.Length == 0) continue;
                if (sb.Length > 0) sb.Append(glue);
                sb.Append(t);
            }
            return sb.ToString();
        }
    }
}
