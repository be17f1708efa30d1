/*
 * Runs the built program as a separate process through Given.Run with command-line switches, then
 * checks its exit code, what it printed, and the files it left behind. Those files are
 * screenshots, the saved book, daily backups, exported PDF, picture and text dumps, and the quiet
 * log in the temp folder. A book is either left absent by Given.Folder, so the program seeds it
 * itself, or prepared in-process by Given.SeededLab and Given.IssuedReport before the program is
 * started on the same folder.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace DorlaNor.Tests
{
    /// <summary>The program run as a user runs it, on books the tests made.</summary>
    public class CommandLineTests
    {
        [Fact]
        public void First_start_seeds_the_book_backs_it_up_and_draws_the_dashboard()
        {
            // An empty folder holds no book, so this run is the program's first start on it and
            // has to seed the book itself.
            string folder = Given.Folder();
            string shot = Path.Combine(folder, "dashboard.png");
            int exit;
            Given.Run(out exit, "--data=" + folder, "--page=dashboard", "--shot=" + shot);

            Assert.Equal(0, exit);
            Assert.True(File.Exists(shot));
            // A fresh Store on the same folder reads what the program saved to disk, not anything
            // held in this test's memory.
            Book book = new Store(folder).Load();
            Assert.Equal(Catalog.Profiles.Length, book.Profiles.Count);
            Assert.Contains(book.Tests, t => t.Name == "Haemoglobin");
            Assert.Equal("Citrate plasma", book.Tests.Find(t => t.Name == "Prothrombin Time").SampleType);
            // The backup name uses the invariant yyyy-MM-dd form of the local date, so the
            // expected path does not depend on the machine's culture.
            string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            Assert.True(File.Exists(Path.Combine(folder, "backup", "lab-" + today + ".dat")));
        }

        [Fact]
        public void Report_export_writes_the_pdf_the_pictures_and_the_rows()
        {
            Lab lab = Given.SeededLab();
            // The three results fill the profile's three tests in order.
            Report report = Given.IssuedReport(lab, "Thyroid Profile", "150", "3.1", "6.2");
            string folder = lab.Store.Folder;
            string pdf = Path.Combine(folder, "r.pdf"), png = Path.Combine(folder, "r.png"), dump = Path.Combine(folder, "r.txt");
            int exit;
            string said = Given.Run(out exit, "--data=" + folder, "--report=" + report.Number, "--pdf=" + pdf, "--png=" + png, "--dump=" + dump);

            Assert.Equal(0, exit);
            // A three-test report fits on one page, so the console line names a single page.
            Assert.Contains("1 page(s)", said);
            Assert.StartsWith("%PDF-1.4", File.ReadAllText(pdf));
            Assert.True(File.Exists(png));
            string rows = File.ReadAllText(dump);
            // The dump writes a profile as an upper-case header row naming its tests, then one row
            // per test with cells joined by " | ".
            Assert.Contains("== THYROID PROFILE (T3, T4, TSH)", rows);
            Assert.Contains("Total Triiodothyronine | 150 | ng/dL", rows);

            // A report number that is not in the book has to end the run with exit code 2.
            Given.Run(out exit, "--data=" + folder, "--report=LR-19990101-0001", "--pdf=" + pdf);
            Assert.Equal(2, exit);
        }

        [Fact]
        public void Print_on_the_report_view_sends_the_paper_form_to_the_printer()
        {
            Lab lab = Given.SeededLab();
            Report report = Given.IssuedReport(lab, "Thyroid Profile", "150", "3.1", "6.2");
            // Going back one second lets a PDF written in the same second as the run still count
            // as new.
            DateTime sent = DateTime.Now.AddSeconds(-1);
            int exit;
            Given.Run(out exit, "--data=" + lab.Store.Folder, "--report=" + report.Number, "--quiet", "--click=Print", "--shot=" + Path.Combine(lab.Store.Folder, "v.png"));

            Assert.Contains("printed Report " + report.Number + " on PDF", File.ReadAllText(Path.Combine(Path.GetTempPath(), "dorlanor-quiet.log")));
            // Given.Printed waits up to a minute, so this passes only once the print job has
            // produced a file.
            Assert.NotEmpty(Given.Printed(sent));
        }

        [Fact]
        public void Import_library_reports_what_it_added_and_adds_nothing_twice()
        {
            string folder = Given.Folder();
            int exit;
            // The first import fills the empty book, so only the second run's output is checked.
            Given.Run(out exit, "--data=" + folder, "--importlibrary");
            string again = Given.Run(out exit, "--data=" + folder, "--importlibrary");

            Assert.Equal(0, exit);
            Assert.Contains("library: 0 test(s) added, 0 profile(s) added", again);
            // After both runs, the summary's test count has to equal the saved book's count, and
            // its profile count has to equal the catalogue's, so nothing was added twice.
            Assert.Contains("book now: " + new Store(folder).Load().Tests.Count + " tests, " + Catalog.Profiles.Length + " profiles", again);
        }

        [Fact]
        public void Version_help_and_the_whatsapp_checks_answer_without_a_window()
        {
            int exit;
            Assert.Contains("DorlaNor 1.0.0", Given.Run(out exit, "--version"));
            Assert.Contains("--quiet", Given.Run(out exit, "--help"));
            Assert.Contains("whatsapp installed: False", Given.Run(out exit, "--wahave"));
            Assert.Contains("whatsapp probe: NotAttached", Given.Run(out exit, "--waprobe"));
            // Each call overwrites exit, so only the last run's code is checked here.
            Assert.Equal(0, exit);
        }

        [Fact]
        public void Quiet_walk_deletes_a_doctor_and_logs_the_question_it_answered()
        {
            Lab lab = Given.SeededLab();
            // SaveDoctor returns an empty string when it succeeds and a message otherwise.
            Assert.Equal("", lab.SaveDoctor(new Doctor { Name = "Dr. Mehta" }));
            string folder = lab.Store.Folder;
            int exit;
            Given.Run(out exit, "--data=" + folder, "--quiet", "--page=doctors", "--rows=0", "--click=Delete", "--shot=" + Path.Combine(folder, "d.png"));

            // Loading again from disk shows the deletion was saved, not only shown on screen.
            Assert.Empty(new Store(folder).Load().Doctors);
            string log = File.ReadAllText(Path.Combine(Path.GetTempPath(), "dorlanor-quiet.log"));
            Assert.Contains("Remove Dr. Mehta from the list?", log);
            Assert.Contains("answered: yes", log);
        }
    }
}
