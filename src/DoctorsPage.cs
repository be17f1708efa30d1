/*
 * Shows the referring doctors in a searchable grid and lets the user add, edit and delete them
 * through a shared dialog. Reload builds the grid once, then on each call resizes it and calls
 * Fill. Fill rebuilds every row from the doctor list in Shell.App.Book and tags each row with the
 * doctor's Id. Selected turns the current row's tag back into a doctor, and Edit and Delete start
 * from it. DoctorDialog writes its trimmed fields into the doctor it was given and returns OK only
 * when a name is present. The page then passes that doctor to SaveDoctor and refills the grid when
 * the returned problem text is empty.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DorlaNor
{
    /// <summary>
    /// Referring doctors. Each report names the doctor who referred the
    /// patient, and the count here shows how many reports name each doctor.
    /// </summary>
    public class DoctorsPage : PageBase
    {
        /// <summary>
        /// Created on the first Reload; while it is null, Reload knows the controls still have to
        /// be built.
        /// </summary>
        private DataGridView _grid;
        private PaddedBox _search;
        private Label _summary;

        /// <summary>
        /// The three buttons call Add, Edit and Delete; Edit and Delete act on the grid's current
        /// row.
        /// </summary>
        public DoctorsPage(MainForm shell) : base(shell, "Doctors", "Referring doctors and their registrations")
        {
            Button add = Theme.PrimaryButton("+  New doctor");
            add.Click += delegate { Add(); };
            AddAction(add);

            Button edit = Theme.GhostButton("Edit");
            edit.Click += delegate { Edit(); };
            AddAction(edit);

            Button delete = Theme.DangerButton("Delete");
            delete.Click += delegate { Delete(); };
            AddAction(delete);
        }

        public override void Reload()
        {
            // Building happens once, so controls and event handlers are not added twice; later
            // calls go straight to the resize and refill below.
            if (_grid == null)
            {
                _search = SearchField("Search name, qualification, speciality or mobile…");
                _search.TextChanged += delegate { Fill(); };
                _summary = SummaryLabel();
                Body.Controls.Add(_summary);

                Panel card = Theme.Card();
                card.Location = new Point(0, 52);
                card.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                Body.Controls.Add(card);
                // The 100 by 100 size is replaced further down in this method by SetBounds, which
                // fits the grid to the card.
                _grid = Grid(card, 18, 18, 100, 100);
                _grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                Column(_grid, "code", "ID", 45, false, "D0001");
                Column(_grid, "name", "DOCTOR", 175, false);
                Column(_grid, "qual", "QUALIFICATION", 115, false);
                Column(_grid, "spec", "SPECIALITY", 100, false);
                Column(_grid, "clinic", "CLINIC", 150, false);
                Column(_grid, "mobile", "MOBILE", 105, false);
                Column(_grid, "reports", "REPORTS", 55, true);
                // Row index -1 is the header row, so double-clicking a column header does not open
                // the editor.
                _grid.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) Edit(); };
            }
            // Runs on every Reload so the card follows Body's current size. The card is 52 px
            // narrower and 84 px shorter than Body's client area, and the grid sits 18 px in from
            // each edge, hence the 36 subtracted. For a 1000 by 700 body, the card is 948 by 616
            // and the grid 912 by 580.
            Panel host = (Panel)_grid.Parent;
            host.Size = new Size(Body.ClientSize.Width - 52, Body.ClientSize.Height - 84);
            _grid.SetBounds(18, 18, host.Width - 36, host.Height - 36);
            Fill();
        }

        private void Fill()
        {
            // The term and the searched text are both lower-cased before an ordinal IndexOf, which
            // makes this a case-insensitive substring test. A blank or all-space term shows every
            // doctor. For example, "  CARD " becomes "card" and matches a speciality of
            // "Cardiology".
            string term = (_search.Text ?? "").Trim().ToLowerInvariant();
            _grid.Rows.Clear();
            for (int i = 0; i < Shell.App.Book.Doctors.Count; i++)
            {
                Doctor d = Shell.App.Book.Doctors[i];
                // Clinic is shown in the grid but is not part of this search text.
                string hay = (d.Name + " " + d.Qualification + " " + d.Specialization + " " + d.Mobile).ToLowerInvariant();
                if (term.Length > 0 && hay.IndexOf(term, StringComparison.Ordinal) < 0) continue;
                // The report count comes from ReportsOfDoctor for each listed doctor, so it
                // reflects the reports as they stand at this Fill.
                int row = _grid.Rows.Add(d.Code, d.Name, d.Qualification, d.Specialization, d.Clinic, d.Mobile,
                    Shell.App.ReportsOfDoctor(d.Id).ToString(CultureInfo.InvariantCulture));
                // Selected reads this Id rather than the row position, so the link to the doctor
                // holds under any filter.
                _grid.Rows[row].Tag = d.Id;
            }
            // Counts rows after filtering, so this is the number shown, not the total.
            _summary.Text = _grid.Rows.Count.ToString(CultureInfo.InvariantCulture) + " doctor(s)";
        }

        private Doctor Selected()
        {
            // With no current row or no tag the result is null, and Edit and Delete answer null
            // with a prompt to pick a doctor.
            if (_grid.CurrentRow == null || _grid.CurrentRow.Tag == null) return null;
            return Shell.App.Book.DoctorOf((int)_grid.CurrentRow.Tag);
        }

        private void Add()
        {
            // The code is assigned before the dialog opens. The doctor reaches SaveDoctor only
            // after OK; if the dialog is closed any other way, it is dropped.
            Doctor fresh = new Doctor();
            fresh.Code = Shell.App.NextDoctorCode();
            using (DoctorDialog dialog = new DoctorDialog(fresh, true))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // SaveDoctor reports failure as non-empty text; an empty string lets the grid be
                // refilled and the toast shown.
                string problem = Shell.App.SaveDoctor(fresh);
                if (problem.Length > 0) { Msg.Warn(problem); return; }
                Fill();
                Shell.Toast("Doctor " + fresh.Name + " saved.");
            }
        }

        private void Edit()
        {
            Doctor d = Selected();
            if (d == null) { Msg.Info("Pick a doctor first."); return; }
            // The dialog writes straight into the stored doctor d, so its fields already hold the
            // new values when SaveDoctor runs.
            using (DoctorDialog dialog = new DoctorDialog(d, false))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                string problem = Shell.App.SaveDoctor(d);
                if (problem.Length > 0) { Msg.Warn(problem); return; }
                Fill();
                Shell.Toast("Doctor " + d.Name + " updated.");
            }
        }

        private void Delete()
        {
            Doctor d = Selected();
            if (d == null) { Msg.Info("Pick a doctor first."); return; }
            // The count changes only the wording of the confirmation; deletion is still offered
            // when reports name the doctor.
            int used = Shell.App.ReportsOfDoctor(d.Id);
            string note = used == 0
                ? "Remove " + d.Name + " from the list?"
                : "Remove " + d.Name + " from the list?\n\n" + used.ToString(CultureInfo.InvariantCulture) + " report(s) name him. Those reports keep his name, because it was written on them when they were issued.";
            if (!Msg.Confirm(note)) return;
            // After confirmation the outcome again comes from the returned problem text, and the
            // grid is refilled only on success.
            string problem = Shell.App.DeleteDoctor(d.Id);
            if (problem.Length > 0) { Msg.Warn(problem); return; }
            Fill();
            Shell.Toast("Doctor removed.");
        }
    }

    /// <summary>Form for one doctor, shared by create and edit.</summary>
    public class DoctorDialog : Form
    {
        /// <summary>
        /// The doctor being edited. Save writes the form's values into this same object, which is
        /// the instance the caller passed in.
        /// </summary>
        public Doctor Doctor;
        private readonly bool _isNew;
        private PaddedBox _name;
        private PaddedBox _qual;
        private PaddedBox _spec;
        private PaddedBox _reg;
        private PaddedBox _clinic;
        private PaddedBox _mobile;
        private PaddedBox _address;
        private PaddedBox _notes;

        public DoctorDialog(Doctor doctor, bool isNew)
        {
            Doctor = doctor;
            _isNew = isNew;
            Text = isNew ? "New doctor" : "Edit doctor";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(660, 366);
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = Theme.Surface;
            Font = Theme.Body;

            Label title = Theme.Label(isNew ? "New doctor" : "Edit doctor", Theme.SectionTitle, Theme.Brand);
            title.Location = new Point(24, 18);
            Controls.Add(title);

            // Fields sit in two columns at x 24 and 344. Each row is 66 px below the last, which
            // leaves room for the caption above each box.
            _name = Box("Full name", 24, 60, 300, doctor.Name);
            _qual = Box("Qualification", 344, 60, 290, doctor.Qualification);
            _spec = Box("Speciality", 24, 126, 300, doctor.Specialization);
            _reg = Box("Registration no.", 344, 126, 290, doctor.RegNo);
            _clinic = Box("Clinic", 24, 192, 300, doctor.Clinic);
            _mobile = Box("Mobile", 344, 192, 290, doctor.Mobile);
            _address = Box("Address", 24, 258, 300, doctor.Address);
            Label notesCaption = Theme.Label("Notes", Theme.Small, Theme.Muted);
            notesCaption.Location = new Point(344, 258);
            Controls.Add(notesCaption);
            // Notes is built here rather than through Box so that its size, including the 26 px
            // height, is set explicitly.
            _notes = new PaddedBox();
            _notes.Location = new Point(344, 278);
            _notes.Size = new Size(290, 26);
            _notes.Text = doctor.Notes;
            Controls.Add(_notes);

            Button save = Theme.PrimaryButton("Save doctor");
            save.Location = new Point(524, 320);
            save.Width = 110;
            save.Click += delegate { Save(); };
            Controls.Add(save);
            // AcceptButton makes Enter run the same Save as a click, including the name check.
            AcceptButton = save;
        }

        /// <summary>
        /// Places the caption at (x, y) and the box 20 px below it; a null value becomes an empty
        /// box.
        /// </summary>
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

        private void Save()
        {
            // On an empty name the dialog stays open with focus on the name box, and the doctor
            // is left as it was.
            if (_name.Text.Trim().Length == 0) { Msg.Warn("A doctor needs a name."); _name.Focus(); return; }
            // Every field is trimmed as it is copied back, so leading and trailing spaces from
            // this form are never stored.
            Doctor.Name = _name.Text.Trim();
            Doctor.Qualification = _qual.Text.Trim();
            Doctor.Specialization = _spec.Text.Trim();
            Doctor.RegNo = _reg.Text.Trim();
            Doctor.Clinic = _clinic.Text.Trim();
            Doctor.Mobile = _mobile.Text.Trim();
            Doctor.Address = _address.Text.Trim();
            Doctor.Notes = _notes.Text.Trim();
            // OK is the result the page's ShowDialog check looks for. Closing the window any other
            // way returns a different result, and the page then saves nothing.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
