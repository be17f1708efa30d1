/*
 * A screen that lists the lab's test profiles in a searchable grid and a modal builder that edits
 * one profile's fields and its ordered list of tests. The page reads Shell.App.Book.Profiles. Each
 * grid row carries its profile's Id in Tag, and every action maps the selection back to live
 * profiles through that Id. On OK the dialog has written its fields into the profile object and
 * filled MemberIds, and the page then hands both to SaveProfile. Every change goes through
 * Shell.App first (Save, SaveProfile, DeleteProfile or ImportLibraryProfiles), and only then is
 * the grid rebuilt with Fill.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DorlaNor
{
    // ── Profiles ────────────────────────────────────────────────────────────────
    //
    // A profile is a panel ordered together and printed under its own heading.
    // SaveProfile stores the edited profile and its members, and this dialog calls it.
    public class ProfilesPage : PageBase
    {
        /// <summary>
        /// The grid and the toolbar controls stay null until the first Reload, which creates them.
        /// </summary>
        private DataGridView _grid;
        private PaddedBox _search;
        private Label _summary;
        private CheckBox _showInactive;

        /// <summary>
        /// The buttons are added to the page header in this order. Each one only calls a private
        /// method, so any logic for a new action belongs in that method.
        /// </summary>
        public ProfilesPage(MainForm shell)
            : base(shell, "Profiles", "Panels ordered together, and what they print under")
        {
            Button add = Theme.PrimaryButton("+  New profile");
            add.Click += delegate { Add(); };
            AddAction(add);

            Button copy = Theme.GhostButton("Add from library");
            copy.Click += delegate { ImportLibrary(); };
            AddAction(copy);

            Button toggle = Theme.GhostButton("Activate / Deactivate");
            toggle.Click += delegate { Toggle(); };
            AddAction(toggle);

            Button edit = Theme.GhostButton("Edit");
            edit.Click += delegate { Edit(); };
            AddAction(edit);

            Button delete = Theme.DangerButton("Delete");
            delete.Click += delegate { Delete(); };
            AddAction(delete);
        }

        /// <summary>
        /// Runs each time the page is shown. It builds the controls once, then resizes them and
        /// refills the grid on every call.
        /// </summary>
        public override void Reload()
        {
            if (_grid == null)
            {
                _search = SearchField("Search a profile, its heading or a category…");
                _search.TextChanged += delegate { Fill(); };

                _showInactive = Check("Show inactive profiles", Body, 0, 12, false);
                _showInactive.CheckedChanged += delegate { Fill(); };

                _summary = SummaryLabel();
                Body.Controls.Add(_summary);

                ArrangeToolbar(_search, null, _showInactive, _summary);

                Panel card = Theme.Card();
                card.Location = new Point(0, 52);
                Body.Controls.Add(card);

                // The 100 by 100 size is only provisional, because the bounds are set again below
                // on every call.
                _grid = Grid(card, 18, 18, 100, 100);
                _grid.MultiSelect = true;
                _grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                Column(_grid, "name", "PROFILE", 165, false);
                Column(_grid, "heading", "PRINTS AS", 215, false);
                Column(_grid, "category", "CATEGORY", 115, false);
                Column(_grid, "members", "TESTS", 55, true);
                Column(_grid, "sample", "SAMPLE", 135, false);
                Column(_grid, "active", "STATUS", 65, false);
                _grid.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) Edit(); };
            }
            // The card is sized from the body's client area, and the grid is inset 18 pixels on
            // each side, so it loses 36 in width and height. For example, a body 1000 pixels wide
            // gives a 948-pixel card and a 912-pixel grid.
            Panel c = (Panel)_grid.Parent;
            c.Size = new Size(Body.ClientSize.Width - 52, Body.ClientSize.Height - 84);
            _grid.SetBounds(18, 18, c.Width - 36, c.Height - 36);
            Fill();
        }

        /// <summary>
        /// Rebuilds every row from the profile list, so selection is lost and callers that need it
        /// restore it afterwards, as Toggle does.
        /// </summary>
        private void Fill()
        {
            // The query is trimmed and lowercased once. An empty query skips the text filter
            // entirely.
            string q = (_search.Text ?? "").Trim().ToLowerInvariant();
            _grid.Rows.Clear();
            for (int i = 0; i < Shell.App.Book.Profiles.Count; i++)
            {
                TestProfile p = Shell.App.Book.Profiles[i];
                if (!p.Active && !_showInactive.Checked) continue;
                // The text that is searched is the name, PrintName, the category name and the
                // sample type, joined with spaces and lowercased, then matched as an ordinal
                // substring. So "lipid" matches a profile named "Lipid Profile".
                if (q.Length > 0 && (p.Name + " " + p.PrintName + " " + Shell.App.Book.CategoryNameOf(p.CategoryId) + " " + p.SampleType).ToLowerInvariant().IndexOf(q, StringComparison.Ordinal) < 0)
                    continue;
                int r = _grid.Rows.Add(p.Name, p.Heading, Shell.App.Book.CategoryNameOf(p.CategoryId), p.Members.Count.ToString(CultureInfo.InvariantCulture), p.SampleType, p.Active ? "Active" : "Inactive");
                // The Id in Tag is what SelectedProfiles, Selected and SelectIds use to find the
                // profile again after any refill.
                _grid.Rows[r].Tag = p.Id;
                if (!p.Active) _grid.Rows[r].DefaultCellStyle.ForeColor = Theme.Muted;
            }
            // The active count runs over all profiles, not just the visible rows. With 12
            // profiles, 9 of them active and inactive ones hidden, the summary reads "9 of 12
            // profiles, 9 active".
            int active = 0;
            for (int i = 0; i < Shell.App.Book.Profiles.Count; i++) if (Shell.App.Book.Profiles[i].Active) active++;
            _summary.Text = _grid.Rows.Count.ToString(CultureInfo.InvariantCulture) + " of "
                + Shell.App.Book.Profiles.Count.ToString(CultureInfo.InvariantCulture) + " profiles, " + active.ToString(CultureInfo.InvariantCulture) + " active";
        }

        // Activate or deactivate one profile, or the whole selection at once. A
        // mixed selection is set to active, so one more click finishes a bulk
        // deactivate. The toast says which way it went because the label does not.
        private void Toggle()
        {
            List<TestProfile> picked = SelectedProfiles();
            if (picked.Count == 0) { Msg.Info("Pick a profile first."); return; }
            // all stays true only if every picked profile is already active, and only then does
            // next become false (deactivate).
            bool all = true;
            for (int i = 0; i < picked.Count; i++) if (!picked[i].Active) { all = false; break; }
            bool next = !all;

            List<int> ids = new List<int>();
            for (int i = 0; i < picked.Count; i++) { picked[i].Active = next; ids.Add(picked[i].Id); }
            // The new state is saved before the grid is rebuilt, so the Active column shows what
            // was stored.
            Shell.App.Save();
            Fill();
            // The toggled rows are selected again after the refill. A row that the filter now
            // hides, such as a deactivated profile while inactive profiles are hidden, is not
            // selected.
            SelectIds(ids);
            if (picked.Count == 1) Shell.Toast(picked[0].Name + (next ? " is active again." : " is hidden from the pickers."));
            else Shell.Toast(picked.Count.ToString(CultureInfo.InvariantCulture) + " profiles " + (next ? "activated." : "deactivated."));
        }

        /// <summary>
        /// Selects every visible row whose Tag is in ids. Rows with no Tag are ignored.
        /// </summary>
        private void SelectIds(List<int> ids)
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

        // Every selected profile, or the one under the cursor when none are
        // selected. Deactivating is reversible, so it is allowed in bulk.
        private List<TestProfile> SelectedProfiles()
        {
            List<TestProfile> profiles = new List<TestProfile>();
            if (_grid == null) return profiles;
            // Tags whose profile no longer exists are dropped instead of failing.
            for (int i = 0; i < _grid.SelectedRows.Count; i++)
            {
                object tag = _grid.SelectedRows[i].Tag;
                if (tag == null) continue;
                TestProfile p = Shell.App.Book.ProfileOf((int)tag);
                if (p != null) profiles.Add(p);
            }
            // With no selected rows, it falls back to the current row, so the list has at most one
            // entry in that case.
            if (profiles.Count == 0)
            {
                TestProfile p = Selected();
                if (p != null) profiles.Add(p);
            }
            return profiles;
        }

        /// <summary>
        /// Returns null when there is no current row or the row has no Tag. Edit and Delete use
        /// this, so they act on one profile even when several rows are selected.
        /// </summary>
        private TestProfile Selected()
        {
            if (_grid.CurrentRow == null || _grid.CurrentRow.Tag == null) return null;
            return Shell.App.Book.ProfileOf((int)_grid.CurrentRow.Tag);
        }

        private void Add()
        {
            // A fresh profile starts active. It joins the book only if SaveProfile accepts it.
            TestProfile work = new TestProfile();
            work.Active = true;
            using (ProfileDialog dialog = new ProfileDialog(Shell, work, true))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // An empty string means SaveProfile accepted the profile. Any other text is shown
                // as a warning, and the grid is left as it was.
                string problem = Shell.App.SaveProfile(work, dialog.MemberIds);
                if (problem.Length > 0) { Msg.Warn(problem); return; }
                Fill();
                Shell.Toast("Profile " + work.Name + " saved with " + work.Members.Count.ToString(CultureInfo.InvariantCulture) + " tests.");
            }
        }

        private void Edit()
        {
            TestProfile work = Selected();
            if (work == null) { Msg.Info("Pick a profile first."); return; }
            // A snapshot taken before the dialog opens, because the dialog edits the stored object
            // in place.
            TestProfile before = work.Copy();
            using (ProfileDialog dialog = new ProfileDialog(Shell, work, false))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                string problem = Shell.App.SaveProfile(work, dialog.MemberIds);
                // The dialog has already written into the stored profile, so a refused save puts
                // the profile back as it was.
                if (problem.Length > 0) { Shell.App.Book.Profiles[Shell.App.Book.Profiles.IndexOf(work)] = before; Msg.Warn(problem); return; }
                Fill();
                Shell.Toast("Profile " + work.Name + " updated.");
            }
        }

        /// <summary>
        /// Deletes only the current row's profile, after confirmation. As with saving, a non-empty
        /// string from DeleteProfile means the profile was not removed.
        /// </summary>
        private void Delete()
        {
            TestProfile p = Selected();
            if (p == null) { Msg.Info("Pick a profile first."); return; }
            if (!Msg.Confirm("Delete the profile " + p.Name + "?\n\nThe tests themselves stay in Test Master, and reports already issued are not touched.")) return;
            string problem = Shell.App.DeleteProfile(p.Id);
            if (problem.Length > 0) { Msg.Warn(problem); return; }
            Fill();
            Shell.Toast("Profile removed.");
        }

        // Copies the bundled panels into the profile list. A profile already on
        // the list is left as the lab has it, and a member it has lost is added.
        private void ImportLibrary()
        {
            // Bundled profiles are matched to existing ones by name only. If no name is missing,
            // the method stops here, so ImportLibraryProfiles is not called and no top-ups happen
            // either.
            int missing = 0;
            for (int i = 0; i < Catalog.Profiles.Length; i++)
                if (Shell.App.ProfileByName(Catalog.Profiles[i].Name) == null) missing++;
            if (missing == 0) { Msg.Info("Every bundled profile is already on the list."); return; }
            if (!Msg.Confirm("Add " + missing.ToString(CultureInfo.InvariantCulture) + " bundled profile(s)?\n\nA profile already on the list is not changed, but a member it is missing is added.")) return;
            int added, topped;
            // ImportLibraryProfiles reports how many profiles it added and how many existing ones
            // it topped up, and both counts go into the toast.
            Shell.App.ImportLibraryProfiles(out added, out topped);
            Fill();
            Shell.Toast(added.ToString(CultureInfo.InvariantCulture) + " profile(s) added, " + topped.ToString(CultureInfo.InvariantCulture) + " topped up.");
        }
    }

    // Name the panel, list its tests and put them in the order they print.
    public class ProfileDialog : Form
    {
        private readonly TestProfile _profile;
        private readonly MainForm _shell;
        private PaddedBox _name;
        private PaddedBox _print;
        private PaddedBox _sample;
        private PaddedBox _notes;
        private PaddedBox _search;
        private ComboBox _category;
        private CheckBox _active;
        private ListBox _available;
        private ListBox _members;

        /// <summary>
        /// Filled only by Save, in display order, so the caller should read it only after the
        /// dialog returns OK.
        /// </summary>
        public List<int> MemberIds = new List<int>();

        /// <summary>
        /// Builds a fixed 880 by 580 layout: profile fields on top, the test master on the left,
        /// move buttons in the middle and the ordered members on the right. isNew changes only the
        /// captions.
        /// </summary>
        public ProfileDialog(MainForm shell, TestProfile profile, bool isNew)
        {
            _shell = shell;
            _profile = profile;
            Text = isNew ? "New profile" : "Edit profile";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(880, 580);
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = Theme.Surface;
            Font = Theme.Body;

            Label title = Theme.Label(isNew ? "New profile" : "Edit profile", Theme.SectionTitle, Theme.Brand);
            title.Location = new Point(22, 14);
            Controls.Add(title);

            _name = Box("Profile name", 22, 48, 250, profile.Name);
            _print = Box("Prints as (heading on the report)", 286, 48, 250, profile.PrintName);

            Label catL = Theme.Label("Category", Theme.Small, Theme.Muted);
            catL.Location = new Point(550, 48);
            Controls.Add(catL);
            _category = new PaddedCombo();
            _category.Location = new Point(550, 68);
            _category.Width = 180;
            // The blank first entry stands for no category. This is why Save treats index 0 as
            // leaving the category unchanged.
            _category.Items.Add("");
            for (int i = 0; i < shell.App.Book.Categories.Count; i++) _category.Items.Add(shell.App.Book.Categories[i].Name);
            // If the current category name is not found (-1) or is the blank entry (0), the blank
            // entry is selected.
            int ci = _category.Items.IndexOf(shell.App.Book.CategoryNameOf(profile.CategoryId));
            _category.SelectedIndex = ci > 0 ? ci : 0;
            Controls.Add(_category);

            _sample = Box("Sample type", 22, 114, 250, profile.SampleType);
            _notes = Box("Notes", 286, 114, 444, profile.Notes);
            _active = new CheckBox();
            _active.Text = "Active";
            _active.Font = Theme.Body;
            _active.AutoSize = true;
            _active.Checked = profile.Active;
            _active.Location = new Point(748, 118);
            Controls.Add(_active);

            Label availL = Theme.Label("TESTS IN THE MASTER", Theme.SmallBold, Theme.Royal);
            availL.Location = new Point(22, 158);
            Controls.Add(availL);
            _search = new PaddedBox();
            _search.Location = new Point(22, 180);
            _search.Width = 330;
            // Each keystroke rebuilds the available list with the filter applied.
            _search.TextChanged += delegate { FillAvailable(); };
            Controls.Add(_search);
            _available = new ListBox();
            _available.Location = new Point(22, 214);
            _available.Size = new Size(330, 300);
            _available.Font = Theme.Body;
            _available.IntegralHeight = false;
            _available.BorderStyle = BorderStyle.FixedSingle;
            // Double-clicking adds a test, and double-clicking a member removes it, so the two
            // lists mirror each other.
            _available.DoubleClick += delegate { AddMember(); };
            Controls.Add(_available);

            Button add = Theme.GhostButton("Add to profile  →"); add.Location = new Point(364, 214); add.Width = 140;
            add.Click += delegate { AddMember(); }; Controls.Add(add);
            Button remove = Theme.GhostButton("←  Remove"); remove.Location = new Point(364, 254); remove.Width = 140;
            remove.Click += delegate { RemoveMember(); }; Controls.Add(remove);
            Button up = Theme.GhostButton("Move up"); up.Location = new Point(364, 306); up.Width = 140;
            up.Click += delegate { MoveMember(-1); }; Controls.Add(up);
            Button down = Theme.GhostButton("Move down"); down.Location = new Point(364, 346); down.Width = 140;
            down.Click += delegate { MoveMember(1); }; Controls.Add(down);

            Label memL = Theme.Label("IN THIS PROFILE - IN THIS ORDER", Theme.SmallBold, Theme.Royal);
            memL.Location = new Point(520, 158);
            Controls.Add(memL);
            _members = new ListBox();
            _members.Location = new Point(520, 180);
            _members.Size = new Size(336, 334);
            _members.Font = Theme.Body;
            _members.IntegralHeight = false;
            _members.BorderStyle = BorderStyle.FixedSingle;
            _members.DoubleClick += delegate { RemoveMember(); };
            Controls.Add(_members);

            Button ok = Theme.PrimaryButton("Save profile");
            ok.Location = new Point(730, 526);
            ok.Width = 126;
            ok.Click += delegate { Save(); };
            Controls.Add(ok);
            // With AcceptButton set, Enter runs the same validation as clicking Save profile.
            AcceptButton = ok;

            FillAvailable();
            FillMembers();
        }

        /// <summary>
        /// Places a caption label at (x, y) and its text box 20 pixels below it. A null value shows
        /// as empty text.
        /// </summary>
        private PaddedBox Box(string caption, int x, int y, int width, string value)
        {
            Label label = Theme.Label(caption, Theme.Small, Theme.Muted);
            label.Location = new Point(x, y);
            Controls.Add(label);
            PaddedBox box = new PaddedBox();
            box.Location = new Point(x, y + 20);
            box.Width = width;
            box.Text = value == null ? "" : value;
            Controls.Add(box);
            return box;
        }

        /// <summary>
        /// Lists only active tests, filtered by name alone, and shows each one's unit in
        /// parentheses when the unit is not empty.
        /// </summary>
        private void FillAvailable()
        {
            // The null check covers a call made before _search exists.
            string q = _search == null ? "" : _search.Text.Trim().ToLowerInvariant();
            _available.Items.Clear();
            for (int i = 0; i < _shell.App.Book.Tests.Count; i++)
            {
                LabTest t = _shell.App.Book.Tests[i];
                if (!t.Active) continue;
                if (q.Length > 0 && t.Name.ToLowerInvariant().IndexOf(q, StringComparison.Ordinal) < 0) continue;
                _available.Items.Add(new TestChoice(t.Id, t.Name + (t.Unit.Length > 0 ? "  (" + t.Unit + ")" : "")));
            }
        }

        /// <summary>
        /// Loads the profile's current members in their stored order. A member whose test can no
        /// longer be found is skipped, so it is missing from MemberIds when the profile is saved.
        /// </summary>
        private void FillMembers()
        {
            _members.Items.Clear();
            for (int i = 0; i < _profile.Members.Count; i++)
            {
                LabTest t = _shell.App.Book.TestOf(_profile.Members[i].TestId);
                if (t != null) _members.Items.Add(new TestChoice(t.Id, t.Name));
            }
        }

        /// <summary>
        /// Duplicates are caught by test Id, not by display text, because a member loaded from the
        /// profile is labelled without its unit.
        /// </summary>
        private void AddMember()
        {
            TestChoice choice = _available.SelectedItem as TestChoice; if (choice == null) return;
            for (int i = 0; i < _members.Items.Count; i++)
            {
                TestChoice have = _members.Items[i] as TestChoice;
                if (have != null && have.Id == choice.Id) { Msg.Info(choice.Text + " is already in this profile."); return; }
            }
            _members.Items.Add(choice);
            // Selecting the new last item lets Move up be used on it straight away.
            _members.SelectedIndex = _members.Items.Count - 1;
        }

        /// <summary>
        /// Nothing happens if no member is selected. After a removal nothing stays selected.
        /// </summary>
        private void RemoveMember()
        {
            if (_members.SelectedIndex < 0) return;
            _members.Items.RemoveAt(_members.SelectedIndex);
        }

        /// <summary>
        /// direction is -1 or +1. From index 2 with -1, the item moves to 1. Moving the first item
        /// up or the last item down does nothing, because of the bounds check.
        /// </summary>
        private void MoveMember(int direction)
        {
            int index = _members.SelectedIndex;
            int other = index + direction;
            if (index < 0 || other < 0 || other >= _members.Items.Count) return;
            object one = _members.Items[index];
            // Removing first and inserting at other is enough, because other is always next to
            // index.
            _members.Items.RemoveAt(index);
            _members.Items.Insert(other, one);
            _members.SelectedIndex = other;
        }

        /// <summary>
        /// Checks the name, then checks that the profile has at least one test, then writes every
        /// field into the profile. Text is trimmed before it is stored.
        /// </summary>
        private void Save()
        {
            if (_name.Text.Trim().Length == 0) { Msg.Warn("A profile needs a name."); _name.Focus(); return; }
            if (_members.Items.Count == 0) { Msg.Warn("Add at least one test to the profile."); return; }
            _profile.Name = _name.Text.Trim();
            _profile.PrintName = _print.Text.Trim();
            _profile.SampleType = _sample.Text.Trim();
            _profile.Notes = _notes.Text.Trim();
            _profile.Active = _active.Checked;
            // A category is written only when a real one is chosen. EnsureCategory looks it up by
            // name and returns a category whose Id is used, unless it returns null.
            if (_category.SelectedIndex > 0)
            {
                TestCategory cat = _shell.App.EnsureCategory(_category.SelectedItem.ToString());
                if (cat != null) _profile.CategoryId = cat.Id;
            }
            // MemberIds is rebuilt in the on-screen order, so Move up and Move down decide the
            // order in which the tests print.
            MemberIds.Clear();
            for (int i = 0; i < _members.Items.Count; i++)
            {
                TestChoice choice = _members.Items[i] as TestChoice;
                if (choice != null) MemberIds.Add(choice.Id);
            }
            // Setting DialogResult before closing is what makes ShowDialog return OK to the page.
            DialogResult = DialogResult.OK;
            Close();
        }
    }

    // One row in the profile builder's lists.
    public class TestChoice
    {
        public int Id;
        public string Text;
        public TestChoice(int id, string text) { Id = id; Text = text; }
        /// <summary>
        /// A ListBox shows an item through ToString, so Text is what appears in both lists.
        /// </summary>
        public override string ToString() { return Text; }
    }
}
