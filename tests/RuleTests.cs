/*
 * Checks the program's rules in-process, without starting it. These rules cover how results are
 * flagged, how the data file and its .bak copy carry a book, how restores and daily backups
 * behave, and how reports are validated, numbered, edited and deleted. They also cover how the
 * library merge tops up profiles, and how a report becomes content, a paged sheet and a PDF. Most
 * tests build a fresh seeded book in their own temporary folder through Given, often with an
 * issued thyroid report. ReportContentFactory.Build turns a report into columns, rows and labels,
 * and ReportSheet.Build lays that content out as pages of drawing operations. The later tests
 * check those operations for text, width, position and PDF offsets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace DorlaNor.Tests
{
    /// <summary>The rules the jobs rest on: flags, the data file, backups, reports and their pages.</summary>
    public class RuleTests
    {
        [Fact]
        public void Flags_follow_strict_limits_and_exact_abnormal_words()
        {
            // The limits are strict: a value equal to the low limit of 4 is not flagged.
            Assert.Equal(ResultFlag.None, ResultFlags.Compute("4.0", 4, 10, true, true));
            // 3,9 has to come out Low, so the comma is not read as a thousands separator, which
            // would give 39 and High.
            Assert.Equal(ResultFlag.Low, ResultFlags.Compute("3,9", 4, 10, true, true));
            Assert.Equal(ResultFlag.High, ResultFlags.Compute("10.1", 4, 10, true, true));
            // With the last argument false the upper limit is not checked, so 99 against a high of
            // 10 stays None.
            Assert.Equal(ResultFlag.None, ResultFlags.Compute("99", 4, 10, true, false));
            // With the limits swapped, 5 is both below the low of 8 and above the high of 2, and
            // the expected Low shows the low check decides.
            Assert.Equal(ResultFlag.Low, ResultFlags.Compute("5", 8, 2, true, true));
            // Without numeric limits, surrounding spaces are trimmed and the word has to match
            // exactly, so a phrase that only contains it stays None.
            Assert.Equal(ResultFlag.Abnormal, ResultFlags.Compute(" positive ", 0, 0, false, false));
            Assert.Equal(ResultFlag.None, ResultFlags.Compute("Weakly positive", 0, 0, false, false));
            // A blank result is not flagged even when both limits are set.
            Assert.Equal(ResultFlag.None, ResultFlags.Compute("  ", 4, 10, true, true));
            Assert.Equal("H", ResultFlags.Label(ResultFlag.High));
            Assert.Equal("L", ResultFlags.Label(ResultFlag.Low));
            Assert.Equal("!", ResultFlags.Label(ResultFlag.Abnormal));
        }

        [Fact]
        public void The_data_file_keeps_every_field_and_the_bak_copy_stands_in_for_a_lost_file()
        {
            Lab lab = Given.SeededLab();
            Report report = Given.IssuedReport(lab, "Thyroid Profile", "150", "3.1", "6.2");
            // A tab, a newline and a backslash in the remarks have to survive the save and load,
            // which exercises the file's escaping of separators and line breaks.
            report.Remarks = "Line one\tand a tab\nline two \\ end";
            lab.Book.Settings.PrintTopSpace = 25;
            // Saving twice makes sure a copy of a saved book sits beside the data file, so after
            // the delete Load has to read that copy.
            lab.Save();
            lab.Save();
            File.Delete(lab.Store.FilePath);

            Book back = new Store(lab.Store.Folder).Load();
            // The number is looked up in lower case, so ReportByNumber has to match without regard
            // to case.
            Report read = back.ReportByNumber(report.Number.ToLowerInvariant());
            Assert.Equal(report.Remarks, read.Remarks);
            Assert.Equal(ReportStatus.Completed, read.Status);
            Assert.Equal(Gender.Male, read.PatientGender);
            // Flags are kept per result: 150 gives None, 3.1 Low and 6.2 High for the three
            // thyroid tests.
            Assert.Equal(new[] { ResultFlag.None, ResultFlag.Low, ResultFlag.High }, read.Results.ConvertAll(r => r.Flag).ToArray());
            Assert.Equal(25, back.Settings.PrintTopSpace);
            Assert.Equal(lab.Book.Profiles.Count, back.Profiles.Count);
            Assert.Equal(lab.Book.Profiles[0].Members.Count, back.Profiles[0].Members.Count);
        }

        [Fact]
        public void Restore_refuses_a_file_without_a_book_and_backups_keep_the_newest_thirty()
        {
            Lab lab = Given.SeededLab();
            string stray = Path.Combine(lab.Store.Folder, "notes.dat");
            // A file holding a comment and a single record but no book is refused with
            // InvalidOperationException, and a missing path with FileNotFoundException.
            File.WriteAllText(stray, "# nothing\r\nLP\tA lab only\r\n");
            Assert.Throws<InvalidOperationException>(() => lab.Store.Restore(stray));
            Assert.Throws<FileNotFoundException>(() => lab.Store.Restore(stray + ".gone"));

            string root = lab.Store.BackupRoot(lab.Book);
            Directory.CreateDirectory(root);
            // Thirty-two older backups plus today's make thirty-three, so keeping the newest
            // thirty drops the three oldest, days 01 to 03.
            for (int day = 1; day <= 32; day++) File.WriteAllText(Path.Combine(root, "lab-2001-01-" + day.ToString("00") + ".dat"), "");
            string today = lab.Store.DailyBackup(lab.Book);
            string[] kept = Directory.GetFiles(root, "lab-*.dat");
            Assert.Equal(30, kept.Length);
            Assert.Contains(today, kept);
            Assert.DoesNotContain(Path.Combine(root, "lab-2001-01-03.dat"), kept);

            Book restored = lab.Store.Restore(today);
            Assert.Equal(lab.Book.Tests.Count, restored.Tests.Count);
        }

        [Fact]
        public void Reports_are_numbered_by_date_and_refused_until_they_can_be_issued()
        {
            Lab lab = Given.SeededLab();
            List<OrderLine> lines = lab.LinesOfProfile(lab.ProfileByName("Thyroid Profile"));
            Report made;
            // CreateReport returns the broken rule as a message: a new patient needs an age, then
            // a valid mobile number (five digits is refused), then at least one test line.
            Assert.Equal("Age is needed for a new patient.", lab.CreateReport(new Patient { Name = "Walk In", Mobile = "9000000004" }, null, "", DateTime.Today, DateTime.Today, "", lines, out made));
            Assert.Equal("A mobile number is needed for a new patient.", lab.CreateReport(new Patient { Name = "Walk In", Age = 30, Mobile = "12345" }, null, "", DateTime.Today, DateTime.Today, "", lines, out made));
            Assert.Equal("Add at least one test to the report.", lab.CreateReport(new Patient { Name = "Walk In", Age = 30, Mobile = "9000000004" }, null, "", DateTime.Today, DateTime.Today, "", new List<OrderLine>(), out made));

            DateTime day = new DateTime(2026, 3, 9);
            Patient woman = new Patient { Name = "Walk In", Age = 30, Gender = Gender.Female, Mobile = "9000000004" };
            lab.CreateReport(woman, null, "", day, day, "", lab.LinesOfProfile(lab.ProfileByName("Complete Blood Count")), out made);
            // The number is LR, the report date as yyyyMMdd, and a four-digit count that starts at
            // 0001 for that date and rises by one with the next report.
            Assert.Equal("LR-20260309-0001", made.Number);
            // The reference range is chosen by the patient's gender, here the female range for
            // Haemoglobin.
            Assert.Equal("12.0 - 15.0", made.Results.Find(r => r.TestName == "Haemoglobin").ReferenceRange);
            // Issuing with no results filled in is refused, and the report stays a draft.
            Assert.Equal("Nothing has been filled in yet, so there is nothing to issue.", lab.SaveResults(made, new List<string>(), null, true));
            Assert.True(made.IsDraft);

            lab.CreateReport(woman, null, "", day, day, "", lines, out made);
            Assert.Equal("LR-20260309-0002", made.Number);
        }

        [Fact]
        public void An_edited_report_keeps_its_results_and_prints_an_added_test_where_it_was_added()
        {
            Lab lab = Given.SeededLab();
            Patient patient = new Patient { Name = "Walk In", Age = 30, Mobile = "9000000004" };
            List<OrderLine> lines = new List<OrderLine>();
            foreach (string name in new[] { "Haemoglobin", "ESR", "Platelet Count" }) lines.Add(new OrderLine { TestId = lab.TestByName(name).Id });
            Report report;
            // The report starts with only the first two tests, and the false in this first save
            // matches the unissued step, while the second save passes true as Given.IssuedReport
            // does.
            lab.CreateReport(patient, null, "", DateTime.Today, DateTime.Today, "", lines.GetRange(0, 2), out report);
            lab.SaveResults(report, new List<string> { "13.2", "12" }, null, false);

            // ApplyLines takes all three lines, so the added test has to appear after the two
            // existing ones while their saved results are kept.
            lab.ApplyLines(report, lines, Gender.None);
            lab.SaveResults(report, new List<string> { "13.2", "12", "250000" }, null, true);
            ReportContent content = ReportContentFactory.Build(report, lab.Book.Profile, lab.Book.Settings);

            Assert.Equal(new[] { "Haemoglobin", "ESR", "Platelet Count" }, content.Rows.ConvertAll(r => r.Cells[0]).ToArray());
            Assert.Equal("13.2", report.Results[0].Result);
        }

        [Fact]
        public void Deleting_keeps_old_reports_readable()
        {
            Lab lab = Given.SeededLab();
            Report report = Given.IssuedReport(lab, "Thyroid Profile", "150", "3.1", "6.2");
            LabTest tsh = lab.TestByName("Thyroid Stimulating Hormone");
            // A test used on a report cannot be deleted, and the message begins with its name and
            // how many reports use it.
            Assert.StartsWith("Thyroid Stimulating Hormone is on 1 report(s).", lab.DeleteTest(tsh.Id));

            LabTest zinc = new LabTest { Id = lab.NextTestId(), Name = "Serum Zinc" };
            lab.Book.Tests.Add(zinc);
            TestProfile thyroid = lab.ProfileByName("Thyroid Profile");
            thyroid.Members.Add(new ProfileMember { TestId = zinc.Id, Position = 3 });
            // A test on no report is deleted, and it also leaves any profile that listed it.
            Assert.Equal("", lab.DeleteTest(zinc.Id));
            Assert.False(lab.ProfileHasTest(thyroid, zinc.Id));

            // Deleting the patient removes that patient's only report as well.
            Assert.Equal("", lab.DeletePatient(report.PatientId));
            Assert.Empty(lab.Book.Reports);
        }

        [Fact]
        public void Library_merge_tops_up_a_profile_that_lost_a_member()
        {
            Lab lab = Given.SeededLab();
            TestProfile thyroid = lab.ProfileByName("Thyroid Profile");
            // Dropping the first member lets the merge put it back, with no profile added and one
            // topped up, and the member is appended third with Position 2.
            thyroid.Members.RemoveAt(0);
            int added, toppedUp;
            lab.ImportLibraryProfiles(out added, out toppedUp);

            Assert.Equal(0, added);
            Assert.Equal(1, toppedUp);
            Assert.Equal(3, thyroid.Members.Count);
            Assert.Equal(2, thyroid.Members[2].Position);
        }

        [Fact]
        public void Report_content_leaves_out_blank_results_and_follows_the_print_options()
        {
            Lab lab = Given.SeededLab();
            // The blank second result is left out, so the rows are the panel header plus the two
            // filled tests.
            Report report = Given.IssuedReport(lab, "Thyroid Profile", "150", "", "6.2");
            report.DoctorName = "";
            lab.Book.Profile.Footer = "Printed {date}";
            lab.Book.Settings.ShowMethod = false;
            lab.Book.Settings.ShowRemarks = false;
            ReportContent content = ReportContentFactory.Build(report, lab.Book.Profile, lab.Book.Settings);

            // With ShowMethod off there is no method column, only these four titles.
            Assert.Equal(new[] { "TEST", "RESULT", "UNIT", "REFERENCE RANGE" }, content.Columns.ConvertAll(c => c.Title).ToArray());
            Assert.Equal(3, content.Rows.Count);
            Assert.True(content.Rows[0].IsPanelHeader);
            // BoldCells holds column indexes, and the high TSH result of 6.2 is bold in column 1,
            // the result column.
            Assert.Equal(new[] { 1 }, content.Rows[2].BoldCells.ToArray());
            Assert.Equal("", content.Remarks);
            // An empty doctor name is shown as Self under REFERRED BY.
            Assert.Equal("Self", content.RightInfo.Find(i => i.Label == "REFERRED BY").Value);
            // {date} in the footer is replaced by today's date in the book's date format.
            Assert.Equal("Printed " + Fmt.Date(DateTime.Today, lab.Book.Settings.DateFormat), content.FooterText);
        }

        [Fact]
        public void The_letterhead_contact_lines_get_the_width_they_need()
        {
            Lab lab = Given.SeededLab();
            Report report = Given.IssuedReport(lab, "Thyroid Profile", "150", "6.0", "2.0");
            lab.Book.Profile.Mobile = "9800011122";
            lab.Book.Profile.Telephone = "0261-2345678";
            lab.Book.Profile.Email = "reports@sunrisepathology.in";
            ReportSheet sheet = ReportSheet.Build(ReportContentFactory.Build(report, lab.Book.Profile, lab.Book.Settings), lab.Book.Settings);

            foreach (string line in new[] { "Mobile: 9800011122 / 0261-2345678", "Email: reports@sunrisepathology.in" })
            {
                Op op = sheet.Pages[0].Find(o => o.Text == line);
                // Each contact line's box has to be at least as wide as its text measured in its
                // own font, so the line is not cut short; mobile and telephone share one line
                // joined by a slash.
                Assert.True(op.Box.Width >= Sheets.Width(line, op.Font), line);
            }
        }

        [Fact]
        public void A_long_report_runs_onto_continued_pages_and_paper_leaves_the_letterhead_off()
        {
            Lab lab = Given.SeededLab();
            Report report = LongReport(lab);
            ReportContent content = ReportContentFactory.Build(report, lab.Book.Profile, lab.Book.Settings);
            ReportSheet sheet = ReportSheet.Build(content, lab.Book.Settings);

            Assert.Equal(2, sheet.PageCount);
            // The second page repeats a continuation title, its page count and the table header.
            Assert.Contains(sheet.Pages[1], op => op.Text == content.ContinuationTitle);
            Assert.Contains(sheet.Pages[1], op => op.Text == "Page 2 of 2");
            Assert.Contains(sheet.Pages[1], op => op.Text == "TEST");
            Assert.Contains(sheet.Pages[0], op => op.Kind == OpKind.Picture);
            Assert.DoesNotContain(sheet.Pages[0], op => op.Text == content.ContinuationTitle);

            // ForPaper leaves the pictures off and puts each page's first drawing operation at
            // PrintTopSpace millimetres, checked to one decimal place.
            ReportSheet paper = sheet.ForPaper();
            Assert.DoesNotContain(paper.Pages[0], op => op.Kind == OpKind.Picture);
            Assert.Equal(Sheets.Mm(lab.Book.Settings.PrintTopSpace), paper.Pages[0][0].Box.Top, 1);
            Assert.Equal(Sheets.Mm(lab.Book.Settings.PrintTopSpace), paper.Pages[1][0].Box.Top, 1);
        }

        [Fact]
        public void The_pdf_cross_reference_points_at_every_object()
        {
            Lab lab = Given.SeededLab();
            Report report = LongReport(lab);
            string path = Path.Combine(lab.Store.Folder, "r.pdf");
            ReportSheet.Build(ReportContentFactory.Build(report, lab.Book.Profile, lab.Book.Settings), lab.Book.Settings).SavePdf(path);

            byte[] bytes = File.ReadAllBytes(path);
            // Code page 1252 gives one character per byte, so string offsets equal byte offsets
            // and the cross-reference entries can be checked with Substring.
            string file = Encoding.GetEncoding(1252).GetString(bytes);
            Assert.Contains("/Count 2", file);
            // The number after startxref is the byte offset of the cross-reference table.
            int start = int.Parse(Regex.Match(file, @"startxref\n(\d+)").Groups[1].Value, CultureInfo.InvariantCulture);
            MatchCollection entries = Regex.Matches(file.Substring(start), @"(\d{10}) 00000 n ");
            Assert.NotEmpty(entries);
            for (int i = 0; i < entries.Count; i++)
            {
                int offset = int.Parse(entries[i].Groups[1].Value, CultureInfo.InvariantCulture);
                // The i-th in-use entry has to point at the start of object i + 1, because object
                // 0 is the table's free entry and does not match the pattern.
                Assert.StartsWith((i + 1) + " 0 obj", file.Substring(offset));
            }
        }

        /// <summary>An issued report of the largest health checkup, longer than one page.</summary>
        static Report LongReport(Lab lab)
        {
            // Forty-eight results, one for each test of the largest checkup, give more rows than
            // one page holds.
            List<string> values = new List<string>();
            for (int i = 0; i < 48; i++) values.Add("1");
            return Given.IssuedReport(lab, "Master Health Checkup", values.ToArray());
        }
    }
}
