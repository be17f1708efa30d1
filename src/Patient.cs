using System;
using System.Globalization;

namespace DorlaNor
{
    public class Patient
    {
        public int Id;
        public string Code = "";
        public string Name = "";
        public int Age = -1;                 // years; -1 = unknown
        public Gender Gender = Gender.None;
        public string DateOfBirth = "";      // yyyy-MM-dd, optional
        public string Mobile = "";
        public string Email = "";
        public string Address = "";
        public string Notes = "";
        public int DoctorId;
        public DateTime CreatedAt = DateTime.Now;

        /// <summary>A field-by-field copy, to put the record back when its edit is refused.</summary>
        public Patient Copy() { return (Patient)MemberwiseClone(); }

        // "34 Y" once the age is stored as a number; if only a date of birth is
        // known, work the age out from it instead.
        public string AgeText
        {
            get
            {
                // A stored age wins over the date of birth, even when both are filled.
                if (Age >= 0) return Age.ToString(CultureInfo.InvariantCulture) + " Y";
                DateTime dob;
                if (DateTime.TryParseExact(DateOfBirth, "yyyy-MM-dd", CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out dob))
                {
                    // The year difference is reduced by one while this year's birthday is still
                    // ahead. A birthday falling tomorrow gives one year less than the plain
                    // difference. Max keeps a future birth date at 0.
                    int years = DateTime.Today.Year - dob.Year;
                    if (DateTime.Today < dob.AddYears(years)) years--;
                    return Math.Max(0, years).ToString(CultureInfo.InvariantCulture) + " Y";
                }
                // No stored age and no parseable date of birth give an empty string.
                return "";
            }
        }
    }

    // A doctor who refers patients for tests.
    public class Doctor
    {
        public int Id;
        public string Code = "";
        public string Name = "";
        public string Qualification = "";   // DNB, MD, DMRT...
        public string Specialization = "";
        public string RegNo = "";
        public string Clinic = "";
        public string Mobile = "";
        public string Address = "";
        public string Notes = "";
        public DateTime CreatedAt = DateTime.Now;

        // "Name, Qualification"
        public string NameWithQualification
        {
            // Only the qualification is trimmed. A blank one leaves the bare name with no comma.
            get { return Qualification.Trim().Length == 0 ? Name : Name + ", " + Qualification.Trim(); }
        }
    }
}
