/*
 * Lists every report in a searchable grid, newest first, and runs open, edit, duplicate and delete
 * on the selected row. Reload builds the search box, status filter and grid on its first call
 * only; on every call it then resizes the grid to the body and refills it. Fill reapplies both
 * filters from scratch each time the search text or the status changes. Each row keeps its report
 * number in its Tag, and every action looks the report up again by that number before it acts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DorlaNor
{
    /// <summary>Every report, with the actions a receptionist needs.</summary>
    public class ReportsPage : PageBase
    {
        private DataGridView _grid;
        private PaddedBox _search;
        private ComboBox _status;
        private Label _summary;

        public ReportsPage(MainForm shell) : base(shell, "Reports", "Every report, issued or still a draft") {
            var add = Theme.PrimaryButton("+  New report");
            add.Click += delegate { Shell.ShowPage("newreport"); };
            AddAction(add);

            var open = Theme.GhostButton("Open");
            open.Click += delegate { Open(); };
            AddAction(open);

            var edit = Theme.GhostButton("Edit results");
            edit.Click += delegate { EditResults(); };
            AddAction(edit);

            var dup = Theme.GhostButton("Duplicate");
            dup.Click += delegate { Duplicate(); };
            AddAction(dup);

            var del = Theme.DangerButton("Delete");
            del.Click += delegate { Delete(); };
            AddAction(del);
        }

        public override void Reload() {
            // The controls are created only once; later Reloads skip this block and only resize
            // the grid and refill it.
            if (_grid == null) {
                _search = SearchField("Search a report number, patient or doctor…");
                _search.TextChanged += delegate { Fill(); };

                _status = new PaddedCombo();
                _status.Location = new Point(430, 8);
                _status.Width = 170;
                _status.Height = 30;
                // The item order matters, because Fill maps index 1 to issued reports and index 2
                // to drafts.
                _status.Items.AddRange(new object[] { "All reports", "Issued", "Draft" });
                _status.SelectedIndex = 0;
                _status.SelectedIndexChanged += delegate { Fill(); };
                Body.Controls.Add(_status);

                _summary = SummaryLabel();
                Body.Controls.Add(_summary);
                ArrangeToolbar(_search, _status, null, _summary);

                var card = Theme.Card();
                card.Location = new Point(0, 52);
                Body.Controls.Add(card);

                _grid = Grid(card, 18, 18, 100, 100);
                _grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                Column(_grid, "number", "REPORT NO.", 100, false);
                Column(_grid, "date", "DATE", 80, false);
                Column(_grid, "patient", "PATIENT", 175, false);
                Column(_grid, "doctor", "REFERRED BY", 155, false);
                Column(_grid, "tests", "TESTS", 50, true);
                Column(_grid, "flag", "MARKED", 55, true);
                Column(_grid, "status", "STATUS", 70, false);

                // Double-clicking a column header gives a row index of -1, which is ignored.
                _grid.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e) {
                    if (e.RowIndex >= 0) Open();
                };
            }

            var card2 = (Panel)_grid.Parent;
            // The card leaves 52 px of width and 84 px of height for the margins and the toolbar,
            // and the grid sits 18 px inside it on every side.
            card2.Size = new Size(Body.ClientSize.Width - 52, Body.ClientSize.Height - 84);
            _grid.SetBounds(18, 18, card2.Width - 36, card2.Height - 36);

            Fill();
        }

        private void Fill() {
            // The search is a case-insensitive substring match; a blank box matches every report.
            string q = (_search.Text ?? "").Trim().ToLowerInvariant();
            string status = _status.SelectedIndex == 1 ? "Completed" : _status.SelectedIndex == 2 ? "Draft" : "";

            var list = new List<Report>(Shell.App.Book.Reports);
            // The list is copied before sorting, so the book's own order is left as it is; the
            // newest report date comes first.
            list.Sort(delegate(Report a, Report b) { return b.ReportDate.CompareTo(a.ReportDate); });

            _grid.Rows.Clear();
            foreach (Report r in list) {
                if (status == "Draft" && !r.IsDraft) continue;
                if (status == "Completed" && r.IsDraft) continue;
                if (q.Length > 0) {
                    // The patient code is searched even though it has no column of its own.
                    string hay = (r.Number + " " + r.PatientName + " " + r.PatientCode + " " + r.DoctorName).ToLowerInvariant();
                    if (hay.IndexOf(q, StringComparison.Ordinal) < 0) continue;
                }
                int i = _grid.Rows.Add(
                    r.Number,
                    Fmt.Date(r.ReportDate, Shell.App.Book.Settings.DateFormat),
                    r.PatientName,
                    r.DoctorName.Trim().Length > 0 ? r.DoctorName : "Self",
                    r.TestCount.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    r.AbnormalCount.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    r.IsDraft ? "Draft" : "Issued");
                // The Tag holds the number and not the Report object, so Selected reads the
                // current book entry each time.
                _grid.Rows[i].Tag = r.Number;
                if (r.IsDraft) _grid.Rows[i].Cells["status"].Style.ForeColor = Theme.Amber;
                if (r.AbnormalCount > 0) _grid.Rows[i].Cells["flag"].Style.ForeColor = Theme.Danger;
            }
            // The count covers only the rows that passed both filters.
            _summary.Text = _grid.Rows.Count.ToString(System.Globalization.CultureInfo.InvariantCulture) + " report(s) shown";
        }

        private Report Selected() {
            // A number that is no longer in the book makes this return null, which the actions
            // treat like having no selection.
            if (_grid.CurrentRow == null || _grid.CurrentRow.Tag == null) return null;
            return Shell.App.Book.ReportByNumber(_grid.CurrentRow.Tag.ToString());
        }

        private void Open() {
            Report r = Selected();
            if (r == null) { Msg.Info("Pick a report first."); return; }
            Shell.OpenReport(r.Number);
        }

        private void EditResults() {
            Report r = Selected();
            if (r == null) { Msg.Info("Pick a report first."); return; }
            Shell.ShowPage("newreport");
            var page = Shell.CurrentPageObject as NewReportPage;
            if (page != null) page.EditReport(r);
        }

        private void Duplicate() {
            Report r = Selected();
            if (r == null) { Msg.Info("Pick a report first."); return; }
            Report copy;
            // A non-empty problem string means the copy was not made, so copy is used only after
            // that check.
            string problem = Shell.App.DuplicateReport(r.Id, out copy);
            if (problem.Length > 0) { Msg.Warn(problem); return; }
            Fill();
            Shell.Toast("Copied " + r.Number + " to " + copy.Number + " as a draft.");
        }

        private void Delete() {
            Report r = Selected();
            if (r == null) { Msg.Info("Pick a report first."); return; }
            // Nothing is deleted unless the user confirms the prompt.
            if (!Msg.Confirm("Delete report " + r.Number + " (" + r.PatientName + ")?\n\nThis cannot be undone.")) return;
            string problem = Shell.App.DeleteReport(r.Id);
            if (problem.Length > 0) { Msg.Warn(problem); return; }
            Fill();
            Shell.Toast("Report " + r.Number + " deleted.");
        }
    }
}
