/*
 * Report keeps its own copy of patient and doctor details plus a list of ReportResult rows. It
 * counts total, filled and flagged rows from that list.
 */
using System;
using System.Collections.Generic;

namespace DorlaNor
{
    // One test row inside a report. Result, unit, range and method are stored
    // with the report itself rather than looked up from the master test.
    public class ReportResult
    {
        public int TestId;
        public string TestName = "";
        public string ShortName = "";
        public string CategoryName = "";
        public string ProfileName = "";
        public string Result = "";
        public string Unit = "";
        public string ReferenceRange = "";
        public string Method = "";
        public string Remarks = "";
        public string Group = "";
        public ResultFlag Flag = ResultFlag.None;
        public int ReportOrder;

        /// <summary>
        /// A result holding only whitespace counts as not filled.
        /// </summary>
        public bool HasValue { get { return Result.Trim().Length > 0; } }
    }

    public class Report
    {
        public int Id;
        public string Number = "";
        public int PatientId;
        public string PatientName = "";
        public string PatientCode = "";
        /// <summary>
        /// -1 means the age is unknown, and Fmt.AgeGender leaves it out.
        /// </summary>
        public int PatientAge = -1;
        public Gender PatientGender = Gender.None;
        public string PatientMobile = "";
        public int DoctorId;
        public string DoctorName = "";
        public string DoctorQualification = "";
        public string DoctorRegNo = "";
        /// <summary>
        /// MinValue means no collection date, which Fmt.Date and Fmt.ShortDate print as blank.
        /// </summary>
        public DateTime CollectionDate = DateTime.MinValue;
        public DateTime ReportDate = DateTime.Today;
        public ReportStatus Status = ReportStatus.Draft;
        public string Remarks = "";
        public string DuplicatedFrom = "";
        public DateTime CreatedAt = DateTime.Now;
        public DateTime UpdatedAt = DateTime.Now;

        public List<ReportResult> Results = new List<ReportResult>();

        /// <summary>
        /// TestCount includes empty rows, so 10 rows with 7 results give a TestCount of 10 and a
        /// FilledCount of 7.
        /// </summary>
        public int TestCount { get { return Results.Count; } }
        public int FilledCount
        {
            get { int n = 0; foreach (ReportResult r in Results) if (r.HasValue) n++; return n; }
        }
        public int AbnormalCount
        {
            // Counts every row whose stored Flag is anything but None, so a row counts only once
            // its flag has been set.
            get { int n = 0; foreach (ReportResult r in Results) if (r.Flag != ResultFlag.None) n++; return n; }
        }
        public bool IsDraft { get { return Status == ReportStatus.Draft; } }
    }
}
