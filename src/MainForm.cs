/*
 * Hosts the main window: a left rail of navigation buttons keyed by page name, a host panel for
 * the current page and a status bar at the bottom. ShowPage is the one switch between pages: it
 * builds a new page object for the key, swaps it into the host, calls its Reload and restyles the
 * rail buttons. RefreshCurrent, by contrast, reloads the page already shown. The Pending fields
 * are set before the window first appears and are played back in OnShown in a fixed order, so a
 * run can open a page, fill it, click through it, save a screenshot and close. The playback
 * helpers find controls by walking the control tree depth first and taking the first visible
 * match.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;


namespace DorlaNor
{
    /// <summary>Shell window: left navigation rail + page host + status bar, and the
    /// switch that shows each page.</summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Public so that pages can reach the data through Shell.App and the file through Store.
        /// </summary>
        public Lab App;
        public Store Store;

        /// <summary>
        /// Holds the rail button for each page key; filled in BuildRail and restyled on every
        /// ShowPage.
        /// </summary>
        readonly Dictionary<string, Button> _nav = new Dictionary<string, Button>();
        Panel _rail, _host;
        Label _status, _labName;
        PageBase _page;
        /// <summary>
        /// Set by ShowPage to the key it was given, so it holds the raw key even when an unknown
        /// key fell back to the dashboard.
        /// </summary>
        string _current = "";
        public string PendingPage = "";             // opened on first show
        /// <summary>
        /// ShowPage reads this whenever the key is "view"; OpenReport sets it before switching.
        /// </summary>
        public string PendingReportNumber = "";
        public string PendingShotPath = "";         // screenshot taken on first show, then the window closes
        public string PendingClick = "";            // buttons to press after the page opens
        public string PendingPatientText = "";      // patient name typed into the new-report page
        public string PendingPatientAge = "", PendingPatientMobile = "";
        public string PendingRows = "";             // e.g. "0,2,4" - select these grid rows
        public string PendingClickRow = "";         // 0-based row: fire its CellClick (row pick)
        public string PendingKeys = "";             // type these digits into the first result cell
        /// <summary>
        /// Sends a window message synchronously to a handle; SendKeysToGrid uses it to deliver
        /// keyboard messages to the grid's edit box.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// These are the Win32 keyboard message ids, and 0x09 is the virtual-key code for Tab.
        /// </summary>
        const int WmKeyDown = 0x0100, WmKeyUp = 0x0101, WmChar = 0x0102;
        static readonly IntPtr TabKey = new IntPtr(0x09);

        /// <summary>
        /// The build order matters. ShowPage returns early until BuildHost has created _host,
        /// NavButton reads _rail.Width, and BuildStatus reads Store.FilePath, so App and Store are
        /// assigned first.
        /// </summary>
        public MainForm(Lab app, Store store)
        {
            App = app; Store = store;
            Text = "DorlaNor";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(1280, 800);
            MinimumSize = new Size(1080, 680);
            BackColor = Theme.Page;
            Font = Theme.Body;
            AutoScaleMode = AutoScaleMode.Font;
            // A missing or unreadable icon resource leaves the default icon; the exception is
            // swallowed.
            try
            {
                using (Stream ico = typeof(MainForm).Assembly.GetManifestResourceStream("DorlaNor.icon.ico"))
                    if (ico != null) Icon = new Icon(ico);
            }
            catch (Exception) { }

            BuildRail();
            BuildHost();
            BuildStatus();
            ShowPage("dashboard");
        }

        void BuildRail()
        {
            _rail = new Theme.RailPanel();
            _rail.Dock = DockStyle.Left;
            _rail.Width = 238;
            Controls.Add(_rail);

            Panel brand = new Panel();
            brand.BackColor = Color.Transparent;
            brand.Height = 106; brand.Dock = DockStyle.Top;
            _rail.Controls.Add(brand);
            PictureBox logo = new PictureBox();
            logo.Location = new Point(18, 18);
            logo.Size = new Size(34, 34);
            logo.SizeMode = PictureBoxSizeMode.Zoom;
            logo.BackColor = Color.Transparent;
            logo.Image = AppMark();
            brand.Controls.Add(logo);
            Label t1 = Theme.Label("ZALREREX", Theme.F(14.5f, FontStyle.Bold), Color.White);
            t1.BackColor = Color.Transparent;
            t1.Location = new Point(60, 14);
            brand.Controls.Add(t1);
            Label t2 = Theme.Label("LAB DESK", Theme.F(14.5f, FontStyle.Bold), Theme.Cyan);
            t2.BackColor = Color.Transparent;
            t2.Location = new Point(60, 34);
            brand.Controls.Add(t2);
            Label sub = Theme.Label("Laboratory records", Theme.Small, Color.FromArgb(159, 182, 207));
            sub.BackColor = Color.Transparent;
            sub.Location = new Point(60, 58);
            brand.Controls.Add(sub);
            // ShowPage and RefreshCurrent fill this text. The width is fixed and ellipsis is on,
            // so a long laboratory name is cut off instead of spilling past the rail.
            _labName = Theme.Label("", Theme.F(10f, FontStyle.Bold), Color.FromArgb(142, 208, 255));
            _labName.BackColor = Color.Transparent;
            _labName.Location = new Point(20, 78); _labName.AutoSize = false; _labName.Width = 204;
            _labName.Height = 22; _labName.AutoEllipsis = true;
            brand.Controls.Add(_labName);

            Panel navHost = new Panel();
            navHost.Dock = DockStyle.Fill; navHost.BackColor = Color.Transparent;
            _rail.Controls.Add(navHost);
            navHost.BringToFront();
            // Each entry is "key|caption", and the key serves as both the ShowPage key and the
            // _nav key. Buttons are 40 high on a 46-pixel pitch, starting at 16.
            string[] keys = { "dashboard|Dashboard", "newreport|New report", "reports|Reports",
                              "patients|Patients", "doctors|Doctors", "tests|Test master", "profiles|Profiles",
                              "lab|Laboratory", "settings|Settings" };
            int navY = 16;
            foreach (string k in keys)
            {
                string[] parts = k.Split('|');
                Button b = NavButton(parts[1], parts[0], navY);
                navHost.Controls.Add(b);
                _nav[parts[0]] = b;
                navY += 46;
            }

            Panel footer = new Panel();
            footer.Dock = DockStyle.Bottom; footer.Height = 78;
            footer.BackColor = Color.Transparent;
            navHost.Controls.Add(footer);
            Label f1 = Theme.Label("Offline • data stays on this PC", Theme.Small,
                Color.FromArgb(143, 168, 194));
            f1.BackColor = Color.Transparent;
            f1.Location = new Point(22, 2); footer.Controls.Add(f1);
            Label made = Theme.Label("Created By : Sam Carter", Theme.Small,
                Color.FromArgb(159, 182, 207));
            made.BackColor = Color.Transparent;
            made.Location = new Point(22, 24); footer.Controls.Add(made);
            LinkLabel site = new LinkLabel();
            site.Text = "www.labsoft-maker.example";
            site.Font = Theme.Small;
            site.BackColor = Color.Transparent;
            site.LinkColor = Color.FromArgb(56, 189, 248);
            site.ActiveLinkColor = Color.White;
            site.VisitedLinkColor = Color.FromArgb(56, 189, 248);
            site.LinkBehavior = LinkBehavior.HoverUnderline;
            site.AutoSize = true;
            site.Location = new Point(18, 44);
            site.LinkClicked += (s, e) => OpenSite("https://www.labsoft-maker.example");
            footer.Controls.Add(site);
        }

        /// <summary>The app mark shown at the top of the rail.</summary>
        static Image AppMark()
        {
            try
            {
                // The stream stays open for as long as the picture, which reads from it when painted.
                Stream s = System.Reflection.Assembly.GetExecutingAssembly()
                    .GetManifestResourceStream("DorlaNor.logo.png");
                return s == null ? null : Image.FromStream(s);
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// If the browser cannot be started, the error is shown in the status bar instead of being
        /// thrown.
        /// </summary>
        void OpenSite(string address)
        {
            try { Launch(address); }
            catch (Exception ex) { Toast("The browser could not be opened: " + ex.Message); }
        }

        /// <summary>The rail gradient (deep navy to a lighter navy) sampled at a height, so
        /// each nav pill can fill with the right slice of it.</summary>
        Color RailTint(int y)
        {
            // The rail's height, or 800 before the rail exists. Max(1, …) keeps the division below
            // from dividing by zero while the rail has no height yet.
            int height = Math.Max(1, _rail == null ? 800 : _rail.Height);
            // y becomes a fraction of the rail height, clamped to 0..1; each channel is then
            // blended linearly and truncated. At y 400 in an 800-high rail, v is 0.5 and the
            // colour is (17, 39, 74).
            float v = Math.Max(0, Math.Min(1, (float)y / height));
            Color top = Color.FromArgb(14, 28, 54);
            Color bottom = Color.FromArgb(20, 51, 95);
            return Color.FromArgb(
                (int)(top.R + (bottom.R - top.R) * v),
                (int)(top.G + (bottom.G - top.G) * v),
                (int)(top.B + (bottom.B - top.B) * v));
        }

        Button NavButton(string text, string key, int y)
        {
            Theme.NavPill b = new Theme.NavPill();
            b.Text = text;
            b.Font = Theme.F(9.5f, FontStyle.Regular);
            // 106 is the brand panel's height, which turns the pill's y in navHost into a height
            // in the rail; 21 moves the sample to about the middle of the 40-pixel pill. ShowPage
            // repeats this using the button's current Top.
            b.BackColor = RailTint(106 + y + 21);
            b.Location = new Point(0, y);
            b.Width = _rail.Width;
            b.Height = 40;
            b.Click += (s, e) => ShowPage(key);
            return b;
        }

        void BuildHost()
        {
            _host = new Panel();
            _host.Dock = DockStyle.Fill;
            _host.BackColor = Theme.Page;
            Controls.Add(_host);
            _host.BringToFront();
        }

        void BuildStatus()
        {
            Panel bar = new Panel();
            bar.Dock = DockStyle.Bottom; bar.Height = 30; bar.BackColor = Theme.Surface;
            // Draws a one-pixel border line along the bar's top edge.
            bar.Paint += (s, e) => { using (Pen p = new Pen(Theme.Border)) e.Graphics.DrawLine(p, 0, 0, bar.Width, 0); };
            Controls.Add(bar);
            _status = Theme.Label("", Theme.Small, Theme.Muted);
            _status.Location = new Point(14, 7);
            bar.Controls.Add(_status);
            bar.BringToFront();
            // Store.FilePath is read once, here; the label does not change afterwards.
            Label pathLab = Theme.Label("Data: " + Store.FilePath, Theme.Small, Theme.Muted);
            pathLab.AutoSize = false; pathLab.TextAlign = ContentAlignment.MiddleRight;
            pathLab.Dock = DockStyle.Right; pathLab.Width = 520;
            bar.Controls.Add(pathLab);
        }

        /// <summary>A single message in the status bar.</summary>
        public void Toast(string text) { _status.Text = text; }

        /// <summary>Shows the named section's page.</summary>
        public void ShowPage(string key)
        {
            // Calls made before BuildHost are ignored.
            if (_host == null) return;
            PageBase p;
            // Every call past the check builds a new page object. Unknown keys get the dashboard,
            // and "view" opens the report numbered in PendingReportNumber.
            switch (key)
            {
                case "dashboard": p = new DashboardPage(this); break;
                case "newreport": p = new NewReportPage(this); break;
                case "reports": p = new ReportsPage(this); break;
                case "patients": p = new PatientsPage(this); break;
                case "doctors": p = new DoctorsPage(this); break;
                case "tests": p = new TestsPage(this); break;
                case "profiles": p = new ProfilesPage(this); break;
                case "lab": p = new LabProfilePage(this); break;
                case "settings": p = new SettingsPage(this); break;
                case "view": p = new ReportViewPage(this, PendingReportNumber); break;
                default: p = new DashboardPage(this); break;
            }
            _host.Controls.Clear();
            // The page left is let go of once the click or key that left it has been handled.
            if (_page != null && IsHandleCreated) BeginInvoke(new MethodInvoker(_page.Dispose));
            // Reload runs only after the new page has been added to the host.
            _page = p;
            _host.Controls.Add(p);
            _current = key;
            p.Reload();
            // Every rail button is reset: its tint is resampled at its current Top, the active
            // button goes bold white and the rest go regular light blue.
            foreach (KeyValuePair<string, Button> kv in _nav)
            {
                bool active = kv.Key == key;
                kv.Value.BackColor = RailTint(106 + kv.Value.Top + 21);
                Theme.NavPill pill = kv.Value as Theme.NavPill;
                if (pill != null) pill.SetActive(active);
                kv.Value.ForeColor = active ? Color.White : Color.FromArgb(201, 216, 234);
                kv.Value.Font = active ? Theme.F(9.5f, FontStyle.Bold) : Theme.F(9.5f, FontStyle.Regular);
            }
            // A blank or whitespace-only laboratory name shows a prompt in its place.
            _labName.Text = App.Book.Profile.Name.Trim().Length > 0 ? App.Book.Profile.Name : "Laboratory profile not set";
        }

        public void OpenReport(string number)
        {
            PendingReportNumber = number;
            ShowPage("view");
        }

        /// <summary>
        /// Reloads the page object already shown instead of building a new one as ShowPage does,
        /// then refreshes the rail's laboratory name.
        /// </summary>
        public void RefreshCurrent()
        {
            if (_page != null) _page.Reload();
            _labName.Text = App.Book.Profile.Name.Trim().Length > 0 ? App.Book.Profile.Name : "Laboratory profile not set";
        }

        public string CurrentPage { get { return _current; } }
        public PageBase CurrentPageObject { get { return _page; } }

        /// <summary>
        /// Runs when the window first appears. The backup and save are tried first, and any
        /// exception from them is caught and only reported in the status bar. The pending steps
        /// follow in a fixed order, each acting on whatever page the earlier ones left in _page. If
        /// both PendingPage and PendingReportNumber are set, the report view is shown last and
        /// wins.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            try { Store.DailyBackup(App.Book); App.Save(); Toast("Backup: " + Store.DailyBackup(App.Book)); }
            catch (Exception) { Toast("Backup could not be written - the book itself is safe."); }
            if (!string.IsNullOrEmpty(PendingPage)) ShowPage(PendingPage);
            if (!string.IsNullOrEmpty(PendingReportNumber)) ShowPage("view");
            // The patient is typed only when the page left showing is the new-report page.
            if (!string.IsNullOrEmpty(PendingPatientText) && _page is NewReportPage)
                ((NewReportPage)_page).TypePatient(PendingPatientText, PendingPatientAge, PendingPatientMobile);
            if (!string.IsNullOrEmpty(PendingRows)) SelectRows(PendingRows);
            if (!string.IsNullOrEmpty(PendingClickRow)) ClickGridRow(PendingClickRow);
            if (!string.IsNullOrEmpty(PendingClick)) ClickSteps(PendingClick);
            if (!string.IsNullOrEmpty(PendingKeys)) SendKeysToGrid(PendingKeys);
            // The screenshot is taken after all other steps. Close goes through BeginInvoke so
            // that it runs after OnShown has returned.
            if (!string.IsNullOrEmpty(PendingShotPath))
            {
                Shoot(PendingShotPath);
                BeginInvoke(new MethodInvoker(Close));
            }
        }

        /// <summary>
        /// Entries that do not parse or fall outside the grid are skipped. The old selection is
        /// cleared only when the first valid index is reached, so a list with no valid index leaves
        /// the selection as it was. With 5 rows, "0, x, 9" selects row 0 alone.
        /// </summary>
        void SelectRows(string list)
        {
            DataGridView grid = FindGrid(_page);
            if (grid == null || grid.Rows.Count == 0) return;
            string[] parts = list.Split(',');
            bool first = true;
            for (int i = 0; i < parts.Length; i++)
            {
                int ix;
                if (!int.TryParse(parts[i].Trim(), out ix)) continue;
                if (ix < 0 || ix >= grid.Rows.Count) continue;
                if (first) { grid.ClearSelection(); first = false; }
                grid.Rows[ix].Selected = true;
            }
        }

        /// <summary>Runs a small click script of steps split by '|': "Save",
        /// "Add|Add", "pick1:1|Save". Each step is a button caption; "pick"
        /// selects an item in one of the page's list boxes - "pick" (first list,
        /// item 0), "pick3" (first list, item 3) or "pick1:5" (second list,
        /// item 5).</summary>
        void ClickSteps(string script)
        {
            foreach (string raw in script.Split('|'))
            {
                string step = raw.Trim();
                if (step.Length == 0) continue;
                if (step.StartsWith("pick", StringComparison.OrdinalIgnoreCase))
                {
                    // "pick1:5" leaves "1:5", giving list 1, item 5; "pick3" leaves "3", giving
                    // list 0, item 3. A bare "pick" or a failed parse gives 0, because TryParse
                    // sets its output to 0 on failure. A leading colon, as in "pick:5", takes the
                    // else branch, fails to parse and picks item 0.
                    string rest = step.Substring(4);
                    int which = 0, index = 0;
                    int colon = rest.IndexOf(':');
                    if (colon > 0) { int.TryParse(rest.Substring(0, colon), out which); int.TryParse(rest.Substring(colon + 1), out index); }
                    else int.TryParse(rest, out index);
                    PickListItem(which, index);
                    // Lets the page handle the messages each step raised before the next step
                    // runs.
                    Application.DoEvents();
                    continue;
                }
                // Any step that is not a pick is treated as a button caption; a caption that
                // matches nothing does nothing.
                ClickByText(step);
                Application.DoEvents();
            }
        }

        /// <summary>Selects an item in one of the page's list boxes.</summary>
        void PickListItem(int which, int index)
        {
            // Lists are numbered in the depth-first order in which CollectLists finds them; a list
            // or item number out of range is ignored. The cast holds because CollectLists adds
            // only ListBoxes.
            List<Control> lists = new List<Control>();
            CollectLists(_page, lists);
            if (which < 0 || which >= lists.Count) return;
            ListBox lb = (ListBox)lists[which];
            if (index < 0 || index >= lb.Items.Count) return;
            lb.SelectedIndex = index;
        }

        static void CollectLists(Control parent, List<Control> found)
        {
            for (int i = 0; i < parent.Controls.Count; i++)
            {
                Control c = parent.Controls[i];
                // Only visible list boxes are collected, and the walk does not descend into a list
                // box it has taken.
                if (c is ListBox && c.Visible) { found.Add(c); continue; }
                CollectLists(c, found);
            }
        }

        /// <summary>
        /// Returns the first visible ListBox in depth-first order, or null when there is none.
        /// </summary>
        static ListBox FindList(Control parent)
        {
            for (int i = 0; i < parent.Controls.Count; i++)
            {
                ListBox lb = parent.Controls[i] as ListBox;
                if (lb != null && lb.Visible) return lb;
                ListBox inner = FindList(parent.Controls[i]);
                if (inner != null) return inner;
            }
            return null;
        }

        /// <summary>Clicks one grid row as the user does: makes it current, then
        /// raises the CellClick the page listens on.</summary>
        void ClickGridRow(string text)
        {
            int rowIx;
            if (!int.TryParse(text.Trim(), out rowIx)) return;
            DataGridView grid = FindGrid(_page);
            if (grid == null || rowIx < 0 || rowIx >= grid.Rows.Count) return;
            grid.CurrentCell = grid.Rows[rowIx].Cells[0];
            // OnCellClick is protected, so it is reached through reflection; invoking it raises
            // CellClick for column 0 of that row. If the lookup returns null, only the current
            // cell changes.
            System.Reflection.MethodInfo onClick = typeof(DataGridView).GetMethod("OnCellClick",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (onClick != null) onClick.Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, rowIx) });
            Application.DoEvents();
        }

        static DataGridView FindGrid(Control parent)
        {
            // Searches depth first and returns the first visible grid. Hidden grids are skipped,
            // so on a dashboard with no reports, where the grid is hidden, this can find nothing
            // and the grid steps then return early.
            if (parent == null) return null;
            for (int i = 0; i < parent.Controls.Count; i++)
            {
                DataGridView dg = parent.Controls[i] as DataGridView;
                if (dg != null && dg.Visible) return dg;
                DataGridView inner = FindGrid(parent.Controls[i]);
                if (inner != null) return inner;
            }
            return null;
        }

        /// <summary>Types digits into the first row's first typed cell (the column
        /// after the first one) as real WM_CHAR messages on the edit box. '~' tabs
        /// to the next cell, after which the edit box handle is read again.</summary>
        void SendKeysToGrid(string keys)
        {
            DataGridView dg = FindGrid(_page);
            if (dg == null || dg.Rows.Count == 0) return;
            // Uses column 1 when the grid has more than one column, otherwise column 0.
            int firstTyped = dg.Columns.Count > 1 ? 1 : 0;
            dg.Focus();
            dg.CurrentCell = dg.Rows[0].Cells[firstTyped];
            // BeginEdit(true) selects the cell's text so typed digits replace it. DoEvents gives
            // the editing control time to be created before its handle is read, with the grid's
            // own handle as the fallback.
            dg.BeginEdit(true);
            Application.DoEvents();
            IntPtr target = dg.EditingControl != null ? dg.EditingControl.Handle : dg.Handle;
            for (int i = 0; i < keys.Length; i++)
            {
                // Characters other than digits and '~' are skipped. For example, "12~5" types 1
                // and 2, tabs, then types 5 into the cell the tab moved to.
                if (keys[i] == '~')
                {
                    SendMessage(target, WmKeyDown, TabKey, IntPtr.Zero);
                    SendMessage(target, WmKeyUp, TabKey, IntPtr.Zero);
                    Application.DoEvents();
                    target = dg.EditingControl != null ? dg.EditingControl.Handle : dg.Handle;
                }
                else if (keys[i] >= '0' && keys[i] <= '9')
                {
                    // WM_CHAR carries the character code in wParam.
                    SendMessage(target, WmChar, new IntPtr((int)keys[i]), IntPtr.Zero);
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Returns false when no visible button matches. The search starts at the form, so rail
        /// buttons are candidates as well as page buttons.
        /// </summary>
        public bool ClickByText(string caption)
        {
            Button b = FindButton(this, caption);
            if (b == null) return false;
            b.PerformClick();
            Application.DoEvents();
            return true;
        }

        static Button FindButton(Control parent, string caption)
        {
            foreach (Control c in parent.Controls)
            {
                Button b = c as Button;
                // A case-insensitive substring match on the trimmed caption, so "Add" also matches
                // "Add a patient"; the first match in depth-first control order wins.
                if (b != null && b.Visible && b.Text.IndexOf(caption.Trim(), StringComparison.OrdinalIgnoreCase) >= 0) return b;
                Button inner = FindButton(c, caption);
                if (inner != null) return inner;
            }
            return null;
        }

        /// <summary>Screenshots the window - used to check the design by eye.</summary>
        public void Shoot(string path)
        {
            // DoEvents lets pending paints finish first. The bitmap takes the window's Width and
            // Height, not its client size.
            Application.DoEvents();
            using (Bitmap bmp = new Bitmap(Width, Height))
            {
                DrawWhole(this, bmp);
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        /// <summary>Opens a file or an address with the program the desktop has for it. Mono
        /// hands neither to the desktop's opener by itself, so there xdg-open is asked directly.</summary>
        public static void Launch(string target)
        {
            // The target is quoted so that an address or path containing spaces reaches xdg-open
            // as one argument.
            if (Type.GetType("Mono.Runtime") != null) System.Diagnostics.Process.Start("xdg-open", "\"" + target + "\"");
            else System.Diagnostics.Process.Start(target);
        }

        /// <summary>Draws a shown window into a picture of its size. Mono draws a control without
        /// its children, so there the picture is taken from the screen instead.</summary>
        public static void DrawWhole(Control control, Bitmap bmp)
        {
            // Outside Mono, DrawToBitmap draws the control into the bitmap. On Mono,
            // CopyFromScreen copies the screen area starting at the control's top-left corner, so
            // whatever covers the window on screen ends up in the picture.
            if (Type.GetType("Mono.Runtime") == null) { control.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height)); return; }
            using (Graphics g = Graphics.FromImage(bmp))
                g.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, bmp.Size);
        }

        /// <summary>Screenshots one control alone (e.g. a setup dialog).</summary>
        public void ShootControl(Control control, string path)
        {
            // Refresh and DoEvents make the control paint before the capture. Unlike Shoot, this
            // calls DrawToBitmap directly, with no Mono branch.
            control.Refresh();
            Application.DoEvents();
            using (Bitmap bmp = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bmp, new Rectangle(0, 0, control.Width, control.Height));
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

    }
}
