/*
 * Drives the application's screens from the test thread the way a desk user would, through page
 * buttons, grids, list boxes and the dialogs they open. Each test gets a freshly seeded lab and a
 * main shell built on it. Message boxes are switched to a quiet mode that writes to a log file in
 * the lab's store folder, so tests can read back what would have been shown. Dialog answers are
 * queued with Given.Answer before the click that opens the dialog. Tests then check the in-memory
 * book, the shell's current page, or the book reloaded from disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DorlaNor.Tests
{
    /// <summary>The screens driven through their own buttons and dialogs, as a person at the desk does.</summary>
    public class ScreenTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the seeded lab already exists
        /// when the shell is built on it.
        /// </summary>
        readonly Lab _lab = Given.SeededLab();
        readonly MainForm _shell;

        public ScreenTests()
        {
            _shell = Given.Shell(_lab);
            // Msg's quiet switch and log path are static, so they are set for every test here and
            // reset in Dispose; otherwise a later test could inherit them.
            Msg.Quiet = true;
            Msg.QuietLog = Path.Combine(_lab.Store.Folder, "quiet.log");
        }

        /// <summary>
        /// The static message settings are restored before the shell is closed and disposed.
        /// </summary>
        public void Dispose()
        {
            Msg.Quiet = false;
            Msg.QuietLog = null;
            _shell.Close();
            _shell.Dispose();
        }

        /// <summary>
        /// Switches the shell to the named page and pumps pending Windows messages so the page's
        /// queued work runs before the current page object is returned.
        /// </summary>
        PageBase Show(string page)
        {
            _shell.ShowPage(page);
            Application.DoEvents();
            return _shell.CurrentPageObject;
        }

        [Fact]
        public void Dashboard_counts_the_book_and_lists_recent_reports()
        {
            Report report = Given.IssuedReport(_lab, "Thyroid Profile", "150", "6.0", "2.0");
            PageBase page = Show("dashboard");

            // The first grid on the dashboard is the recent-reports list, and its top row holds
            // the report just issued.
            DataGridView recent = Given.All<DataGridView>(page)[0];
            Assert.Equal(report.Number, recent.Rows[0].Cells["number"].Value);
            // Some label on the page must show the lab's active test count as plain text.
            Assert.Contains(Given.All<Label>(page), l => l.Text == _lab.ActiveTests().ToString());

            // The top row is the current one, and a double-click there opens the report.
            Given.DoubleClick(recent, 0);
            // "view" is the shell's report-viewing page.
            Assert.Equal("view", _shell.CurrentPage);
        }

        [Fact]
        public void New_report_for_a_walk_in_patient_is_issued_with_flags_and_shown()
        {
            NewReportPage page = (NewReportPage)Show("newreport");
            // The patient is only typed into the form and not picked from the book, so issuing the
            // report must not add a patient record.
            page.TypePatient("Sita Devi", "35", "9000000002");
            Given.Click(page, "Choose tests");
            ListBox profiles = Given.All<ListBox>(page)[0];
            // Profile entries are matched by their text prefix, the profile name followed by two
            // spaces and an opening parenthesis.
            profiles.SelectedIndex = profiles.Items.IndexOf(Find(profiles, "Thyroid Profile  ("));
            Given.Click(page, "Add profile");
            Given.Click(page, "Enter results");
            // Several grids can live on the page, and only the visible one belongs to the results
            // step.
            DataGridView results = Given.All<DataGridView>(page).Find(g => g.Visible);
            string[] typed = { "150", "3.1", "6.2" };
            // The values fill the profile's rows from the top, in the order the flags are checked
            // below.
            for (int i = 0; i < typed.Length; i++) Given.Type(results, i, typed[i]);
            Given.Click(page, "Save and preview");

            Report report = Assert.Single(_lab.Book.Reports);
            Assert.False(report.IsDraft);
            Assert.Equal("Sita Devi", report.PatientName);
            Assert.Empty(_lab.Book.Patients);
            Assert.Equal(typed, report.Results.ConvertAll(r => r.Result).ToArray());
            // Each typed value gets its own flag: the first row is within its limits, the second
            // is below and the third is above.
            Assert.Equal(new[] { ResultFlag.None, ResultFlag.Low, ResultFlag.High }, report.Results.ConvertAll(r => r.Flag).ToArray());
            Assert.Equal("view", _shell.CurrentPage);
        }

        [Fact]
        public void New_report_adds_a_new_patient_from_its_dialog_and_saves_the_draft_for_him()
        {
            // Both patients are saved before the page opens, so the dialog's patient becomes the
            // third entry.
            Assert.Equal("", _lab.SavePatient(new Patient { Name = "Ravi Kumar", Age = 40 }));
            Assert.Equal("", _lab.SavePatient(new Patient { Name = "Anita Desai", Age = 33 }));
            NewReportPage page = (NewReportPage)Show("newreport");
            Given.Answer<PatientDialog>(dialog =>
            {
                // The same name as the first patient: the one just added is still the one picked.
                Given.All<PaddedBox>(dialog)[0].Text = "Ravi Kumar";
                Given.All<PaddedBox>(dialog)[1].Text = "58";
                Given.Click(dialog, "Save patient");
            });
            Given.Click(page, "New patient");
            // The page reports the dialog's patient as an existing one once it is saved.
            Assert.Contains(Given.All<Label>(page), l => l.Text == "Existing patient: Ravi Kumar");

            Given.Click(page, "Choose tests");
            // Index 0 picks the first profile in the list.
            Given.All<ListBox>(page)[0].SelectedIndex = 0;
            Given.Click(page, "Add profile");
            Given.Click(page, "Enter results");
            Given.Click(page, "Save as draft");
            Report draft = Assert.Single(_lab.Book.Reports);
            Assert.True(draft.IsDraft);
            // The draft points at the patient added through the dialog (index 2), not at the
            // earlier patient with the same name.
            Assert.Equal(_lab.Book.Patients[2].Id, draft.PatientId);
        }

        [Fact]
        public void Results_flag_follows_each_typed_value_and_the_test_remarks_reach_the_report()
        {
            _lab.TestByName("Serum Iron").DefaultRemarks = "Fasting sample preferred";
            NewReportPage page = (NewReportPage)Show("newreport");
            page.TypePatient("Sita Devi", "35", "9000000002");
            Given.Click(page, "Choose tests");
            // The second list box on the page lists single tests; the first lists profiles.
            ListBox tests = Given.All<ListBox>(page)[1];
            tests.SelectedItem = Find(tests, "Serum Iron");
            Given.Click(page, "Add test");
            Given.Click(page, "Enter results");
            DataGridView results = Given.All<DataGridView>(page).Find(g => g.Visible);
            // The test's default remarks are copied into the new results row before anything is
            // typed.
            Assert.Equal("Fasting sample preferred", results.Rows[0].Cells["remarks"].Value);
            // Issuing with nothing filled in is refused; the report issued later is made once, for
            // the patient then on step 1.
            Given.Click(page, "Save and preview");
            // The refusal reaches the quiet log and not a visible message box.
            Assert.Contains("Nothing has been filled in yet", File.ReadAllText(Msg.QuietLog));
            // Going back twice returns from the results step to the patient step.
            Given.Click(page, "Back");
            Given.Click(page, "Back");
            page.TypePatient("Ravi Kumar", "40", "9000000003");
            Given.Click(page, "Choose tests");
            // No test is chosen again, so the test added before going back is still row 0.
            Given.Click(page, "Enter results");
            results = Given.All<DataGridView>(page).Find(g => g.Visible);

            // Limits 60 - 170: the flag changes as soon as the cell is left.
            foreach (string[] typed in new[] { new[] { "200", "H" }, new[] { "40", "L" }, new[] { "100", "" } })
            {
                // Worked values for limits of 60 to 170: 200 is flagged H, 40 is flagged L and 100
                // leaves the flag blank.
                Given.Type(results, 0, typed[0]);
                // EndEdit commits the typed cell, which is when the flag is worked out.
                results.EndEdit();
                Assert.Equal(typed[1], results.Rows[0].Cells["flag"].Value);
            }
            Given.Click(page, "Save and preview");
            // Only one report exists even though an earlier issue was attempted and refused.
            Report report = Assert.Single(_lab.Book.Reports);
            Assert.Equal("Ravi Kumar", report.PatientName);
            Assert.Equal("Fasting sample preferred", report.Results[0].Remarks);
        }

        [Fact]
        public void Reports_duplicate_makes_a_draft_copy_and_delete_removes_it()
        {
            Report first = Given.IssuedReport(_lab, "Thyroid Profile", "150", "6.0", "2.0");
            PageBase page = Show("reports");
            Given.Click(page, "Duplicate");

            // The copy is added after the original, at index 1.
            Report copy = _lab.Book.Reports[1];
            Assert.True(copy.IsDraft);
            Assert.Equal(first.Number, copy.DuplicatedFrom);
            // The copy keeps the rows but clears every result.
            Assert.All(copy.Results, r => Assert.Equal("", r.Result));

            DataGridView grid = Given.All<DataGridView>(page)[0];
            // Moving the current cell to row 1 makes Delete act on the copy and not the original.
            grid.CurrentCell = grid.Rows[1].Cells[0];
            // The row's Tag holds the report number; it is read before the row goes away.
            string doomed = (string)grid.Rows[1].Tag;
            Given.Click(page, "Delete");
            Assert.Null(_lab.Book.ReportByNumber(doomed));
            Assert.Single(_lab.Book.Reports);
        }

        [Fact]
        public void Report_view_shows_each_page_and_edit_results_keeps_the_number()
        {
            Report report = Given.IssuedReport(_lab, "Thyroid Profile", "150", "6.0", "2.0");
            _shell.OpenReport(report.Number);
            // One PictureBox is expected for this report's single page.
            Assert.Single(Given.All<PictureBox>(_shell.CurrentPageObject));

            Given.Click(_shell.CurrentPageObject, "Edit results");
            NewReportPage editor = (NewReportPage)_shell.CurrentPageObject;
            DataGridView results = Given.All<DataGridView>(editor).Find(g => g.Visible);
            // The editor opens with the saved results already in the grid.
            Assert.Equal("150", results.Rows[0].Cells["result"].Value);
            Given.Type(results, 0, "250");
            Given.Click(editor, "Save and preview");

            // Saving the edited results updates the same report object instead of adding a new
            // one.
            Assert.Single(_lab.Book.Reports);
            Assert.Equal("250", report.Results[0].Result);
            // 250 is above the first row's upper limit, so the flag turns High.
            Assert.Equal(ResultFlag.High, report.Results[0].Flag);
            Assert.Equal("view", _shell.CurrentPage);
        }

        [Fact]
        public void Print_preview_shows_the_paper_form_and_prints_it_on_print()
        {
            Report report = Given.IssuedReport(_lab, "Thyroid Profile", "150", "6.0", "2.0");
            // The sheet is built from the report, the lab profile and the settings, and then laid
            // out for paper before it is shown in the preview.
            ReportSheet sheet = ReportSheet.Build(ReportContentFactory.Build(report, _lab.Book.Profile, _lab.Book.Settings), _lab.Book.Settings);
            // The start time is taken a second early so a print job logged in the same second is
            // still counted.
            DateTime sent = DateTime.Now.AddSeconds(-1);
            using (PrintPreviewWindow window = new PrintPreviewWindow(sheet.ForPaper().MakeDocument(null), "Report " + report.Number))
            {
                window.Show();
                Application.DoEvents();
                Given.Click(window, "PRINT");
                // Pressing PRINT hides the preview window.
                Assert.False(window.Visible);
            }
            Assert.NotEmpty(Given.Printed(sent));
        }

        [Fact]
        public void Whatsapp_web_saves_the_pdf_puts_it_on_the_clipboard_and_opens_the_chat()
        {
            // The opener hook is set up before the click, so whatever the click opens can be read
            // back afterwards.
            string asked = Given.Opener();
            Report report = Given.IssuedReport(_lab, "Thyroid Profile", "150", "6.0", "2.0");
            _shell.OpenReport(report.Number);
            Given.Click(_shell.CurrentPageObject, "WhatsApp Web");

            // The PDF is expected in a reports folder on the desktop, named after the report
            // number.
            string pdf = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "DorlaNor Reports", "Report-" + report.Number + ".pdf");
            Assert.True(File.Exists(pdf));
            // The clipboard holds a file-drop list with exactly that one PDF path.
            Assert.Equal(new[] { pdf }, (string[])Clipboard.GetDataObject().GetData(DataFormats.FileDrop));
            Assert.StartsWith("https://web.whatsapp.com/send?phone=919000000001&text=", Given.Opened(asked));
        }

        [Fact]
        public void Patients_new_patient_dialog_saves_and_starts_a_report_for_him()
        {
            PageBase page = Show("patients");
            Given.Answer<PatientDialog>(dialog =>
            {
                List<PaddedBox> boxes = Given.All<PaddedBox>(dialog);
                boxes[0].Text = "Mohan Lal";
                boxes[1].Text = "52";
                boxes[2].Text = "9000000003";
                // The gender box is the first combo box in the dialog.
                Given.All<ComboBox>(dialog)[0].SelectedItem = "Male";
                Given.Click(dialog, "Save patient");
            });
            Given.Click(page, "New patient");

            Patient saved = Assert.Single(_lab.Book.Patients);
            Assert.Equal("Mohan Lal", saved.Name);
            Assert.Equal(52, saved.Age);
            Assert.Equal(Gender.Male, saved.Gender);

            // The newly saved patient stays selected, so this button starts a report for him.
            Given.Click(page, "Report for this patient");
            Assert.Equal("newreport", _shell.CurrentPage);
            Assert.Contains(Given.All<Label>(_shell.CurrentPageObject), l => l.Text == "Existing patient: Mohan Lal");
        }

        [Fact]
        public void A_refused_save_leaves_the_patient_doctor_test_and_laboratory_as_they_were()
        {
            // This record and the lab name are the values every refused save below must leave
            // unchanged.
            Assert.Equal("", _lab.SavePatient(new Patient { Name = "Ravi Kumar", Mobile = "9000000001" }));
            Assert.Equal("", _lab.SaveDoctor(new Doctor { Name = "Dr. Mehta" }));
            _lab.Book.Profile.Name = "Sunrise Pathology";

            PageBase page = Show("patients");
            DataGridView patients = Given.All<DataGridView>(page)[0];
            Given.Answer<PatientDialog>(dialog =>
            {
                // The empty name is refused, so Cancel closes the dialog without changes.
                Given.All<PaddedBox>(dialog)[0].Text = "";
                Given.Click(dialog, "Save patient");
                Given.Click(dialog, "Cancel");
            });
            // Double-clicking the first patient row opens the edit dialog that was queued just
            // before.
            Given.DoubleClick(patients, 0);
            Given.Answer<PatientDialog>(dialog =>
            {
                // The third box is the mobile number; a five-digit number is refused as too short.
                Given.All<PaddedBox>(dialog)[2].Text = "12345";
                Given.Click(dialog, "Save patient");
            });
            Given.DoubleClick(patients, 0);
            Assert.Contains("The mobile number looks too short", File.ReadAllText(Msg.QuietLog));

            // Each dialog is closed from its title bar once the empty name was refused.
            Given.Answer<DoctorDialog>(dialog => { Given.All<PaddedBox>(dialog)[0].Text = " "; Given.Click(dialog, "Save doctor"); });
            // Each Edit acts on the page's current row, and the queued dialog answers it.
            Given.Click(Show("doctors"), "Edit");
            Given.Answer<TestDialog>(dialog => { Given.All<PaddedBox>(dialog)[0].Text = ""; Given.Click(dialog, "Save test"); });
            Given.Click(Show("tests"), "Edit");
            page = Show("lab");
            // Clearing the laboratory name on the page must not overwrite the stored name.
            Given.All<PaddedBox>(page)[0].Text = "";
            Given.Click(page, "Save laboratory profile");
            // Saving and then loading through a fresh Store shows what reached disk, not just what
            // is in memory.
            _lab.Save();

            Book book = new Store(_lab.Store.Folder).Load();
            Assert.Equal("Ravi Kumar", book.Patients[0].Name);
            Assert.Equal("9000000001", book.Patients[0].Mobile);
            Assert.Equal("Dr. Mehta", book.Doctors[0].Name);
            // No test with an empty name may reach the saved book.
            Assert.DoesNotContain(book.Tests, t => t.Name == "");
            Assert.Equal("Sunrise Pathology", book.Profile.Name);
        }

        [Fact]
        public void Doctors_new_doctor_dialog_saves_and_delete_keeps_his_reports()
        {
            PageBase page = Show("doctors");
            Given.Answer<DoctorDialog>(dialog =>
            {
                Given.All<PaddedBox>(dialog)[0].Text = "Dr. Mehta";
                Given.All<PaddedBox>(dialog)[1].Text = "MBBS";
                Given.Click(dialog, "Save doctor");
            });
            Given.Click(page, "New doctor");
            Doctor doctor = Assert.Single(_lab.Book.Doctors);
            // The name and qualification are joined with a comma and a space.
            Assert.Equal("Dr. Mehta, MBBS", doctor.NameWithQualification);

            Report report = Given.IssuedReport(_lab, "Thyroid Profile", "150", "6.0", "2.0");
            report.DoctorId = doctor.Id;
            // Delete acts on the only doctor row.
            Given.Click(page, "Delete");
            Assert.Empty(_lab.Book.Doctors);
            // Deleting the doctor keeps the report but sets its doctor link to 0.
            Assert.Equal(0, report.DoctorId);
        }

        [Fact]
        public void Test_master_new_test_dialog_saves_the_flag_limits_and_library_adds_back_a_test()
        {
            PageBase page = Show("tests");
            Given.Answer<TestDialog>(dialog =>
            {
                List<PaddedBox> boxes = Given.All<PaddedBox>(dialog);
                boxes[0].Text = "Serum Zinc";
                // In the test dialog the fourth box is the unit, and the eighth and ninth are the
                // low and high limits.
                boxes[3].Text = "µg/dL";
                boxes[7].Text = "70";
                boxes[8].Text = "120";
                Given.Click(dialog, "Save test");
            });
            Given.Click(page, "New test");
            LabTest zinc = _lab.TestByName("Serum Zinc");
            Assert.True(zinc.HasLow && zinc.HasHigh);
            // 65 is below the low limit of 70, so it flags Low.
            Assert.Equal(ResultFlag.Low, ResultFlags.Compute("65", zinc.Low, zinc.High, zinc.HasLow, zinc.HasHigh));

            // ESR is removed directly from the book so the library import has something to add
            // back.
            _lab.Book.Tests.Remove(_lab.TestByName("ESR"));
            Given.Answer<LibraryDialog>(dialog => Given.Click(dialog, "Import selected"));
            Given.Click(page, "Add from library");
            Assert.NotNull(_lab.TestByName("ESR"));
        }

        [Fact]
        public void Profiles_dialog_saves_members_in_the_order_shown()
        {
            PageBase page = Show("profiles");
            Given.Answer<ProfileDialog>(dialog =>
            {
                Given.All<PaddedBox>(dialog)[0].Text = "Zinc and Iron";
                ListBox available = Given.All<ListBox>(dialog)[0];
                available.SelectedItem = Find(available, "Serum Iron");
                Given.Click(dialog, "Add to profile");
                available.SelectedItem = Find(available, "Serum Ferritin");
                Given.Click(dialog, "Add to profile");
                // Move up shifts the last added member, Ferritin, above Iron; the saved order
                // follows the list as shown.
                Given.Click(dialog, "Move up");
                Given.Click(dialog, "Save profile");
            });
            Given.Click(page, "New profile");

            TestProfile saved = _lab.ProfileByName("Zinc and Iron");
            Assert.Equal(new[] { "Serum Ferritin", "Serum Iron" },
                saved.Members.ConvertAll(m => _lab.Book.TestOf(m.TestId).Name).ToArray());

            // A name another profile has is refused, and the edited profile keeps its own.
            string first = _lab.Book.Profiles[0].Name;
            // Edit opens the first profile, and giving it another profile's name is refused.
            Given.Answer<ProfileDialog>(dialog => { Given.All<PaddedBox>(dialog)[0].Text = "Zinc and Iron"; Given.Click(dialog, "Save profile"); });
            Given.Click(page, "Edit");
            Assert.Equal(first, _lab.Book.Profiles[0].Name);
            Assert.Contains("There is already a profile called Zinc and Iron", File.ReadAllText(Msg.QuietLog));

            // The search finds profiles by their category too.
            Given.All<PaddedBox>(page)[0].Text = "haematology";
            Assert.Contains(Given.All<DataGridView>(page)[0].Rows.Cast<DataGridViewRow>(), r => (string)r.Cells["name"].Value == "Coagulation Profile");
        }

        [Fact]
        public void Laboratory_page_saves_the_letterhead_to_the_book_file()
        {
            PageBase page = Show("lab");
            // Spaces around the name are trimmed before it is saved.
            Given.All<PaddedBox>(page)[0].Text = "  Sunrise Pathology ";
            Given.Click(page, "Save laboratory profile");

            Assert.Equal("Sunrise Pathology", new Store(_lab.Store.Folder).Load().Profile.Name);
        }

        [Fact]
        public void Settings_saves_report_options_and_backs_up_now()
        {
            PageBase page = Show("settings");
            // The option is unticked and then saved, so the reloaded settings must show it off.
            Given.All<CheckBox>(page).Find(c => c.Text == "Print the method").Checked = false;
            Given.Click(page, "Save options");
            Given.Click(page, "Back up now");
            string asked = Given.Opener();
            Given.Click(page, "Open the folder");

            Assert.False(new Store(_lab.Store.Folder).Load().Settings.ShowMethod);
            Assert.Contains("A copy is now at:", File.ReadAllText(Msg.QuietLog));
            // The folder that was opened is the store's backup root for this book, compared after
            // trimming.
            Assert.Equal(_lab.Store.BackupRoot(_lab.Book), Given.Opened(asked).Trim());
        }

        /// <summary>
        /// Returns the first list item whose text starts with the given prefix, using an ordinal
        /// comparison, or null when none does.
        /// </summary>
        static object Find(ListBox list, string start)
        {
            foreach (object item in list.Items) if (item.ToString().StartsWith(start, StringComparison.Ordinal)) return item;
            return null;
        }
    }
}
