/*
 * Runs a three-step wizard that creates or corrects a lab report. Step 1 settles the patient: a
 * saved one picked or matched by name, or a new one kept only on this report. It also takes the
 * doctor, dates and remarks. Step 2 builds order lines from profiles and single tests, and step 3
 * shows a results grid that flags out-of-range values. The private fields carry these choices
 * between steps, and _filling stops the patient grid's own events from starting nested refills.
 * Save either creates a report through Shell.App and clears the carried state, or, once EditReport
 * has set _editing, updates that report in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DorlaNor
{
    /// <summary>Editing a report keeps its number.</summary>
    public class NewReportPage : PageBase
    {
        /// <summary>
        /// Both ids use 0 for "none"; a _patientId of 0 together with a set _transientPatient means
        /// the report is for a typed new patient.
        /// </summary>
        private int _patientId, _doctorId;
        /// <summary>
        /// The visible step, 1 to 3; PaintPills compares each pill's position with it.
        /// </summary>
        private int _step = 1;
        /// <summary>
        /// The free-typed doctor name captured by GoStep2 and passed to CreateReport along with
        /// _doctorId.
        /// </summary>
        private string _typedDoctor = "";

        /// <summary>
        /// Null while a new report is being made; EditReport sets it, and Save and
        /// ApplyReportDetails then work on this report instead of creating one.
        /// </summary>
        private Report _editing;

        /// <summary>The issue button on step 3; Tab past the last result lands on it.</summary>
        private Button _issueButton;

        /// <summary>
        /// Dates captured from the pickers by GoStep2, stripped to the day; Save passes them to
        /// CreateReport for a new report.
        /// </summary>
        private DateTime _collection = DateTime.Today;
        private DateTime _reportDate = DateTime.Today;

        /// <summary>The new-patient row above the list: it shows only while the typed name is new.</summary>
        private Label _newPatientCaption;

        /// <summary>
        /// Hidden by EditReport, because an edited report cannot change its patient.
        /// </summary>
        private Button _addPatientButton;

        /// <summary>Shown instead of the search box when a report is edited - a saved patient's name is corrected on the Patients page.</summary>
        private Label _editPatientLabel;

        /// <summary>Step 1 shows the search box and its caption together.</summary>
        private Label _patientNameLabel;

        /// <summary>A report edit keeps the patient it was made for.</summary>
        private bool _patientEditable;
        /// <summary>
        /// Holds exactly three panels, added in the order BuildStep1, BuildStep2, BuildStep3, so
        /// ShowStep can find step n at Controls[n - 1].
        /// </summary>
        private Panel _stepHost;
        private Label _step1, _step2, _step3;
        private PaddedBox _patientSearch, _testSearch, _typedDoctorBox, _remarksBox;
        private PaddedBox _newAge, _newMobile;
        private ComboBox _newGender;
        private Panel _newPatientPanel;
        private Label _patientHint;

        /// <summary>A new patient typed on the report - never written to the Patients list.</summary>
        private Patient _transientPatient;
        /// <summary>
        /// True while FillPatients or a pick rewrites the grid or search box, so the grid's
        /// SelectionChanged and the box's TextChanged do not start another refill.
        /// </summary>
        private bool _filling;
        /// <summary>
        /// The patient picked from the grid; FillPatients prefers it over a name match, and any
        /// typing resets it to 0.
        /// </summary>
        private int _chosenId;
        private DataGridView _patientGrid, _resultsGrid;
        private ListBox _profileList, _testList, _chosenList;
        private ComboBox _doctorCombo;
        private DateTimePicker _collectionPicker, _reportDatePicker;
        private Label _chosenSummary;

        /// <summary>
        /// The tests on the report, at most one line per test id when added through AddLine; step 3
        /// shows one row per line whose test still exists.
        /// </summary>
        private List<OrderLine> _lines = new List<OrderLine>();
        /// <summary>
        /// Remarks captured from step 1; Save also rereads the box when editing.
        /// </summary>
        private string _remarks = "";

        public NewReportPage(MainForm shell) : base(shell, "New report", "Patient, tests and results in three steps")
        {
            // Build must run first, because ShowStep indexes the step panels it adds to _stepHost.
            Build();
            ShowStep(1);
        }

        public override void Reload()
        {
            // While a report is being edited the title set by EditReport is kept.
            if (_editing == null) SetTitle("New report", "Patient, tests and results in three steps");
            // Each list is refilled from Shell.App.Book so patients, doctors, tests and profiles
            // changed on other pages show up here.
            FillPatients();
            FillDoctorCombo();
            FillTestLists();
            FillChosen();
        }

        private void Build()
        {
            // The page is at least 900 wide; for example a 1200-wide body gives 1148, and an
            // 800-wide one gives 900 with scrolling set at the end.
            int width = Body.ClientSize.Width - 52;
            if (width < 900) width = 900;

            Panel pills = new Panel();
            pills.BackColor = Color.Transparent;
            pills.Location = new Point(0, 0);
            pills.Size = new Size(width, 40);
            Body.Controls.Add(pills);
            // The three pills sit in one row at fixed x offsets and are only recoloured by
            // PaintPills, never hidden.
            _step1 = StepPill(pills, "1   Patient & doctor", 0);
            _step2 = StepPill(pills, "2   Tests", 200);
            _step3 = StepPill(pills, "3   Results", 340);

            _stepHost = new Panel();
            _stepHost.BackColor = Color.Transparent;
            _stepHost.Location = new Point(0, 48);
            _stepHost.Size = new Size(width, 620);
            _stepHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Body.Controls.Add(_stepHost);

            BuildStep1(width);
            BuildStep2(width);
            BuildStep3(width);

            // The scroll area covers the pills row plus the step host, so a small window can
            // scroll to the step buttons.
            Body.AutoScrollMinSize = new Size(width, 700);
        }

        private Label StepPill(Control parent, string text, int x)
        {
            // The pill is a plain label; its colours are set later by PaintPills, not here.
            Label pill = new Label();
            pill.Text = text;
            pill.Font = Theme.SmallBold;
            pill.TextAlign = ContentAlignment.MiddleCenter;
            pill.Size = new Size(186, 32);
            pill.Location = new Point(x, 0);
            parent.Controls.Add(pill);
            return pill;
        }

        private void ShowStep(int step)
        {
            // _step is set before PaintPills, which reads it to choose each pill's colours.
            _step = step;
            // Every step panel is hidden first, so only one is ever visible after this call.
            for (int index = 0; index < _stepHost.Controls.Count; index++) _stepHost.Controls[index].Visible = false;
            // For step 2 this shows the second panel added, the tests panel.
            if (_stepHost.Controls.Count >= step) _stepHost.Controls[step - 1].Visible = true;
            PaintPills();
            // Entering a step refills its lists from the carried state: the chosen tests for step
            // 2, the results grid for step 3.
            if (step == 2) FillChosen();
            if (step == 3) FillResultsGrid();
        }

        private void PaintPills()
        {
            Label[] pills = { _step1, _step2, _step3 };
            for (int index = 0; index < pills.Length; index++)
            {
                // With _step = 2, pill 1 is done (pale with brand text), pill 2 is current (brand
                // with white text) and pill 3 is still ahead (muted).
                bool now = (index + 1) == _step;
                bool done = (index + 1) < _step;
                pills[index].BackColor = now ? Theme.Brand : (done ? Theme.Pale : Theme.PaleSoft);
                pills[index].ForeColor = now ? Color.White : (done ? Theme.Brand : Theme.Muted);
            }
        }

        // ---------------------------------------------------------- step 1

        private void BuildStep1(int width)
        {
            // The patient card takes 60% and the details card the rest less a 16 gap; width 1000
            // gives left 600 and right 384.
            int left = (int)(width * 0.6);
            int right = width - left - 16;

            // Patient panel
            Panel panel = new Panel();
            // The step panel fills _stepHost and is added first, which makes it index 0 for
            // ShowStep.
            panel.BackColor = Color.Transparent;
            panel.Size = new Size(width, 620);
            panel.Dock = DockStyle.Fill;
            _stepHost.Controls.Add(panel);

            Panel pick = Theme.Card();
            pick.Location = new Point(0, 0);
            pick.Size = new Size(left, 560);
            panel.Controls.Add(pick);

            Label patient = Theme.Label("PATIENT", Theme.SmallBold, Theme.Royal);
            patient.Location = new Point(18, 16);
            pick.Controls.Add(patient);
            Label pickWhat = Theme.Label("Patient name - type a few letters and the matching names appear below", Theme.Small, Theme.Muted);
            pickWhat.Location = new Point(18, 38);
            pick.Controls.Add(pickWhat);
            _patientNameLabel = pickWhat;

            // The box leaves room to its right for the "+ New patient" button placed at left -
            // 144.
            _patientSearch = new PaddedBox();
            _patientSearch.Location = new Point(18, 58);
            _patientSearch.Width = left - 170;
            // Any typing in the search drops the earlier pick from the list, so the patient is
            // decided again from the typed text. A pick writing its own name keeps the pick.
            _patientSearch.TextChanged += delegate { if (!_filling) _chosenId = 0; FillPatients(); };
            pick.Controls.Add(_patientSearch);

            Button add = Theme.GhostButton("+ New patient");
            add.Location = new Point(left - 144, 58);
            add.Click += delegate { AddPatientHere(); };
            pick.Controls.Add(add);
            _addPatientButton = add;

            // Sits where the search box is and is shown only by EditReport, which hides the box.
            _editPatientLabel = Theme.Label("", Theme.BodyBold, Theme.Brand);
            _editPatientLabel.Location = new Point(20, 66);
            _editPatientLabel.AutoSize = false;
            _editPatientLabel.Width = left - 40;
            _editPatientLabel.Visible = false;
            pick.Controls.Add(_editPatientLabel);

            _patientHint = Theme.Label("", Theme.Small, Theme.Brand);
            _patientHint.Location = new Point(18, 92);
            _patientHint.AutoSize = false;
            _patientHint.Width = left - 36;
            pick.Controls.Add(_patientHint);

            // Each row's Tag holds the patient id; FillPatients, SelectRow and PickPatientFromGrid
            // read it back.
            _patientGrid = new DataGridView();
            _patientGrid.Location = new Point(18, 112);
            _patientGrid.Size = new Size(left - 36, 428);
            _patientGrid.MultiSelect = false;
            Theme.StyleGrid(_patientGrid);
            _patientGrid.Columns.Add("code", "ID");
            _patientGrid.Columns.Add("name", "PATIENT");
            _patientGrid.Columns.Add("age", "AGE / GENDER");
            _patientGrid.Columns.Add("mobile", "MOBILE");
            _patientGrid.Columns[0].FillWeight = 50;
            _patientGrid.Columns[1].FillWeight = 150;
            _patientGrid.Columns[2].FillWeight = 95;
            _patientGrid.Columns[3].FillWeight = 110;
            Theme.FitColumns(_patientGrid);
            // Both events route to the same pick; PickPatientFromGrid returns at once while
            // _filling is set, so refills do not count as picks.
            _patientGrid.SelectionChanged += delegate { PickPatientFromGrid(); };
            _patientGrid.CellClick += delegate { PickPatientFromGrid(); };
            pick.Controls.Add(_patientGrid);

            // The new-patient row: it shows only while the typed name is not in the
            // list, and asks for the age and mobile before the next step.
            _newPatientPanel = new Panel();
            // The panel shares the grid's top; ShowNewPatientRow pushes the grid down to 236 while
            // it shows.
            _newPatientPanel.Location = new Point(18, 112);
            _newPatientPanel.Size = new Size(left - 36, 108);
            _newPatientPanel.BackColor = Color.Transparent;
            _newPatientPanel.Visible = false;
            pick.Controls.Add(_newPatientPanel);

            _newPatientCaption = Theme.Label("NEW PATIENT - used on this report, not saved in the book. Age is needed.", Theme.SmallBold, Theme.Amber);
            _newPatientCaption.Location = new Point(0, 0);
            _newPatientPanel.Controls.Add(_newPatientCaption);

            Label newAge = Theme.Label("Age (needed)", Theme.Small, Theme.Muted);
            newAge.Location = new Point(0, 22);
            _newPatientPanel.Controls.Add(newAge);
            _newAge = new PaddedBox();
            _newAge.Location = new Point(0, 40);
            _newAge.Width = 70;
            _newPatientPanel.Controls.Add(_newAge);

            Label newGender = Theme.Label("Gender", Theme.Small, Theme.Muted);
            newGender.Location = new Point(82, 22);
            _newPatientPanel.Controls.Add(newGender);
            _newGender = new PaddedCombo();
            _newGender.Location = new Point(82, 40);
            _newGender.Width = 110;
            // The empty fourth item lets the gender be left unset; GenderOf maps it to
            // Gender.None.
            _newGender.Items.AddRange(new object[] { "Male", "Female", "Other", "" });
            _newGender.SelectedIndex = 0;
            _newPatientPanel.Controls.Add(_newGender);

            Label newMobile = Theme.Label("Mobile (needed)", Theme.Small, Theme.Muted);
            newMobile.Location = new Point(204, 22);
            _newPatientPanel.Controls.Add(newMobile);
            _newMobile = new PaddedBox();
            _newMobile.Location = new Point(204, 40);
            _newMobile.Width = left - 36 - 204;
            _newPatientPanel.Controls.Add(_newMobile);

            Label newHint = Theme.Label("Saved later from Patients if he becomes a regular one.", Theme.Small, Theme.Muted);
            newHint.Location = new Point(0, 78);
            _newPatientPanel.Controls.Add(newHint);

            // Details panel
            Panel details = Theme.Card();
            // The details card starts 16 pixels right of the patient card and uses the remaining
            // width.
            details.Location = new Point(left + 16, 0);
            details.Size = new Size(right, 560);
            panel.Controls.Add(details);

            Label doc = Theme.Label("REFERRING DOCTOR", Theme.SmallBold, Theme.Royal);
            doc.Location = new Point(18, 16);
            details.Controls.Add(doc);
            _doctorCombo = new PaddedCombo();
            _doctorCombo.Location = new Point(18, 40);
            _doctorCombo.Width = right - 36;
            details.Controls.Add(_doctorCombo);
            Label orType = Theme.Label("Doctor for this report only (the name is printed, not saved)", Theme.Small, Theme.Muted);
            orType.Location = new Point(18, 76);
            details.Controls.Add(orType);
            _typedDoctorBox = new PaddedBox();
            _typedDoctorBox.Location = new Point(18, 96);
            _typedDoctorBox.Width = right - 36;
            details.Controls.Add(_typedDoctorBox);

            Label dates = Theme.Label("Sample collected on", Theme.Small, Theme.Muted);
            dates.Location = new Point(18, 138);
            details.Controls.Add(dates);
            _collectionPicker = new DateTimePicker();
            _collectionPicker.Format = DateTimePickerFormat.Custom;
            _collectionPicker.CustomFormat = "dd MMM yyyy";
            _collectionPicker.Location = new Point(18, 158);
            _collectionPicker.Width = (right - 54) / 2;
            _collectionPicker.Value = DateTime.Today;
            details.Controls.Add(_collectionPicker);
            Label onDate = Theme.Label("Report date", Theme.Small, Theme.Muted);
            onDate.Location = new Point(36 + (right - 54) / 2, 138);
            details.Controls.Add(onDate);
            _reportDatePicker = new DateTimePicker();
            _reportDatePicker.Format = DateTimePickerFormat.Custom;
            _reportDatePicker.CustomFormat = "dd MMM yyyy";
            _reportDatePicker.Location = new Point(36 + (right - 54) / 2, 158);
            _reportDatePicker.Width = (right - 54) / 2;
            _reportDatePicker.Value = DateTime.Today;
            details.Controls.Add(_reportDatePicker);

            Label remarks = Theme.Label("Remarks printed on the report", Theme.Small, Theme.Muted);
            remarks.Location = new Point(18, 200);
            details.Controls.Add(remarks);
            _remarksBox = new PaddedBox();
            _remarksBox.Location = new Point(18, 220);
            _remarksBox.Size = new Size(right - 36, 90);
            _remarksBox.Multiline = true;
            details.Controls.Add(_remarksBox);

            // The date in this hint is taken once when the page is built.
            Label hint = Theme.Label("The report number is given when the report is saved:\nLR-" + DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "-0001 and onward.",
                Theme.Small, Theme.Muted);
            hint.Location = new Point(18, 330);
            details.Controls.Add(hint);

            Button next = Theme.PrimaryButton("Choose tests   →");
            next.Location = new Point(right - 192, 480);
            next.Width = 174;
            // GoStep2 checks the patient and captures the step 1 fields before anything moves on.
            next.Click += delegate { GoStep2(); };
            details.Controls.Add(next);
        }

        private void AddPatientHere()
        {
            // The patient gets its next code before the dialog opens, so the dialog can show it.
            Patient fresh = new Patient();
            fresh.Code = Shell.App.NextPatientCode();
            using (PatientDialog dialog = new PatientDialog(Shell, fresh, true))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // SavePatient returns an empty string on success; any text is shown as a warning
                // and the grid is left alone.
                string error = Shell.App.SavePatient(dialog.Patient);
                if (error.Length > 0) { Msg.Warn(error); return; }
                FillPatients();
                // The new row is found by fresh.Id after the refill; if the current search hides
                // it, no row is selected.
                SelectPatientInGrid(fresh.Id);
            }
        }

        private void FillPatients()
        {
            // Returning while _filling is set stops nested refills started by the grid's or search
            // box's own events during this one.
            if (_patientGrid == null || _filling) return;
            _filling = true;
            try
            {
                // The search is trimmed, so typing only spaces counts as an empty search.
                string search = _patientSearch == null ? "" : _patientSearch.Text.Trim();
                string low = search.ToLowerInvariant();
                // Clearing and adding rows moves the grid's selection, which is why _filling is
                // set first.
                _patientGrid.Rows.Clear();
                for (int index = 0; index < Shell.App.Book.Patients.Count; index++)
                {
                    Patient patient = Shell.App.Book.Patients[index];
                    // A patient matches when the lower-cased search appears anywhere in name, code
                    // and mobile joined by spaces; for example "987" can match a mobile number,
                    // and "ra" matches a name like "Ravi".
                    if (low.Length > 0 && (patient.Name + " " + patient.Code + " " + patient.Mobile).ToLowerInvariant().IndexOf(low, StringComparison.Ordinal) < 0) continue;
                    // The Tag of each row is the id, not the Patient, so later lookups go through
                    // Book.PatientOf.
                    int row = _patientGrid.Rows.Add(patient.Code, patient.Name, Fmt.AgeGenderShort(patient.Age, patient.Gender), patient.Mobile);
                    _patientGrid.Rows[row].Tag = patient.Id;
                }

                // An empty search puts the first listed patient on the report, or none if the book
                // is empty.
                if (search.Length == 0)
                {
                    // Nothing typed: the first patient in the list is the one on the report.
                    _chosenId = 0;
                    // Any earlier new-patient entry is dropped, since no name is typed.
                    _transientPatient = null;
                    ShowNewPatientRow(false);
                    // The first row's tag becomes the patient, so with no typing the top of the
                    // book is chosen by default.
                    _patientId = _patientGrid.Rows.Count > 0 ? (int)_patientGrid.Rows[0].Tag : 0;
                    if (_patientGrid.Rows.Count > 0) _patientGrid.CurrentCell = _patientGrid.Rows[0].Cells[0];
                    _patientHint.Text = "Pick a patient from the list, or type a name that is not in the book yet.";
                    _patientHint.ForeColor = Theme.Muted;
                    return;
                }

                // An exact name in the book wins over a half-typed new one; a patient picked from
                // the list wins over another of the same name.
                int exact = _chosenId > 0 ? _chosenId : ExactPatientId(search);
                // The exact-name case: the grid row is selected and the hint shows the saved name,
                // falling back to the typed text when no patient has that id.
                if (exact > 0)
                {
                    _patientId = exact;
                    _transientPatient = null;
                    ShowNewPatientRow(false);
                    // Only a row still visible after the filter can be selected; otherwise the
                    // grid's current cell stays where it is.
                    SelectRow(exact);
                    Patient match = Shell.App.Book.PatientOf(exact);
                    _patientHint.Text = "Existing patient: " + (match == null ? search : match.Name);
                    _patientHint.ForeColor = Theme.Brand;
                    return;
                }

                // A pick from the list whose name is not typed exactly.
                Patient chosen = _chosenId > 0 ? Shell.App.Book.PatientOf(_chosenId) : null;
                if (chosen != null)
                {
                    _patientId = _chosenId;
                    _transientPatient = null;   // chosen from the list: this is a saved patient, not the new-patient row
                    ShowNewPatientRow(false);
                    _patientHint.Text = "Chosen from the list: " + chosen.Name;
                    _patientHint.ForeColor = Theme.Brand;
                    return;
                }

                // A name that is not in the Patients list: it is used on this report only.
                _patientId = 0;
                // Otherwise the typed name is a new patient: _patientId drops to 0 and the age,
                // gender and mobile row appears, which GoStep2 then checks.
                ShowNewPatientRow(true);
                _patientHint.Text = "New patient: " + search + " - used on this report, nothing saved to the list.";
                _patientHint.ForeColor = Theme.Amber;
            }
            finally
            {
                // The flag is cleared in finally so a failure in the refill does not leave the
                // grid and search box ignoring input from then on.
                _filling = false;
                // When _patientEditable is set, the new-patient row is kept open after every
                // refill, whatever branch ran.
                if (_patientEditable) ShowNewPatientRow(true);
            }
        }

        private void SelectRow(int id)
        {
            for (int index = 0; index < _patientGrid.Rows.Count; index++)
            {
                object tag = _patientGrid.Rows[index].Tag;
                if (tag != null && (int)tag == id) { _patientGrid.CurrentCell = _patientGrid.Rows[index].Cells[0]; return; }
            }
        }

        /// <summary>Show or hide the new-patient row and move the list below it.</summary>
        private void ShowNewPatientRow(bool visible)
        {
            // Called while the page is still being built too, so each control is checked before
            // use.
            if (_newPatientPanel == null) return;
            _newPatientPanel.Visible = visible;
            if (_patientGrid == null) return;
            // The row is 108 high at 112, ending at 220; the grid starts at 236 when it shows and
            // at 112 when it is hidden. The grid always ends at 540, so its height is 304 or 428.
            int top = visible ? 236 : 112;
            _patientGrid.Top = top;
            _patientGrid.Height = 540 - top;
            Theme.FitColumns(_patientGrid);
        }

        private int ExactPatientId(string typed)
        {
            // Patients are checked in book order, so with two patients of the same name the first
            // one wins.
            for (int index = 0; index < Shell.App.Book.Patients.Count; index++)
            {
                Patient patient = Shell.App.Book.Patients[index];
                // The stored name is trimmed and compared without case; the typed text is already
                // trimmed by FillPatients, so "  ravi " matches a saved "Ravi".
                if (string.Equals(patient.Name.Trim(), typed, StringComparison.OrdinalIgnoreCase)) return patient.Id;
            }
            return 0;
        }

        private void PickPatientFromGrid()
        {
            // Grid events during a refill, an empty grid or a row without a tag are not picks.
            if (_filling || _patientGrid == null || _patientGrid.CurrentRow == null || _patientGrid.CurrentRow.Tag == null) return;
            // The id comes from the row tag and is checked against the book, so a row left over
            // for a removed patient is ignored.
            int id = (int)_patientGrid.CurrentRow.Tag;
            Patient patient = Shell.App.Book.PatientOf(id);
            if (patient == null) return;
            // Setting _chosenId makes the posted refill keep this patient even when another one
            // has the same typed name.
            _chosenId = id;
            _patientId = id;
            _transientPatient = null;
            ShowNewPatientRow(false);
            // The flag makes the search box's TextChanged skip its own refill. The grid is then
            // filled once by the call posted below, after the grid has finished moving its
            // current cell; a page whose window is gone (closing) has nothing to refill.
            _filling = true;
            try
            {
                // Writing the name under the flag keeps TextChanged from clearing _chosenId, which
                // would undo the pick.
                if (_patientSearch != null) _patientSearch.Text = patient.Name;
            }
            finally { _filling = false; }
            // BeginInvoke runs FillPatients after this event handler returns, so the rows are not
            // cleared while the grid is still inside its selection change.
            if (IsHandleCreated) BeginInvoke(new MethodInvoker(FillPatients));
        }

        private void SelectPatientInGrid(int id)
        {
            for (int index = 0; index < _patientGrid.Rows.Count; index++)
            {
                object tag = _patientGrid.Rows[index].Tag;
                // Unlike SelectRow, this also makes the found patient the one on the report,
                // overriding whatever a name match chose.
                if (tag != null && (int)tag == id) { _patientGrid.CurrentCell = _patientGrid.Rows[index].Cells[0]; _patientId = id; return; }
            }
        }

        /// <summary>A typed name that is not in the book yet: it is used on this report without being saved.</summary>
        public void TypePatient(string text) { TypePatient(text, "", ""); }

        /// <summary>Open step 1 with a typed name, age and mobile.</summary>
        public void TypePatient(string text, string age, string mobile)
        {
            // Step 1 is shown first so the typed name lands on a visible page.
            ShowStep(1);
            // Setting the text fires TextChanged, which clears _chosenId and refills the grid for
            // the typed name.
            if (_patientSearch != null) _patientSearch.Text = text;
            // Age and mobile are written only when given, so a call with empty strings leaves
            // whatever the boxes already hold.
            if (_newAge != null && age.Length > 0) _newAge.Text = age;
            if (_newMobile != null && mobile.Length > 0) _newMobile.Text = mobile;
            // A direct refill covers the case where the text was already the same, when
            // TextChanged does not fire.
            FillPatients();
        }

        public void SelectPatient(int patientId)
        {
            // Set before the name is written, so the id is in place even when the patient is
            // missing from the book.
            _patientId = patientId;
            Patient patient = Shell.App.Book.PatientOf(patientId);
            ShowStep(1);
            // The name fires TextChanged, whose refill picks the first patient with that exact
            // name.
            if (patient != null && _patientSearch != null) _patientSearch.Text = patient.Name;
            FillPatients();
            // Selecting the row by id restores the requested patient when several share the name,
            // as long as the filter still shows it.
            SelectPatientInGrid(patientId);
        }

        private void FillDoctorCombo()
        {
            if (_doctorCombo == null) return;
            // The old selection is kept by position; if the list has shrunk past it, for example
            // index 3 with only two doctors left, it falls back to 0.
            int current = _doctorCombo.SelectedIndex;
            _doctorCombo.Items.Clear();
            // Item 0 is "No referring doctor", so doctor i of the book sits at combo index i + 1;
            // every reader subtracts 1.
            _doctorCombo.Items.Add("No referring doctor");
            for (int index = 0; index < Shell.App.Book.Doctors.Count; index++) _doctorCombo.Items.Add(Shell.App.Book.Doctors[index].NameWithQualification);
            _doctorCombo.SelectedIndex = (current < 0 || current >= _doctorCombo.Items.Count) ? 0 : current;
        }

        /// <summary>An edited report takes the doctor and dates of step 1 and is saved.</summary>
        private void ApplyReportDetails()
        {
            // Only an edited report is changed here; a new one takes these values in Save.
            if (_editing == null) return;
            if (_doctorCombo != null && _doctorCombo.SelectedIndex > 0)
            {
                // Index 1 is the book's first doctor, so SelectedIndex - 1 gives its position in
                // Book.Doctors.
                Doctor doctor = Shell.App.Book.Doctors[_doctorCombo.SelectedIndex - 1];
                _editing.DoctorId = doctor.Id;
                _editing.DoctorName = doctor.Name;
                _editing.DoctorQualification = doctor.Qualification;
                _editing.DoctorRegNo = doctor.RegNo;
            }
            else
            {
                // With no doctor chosen in the list, the typed name is printed and the id,
                // qualification and registration number are cleared.
                _editing.DoctorId = 0;
                // The typed doctor replaces the printed name, as on a new report. An empty box
                // leaves no referring doctor.
                string typed = _typedDoctorBox == null ? "" : _typedDoctorBox.Text.Trim();
                _editing.DoctorName = typed; _editing.DoctorQualification = ""; _editing.DoctorRegNo = "";
            }
            // The dates are stored without their time of day.
            if (_collectionPicker != null) _editing.CollectionDate = _collectionPicker.Value.Date;
            if (_reportDatePicker != null) _editing.ReportDate = _reportDatePicker.Value.Date;
            _editing.UpdatedAt = DateTime.Now;
            // The edited report is written at once, before the tests and results steps are
            // reached.
            Shell.App.Save();
        }

        private void GoStep2()
        {
            // The typed name is needed only when no saved patient can be found.
            string typed = _patientSearch == null ? "" : _patientSearch.Text.Trim();

            // The patient is resolved in order: the list pick, then the id from a name match or
            // default row.
            Patient patient = _chosenId > 0 ? Shell.App.Book.PatientOf(_chosenId) : null;
            if (patient == null && _patientId > 0) patient = Shell.App.Book.PatientOf(_patientId);
            // A patient with id 0 is treated as not saved and goes through the new-patient checks.
            if (patient != null && patient.Id == 0) patient = null;

            if (patient == null)
            {
                // With no saved patient and nothing typed, the step cannot go on.
                if (typed.Length == 0) { Msg.Info("Type the patient's name, or pick one from the list."); _patientSearch.Focus(); return; }
                // A patient who is not in the Patients list is still a patient on this
                // report - nothing is saved to the list.
                int age = AgeOf(_newAge == null ? "" : _newAge.Text);
                // AgeOf returns -1 for empty, non-numeric or out-of-range text, so a missing age
                // stops the step here.
                if (age < 0) { Msg.Info("Age is needed for a new patient - type it in the NEW PATIENT row above the list."); if (_newAge != null) _newAge.Focus(); return; }
                // The count Fmt.Digits gives for the mobile box must reach ten.
                if (Fmt.Digits(_newMobile == null ? "" : _newMobile.Text).Length < 10) { Msg.Info("A mobile number is needed for a new patient - type all ten digits."); if (_newMobile != null) _newMobile.Focus(); return; }
                // The new patient is built here each time step 1 is left, so returning and
                // changing the age replaces the earlier entry.
                Patient fresh = new Patient();
                fresh.Name = typed;
                fresh.Age = age;
                fresh.Gender = GenderOf(_newGender);
                // The mobile is kept as typed, trimmed, not reduced to its digits.
                fresh.Mobile = _newMobile == null ? "" : _newMobile.Text.Trim();
                _transientPatient = fresh;
                // _patientId stays 0 so Save and FillResultsGrid use _transientPatient instead of
                // a book lookup.
                _patientId = 0;
            }
            else
            {
                // A saved patient clears any new-patient entry left from an earlier pass.
                _transientPatient = null;
            }

            // The combo index is turned into a doctor id as in ApplyReportDetails; index 0 gives
            // 0.
            _doctorId = _doctorCombo.SelectedIndex <= 0 ? 0 : Shell.App.Book.Doctors[_doctorCombo.SelectedIndex - 1].Id;
            // The typed doctor is captured even when a listed doctor is chosen; CreateReport
            // receives both.
            _typedDoctor = _typedDoctorBox.Text.Trim();
            _collection = _collectionPicker.Value.Date;
            _reportDate = _reportDatePicker.Value.Date;
            _remarks = _remarksBox.Text.Trim();
            // For an edited report the doctor and dates are written back and saved now.
            if (_editing != null) ApplyReportDetails();
            ShowStep(2);
        }

        // ---------------------------------------------------------- step 2

        private void BuildStep2(int width)
        {
            // The catalogue card is at least 600 wide but always leaves 320 for the chosen list;
            // width 1000 gives 630 and 354, width 900 gives 580 and 304.
            int left = Math.Max(600, (int)(width * 0.63f));
            if (left > width - 320) left = width - 320;
            int right = width - left - 16;

            // Added second to _stepHost, so ShowStep(2) shows it.
            Panel panel = new Panel();
            panel.BackColor = Color.Transparent;
            panel.Dock = DockStyle.Fill;
            _stepHost.Controls.Add(panel);

            Panel catalogue = Theme.Card();
            catalogue.Location = new Point(0, 0);
            catalogue.Size = new Size(left, 500);
            panel.Controls.Add(catalogue);

            Label add = Theme.Label("ADD TESTS", Theme.SmallBold, Theme.Royal);
            add.Location = new Point(18, 14);
            catalogue.Controls.Add(add);

            Label profilesCaption = Theme.Label("PROFILES (panels)  -  double-click to add the whole panel", Theme.SmallBold, Theme.Muted);
            profilesCaption.Location = new Point(18, 40);
            catalogue.Controls.Add(profilesCaption);
            _profileList = new ListBox();
            _profileList.Location = new Point(18, 60);
            _profileList.Size = new Size(left - 36, 132);
            _profileList.Font = Theme.Body;
            _profileList.IntegralHeight = false;
            _profileList.BorderStyle = BorderStyle.FixedSingle;
            _profileList.DoubleClick += delegate { AddProfile(); };
            catalogue.Controls.Add(_profileList);
            Button pickProfile = Theme.GhostButton("Add profile  →");
            pickProfile.Location = new Point(18, 198);
            pickProfile.Width = 160;
            pickProfile.Click += delegate { AddProfile(); };
            catalogue.Controls.Add(pickProfile);

            Label testsCaption = Theme.Label("TESTS", Theme.SmallBold, Theme.Muted);
            testsCaption.Location = new Point(18, 242);
            catalogue.Controls.Add(testsCaption);
            _testSearch = new PaddedBox();
            _testSearch.Location = new Point(left - 200, 238);
            _testSearch.Width = 182;
            _testSearch.TextChanged += delegate { FillTestLists(); };
            catalogue.Controls.Add(_testSearch);
            _testList = new ListBox();
            _testList.Location = new Point(18, 264);
            _testList.Size = new Size(left - 36, 170);
            _testList.Font = Theme.Body;
            _testList.IntegralHeight = false;
            _testList.BorderStyle = BorderStyle.FixedSingle;
            _testList.DoubleClick += delegate { AddTest(); };
            catalogue.Controls.Add(_testList);
            Button pickTest = Theme.GhostButton("Add test  →");
            pickTest.Location = new Point(18, 440);
            pickTest.Width = 160;
            pickTest.Click += delegate { AddTest(); };
            catalogue.Controls.Add(pickTest);

            Panel chosen = Theme.Card();
            chosen.Location = new Point(left + 16, 0);
            chosen.Size = new Size(right, 500);
            panel.Controls.Add(chosen);
            Label chosenCaption = Theme.Label("ON THIS REPORT", Theme.SmallBold, Theme.Royal);
            chosenCaption.Location = new Point(18, 14);
            chosen.Controls.Add(chosenCaption);
            _chosenSummary = Theme.Label("", Theme.Small, Theme.Muted);
            _chosenSummary.Location = new Point(right - 150, 14);
            _chosenSummary.AutoSize = false;
            _chosenSummary.Width = 132;
            _chosenSummary.TextAlign = ContentAlignment.TopRight;
            chosen.Controls.Add(_chosenSummary);

            _chosenList = new ListBox();
            _chosenList.Location = new Point(18, 44);
            _chosenList.Size = new Size(right - 36, 360);
            _chosenList.Font = Theme.Body;
            _chosenList.IntegralHeight = false;
            _chosenList.BorderStyle = BorderStyle.FixedSingle;
            chosen.Controls.Add(_chosenList);
            Button drop = Theme.GhostButton("Remove selected");
            drop.Location = new Point(18, 416);
            drop.Width = 150;
            drop.Click += delegate { RemoveChosen(); };
            chosen.Controls.Add(drop);
            Button clear = Theme.DangerButton("Clear all");
            clear.Location = new Point(178, 416);
            clear.Width = 110;
            // Clearing empties the list at once; it is not confirmed.
            clear.Click += delegate { _lines.Clear(); FillChosen(); };
            chosen.Controls.Add(clear);

            Button back = Theme.GhostButton("←  Back");
            back.Location = new Point(0, 516);
            back.Width = 100;
            // Going back keeps the chosen lines.
            back.Click += delegate { ShowStep(1); };
            panel.Controls.Add(back);
            Button next = Theme.PrimaryButton("Enter results   →");
            next.Location = new Point(width - 176, 516);
            next.Width = 160;
            // GoStep3 refuses to move on while no test is chosen.
            next.Click += delegate { GoStep3(); };
            panel.Controls.Add(next);
        }

        private void FillTestLists()
        {
            // Called from Reload before the page is built, so it waits for the lists to exist.
            if (_profileList == null) return;
            // The chosen profile's text is remembered so it can be selected again after the
            // refill.
            string selected = _profileList.SelectedItem == null ? "" : _profileList.SelectedItem.ToString();

            _profileList.Items.Clear();
            for (int index = 0; index < Shell.App.Book.Profiles.Count; index++)
            {
                TestProfile profile = Shell.App.Book.Profiles[index];
                // Only active profiles are listed, each labelled with its member count, for
                // example "Lipid profile  (5)".
                if (profile.Active) _profileList.Items.Add(new TestChoice(profile.Id, profile.Name + "  (" + profile.Members.Count.ToString(CultureInfo.InvariantCulture) + ")"));
            }
            // Refilling clears the selection, so the remembered text is looked up again; the last
            // item starting with it is chosen.
            int keep = -1;
            for (int index = 0; index < _profileList.Items.Count; index++)
            {
                if (selected.Length > 0 && ((TestChoice)_profileList.Items[index]).Text.StartsWith(selected, StringComparison.Ordinal)) keep = index;
            }
            if (keep >= 0) _profileList.SelectedIndex = keep;

            // The test filter is a case-insensitive substring of the test name; an empty box lists
            // every active test.
            string word = _testSearch == null ? "" : _testSearch.Text.Trim().ToLowerInvariant();
            _testList.Items.Clear();
            for (int index = 0; index < Shell.App.Book.Tests.Count; index++)
            {
                LabTest test = Shell.App.Book.Tests[index];
                if (!test.Active) continue;
                // "glu" keeps a test named "Glucose", since both sides are lower-cased.
                if (word.Length > 0 && test.Name.ToLowerInvariant().IndexOf(word, StringComparison.Ordinal) < 0) continue;
                _testList.Items.Add(new TestChoice(test.Id, test.Name));
            }
        }

        private void AddProfile()
        {
            // Items are TestChoice objects; the profile id comes from the choice, not from its
            // label.
            TestChoice choice = _profileList.SelectedItem as TestChoice;
            if (choice == null) { Msg.Info("Pick a profile first."); return; }
            TestProfile profile = Shell.App.Book.ProfileOf(choice.Id);
            if (profile == null) return;
            // Shell.App.LinesOfProfile gives the profile's lines; each goes through AddLine so
            // tests already on the report are skipped.
            List<OrderLine> lines = Shell.App.LinesOfProfile(profile);
            for (int index = 0; index < lines.Count; index++) AddLine(lines[index]);
            FillChosen();
        }

        private void AddTest()
        {
            TestChoice choice = _testList.SelectedItem as TestChoice;
            if (choice == null) { Msg.Info("Pick a test first."); return; }
            // A single test gets a line with no profile name, so it is listed on its own.
            OrderLine line = new OrderLine();
            line.TestId = choice.Id;
            AddLine(line);
            FillChosen();
        }

        private void AddLine(OrderLine line)
        {
            // A test already on the report keeps its first line; for example a test added alone
            // and then again through a profile stays unmarked by the profile.
            for (int index = 0; index < _lines.Count; index++) if (_lines[index].TestId == line.TestId) return;
            _lines.Add(line);
        }

        private void RemoveChosen()
        {
            // Nothing happens when no line is selected.
            if (_chosenList.SelectedIndex < 0) return;
            // The list leaves out lines whose test is gone, so the line is found by its test.
            _lines.RemoveAll(l => l.TestId == ((TestChoice)_chosenList.SelectedItem).Id);
            // RemoveAll removes every line for that test, so any repeats of it go at once.
            FillChosen();
        }

        private void FillChosen()
        {
            // Called from Reload and ShowStep before the list may exist.
            if (_chosenList == null) return;
            _chosenList.Items.Clear();
            for (int index = 0; index < _lines.Count; index++)
            {
                // Lines whose test is no longer in the book are left out of the list.
                LabTest test = Shell.App.Book.TestOf(_lines[index].TestId);
                if (test == null) continue;
                string text = test.Name;
                // A line from a profile is shown as "profile  ›  test".
                if (_lines[index].ProfileName.Length > 0) text = _lines[index].ProfileName + "  ›  " + test.Name;
                _chosenList.Items.Add(new TestChoice(test.Id, text));
            }
            // The count is of _lines, including any line whose test was left out of the list
            // above.
            _chosenSummary.Text = _lines.Count.ToString(CultureInfo.InvariantCulture) + " test(s) chosen";
        }

        // ---------------------------------------------------------- step 3

        // Marks Tab as a real input key, so the grid's cell editor hands it to KeyDown
        // instead of swallowing it as navigation.
        private static void EditorPreview(object sender, PreviewKeyDownEventArgs e)
        {
            // Only Tab is changed; other keys keep their normal handling.
            if (e.KeyCode == Keys.Tab) e.IsInputKey = true;
        }

        private void EditorTab(object sender, KeyEventArgs e)
        {
            // Key presses in the cell editor reach the same handler as those on the grid itself.
            TabToResult(e);
        }

        /// <summary>Tab and Shift+Tab step from one result to the next.</summary>
        private void TabToResult(KeyEventArgs e)
        {
            // Only Tab is taken over; the key is marked handled so the grid does not move by its
            // own rules as well.
            if (e.KeyCode != Keys.Tab || _resultsGrid == null) return;
            e.Handled = true;
            e.SuppressKeyPress = true;
            // The row is read before EndEdit, so the move starts from the cell just typed in; with
            // no current cell it counts from row 0.
            int row = _resultsGrid.CurrentCell == null ? 0 : _resultsGrid.CurrentCell.RowIndex;
            bool up = e.Shift;
            // EndEdit commits the typed value, which runs CellEndEdit and updates the flag before
            // moving.
            _resultsGrid.EndEdit();
            // The move is posted to run after the key event is finished, so the grid does not
            // override the new current cell.
            BeginInvoke(new MethodInvoker(delegate { MoveToResult(row, up); }));
        }

        private void MoveToResult(int row, bool up)
        {
            // By the time the posted call runs, the grid may be empty or already gone.
            if (_resultsGrid == null || _resultsGrid.IsDisposed) return;
            if (_resultsGrid.Rows.Count == 0) return;
            // Shift+Tab on row 0 stays on row 0 instead of leaving the grid.
            int target = row + (up ? -1 : 1);
            if (target < 0) target = 0;
            // With 5 rows, Tab on row 4 gives target 5, which is past the end, so focus goes to
            // the issue button.
            if (target >= _resultsGrid.Rows.Count) { _resultsGrid.ClearSelection(); if (_issueButton != null) _issueButton.Focus(); return; }
            DataGridViewCell cell = _resultsGrid.Rows[target].Cells["result"];
            _resultsGrid.CurrentCell = cell;
            // Only the result column is visited; remarks are reached with the mouse.
            _resultsGrid.BeginEdit(true);
            // The editor's text is written from the cell and the caret put after it, so typing
            // adds to the value.
            TextBox box = _resultsGrid.EditingControl as TextBox;
            if (box != null) { box.Text = cell.Value == null ? "" : cell.Value.ToString(); box.SelectionStart = box.TextLength; }
        }

        private void GoStep3()
        {
            // An empty report cannot reach the results step.
            if (_lines.Count == 0) { Msg.Info("Add at least one test to the report."); return; }
            ShowStep(3);
            // ShowStep(3) already fills the grid; filling it again reads back the rows just
            // written, so typed values stay.
            FillResultsGrid();
        }

        private void BuildStep3(int width)
        {
            // Added third to _stepHost, as ShowStep(3) expects.
            Panel panel = new Panel();
            panel.BackColor = Color.Transparent;
            panel.Dock = DockStyle.Fill;
            _stepHost.Controls.Add(panel);

            Panel results = Theme.Card();
            results.Location = new Point(0, 0);
            results.Size = new Size(width, 470);
            panel.Controls.Add(results);
            Label caption = Theme.Label("RESULTS", Theme.SmallBold, Theme.Royal);
            caption.Location = new Point(18, 16);
            results.Controls.Add(caption);
            // The hint tells the user how Tab and out-of-range values behave, matching TabToResult
            // and PaintFlag.
            Label hint = Theme.Label("Type a figure or a word, Tab moves to the next test. A value outside the range prints bold.", Theme.Small, Theme.Muted);
            hint.Location = new Point(110, 16);
            results.Controls.Add(hint);

            _resultsGrid = new DataGridView();
            _resultsGrid.Location = new Point(18, 44);
            _resultsGrid.Size = new Size(width - 36, 406);
            Theme.StyleGrid(_resultsGrid);
            // With cell selection and EditOnEnter, moving onto a result cell starts editing it at
            // once.
            _resultsGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            _resultsGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            // Only result and remarks are editable; test, unit, range and flag are read-only.
            _resultsGrid.Columns.Add(ReadOnlyColumn("test", "TEST", 200));
            _resultsGrid.Columns.Add(EditColumn("result", "RESULT", 110));
            _resultsGrid.Columns.Add(ReadOnlyColumn("unit", "UNIT", 90));
            _resultsGrid.Columns.Add(ReadOnlyColumn("range", "REFERENCE RANGE", 130));
            _resultsGrid.Columns.Add(ReadOnlyColumn("flag", "FLAG", 50));
            _resultsGrid.Columns.Add(EditColumn("remarks", "REMARKS", 160));
            Theme.FitColumns(_resultsGrid);
            // Tab is made an input key on the grid itself, for when it has focus without an open
            // editor.
            _resultsGrid.PreviewKeyDown += delegate(object sender, PreviewKeyDownEventArgs e)
            {
                if (e.KeyCode == Keys.Tab) e.IsInputKey = true;
            };
            _resultsGrid.KeyDown += delegate(object sender, KeyEventArgs e) { TabToResult(e); };
            // An edited result sets its row's flag at once, as a refill of the grid would.
            _resultsGrid.CellEndEdit += delegate(object sender, DataGridViewCellEventArgs e)
            {
                // Only the result column changes a flag; remarks edits are ignored here.
                if (_resultsGrid.Columns[e.ColumnIndex].Name != "result") return;
                DataGridViewRow row = _resultsGrid.Rows[e.RowIndex];
                // The row's Tag is the LabTest set by FillResultsGrid, whose limits decide the
                // flag.
                LabTest test = (LabTest)row.Tag;
                ResultFlag flag = ResultFlags.Compute(Cell(row, "result"), test.Low, test.High, test.HasLow, test.HasHigh);
                row.Cells["flag"].Value = ResultFlags.Label(flag);
                PaintFlag(row, flag);
            };
            _resultsGrid.EditingControlShowing += delegate(object sender, DataGridViewEditingControlShowingEventArgs e)
            {
                // The grid reuses its editing control across cells, so each handler is removed
                // before being added to avoid running it twice.
                e.Control.PreviewKeyDown -= EditorPreview;
                e.Control.PreviewKeyDown += EditorPreview;
                e.Control.KeyDown -= EditorTab;
                e.Control.KeyDown += EditorTab;
            };
            results.Controls.Add(_resultsGrid);

            Button back = Theme.GhostButton("←  Back");
            back.Location = new Point(0, 486);
            back.Width = 100;
            // Going back to step 2 keeps the typed results; the next fill of step 3 reads them
            // back by test id.
            back.Click += delegate { ShowStep(2); };
            panel.Controls.Add(back);

            Button draft = Theme.GhostButton("Save as draft");
            draft.Location = new Point(width - 358, 486);
            draft.Width = 130;
            // Save(false) keeps the report as a draft; Save(true) issues it and opens the preview.
            draft.Click += delegate { Save(false); };
            panel.Controls.Add(draft);

            Button issue = Theme.PrimaryButton("Save and preview   →");
            issue.Location = new Point(width - 208, 486);
            issue.Width = 190;
            issue.Click += delegate { Save(true); };
            panel.Controls.Add(issue);
            _issueButton = issue;
        }

        private static DataGridViewTextBoxColumn ReadOnlyColumn(string name, string header, int weight)
        {
            // Columns are not sortable, so the rows keep the order of _lines that Save reads them
            // in.
            return new DataGridViewTextBoxColumn { Name = name, HeaderText = header, FillWeight = weight, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable };
        }

        private static DataGridViewTextBoxColumn EditColumn(string name, string header, int weight)
        {
            return new DataGridViewTextBoxColumn { Name = name, HeaderText = header, FillWeight = weight, SortMode = DataGridViewColumnSortMode.NotSortable };
        }

        private void FillResultsGrid()
        {
            // Called by ShowStep before the grid exists during construction.
            if (_resultsGrid == null) return;

            // Results typed so far are kept when the grid is filled again.
            Dictionary<int, string> typedResult = new Dictionary<int, string>();
            Dictionary<int, string> typedRemarks = new Dictionary<int, string>();
            // The typed values are keyed by test id, so a test that moves or stays on the list
            // keeps its value; the first row for an id wins.
            for (int index = 0; index < _resultsGrid.Rows.Count; index++)
            {
                int testId = RowTestId(_resultsGrid.Rows[index]);
                if (testId != 0 && !typedResult.ContainsKey(testId)) { typedResult[testId] = Cell(_resultsGrid.Rows[index], "result"); typedRemarks[testId] = Cell(_resultsGrid.Rows[index], "remarks"); }
            }

            // The rows are rebuilt from _lines, so removed tests disappear and new ones are added.
            _resultsGrid.Rows.Clear();
            // The new patient wins over the saved one; with neither found the gender is None.
            Patient patient = _transientPatient != null ? _transientPatient : Shell.App.Book.PatientOf(_patientId);
            // The gender chooses the reference range shown for new values.
            Gender gender = patient == null ? Gender.None : patient.Gender;

            for (int index = 0; index < _lines.Count; index++)
            {
                LabTest test = Shell.App.Book.TestOf(_lines[index].TestId);
                if (test == null) continue;
                // For an edited report, the saved result of the same test is found by test id.
                ReportResult saved = _editing == null ? null : ResultOf(_editing, test.Id);
                // The result is chosen in order: text typed in the grid, then the saved result,
                // then Lab.DefaultResultOf for a test without either.
                string result = typedResult.ContainsKey(test.Id) ? typedResult[test.Id] : (saved == null ? Lab.DefaultResultOf(test) : saved.Result);
                string remarks = typedRemarks.ContainsKey(test.Id) ? typedRemarks[test.Id] : (saved == null ? test.DefaultRemarks : saved.Remarks);
                // A saved result keeps the unit and range it was saved with; a new one takes the
                // test's current unit and gender range.
                string unit = saved == null ? test.Unit : saved.Unit;
                string range = saved == null ? test.RangeFor(gender) : saved.ReferenceRange;
                // The flag always uses the test's current limits, even for a saved result.
                ResultFlag flag = ResultFlags.Compute(result, test.Low, test.High, test.HasLow, test.HasHigh);
                int row = _resultsGrid.Rows.Add(test.Name, result, unit, range, ResultFlags.Label(flag), remarks);
                // The Tag is the LabTest, which CellEndEdit and RowTestId read back.
                _resultsGrid.Rows[row].Tag = test;
                PaintFlag(_resultsGrid.Rows[row], flag);
            }
            // The cursor starts on the first result, ready for typing.
            if (_resultsGrid.Rows.Count > 0) _resultsGrid.CurrentCell = _resultsGrid.Rows[0].Cells["result"];
        }

        private static int RowTestId(DataGridViewRow row)
        {
            // An untagged row gives 0, which the caller skips.
            if (row == null || row.Tag == null) return 0;
            LabTest test = row.Tag as LabTest;
            if (test != null) return test.Id;
            // A row tagged with a saved result is also understood, by its test id.
            ReportResult saved = row.Tag as ReportResult;
            if (saved != null) return saved.TestId;
            return 0;
        }

        private static ReportResult ResultOf(Report report, int testId)
        {
            // The first result for the test is returned, or null when the report has none for it.
            for (int index = 0; index < report.Results.Count; index++) if (report.Results[index].TestId == testId) return report.Results[index];
            return null;
        }

        private static void PaintFlag(DataGridViewRow row, ResultFlag flag)
        {
            // A result brought back inside its limits loses the marking.
            if (flag == ResultFlag.None) { row.Cells["result"].Style = new DataGridViewCellStyle(); row.Cells["flag"].Style = new DataGridViewCellStyle(); return; }
            // The result and flag cells turn bold red; the rest of the row is untouched.
            row.Cells["result"].Style.ForeColor = Theme.Danger;
            row.Cells["result"].Style.Font = Theme.BodyBold;
            row.Cells["flag"].Style.ForeColor = Theme.Danger;
            row.Cells["flag"].Style.Font = Theme.SmallBold;
        }

        // ---------------------------------------------------------- save

        private void Save(bool preview)
        {
            // EndEdit commits a value still open in the editor, so it is saved.
            _resultsGrid.EndEdit();
            // Results and remarks are collected by row, in the grid's order.
            List<string> results = new List<string>();
            List<string> remarks = new List<string>();
            for (int index = 0; index < _resultsGrid.Rows.Count; index++)
            {
                results.Add(Cell(_resultsGrid.Rows[index], "result"));
                remarks.Add(Cell(_resultsGrid.Rows[index], "remarks"));
            }

            // An edited report is corrected in place and keeps its number.
            if (_editing != null)
            {
                // Editing an issued or drafted report: the patient stays,
                // tests and results are corrected in place, and issuing keeps the number.
                Patient patient = Shell.App.Book.PatientOf(_editing.PatientId);
                // Shell.App.ApplyLines receives the lines and the saved patient's gender,
                // Gender.None when that patient is gone.
                Shell.App.ApplyLines(_editing, _lines, patient == null ? Gender.None : patient.Gender);
                // The box is read again so remarks changed after coming back to step 1 are kept.
                if (_remarksBox != null) _remarks = _remarksBox.Text.Trim();
                _editing.Remarks = _remarks;
                // A report that is already issued stays issued; a draft is issued only through
                // Save and preview.
                string error = Shell.App.SaveResults(_editing, results, remarks, preview || !_editing.IsDraft);
                if (error.Length > 0) { Msg.Warn(error); return; }
                // On success the page either opens the preview or goes back to the reports list.
                Shell.Toast("Report " + _editing.Number + " saved.");
                if (preview) Shell.OpenReport(_editing.Number);
                else Shell.ShowPage("reports");
                return;
            }

            // A new report takes the typed new patient, or else the saved patient of _patientId.
            Patient chosen = _transientPatient != null ? _transientPatient : Shell.App.Book.PatientOf(_patientId);
            // DoctorOf receives 0 when "No referring doctor" was chosen.
            Doctor doctor = Shell.App.Book.DoctorOf(_doctorId);
            Report report;
            // CreateReport returns an error text and, on success, the new report through the out
            // parameter.
            string createError = Shell.App.CreateReport(chosen, doctor, _typedDoctor, _collection, _reportDate, _remarks, _lines, out report);
            // On a creation error nothing is cleared, so the user can correct the steps and try
            // again.
            if (createError.Length > 0) { Msg.Warn(createError); return; }

            // The collected results are written to the new report; issuing happens only when
            // previewing.
            string gradeError = Shell.App.SaveResults(report, results, remarks, preview);
            // For a new report, an error from SaveResults stops the flow only when previewing; the
            // created report is then taken out again, so the next save makes it once from the steps
            // as they then stand. As a draft, the created report stays and the flow goes on.
            if (gradeError.Length > 0 && preview) { Shell.App.DeleteReport(report.Id); Msg.Warn(gradeError); return; }
            // The toast says whether the report was issued or kept as a draft, and notes a patient
            // kept only on the report.
            Shell.Toast("Report " + report.Number + " saved as " + (preview ? "issued" : "draft") + "." + (_transientPatient != null ? " Patient kept on the report only." : ""));
            // The fields carried between steps are reset, so the next report does not take this
            // one's patient, doctor, remarks, lines or edit target.
            _transientPatient = null;
            // The ids are reset so the next report starts with no patient and no doctor.
            _patientId = 0; _chosenId = 0; _doctorId = 0; _typedDoctor = "";
            if (_patientSearch != null) _patientSearch.Text = "";
            if (_remarksBox != null) _remarksBox.Text = "";
            _lines = new List<OrderLine>();
            _editing = null;
            _remarks = "";
            // The carried state is cleared before the preview or the reports list opens.
            if (preview) Shell.OpenReport(report.Number);
            else Shell.ShowPage("reports");
        }

        private static int AgeOf(string text)
        {
            int age;
            // Whole numbers from 0 to 129 are ages; " 45 " gives 45, while "130", "4.5" or "" give
            // -1.
            if (int.TryParse((text ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out age) && age >= 0 && age < 130) return age;
            return -1;
        }

        private static Gender GenderOf(ComboBox combo)
        {
            // With nothing chosen the gender is None, as for the empty item.
            if (combo == null || combo.SelectedItem == null) return Gender.None;
            string value = combo.SelectedItem.ToString();
            // The item text is matched exactly against the combo's own items.
            if (value == "Male") return Gender.Male;
            if (value == "Female") return Gender.Female;
            if (value == "Other") return Gender.Other;
            return Gender.None;
        }

        private static string Cell(DataGridViewRow row, string name)
        {
            // An empty cell has a null value; it is returned as "".
            object value = row.Cells[name].Value;
            return value == null ? "" : value.ToString();
        }

        // ---------------------------------------------------------- edit

        public void EditReport(Report report)
        {
            // Setting _editing first makes Reload and Save treat the page as an edit from here on.
            _editing = report;
            // A report keeps its patient when it is edited; the name and mobile
            // are corrected on the Patients page instead.
            _patientEditable = false;
            // The search box is made read-only and then hidden, so the patient cannot change.
            if (_patientSearch != null) _patientSearch.ReadOnly = true;
            // The report's patient and doctor become the carried state for the later steps.
            _patientId = report.PatientId;
            _doctorId = report.DoctorId;
            _remarks = report.Remarks;
            if (_remarksBox != null) _remarksBox.Text = report.Remarks;

            // One line per saved result, carrying its profile name so the chosen list shows it
            // under its profile.
            _lines = new List<OrderLine>();
            for (int index = 0; index < report.Results.Count; index++)
            {
                OrderLine line = new OrderLine();
                line.TestId = report.Results[index].TestId;
                line.ProfileName = report.Results[index].ProfileName;
                _lines.Add(line);
            }

            // The name fires TextChanged and refills the grid for it while the box is still
            // visible.
            if (_patientSearch != null) _patientSearch.Text = report.PatientName;
            ShowNewPatientRow(false);
            // The search box, its caption and the add button give way to the fixed patient label.
            if (_patientSearch != null) _patientSearch.Visible = false;
            if (_addPatientButton != null) _addPatientButton.Visible = false;
            if (_patientNameLabel != null) _patientNameLabel.Visible = false;
            if (_editPatientLabel != null)
            {
                _editPatientLabel.Text = report.PatientName + "   -   the name and number are corrected on the Patients page";
                _editPatientLabel.Visible = true;
            }
            if (_patientHint != null) _patientHint.Visible = false;
            // The grid moves up to 96 and still ends at 540, as in ShowNewPatientRow.
            if (_patientGrid != null) { _patientGrid.Top = 96; _patientGrid.Height = 444; }
            // The combo is refilled before the report's doctor is looked up in it.
            FillDoctorCombo();
            if (_doctorCombo != null)
            {
                int selected = 0;
                // The doctor is found by id; if no listed doctor matches, index 0 "No referring
                // doctor" is selected.
                for (int index = 0; index < Shell.App.Book.Doctors.Count; index++) if (Shell.App.Book.Doctors[index].Id == report.DoctorId) selected = index + 1;
                _doctorCombo.SelectedIndex = selected;
            }
            // A typed doctor is shown in the box only when the report has no listed doctor.
            if (_typedDoctorBox != null && report.DoctorId == 0) _typedDoctorBox.Text = report.DoctorName;
            // The pickers take the report's dates without their time of day.
            if (_collectionPicker != null) _collectionPicker.Value = report.CollectionDate.Date;
            if (_reportDatePicker != null) _reportDatePicker.Value = report.ReportDate.Date;
            // FillPatients refills the grid for the report's patient name.
            FillPatients();
            // The title shows the report number, which editing keeps.
            SetTitle("Edit " + report.Number, report.PatientName + "  •  results are changed here, the number stays");
            // Editing opens on the results, with saved values filled in from the report.
            ShowStep(3);
        }
    }
}
