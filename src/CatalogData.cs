/*
 * Plain catalog records with public fields and no behaviour: one class describes a single test
 * with bounds and text fields, the other a named profile holding a list of member strings.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DorlaNor
{
    public class CatalogTest
    {
        /// <summary>
        /// Text fields start as empty strings, so a new record has no null text unless a caller
        /// assigns one.
        /// </summary>
        public string Name = "";
        public string Category = "";
        public string ShortName = "";
        public string Unit = "";
        /// <summary>
        /// Low and High default to 0, so their values alone cannot show whether a bound was set.
        /// </summary>
        public double Low;
        public double High;
        public bool HasLow;
        public bool HasHigh;
        public string Reference = "";
        public string MaleRange = "";
        public string FemaleRange = "";
        public string ChildRange = "";
        public int Decimals = 2;
        public string Method = "";
        public string SampleType = "";
        public string Group = "";
    }

    public class CatalogProfile
    {
        public string Name = "";
        public string Category = "";
        public string PrintName = "";
        public string SampleType = "";
        public string Notes = "";
        /// <summary>
        /// Members starts as an empty list, so it can be added to without a null check.
        /// </summary>
        public List<string> Members = new List<string>();
    }
}
