/*
 * Shows the lab test master from Shell.App.Book in a grid that can be filtered by free text, by
 * category and by whether inactive tests are included, and lets the user add, edit, import,
 * activate or deactivate, and delete tests. The grid controls are built on the first Reload, so
 * Reload must run before any handler that reads them. Each grid row's Tag holds the test Id, which
 * Selected, SelectedTests and SelectIds map back to LabTest objects. TestDialog writes its edits
 * straight into the LabTest it is given, and LibraryDialog fills a list of names. After either
 * returns OK, the page applies the category, calls Shell.App.Save where needed and refills the
 * grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DorlaNor
{
    public class TestsPage : PageBase
    {
        /// <summary>
        /// Stays null until the first Reload builds the toolbar and grid, so a null value means the
        /// page has not been laid out yet.
        /// </summary>
        DataGridView _grid;
        PaddedBox _search;
        /// <summary>
        /// Entry 0 is always "All categories", and Fill treats it as no category filter.
        /// </summary>
        ComboBox _category;
        CheckBox _showInactive;
        Label _summary;

        public TestsPage(MainForm shell) : base(shell, "Test master", "Tests, units and reference ranges")
        {
            Button add = Theme.PrimaryButton("+  New test");
            add.Click += (a, e) => Add();
            AddAction(add);

            Button lib = Theme.GhostButton("Add from library");
            lib.Click += (a, e) => ImportLibrary();
            AddAction(lib);

            Button edit = Theme.GhostButton("Edit");
            edit.Click += (a, e) => Edit();
            AddAction(edit);

            Button toggle = Theme.GhostButton("Activate / Deactivate");
            toggle.Click += (a, e) => Toggle();
            AddAction(toggle);

            Button del = Theme.DangerButton("Delete");
            del.Click += (a, e) => Delete();
            AddAction(del);
        }

        /// <summary>
        /// Builds the controls once, then on every call refreshes the category list, fits the card
        /// and grid to the current body size and refills the rows.
        /// </summary>
        public override void Reload()
        {
            if (_grid == null)
            {
                _search = SearchField("Search a test, code, unit or method…");
                _search.TextChanged += (a, e) => Fill();

                // Each of the three filter controls calls Fill on change, so the grid is rebuilt
                // on every keystroke or selection change.
                _category = new PaddedCombo();
                _category.Location = new Point(430, 8);
                _category.Width = 190;
                _category.Height = 30;
                _category.SelectedIndexChanged += (a, e) => Fill();
                Body.Controls.Add(_category);

                _showInactive = Check("Show inactive tests", Body, 0, 12, false);
                _showInactive.CheckedChanged += (a, e) => Fill();

                _summary = SummaryLabel();
                Body.Controls.Add(_summary);

                ArrangeToolbar(_search, _category, _showInactive, _summary);

                Panel card = Theme.Card();
                card.Location = new Point(0, 52);
                Body.Controls.Add(card);
                _grid = Grid(card, 18, 18, 100, 100);
                _grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                // Multi-selection is what lets Toggle act on several tests at once, while Edit and
                // Delete act only on the current row.
                _grid.MultiSelect = true;
                Column(_grid, "code", "CODE", 58, false);
                Column(_grid, "name", "TEST", 275, false);
                Column(_grid, "category", "CATEGORY", 92, false);
                Column(_grid, "unit", "UNIT", 84, false);
                Column(_grid, "range", "REFERENCE RANGE", 118, false);
                Column(_grid, "method", "METHOD", 112, false);
                Column(_grid, "active", "STATUS", 56, false);

                _grid.CellDoubleClick += (a, e) => { if (e.RowIndex >= 0) Edit(); };
            }

            // Runs on every reload so categories added elsewhere show up, while the earlier choice
            // is kept by name.
            FillCategories();
            Panel cardPanel = (Panel)_grid.Parent;
            // The card fills the body minus margins and the grid sits 18 px inside it. For
            // example, a 1000×700 body gives a 948×616 card and a 912×580 grid at (18,18).
            cardPanel.Size = new Size(Body.ClientSize.Width - 52, Body.ClientSize.Height - 84);
            _grid.SetBounds(18, 18, cardPanel.Width - 36, cardPanel.Height - 36);
            Fill();
        }

        /// <summary>
        /// Rebuilds the combo from the book's categories. If the previously chosen name no longer
        /// exists, IndexOf returns -1 and the selection falls back to "All categories".
        /// </summary>
        void FillCategories()
        {
            string keep = _category.SelectedItem == null ? "All categories" : _category.SelectedItem.ToString();
            _category.Items.Clear();
            _category.Items.Add("All categories");
            for (int i = 0; i < Shell.App.Book.Categories.Count; i++)
                _category.Items.Add(Shell.App.Book.Categories[i].Name);
            int at = _category.Items.IndexOf(keep);
            _category.SelectedIndex = at >= 0 ? at : 0;
        }

        /// <summary>
        /// Rebuilds every row from the book in list order, applying the inactive, category and text
        /// filters in that order, and updates the summary count.
        /// </summary>
        void Fill()
        {
            string query = (_search.Text ?? "").Trim().ToLowerInvariant();
            // Index 0 or no selection gives an empty string, which disables the category filter
            // below.
            string category = _category.SelectedIndex <= 0 ? "" : _category.SelectedItem.ToString();
            bool showInactive = _showInactive.Checked;

            _grid.Rows.Clear();
            for (int i = 0; i < Shell.App.Book.Tests.Count; i++)
            {
                LabTest test = Shell.App.Book.Tests[i];
                if (!showInactive && !test.Active) continue;

                string categoryName = Shell.App.Book.CategoryNameOf(test.CategoryId);
                // Category names are compared case-insensitively against the name resolved from
                // the test's CategoryId.
                if (category.Length > 0 && !string.Equals(categoryName, category, StringComparison.OrdinalIgnoreCase)) continue;

                if (query.Length > 0)
                {
                    // Matches name, code, short name, unit and method. Both sides are lower-cased
                    // with the invariant culture before the ordinal search.
                    string haystack = (test.Name + " " + test.Code + " " + test.ShortName + " " + test.Unit + " " + test.Method).ToLowerInvariant();
                    if (haystack.IndexOf(query, StringComparison.Ordinal) < 0) continue;
                }

                int index = _grid.Rows.Add(test.Code, test.Name, categoryName, test.Unit, test.ReferenceRange, test.Method, test.Active ? "Active" : "Inactive");
                // The Id stored here is later cast back with (int) by Selected, SelectedTests and
                // SelectIds.
                _grid.Rows[index].Tag = test.Id;
                if (!test.Active) _grid.Rows[index].DefaultCellStyle.ForeColor = Theme.Muted;
            }

            // The count compares shown rows against all tests in the book, including inactive
            // ones. For example, with 40 tests and a search that matches 12, it reads "12 test(s)
            // shown of 40".
            _summary.Text = _grid.Rows.Count.ToString(CultureInfo.InvariantCulture) + " test(s) shown of " + Shell.App.Book.Tests.Count.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the test behind the grid's current row, or null when there is no current row,
        /// the row has no Tag, or TestOf finds nothing.
        /// </summary>
        LabTest Selected()
        {
            if (_grid.CurrentRow == null || _grid.CurrentRow.Tag == null) return null;
            return Shell.App.Book.TestOf((int)_grid.CurrentRow.Tag);
        }

        /// <summary>
        /// Prepares a new active test with the next code and 2 decimals. The Id and CreatedAt are
        /// assigned only after the dialog returns OK, so a cancel adds nothing to the book.
        /// </summary>
        void Add()
        {
            LabTest test = new LabTest();
            test.Code = Shell.App.NextTestCode();
            test.Decimals = 2;
            test.Active = true;

            using (TestDialog dialog = new TestDialog(Shell, test, true))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // An empty CategoryName means the dialog's blank entry was chosen, and then
                // CategoryId is left as it is.
                if (dialog.CategoryName.Length > 0)
                {
                    TestCategory category = Shell.App.EnsureCategory(dialog.CategoryName);
                    if (category != null) test.CategoryId = category.Id;
                }
                test.Id = Shell.App.NextTestId();
                test.CreatedAt = DateTime.Now;
                Shell.App.Book.Tests.Add(test);
                Shell.App.Save();
                // The category list is refreshed because EnsureCategory may have returned a
                // category that the combo does not list yet.
                FillCategories();
                Fill();
                Shell.Toast("Test " + test.Name + " added to the master.");
            }
        }

        /// <summary>
        /// The dialog edits the live test object in place, so the book already holds the changes
        /// when OK comes back, and only saving and refreshing remain.
        /// </summary>
        void Edit()
        {
            LabTest test = Selected();
            if (test == null) { Msg.Info("Pick a test first."); return; }

            using (TestDialog dialog = new TestDialog(Shell, test, false))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                if (dialog.CategoryName.Length > 0)
                {
                    TestCategory category = Shell.App.EnsureCategory(dialog.CategoryName);
                    if (category != null) test.CategoryId = category.Id;
                }
                Shell.App.Save();
                FillCategories();
                Fill();
                Shell.Toast("Test " + test.Name + " updated. Reports already issued keep what they printed.");
            }
        }

        /// <summary>
        /// Flips the whole selection to one shared state. If every selected test is active they are
        /// all deactivated; otherwise they are all activated. For example, two active tests and one
        /// inactive test all become active.
        /// </summary>
        void Toggle()
        {
            List<LabTest> tests = SelectedTests();
            if (tests.Count == 0) { Msg.Info("Pick a test first."); return; }

            bool allActive = true;
            for (int i = 0; i < tests.Count; i++) if (!tests[i].Active) { allActive = false; break; }
            bool target = !allActive;

            List<int> ids = new List<int>();
            for (int i = 0; i < tests.Count; i++)
            {
                tests[i].Active = target;
                ids.Add(tests[i].Id);
            }
            Shell.App.Save();
            Fill();
            // Fill clears and rebuilds the rows, which drops the selection, so the same Ids are
            // selected again afterwards.
            SelectIds(ids);

            if (tests.Count == 1)
                Shell.Toast(tests[0].Name + (target ? " is active again." : " is hidden from the pickers."));
            else
                Shell.Toast(tests.Count.ToString(CultureInfo.InvariantCulture) + " tests " + (target ? "activated." : "deactivated."));
        }

        /// <summary>
        /// Reselects, by their Tag Ids, the rows that are still present after a refill. Rows hidden
        /// by the current filters simply stay unselected.
        /// </summary>
        void SelectIds(List<int> ids)
        {
            _grid.ClearSelection();
            // Setting the current cell selects that row alone, so it is set once, on the first
            // row found, before the rows are selected.
            bool first = true;
            for (int i = 0; i < _grid.Rows.Count; i++)
            {
                object tag = _grid.Rows[i].Tag;
                if (tag != null && ids.Contains((int)tag))
                {
                    if (first) { _grid.CurrentCell = _grid.Rows[i].Cells[0]; first = false; }
                    _grid.Rows[i].Selected = true;
                }
            }
        }

        /// <summary>
        /// Collects the tests behind all selected rows and skips rows whose Tag is missing or whose
        /// Id no longer resolves.
        /// </summary>
        List<LabTest> SelectedTests()
        {
            List<LabTest> list = new List<LabTest>();
            if (_grid == null) return list;
            for (int i = 0; i < _grid.SelectedRows.Count; i++)
            {
                object tag = _grid.SelectedRows[i].Tag;
                if (tag == null) continue;
                LabTest test = Shell.App.Book.TestOf((int)tag);
                if (test != null) list.Add(test);
            }
            // When no full row is selected, for example when only a cell is highlighted, the
            // current row is used as a one-item selection.
            if (list.Count == 0)
            {
                LabTest only = Selected();
                if (only != null) list.Add(only);
            }
            return list;
        }

        /// <summary>
        /// Works on the current row only. A test that appears on any report cannot be deleted here,
        /// and the user is pointed to deactivation instead.
        /// </summary>
        void Delete()
        {
            LabTest test = Selected();
            if (test == null) { Msg.Info("Pick a test first."); return; }

            int reports = Shell.App.ReportsUsingTest(test.Id);
            if (reports > 0)
            {
                Msg.Warn(test.Name + " is on " + reports.ToString(CultureInfo.InvariantCulture) + " report(s).\n\nDeactivate it instead - old reports then still read correctly.");
                return;
            }
            int profiles = Shell.App.ProfilesUsingTest(test.Id);
            string question = "Delete " + test.Name + "?";
            // Profile membership does not block deletion; it only adds a warning to the
            // confirmation text.
            if (profiles > 0) question = question + "\n\nIt is a member of " + profiles.ToString(CultureInfo.InvariantCulture) + " profile(s), and will be removed from them too.";
            if (!Msg.Confirm(question)) return;

            // DeleteTest returns an empty string on success; any other text is shown as a warning,
            // and the grid is left untouched.
            string error = Shell.App.DeleteTest(test.Id);
            if (error.Length > 0) { Msg.Warn(error); return; }
            Fill();
            Shell.Toast("Test removed.");
        }

        /// <summary>
        /// Passes the names ticked in LibraryDialog to Shell.App.ImportLibraryTests, which returns
        /// how many were added and, through skipped, how many were already present.
        /// </summary>
        void ImportLibrary()
        {
            using (LibraryDialog dialog = new LibraryDialog(Shell))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                int skipped;
                int added = Shell.App.ImportLibraryTests(dialog.SelectedNames, out skipped);
                // When nothing was ticked, only an info message is shown, and the refresh and
                // toast are skipped.
                if (dialog.SelectedNames.Count == 0)
                {
                    Msg.Info("Nothing was ticked, so nothing was imported.");
                    return;
                }
                FillCategories();
                Fill();
                Shell.Toast(added.ToString(CultureInfo.InvariantCulture) + " test(s) imported, " + skipped.ToString(CultureInfo.InvariantCulture) + " already present.");
            }
        }
    }

    /// <summary>Add / edit one test.</summary>
    public class TestDialog : Form
    {
        /// <summary>
        /// This is the same object the caller passed in, so Save writes directly into it.
        /// </summary>
        public LabTest Test;
        PaddedBox _name;
        PaddedBox _short;
        PaddedBox _unit;
        PaddedBox _low;
        PaddedBox _high;
        PaddedBox _decimals;
        PaddedBox _method;
        PaddedBox _sample;
        PaddedBox _remarks;
        PaddedBox _ref;
        PaddedBox _male;
        PaddedBox _female;
        PaddedBox _child;
        ComboBox _category;
        CheckBox _active;
        /// <summary>
        /// Set by Save to the chosen category name, or to "" for the blank entry. The caller turns
        /// it into a CategoryId.
        /// </summary>
        public string CategoryName = "";

        public TestDialog(MainForm shell, LabTest test, bool isNew)
        {
            Test = test;
            Text = isNew ? "New test" : "Edit test";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(760, 470);
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = Theme.Surface;
            Font = Theme.Body;

            Label heading = Theme.Label(isNew ? "New test" : "Edit test", Theme.SectionTitle, Theme.Brand);
            heading.Location = new Point(24, 16);
            Controls.Add(heading);

            _name = Box("Test name", 24, 52, 330, test.Name);
            _short = Box("Short name (optional)", 370, 52, 170, test.ShortName);
            _decimals = Box("Decimals", 556, 52, 80, test.Decimals.ToString(CultureInfo.InvariantCulture));

            Label cat = Theme.Label("Category", Theme.Small, Theme.Muted);
            cat.Location = new Point(24, 118);
            Controls.Add(cat);
            _category = new PaddedCombo();
            _category.Location = new Point(24, 138);
            _category.Width = 230;
            _category.Items.Add("");
            for (int i = 0; i < shell.App.Book.Categories.Count; i++) _category.Items.Add(shell.App.Book.Categories[i].Name);
            string have = shell.App.Book.CategoryNameOf(test.CategoryId);
            int at = _category.Items.IndexOf(have);
            // If the test's category name is missing from the list, or is itself empty, the blank
            // entry at index 0 is chosen.
            _category.SelectedIndex = at > 0 ? at : 0;
            Controls.Add(_category);

            _unit = Box("Unit", 270, 118, 140, test.Unit);
            _method = Box("Method", 426, 118, 230, test.Method);

            _sample = Box("Sample type", 24, 184, 230, test.SampleType);
            _ref = Box("Reference range (as printed)", 270, 184, 230, test.ReferenceRange);
            // The flag bounds show only when their Has flag is set, so an empty box means that no
            // bound is in use.
            _low = Box("Flag below", 516, 184, 80, test.HasLow ? Fmt.Number(test.Low, 3) : "");
            _high = Box("Flag above", 610, 184, 80, test.HasHigh ? Fmt.Number(test.High, 3) : "");

            _male = Box("Male range", 24, 250, 200, test.MaleRange);
            _female = Box("Female range", 236, 250, 200, test.FemaleRange);
            _child = Box("Other / child range", 448, 250, 200, test.ChildRange);

            Label remarksLabel = Theme.Label("Remarks printed with every result", Theme.Small, Theme.Muted);
            remarksLabel.Location = new Point(24, 316);
            Controls.Add(remarksLabel);
            _remarks = new PaddedBox();
            _remarks.Location = new Point(24, 336);
            _remarks.Size = new Size(624, 26);
            _remarks.Text = test.DefaultRemarks;
            Controls.Add(_remarks);

            _active = new CheckBox();
            _active.Text = "Active - offered when a report is being made";
            _active.Font = Theme.Body;
            _active.AutoSize = true;
            _active.Checked = test.Active;
            _active.Location = new Point(24, 380);
            Controls.Add(_active);

            Label hint = Theme.Label("A figure outside the two flag values prints in bold red. Leave them empty and nothing is marked.", Theme.Small, Theme.Muted);
            hint.Location = new Point(24, 408);
            Controls.Add(hint);

            Button save = Theme.PrimaryButton("Save test");
            save.Location = new Point(586, 404);
            save.Width = 110;
            save.Click += (a, e) => Save();
            Controls.Add(save);

            AcceptButton = save;
        }

        /// <summary>
        /// Places a small caption at (x, y) and an input box 20 px below it with the given width. A
        /// null value shows as empty text.
        /// </summary>
        PaddedBox Box(string caption, int x, int y, int width, string value)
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
        /// Rejects an empty or blank name before any field is written, so a refused save leaves the
        /// test unchanged. Otherwise it copies every trimmed field back and closes with OK.
        /// </summary>
        void Save()
        {
            if (_name.Text.Trim().Length == 0) { Msg.Warn("A test needs a name."); _name.Focus(); return; }
            Test.Name = _name.Text.Trim();

            Test.ShortName = _short.Text.Trim();
            Test.Unit = _unit.Text.Trim();
            Test.Method = _method.Text.Trim();
            Test.SampleType = _sample.Text.Trim();
            Test.ReferenceRange = _ref.Text.Trim();
            Test.MaleRange = _male.Text.Trim();
            Test.FemaleRange = _female.Text.Trim();
            Test.ChildRange = _child.Text.Trim();
            Test.DefaultRemarks = _remarks.Text.Trim();
            Test.Active = _active.Checked;
            CategoryName = _category.SelectedIndex <= 0 ? "" : _category.SelectedItem.ToString();

            int decimals;
            // Anything that is not a whole number from 0 to 6 becomes 2. For example, "3" stays 3,
            // while "7", "-1" or "two" give 2.
            Test.Decimals = int.TryParse(_decimals.Text.Trim(), out decimals) && decimals >= 0 && decimals <= 6 ? decimals : 2;

            double bound;
            // Bounds are parsed with the invariant culture, so "4.5" is accepted and "4,5" is not.
            // A blank or unparsable box clears HasLow or HasHigh, while Low or High keeps its old
            // number.
            Test.HasLow = double.TryParse(_low.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out bound);
            if (Test.HasLow) Test.Low = bound;
            Test.HasHigh = double.TryParse(_high.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out bound);
            if (Test.HasHigh) Test.High = bound;

            DialogResult = DialogResult.OK;
            Close();
        }
    }

    /// <summary>Import test names from the bundled reference library.</summary>
    public class LibraryDialog : Form
    {
        CheckedListBox _list;
        /// <summary>
        /// Holds the plain test names ticked by the user, filled by Import only when the import
        /// button is used.
        /// </summary>
        public List<string> SelectedNames = new List<string>();

        public LibraryDialog(MainForm shell)
        {
            Text = "Add tests from the library";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(620, 560);
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = Theme.Surface;
            Font = Theme.Body;

            Label heading = Theme.Label("The bundled library", Theme.SectionTitle, Theme.Brand);
            heading.Location = new Point(20, 16);
            Controls.Add(heading);

            // Reports the total size of the bundled catalog, counting tests already in the master
            // as well.
            Label count = Theme.Label(Catalog.Tests.Length + " tests across " + Catalog.Categories.Length + " categories. A test the master already has is skipped, so this can be run again safely.", Theme.Small, Theme.Muted);
            count.Location = new Point(20, 44);
            Controls.Add(count);

            _list = new CheckedListBox();
            _list.Location = new Point(20, 74);
            _list.Size = new Size(580, 400);
            _list.Font = Theme.Body;
            _list.CheckOnClick = true;
            _list.BorderStyle = BorderStyle.FixedSingle;

            // A "-- category --" header row is added whenever the category changes from the
            // previous test. This groups the names only as far as Catalog.Tests keeps each
            // category's tests next to each other.
            string category = "";
            for (int i = 0; i < Catalog.Tests.Length; i++)
            {
                CatalogTest test = Catalog.Tests[i];
                if (test.Category != category)
                {
                    category = test.Category;
                    _list.Items.Add("-- " + category + " --", false);
                }
                // Tests the master already has, looked up by name, get a suffix and start
                // unchecked; all others start checked.
                bool present = shell.App.TestByName(test.Name) != null;
                _list.Items.Add(test.Name + (present ? "   (already in the master)" : ""), !present);
            }
            Controls.Add(_list);

            Button all = Theme.GhostButton("Select all");
            all.Location = new Point(20, 486);
            all.Click += (a, e) => CheckAll(true);
            Controls.Add(all);
            Button none = Theme.GhostButton("Select none");
            none.Location = new Point(126, 486);
            none.Click += (a, e) => CheckAll(false);
            Controls.Add(none);

            Button import = Theme.PrimaryButton("Import selected");
            import.Location = new Point(452, 486);
            import.Width = 148;
            import.Click += (a, e) => Import();
            Controls.Add(import);

            AcceptButton = import;
        }

        /// <summary>
        /// Header rows are left alone, and rows already in the master are forced unchecked even by
        /// "Select all".
        /// </summary>
        void CheckAll(bool value)
        {
            for (int i = 0; i < _list.Items.Count; i++)
            {
                string text = _list.Items[i].ToString();
                if (text.StartsWith("--", StringComparison.Ordinal)) continue;
                if (text.IndexOf("(already in the master)", StringComparison.Ordinal) >= 0) { _list.SetItemChecked(i, false); continue; }
                _list.SetItemChecked(i, value);
            }
        }

        /// <summary>
        /// Headers are skipped even if the user ticked them. The "   (already" suffix is cut off so
        /// that only the bare catalog name is passed on.
        /// </summary>
        void Import()
        {
            SelectedNames.Clear();
            for (int i = 0; i < _list.Items.Count; i++)
            {
                if (!_list.GetItemChecked(i)) continue;
                string text = _list.Items[i].ToString();
                if (text.StartsWith("--", StringComparison.Ordinal)) continue;
                int stamp = text.IndexOf("   (already", StringComparison.Ordinal);
                SelectedNames.Add(stamp > 0 ? text.Substring(0, stamp) : text);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
