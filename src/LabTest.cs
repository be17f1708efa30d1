using System;

namespace DorlaNor
{
    public class TestCategory
    {
        public int Id;
        public string Name = "";
        public int SortOrder;
    }

    public class LabTest
    {
        public int Id;
        public int CategoryId;
        public string Code = "";
        public string Name = "";
        public string ShortName = "";
        public string Unit = "";

        // free-text reference range: "150-429", "13.5-18.0", "Negative"
        public string ReferenceRange = "";
        public string MaleRange = "";
        public string FemaleRange = "";
        public string ChildRange = "";

        public int Decimals = 2;
        public string Method = "";
        public string SampleType = "";      // Blood, Urine, Serum ...
        public string DefaultRemarks = "";
        public bool Active = true;

        // Numeric limits used for flagging a result.
        public double Low;
        /// <summary>
        /// Each limit applies only when its Has flag is set, so a limit of 0 can be told apart from
        /// no limit.
        /// </summary>
        public double High;
        public bool HasLow;
        public bool HasHigh;

        public string Group = "";
        public int ReportOrder;              // position on the printed report

        public DateTime CreatedAt = DateTime.Now;

        // Chooses the reference range for a patient's gender; an unknown gender
        // uses the child range when there is one. Otherwise the common range.
        public string RangeFor(Gender gender)
        {
            // A blank gender range falls through to the common range. Gender.Other never gets a
            // specific range. The chosen text is returned untrimmed.
            if (gender == Gender.Male && MaleRange.Trim().Length > 0) return MaleRange;
            if (gender == Gender.Female && FemaleRange.Trim().Length > 0) return FemaleRange;
            if (gender == Gender.None && ChildRange.Trim().Length > 0) return ChildRange;
            return ReferenceRange;
        }
    }

    // A panel of tests printed together under one heading.
    public class TestProfile
    {
        public int Id;
        public string Name = "";
        public string PrintName = "";
        public int CategoryId;
        public string SampleType = "";
        public string Notes = "";
        public bool Active = true;
        public int ReportOrder;
        public bool Bundled;
        public DateTime CreatedAt = DateTime.Now;

        // The components of the panel.
        public System.Collections.Generic.List<ProfileMember> Members
            = new System.Collections.Generic.List<ProfileMember>();

        /// <summary>A field-by-field copy, to put the profile back when its edit is refused.</summary>
        public TestProfile Copy() { return (TestProfile)MemberwiseClone(); }

        /// <summary>
        /// The trimmed print name if there is one, otherwise the trimmed name.
        /// </summary>
        public string Heading { get { return PrintName.Trim().Length > 0 ? PrintName.Trim() : Name.Trim(); } }
    }

    public class ProfileMember
    {
        public int TestId;
        public int Position;
    }
}
