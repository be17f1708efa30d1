/*
 * Lists patients in a searchable grid with the selected patient's reports beside it, and edits
 * patients through a dialog. Reload builds both grids once, then on every call works out the
 * available width, lays the two cards side by side and refills them. Fill rebuilds the patient
 * rows from Shell.App.Book, tags each row with the patient Id and then calls FillReports.
 * FillReports lists the reports of whichever patient Selected resolves from the current row.
 * Selection changes also call FillReports, so the right grid follows the left one. PatientDialog
 * writes its fields into the patient it is given, and the page saves that patient, undoing an edit
 * when the save is refused.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DorlaNor
{
    /// <summary>
    /// Patients section: a searchable list on the left and the
    /// selected patient's reports on the right.
    /// </summary>
    public class PatientsPage : PageBase
    {
        private DataGridView _grid;
        /// <summary>
        /// Reports of the selected patient; each row is tagged with its report number.
        /// </summary>
        private DataGridView _reports;
        private PaddedBox _search;
        private Label _summary;
        /// <summary>
        /// Usable width shared by both cards, recomputed on each Reload with a floor of 820 px.
        /// </summary>
        private int _width;

        public PatientsPage(MainForm shell) : base(shell, "Patients", "Patient records and their reports")
        {
            Button add = Theme.PrimaryButton("+  New patient");
            add.Click += delegate { AddPatient(); };
            AddAction(add);

            // Opens the new-report page with the selected patient chosen there.
            Button report = Theme.GhostButton("Report for this patient");
            report.Click += delegate { ReportForSelected(); };
            AddAction(report);
        }

        public override void Reload()
        {
            bool first = _grid == null;
            _width = Body.ClientSize.Width - 52;
            // Any Body narrower than 872 px is laid out as if it were 820 px wide after the 52 px
            // margin. In that case the cards extend past Body's right edge.
            if (_width < 820) _width = 820;

            if (first)
            {
                _search = SearchField("Search name, code, mobile or age…");
                _search.TextChanged += delegate { Fill(); };

                Button clear = Theme.GhostButton("Clear");
                clear.Height = 30;
                // Clearing the text raises TextChanged, which runs Fill, so this button does not
                // refill on its own.
                clear.Click += delegate { _search.Text = ""; };
                Body.Controls.Add(clear);

                _summary = SummaryLabel();
                Body.Controls.Add(_summary);
                ArrangeToolbar(_search, clear, null, _summary);

                Panel leftCard = Theme.Card();
                leftCard.Location = new Point(0, 52);
                // LayoutPanels, called later in this Reload, moves the card to (0, 44) and gives
                // it its real size.
                leftCard.Size = new Size(0, 0);
                Body.Controls.Add(leftCard);
                _grid = Grid(leftCard, 1, 1, 100, 100);
                Column(_grid, "code", "ID", 50, false, "P0001");
                Column(_grid, "name", "PATIENT", 155, false);
                Column(_grid, "age", "AGE / GENDER", 105, false);
                Column(_grid, "mobile", "MOBILE", 115, false, "+91 98765 43210");
                Column(_grid, "reports", "REPORTS", 72, true);
                // Keeps the right grid in step with the left: each change of current row lists
                // that patient's reports.
                _grid.SelectionChanged += delegate { FillReports(); };
                _grid.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e)
                {
                    if (e.RowIndex >= 0) EditSelected();
                };

                Panel rightCard = Theme.Card();
                // LayoutPanels finds this card again by its name, since no field holds it.
                rightCard.Name = "rightCard";
                rightCard.Location = new Point(0, 52);
                Body.Controls.Add(rightCard);
                _reports = Grid(rightCard, 18, 44, 100, 100);
                Column(_reports, "number", "REPORT NO.", 115, false);
                Column(_reports, "date", "DATE", 85, false);
                Column(_reports, "tests", "TESTS", 50, true);
                Column(_reports, "status", "STATUS", 70, false);
                _reports.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e)
                {
                    if (e.RowIndex < 0) return;
                    // The tag holds the report number set in FillReports, and OpenReport receives
                    // that number as text.
                    object tag = _reports.Rows[e.RowIndex].Tag;
                    if (tag != null) Shell.OpenReport(tag.ToString());
                };
            }

            LayoutPanels();
            Fill();
        }

        private void LayoutPanels()
        {
            // The left card gets 58 percent of the width, a 16 px gap follows, and the right card
            // takes the rest. With _width at 1000, left is 580 and right 404. At the 820 floor,
            // left is 475 after truncation and right 329.
            int left = (int)(_width * 0.58);
            int right = _width - left - 16;

            Panel leftCard = (Panel)_grid.Parent;
            leftCard.Location = new Point(0, 44);
            // Both cards are 70 px shorter than Body's client area, and each grid is inset 18 px
            // from its card's edges.
            leftCard.Size = new Size(left, Body.ClientSize.Height - 70);
            _grid.SetBounds(18, 18, left - 36, leftCard.Height - 36);

            Panel rightCard = null;
            // Scans Body's direct children by name; if more than one matches, the last one wins.
            for (int i = 0; i < Body.Controls.Count; i++)
            {
                if (Body.Controls[i].Name == "rightCard") rightCard = (Panel)Body.Controls[i];
            }
            if (rightCard != null)
            {
                rightCard.Location = new Point(left + 16, 44);
                rightCard.Size = new Size(right, Body.ClientSize.Height - 70);
                // The reports grid starts 44 px down, below the heading at y 16. Its height
                // therefore subtracts 62, the 44 px top offset plus 18 px at the bottom.
                _reports.SetBounds(18, 44, right - 36, rightCard.Height - 62);

                Label heading = Theme.Label("REPORTS OF THE SELECTED PATIENT", Theme.SmallBold, Theme.Royal);
                heading.Location = new Point(18, 16);
                // The card's children are rebuilt only when its first child is not this heading,
                // which puts the heading first and the reports grid second. Later calls find the
                // heading already in place and leave the children alone, so it is not added again.
                if (rightCard.Controls.Count == 0 || rightCard.Controls[0].Text != heading.Text)
                {
                    rightCard.Controls.Clear();
                    rightCard.Controls.Add(heading);
                    rightCard.Controls.Add(_reports);
                }
            }
        }

        private void Fill()
        {
            if (_grid == null) return;
            // Only trimmed here; Matches does the lower-casing.
            string term = (_search.Text ?? "").Trim();
            _grid.Rows.Clear();
            int shown = 0;
            for (int i = 0; i < Shell.App.Book.Patients.Count; i++)
            {
                Patient patient = Shell.App.Book.Patients[i];
                if (term.Length > 0 && !Matches(patient, term)) continue;
                int row = _grid.Rows.Add(
                    patient.Code,
                    patient.Name,
                    Fmt.AgeGenderShort(patient.Age, patient.Gender),
                    patient.Mobile,
                    Shell.App.ReportsOfPatient(patient.Id).ToString(CultureInfo.InvariantCulture));
                _grid.Rows[row].Tag = patient.Id;
                shown++;
            }
            // Compares the filtered count with the full list, for example "3 of 40 patients".
            _summary.Text = shown.ToString(CultureInfo.InvariantCulture) + " of "
                + Shell.App.Book.Patients.Count.ToString(CultureInfo.InvariantCulture) + " patients";
            // When rows exist but none is current, the first row is made current so that the
            // report grid has a patient to show.
            if (_grid.Rows.Count > 0 && _grid.CurrentRow == null) _grid.CurrentCell = _grid.Rows[0].Cells[0];
            // Called directly because the selection may not change during the refill. The reports
            // grid must still be brought up to date, and it is cleared when no patient rows
            // remain.
            FillReports();
        }

        /// <summary>
        /// The searched text is name, code, mobile and address, joined with spaces and lower-cased
        /// along with the term. So "p00" finds the code "P0012".
        /// </summary>
        private static bool Matches(Patient patient, string term)
        {
            string t = term.ToLowerInvariant();
            string hay = (patient.Name + " " + patient.Code + " " + patient.Mobile + " " + patient.Address).ToLowerInvariant();
            return hay.IndexOf(t, StringComparison.Ordinal) >= 0;
        }

        private void FillReports()
        {
            if (_reports == null) return;
            _reports.Rows.Clear();
            Patient patient = Selected();
            if (patient == null) return;
            for (int i = 0; i < Shell.App.Book.Reports.Count; i++)
            {
                Report report = Shell.App.Book.Reports[i];
                // A report belongs to the patient when its PatientId matches or, failing that,
                // when its stored PatientCode equals the patient's code ignoring case. Reports
                // with a different Id but the same code are therefore listed too.
                if (report.PatientId != patient.Id && !string.Equals(report.PatientCode, patient.Code, StringComparison.OrdinalIgnoreCase)) continue;
                int row = _reports.Rows.Add(
                    report.Number,
                    Fmt.Date(report.ReportDate, Shell.App.Book.Settings.DateFormat),
                    report.TestCount.ToString(CultureInfo.InvariantCulture),
                    report.IsDraft ? "Draft" : "Issued");
                _reports.Rows[row].Tag = report.Number;
                // Draft reports show their status in amber.
                if (report.IsDraft) _reports.Rows[row].Cells["status"].Style.ForeColor = Theme.Amber;
            }
        }

        private Patient Selected()
        {
            // Null when the grid is not built, no row is current or the row has no tag; the
            // callers show a prompt instead.
            if (_grid == null || _grid.CurrentRow == null) return null;
            object tag = _grid.CurrentRow.Tag;
            if (tag == null) return null;
            return Shell.App.Book.PatientOf((int)tag);
        }

        private void AddPatient()
        {
            Patient fresh = new Patient();
            fresh.Code = Shell.App.NextPatientCode();
            // Zero means no referring doctor, the same value the dialog stores when "None" is
            // chosen.
            fresh.DoctorId = 0;
            using (PatientDialog dialog = new PatientDialog(Shell, fresh, true))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // dialog.Patient is the same object as fresh, filled in by the dialog's Save.
                string problem = Shell.App.SavePatient(dialog.Patient);
                if (problem.Length > 0) { Msg.Warn(problem); return; }
                Shell.RefreshCurrent();
                Fill();
                Shell.Toast("Patient " + dialog.Patient.Name + " saved as " + dialog.Patient.Code + ".");
            }
        }

        private void EditSelected()
        {
            Patient patient = Selected();
            if (patient == null) { Msg.Info("Pick a patient first."); return; }
            // Copied before the dialog opens, while the patient still holds its stored values.
            Patient before = patient.Copy();
            using (PatientDialog dialog = new PatientDialog(Shell, patient, false))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                string problem = Shell.App.SavePatient(patient);
                // The dialog has already written into the stored patient, so a refused save puts
                // the record back as it was.
                if (problem.Length > 0) { Shell.App.Book.Patients[Shell.App.Book.Patients.IndexOf(patient)] = before; Msg.Warn(problem); return; }
                // Shell.App.Save runs only after SavePatient has accepted the change.
                Shell.App.Save();
                Fill();
                Shell.Toast("Patient " + patient.Name + " updated.");
            }
        }

        private void ReportForSelected()
        {
            Patient patient = Selected();
            if (patient == null) { Msg.Info("Pick a patient first."); return; }
            // The page is shown first and then searched for in Shell's control tree. If no
            // NewReportPage is found, no patient is preselected.
            Shell.ShowPage("newreport");
            NewReportPage page = Shell.Controls.Count > 0 ? FindPage() : null;
            if (page != null) page.SelectPatient(patient.Id);
        }

        private NewReportPage FindPage()
        {
            return FindControl(Shell) as NewReportPage;
        }

        /// <summary>
        /// Depth-first search over the control tree that returns the first NewReportPage met in
        /// control order, or null.
        /// </summary>
        private static Control FindControl(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is NewReportPage) return c;
                Control inner = FindControl(c);
                if (inner != null) return inner;
            }
            return null;
        }
    }

    /// <summary>Form for one patient.</summary>
    public class PatientDialog : Form
    {
        /// <summary>
        /// The patient being edited. Save writes into this same object, so for an edit the caller's
        /// stored record changes as soon as Save accepts the form.
        /// </summary>
        public Patient Patient;
        /// <summary>
        /// Supplies the doctor list for the referring-doctor combo and lets Save turn the chosen
        /// index back into a doctor Id.
        /// </summary>
        private readonly MainForm _shell;
        private readonly bool _isNew;
        private PaddedBox _name;
        private PaddedBox _age;
        private PaddedBox _mobile;
        private PaddedBox _email;
        private PaddedBox _address;
        private PaddedBox _notes;
        private ComboBox _gender;
        private ComboBox _doctor;

        public PatientDialog(MainForm shell, Patient patient, bool isNew)
        {
            _shell = shell;
            Patient = patient;
            _isNew = isNew;
            Text = isNew ? "New patient" : "Edit patient";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(700, 400);
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = Theme.Surface;
            Font = Theme.Body;

            Label title = Theme.Label(isNew ? "New patient" : "Edit patient", Theme.SectionTitle, Theme.Brand);
            title.Location = new Point(24, 18);
            Controls.Add(title);
            Label code = Theme.Label("Patient ID: " + patient.Code, Theme.Small, Theme.Muted);
            code.Location = new Point(24, 44);
            Controls.Add(code);

            _name = Box("Full name", 24, 72, 300, patient.Name);
            // A negative age shows as an empty box, and Save stores -1 for an empty or invalid
            // entry, so an unrecorded age stays empty across edits.
            _age = Box("Age (years)", 344, 72, 120, patient.Age >= 0 ? patient.Age.ToString(CultureInfo.InvariantCulture) : "");
            // These item texts are the ones GenderText returns and Save compares against, so all
            // three places must use the same strings.
            _gender = Combo("Gender", 484, 72, 190, new[] { "Not recorded", "Male", "Female", "Other" }, GenderText(patient.Gender));
            _mobile = Box("Mobile", 24, 138, 200, patient.Mobile);
            _email = Box("Email", 244, 138, 200, patient.Email);
            _address = Box("Address", 464, 138, 210, patient.Address);
            // Item 0 is "None", followed by the doctors in list order. Save relies on this order
            // when it maps index i back to Doctors[i - 1].
            _doctor = Combo("Referring doctor", 24, 204, 300, DoctorNames(), DoctorNameOf(patient.DoctorId));
            Label notesCaption = Theme.Label("Notes", Theme.Small, Theme.Muted);
            notesCaption.Location = new Point(344, 204);
            Controls.Add(notesCaption);
            _notes = new PaddedBox();
            _notes.Location = new Point(344, 224);
            _notes.Size = new Size(330, 60);
            _notes.Multiline = true;
            _notes.Text = patient.Notes;
            Controls.Add(_notes);

            Button save = Theme.PrimaryButton("Save patient");
            save.Location = new Point(474, 330);
            save.Width = 120;
            save.Click += delegate { Save(); };
            Controls.Add(save);
            AcceptButton = save;

            Button cancel = Theme.GhostButton("Cancel");
            cancel.Location = new Point(376, 330);
            cancel.Width = 88;
            // Returns Cancel, and CancelButton makes Escape do the same, so the caller saves
            // nothing.
            cancel.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
            Controls.Add(cancel);
            CancelButton = cancel;
        }

        private PaddedBox Box(string caption, int x, int y, int width, string value)
        {
            Label label = Theme.Label(caption, Theme.Small, Theme.Muted);
            label.Location = new Point(x, y);
            Controls.Add(label);
            PaddedBox box = new PaddedBox();
            box.Location = new Point(x, y + 20);
            box.Width = width;
            box.Text = value ?? "";
            Controls.Add(box);
            return box;
        }

        /// <summary>
        /// Puts the caption at (x, y) and the list 20 px below. The selected item is found by exact
        /// text; if the text is missing, the first item is chosen, and if two items share it, the
        /// first of them is.
        /// </summary>
        private ComboBox Combo(string caption, int x, int y, int width, string[] items, string selected)
        {
            Label label = Theme.Label(caption, Theme.Small, Theme.Muted);
            label.Location = new Point(x, y);
            Controls.Add(label);
            ComboBox box = new PaddedCombo();
            box.Location = new Point(x, y + 20);
            box.Width = width;
            box.Items.AddRange(items);
            int match = box.Items.IndexOf(selected);
            box.SelectedIndex = match >= 0 ? match : 0;
            Controls.Add(box);
            return box;
        }

        private string[] DoctorNames()
        {
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            names.Add("None");
            for (int i = 0; i < _shell.App.Book.Doctors.Count; i++) names.Add(_shell.App.Book.Doctors[i].NameWithQualification);
            return names.ToArray();
        }

        private string DoctorNameOf(int id)
        {
            Doctor doctor = _shell.App.Book.DoctorOf(id);
            // An id of 0, or one with no matching doctor, selects "None".
            return doctor != null ? doctor.NameWithQualification : "None";
        }

        /// <summary>
        /// Gender.None and any value not tested here show as "Not recorded".
        /// </summary>
        private static string GenderText(Gender gender)
        {
            if (gender == Gender.Male) return "Male";
            if (gender == Gender.Female) return "Female";
            if (gender == Gender.Other) return "Other";
            return "Not recorded";
        }

        private void Save()
        {
            // The dialog stays open for an empty name, so the caller sees OK only when a name is
            // given, and a refused name leaves the patient as it was.
            if (_name.Text.Trim().Length == 0) { Msg.Warn("A patient needs a name."); _name.Focus(); return; }
            Patient.Name = _name.Text.Trim();
            int age;
            // Accepts whole numbers from 0 to 129; anything else, including an empty box, stores
            // -1. So "45" stores 45, while "130" or "forty" store -1.
            Patient.Age = int.TryParse(_age.Text.Trim(), out age) && age >= 0 && age < 130 ? age : -1;
            string g = _gender.SelectedItem == null ? "" : _gender.SelectedItem.ToString();
            // These strings must match the gender list built in the constructor. Anything else
            // maps to None.
            Patient.Gender = g == "Male" ? Gender.Male : g == "Female" ? Gender.Female : g == "Other" ? Gender.Other : Gender.None;
            Patient.Mobile = _mobile.Text.Trim();
            Patient.Email = _email.Text.Trim();
            Patient.Address = _address.Text.Trim();
            Patient.Notes = _notes.Text.Trim();
            // SelectedIndex 0 ("None") or -1 stores 0. Otherwise the index, less one for the
            // "None" entry, picks from Book.Doctors, so index 2 gives Doctors[1]. This holds only
            // while the list keeps the order it had when the dialog was built.
            Patient.DoctorId = _doctor.SelectedIndex <= 0 ? 0 : _shell.App.Book.Doctors[_doctor.SelectedIndex - 1].Id;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
