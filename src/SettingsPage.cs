/*
 * Builds the Settings page once, on its first Reload, as five stacked cards: report print options,
 * printer, WhatsApp, backups and the data file, and About. Everything it shows and changes lives
 * in Shell.App.Book.Settings, and each change is followed by Shell.App.Save. The print options
 * wait for the Save options button; the printer choice, top space and WhatsApp tick box save the
 * moment they change. The backup handlers rewrite the status labels through RefreshBackups.
 * Restore writes a backup of the present book, swaps in the restored book, saves it and moves to
 * the dashboard.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace DorlaNor
{
    /// <summary>Report options, the data file and backups.</summary>
    public class SettingsPage : PageBase
    {
        /// <summary>
        /// The five tick boxes are fields because SaveOptions reads their Checked state only when
        /// Save options is pressed; ticking alone stores nothing.
        /// </summary>
        private CheckBox _logo;
        private CheckBox _signature;
        private CheckBox _range;
        private CheckBox _method;
        private CheckBox _remarks;
        /// <summary>
        /// Besides holding the report date format, a non-null value here marks the page as already
        /// built for Reload.
        /// </summary>
        private ComboBox _dateFormat;
        /// <summary>
        /// Printer list: entry 0 is the Windows default, and later entries are installed printer
        /// names.
        /// </summary>
        private ComboBox _printer;
        private NumericUpDown _topSpace;
        /// <summary>
        /// These labels are rewritten after the build, by ShowPrinterDetail and RefreshBackups.
        /// </summary>
        private Label _printerDetail;
        private Label _backupFolder;
        private Label _backupHint;
        private Label _lastBackup;
        private Label _counts;

        /// <summary>
        /// The constructor creates no controls; Reload builds them on first use.
        /// </summary>
        public SettingsPage(MainForm shell) : base(shell, "Settings", "Report options, backups and the data file") { }

        public override void Reload()
        {
            if (_dateFormat != null) return; // already built: the pickers keep their own state

            // The cards are at least 1000 wide and stretch to the body width less 52. A body 1300
            // wide gives 1248; a body 900 wide stays at 1000 and scrolls sideways.
            int width = 1000;
            if (Body.ClientSize.Width - 52 > width) width = Body.ClientSize.Width - 52;

            // ---------- what a report prints ----------
            Panel printing = Card("WHAT A REPORT PRINTS", 0, 0, width, 236);
            // Two column x positions: tick boxes and printer controls on the left, date format,
            // notes and top space on the right.
            int left = 20, right = 470;
            _logo = Check("Print the logo", printing, left, 48, Shell.App.Book.Settings.ShowLogo);
            _signature = Check("Print the signature", printing, left, 80, Shell.App.Book.Settings.ShowSignature);
            _range = Check("Print the reference range", printing, left, 112, Shell.App.Book.Settings.ShowReferenceRange);
            _method = Check("Print the method", printing, left, 144, Shell.App.Book.Settings.ShowMethod);
            _remarks = Check("Print remarks", printing, left, 176, Shell.App.Book.Settings.ShowRemarks);

            Label dl = Theme.Label("Date format on the report", Theme.Small, Theme.Muted);
            dl.Location = new Point(right, 48);
            printing.Controls.Add(dl);
            _dateFormat = new PaddedCombo(); _dateFormat.Location = new Point(right, 70); _dateFormat.Width = 220;
            _dateFormat.Items.AddRange(Settings.DateFormats);
            // IndexOf gives -1 when the stored format is not one of Settings.DateFormats. The
            // first format is then selected, but the setting itself is only replaced if Save
            // options is pressed.
            int di = _dateFormat.Items.IndexOf(Shell.App.Book.Settings.DateFormat);
            _dateFormat.SelectedIndex = di >= 0 ? di : 0;
            printing.Controls.Add(_dateFormat);

            Label paper = Note("Paper never carries the letterhead: reports print on your pre-printed stationery, with that area left blank. The screen preview, the PDF and the WhatsApp copy keep it.", printing, right, 112, width - right - 40, 54);
            // Moves the note to the bottom of the card's z-order, so any control it overlaps draws
            // above it.
            paper.SendToBack();

            Button save = Theme.PrimaryButton("Save options");
            save.Location = new Point(right, 176); save.Width = 140;
            save.Click += delegate { SaveOptions(); };
            printing.Controls.Add(save);

            // ---------- the printer ----------
            Panel printer = Card("PRINTER", 0, 254, width, 232);
            printer.Controls.Add(Field("Reports are sent to", printer, left, 44, 380));
            // DropDownList allows only entries from the list, so a selected item is always the
            // default entry or a name Windows reported.
            _printer = new PaddedCombo(); _printer.Location = new Point(left, 66); _printer.Width = 380; _printer.Height = 30; _printer.DropDownStyle = ComboBoxStyle.DropDownList;
            // Filled before SelectedIndexChanged is attached, so setting the first selection
            // neither saves nor shows a toast.
            FillPrinters();
            _printer.SelectedIndexChanged += delegate { SavePrinter(); };
            printer.Controls.Add(_printer);
            _printerDetail = Theme.Label("", Theme.SmallBold, Theme.Text);
            // The detail label fills the card width to the right of the 380-wide list, with a gap
            // on each side.
            _printerDetail.Location = new Point(left + 400, 66); _printerDetail.AutoSize = false; _printerDetail.Width = width - left - 440; _printerDetail.Height = 34;
            printer.Controls.Add(_printerDetail);

            Button refresh = Theme.GhostButton("Refresh list");
            refresh.Location = new Point(left, 112); refresh.Width = 130; refresh.Height = 34;
            refresh.Click += delegate { FillPrinters(); };
            printer.Controls.Add(refresh);

            Button test = Theme.PrimaryButton("Print a test page");
            test.Location = new Point(left + 142, 112); test.Width = 170; test.Height = 34;
            test.Click += delegate { PrintTestPage(); };
            printer.Controls.Add(test);

            // ---------- where the report starts on the paper ----------
            printer.Controls.Add(Field("Blank space at the top of the paper", printer, right, 104, 300));
            _topSpace = new NumericUpDown();
            _topSpace.Location = new Point(right, 126); _topSpace.Width = 70; _topSpace.Height = 30;
            _topSpace.Minimum = 0; _topSpace.Maximum = 120; _topSpace.Increment = 1;
            // Clamped because assigning a value outside Minimum..Maximum throws
            // ArgumentOutOfRangeException; a stored 150 shows as 120. The handler is attached
            // afterwards, so this assignment does not save.
            _topSpace.Value = Math.Max(0, Math.Min(120, Shell.App.Book.Settings.PrintTopSpace));
            // Each step of the box saves at once. The Save button below stores the same value
            // again and only adds a confirmation toast.
            _topSpace.ValueChanged += delegate { Shell.App.Book.Settings.PrintTopSpace = (int)_topSpace.Value; Shell.App.Save(); };
            printer.Controls.Add(_topSpace);

            Button saveSpace = Theme.PrimaryButton("Save");
            saveSpace.Location = new Point(right + 118, 126); saveSpace.Width = 110; saveSpace.Height = 30;
            saveSpace.Click += delegate
            {
                Shell.App.Book.Settings.PrintTopSpace = (int)_topSpace.Value;
                Shell.App.Save();
                // The value has no decimal places, so 12 is shown as "12 mm" whatever the locale.
                Shell.Toast("Saved: the report starts " + _topSpace.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " mm down the paper.");
            };
            printer.Controls.Add(saveSpace);

            Label spaceNote = Theme.Label("mm", Theme.Small, Theme.Muted);
            spaceNote.Location = new Point(right + 78, 131);
            printer.Controls.Add(spaceNote);
            Note("Where the report starts on paper, under your pre-printed letterhead. 38 mm is the letterhead block; paper only, the PDF and WhatsApp always start at the top.", printer, right, 160, width - right - 40, 48);

            Note("Every report prints here unless the report screen asks for another printer, and the print always shows a preview first. An empty list means Windows has no printer installed.", printer, left, 176, width - left - 40, 40);

            // ---------- WhatsApp ----------
            Panel wa = Card("WHATSAPP", 0, 506, width, 120);
            // A local rather than a field: its own handler is its only reader, and it saves and
            // toasts on every change.
            CheckBox autoSend = new CheckBox();
            autoSend.Text = "After the report is attached, press Send in WhatsApp for me";
            autoSend.Font = Theme.Body; autoSend.ForeColor = Theme.Text; autoSend.BackColor = Color.Transparent;
            autoSend.Checked = Shell.App.Book.Settings.WhatsAppAutoSend; autoSend.AutoSize = true;
            autoSend.Location = new Point(left, 44);
            autoSend.CheckedChanged += delegate { Shell.App.Book.Settings.WhatsAppAutoSend = autoSend.Checked; Shell.App.Save();
                Shell.Toast(autoSend.Checked ? "The report is sent as soon as it is attached." : "The report is attached - you press Send yourself."); };
            wa.Controls.Add(autoSend);
            Note("Leave it ticked and the report goes out on its own. Untick it to check the message before it leaves. If the report cannot be attached, the file waits on the clipboard: press CTRL+V in the chat.", wa, left, 74, width - left - 40, 44);

            // ---------- data and backups ----------
            Panel data = Card("BACKUP AND THE DATA FILE", 0, 646, width, 288);
            Label where = Theme.Label("The whole book is this one file", Theme.Small, Theme.Muted);
            where.Location = new Point(left, 44);
            data.Controls.Add(where);
            // The data file path is read once, at build time.
            Label path = Theme.Label(Shell.Store.FilePath, Theme.SmallBold, Theme.Text);
            path.Location = new Point(left, 64); path.AutoSize = false; path.Width = width - left - 40; path.Height = 20;
            data.Controls.Add(path);

            Label bhead = Theme.Label("Daily copies are kept in", Theme.Small, Theme.Muted);
            bhead.Location = new Point(left, 98);
            data.Controls.Add(bhead);
            _backupFolder = Theme.Label(Shell.Store.BackupRoot(Shell.App.Book), Theme.SmallBold, Theme.Text);
            _backupFolder.Location = new Point(left, 118); _backupFolder.AutoSize = false; _backupFolder.Width = width - left - 40; _backupFolder.Height = 20;
            data.Controls.Add(_backupFolder);
            // These three notes start empty; RefreshBackups fills them at the end of Reload and
            // after each backup action.
            _backupHint = Note("", data, left, 146, width - left - 40, 20);
            _lastBackup = Note("", data, left, 168, width - left - 40, 20);
            _counts = Note("", data, left, 190, width - left - 40, 20);

            Button choose = Theme.GhostButton("Choose folder…"); choose.Location = new Point(left, 222); choose.Width = 150; choose.Height = 34;
            choose.Click += delegate { ChooseFolder(); };
            data.Controls.Add(choose);
            Button defFolder = Theme.GhostButton("Use default"); defFolder.Location = new Point(left + 162, 222); defFolder.Width = 130; defFolder.Height = 34;
            // An empty BackupFolder is the default marker that RefreshBackups tests for.
            defFolder.Click += delegate { Shell.App.Book.Settings.BackupFolder = ""; Shell.App.Save(); RefreshBackups(); };
            data.Controls.Add(defFolder);

            Button now = Theme.PrimaryButton("Back up now"); now.Location = new Point(left + 304, 222); now.Width = 140; now.Height = 34;
            now.Click += delegate { BackupNow(); };
            data.Controls.Add(now);
            Button restore = Theme.GhostButton("Restore from a backup…"); restore.Location = new Point(left + 456, 222); restore.Width = 200; restore.Height = 34;
            restore.Click += delegate { Restore(); };
            data.Controls.Add(restore);
            Button open = Theme.GhostButton("Open the folder"); open.Location = new Point(left + 668, 222); open.Width = 150; open.Height = 34;
            // The folder is worked out at click time, so a newly chosen folder is the one opened.
            open.Click += delegate { OpenFolder(Shell.Store.BackupRoot(Shell.App.Book)); };
            data.Controls.Add(open);

            // ---------- about ----------
            Panel about = Card("ABOUT", 0, 954, width, 200);
            Label product = Theme.Label("DorlaNor  " + AppInfo.Version, Theme.SectionTitle, Theme.Brand);
            product.Location = new Point(left, 44);
            about.Controls.Add(product);
            Button help = Theme.GhostButton("How to use  (English, Hindi, Gujarati)");
            help.Location = new Point(left, 78); help.Width = 300; help.Height = 32;
            help.Click += delegate { OpenHowTo(); };
            about.Controls.Add(help);
            Note("Laboratory records, results and printed reports. Runs offline on Windows 7 and later, 32-bit or 64-bit: no account, no server, and nothing leaves this PC. Data format version 1.",
                 about, left, 118, width - left - 40, 40);
            Label counts = Theme.Label("", Theme.Small, Theme.Text);
            counts.Location = new Point(left, 162); counts.AutoSize = false; counts.Width = width - left - 40; counts.Height = 20; counts.Name = "aboutCounts";
            // The counts come from the book as it was at the first build, because the early return
            // stops later Reloads from redoing them.
            counts.Text = "Reports issued: " + Shell.App.Book.Reports.Count.ToString(System.Globalization.CultureInfo.InvariantCulture)
                          + "    Patients: " + Shell.App.Book.Patients.Count.ToString(System.Globalization.CultureInfo.InvariantCulture)
                          + "    Doctors: " + Shell.App.Book.Doctors.Count.ToString(System.Globalization.CultureInfo.InvariantCulture)
                          + "    Tests: " + Shell.App.Book.Tests.Count.ToString(System.Globalization.CultureInfo.InvariantCulture)
                          + "    Profiles: " + Shell.App.Book.Profiles.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
            about.Controls.Add(counts);

            // The About card ends at 954 + 200 = 1154, so 1180 leaves a margin below it before
            // scrolling stops.
            Body.AutoScrollMinSize = new Size(width, 1180);
            // Runs last, when all backup labels exist.
            RefreshBackups();
        }

        /// <summary>Opens the plain-text guide that sits beside the program.</summary>
        private void OpenHowTo()
        {
            // The name used when nothing else is found, and the path the warning reports.
            string path = Path.Combine(Application.StartupPath, "How to use - DorlaNor.txt");
            try
            {
                // The first "How to use*.txt" in the program folder replaces the default name;
                // which file is first among several depends on GetFiles order. Any error keeps the
                // default.
                string[] found = Directory.GetFiles(Application.StartupPath, "How to use*.txt");
                if (found.Length > 0) path = found[0];
            }
            catch (Exception) { }
            // With nothing beside the program, a file of the same name in the temp folder is
            // tried.
            string open = File.Exists(path) ? path
                : Path.Combine(Path.GetTempPath(), "How to use - DorlaNor.txt");
            if (!File.Exists(open))
            {
                Msg.Warn("The guide was not found beside the program.\n\nExpected:\n" + path);
                return;
            }
            // The path is quoted so that spaces survive as one argument. If starting Notepad
            // throws, MainForm.Launch is tried with the same file.
            try { System.Diagnostics.Process.Start("notepad.exe", "\"" + open + "\""); }
            catch (Exception) { try { MainForm.Launch(open); } catch (Exception x) { Msg.Warn("The guide could not be opened: " + x.Message); } }
        }

        private void RefreshBackups()
        {
            // Recomputed each time, since the chosen folder can change.
            _backupFolder.Text = Shell.Store.BackupRoot(Shell.App.Book);
            // Trim makes a folder given as only spaces count as the default.
            _backupHint.Text = Shell.App.Book.Settings.BackupFolder.Trim().Length > 0
                ? "Chosen by you. A copy is written once a day, and Back up now writes one immediately."
                : "The default: beside the data file.";
            _lastBackup.Text = Shell.App.Book.Settings.LastAutoBackup.Length > 0
                ? "Last automatic copy: " + Shell.App.Book.Settings.LastAutoBackup
                : "No automatic copy has been written yet.";
            int count = 0;
            // Counts the lab-*.dat files directly in the folder, not in subfolders. A missing or
            // unreadable folder throws, and the count stays 0.
            try { count = Directory.GetFiles(Shell.Store.BackupRoot(Shell.App.Book), "lab-*.dat").Length; } catch (Exception) { }
            _counts.Text = count.ToString(System.Globalization.CultureInfo.InvariantCulture) + " backup file(s) on disk.";
        }

        private void SaveOptions()
        {
            Settings s = Shell.App.Book.Settings;
            s.ShowLogo = _logo.Checked;
            s.ShowSignature = _signature.Checked;
            s.ShowReferenceRange = _range.Checked;
            s.ShowMethod = _method.Checked;
            s.ShowRemarks = _remarks.Checked;
            // With no selection the stored format is kept.
            if (_dateFormat.SelectedItem != null) s.DateFormat = _dateFormat.SelectedItem.ToString();
            Shell.App.Save();
            Shell.Toast("Report options saved.");
        }

        /// <summary>The printers Windows knows about.</summary>
        private void FillPrinters()
        {
            // The index before the refresh, used as a fallback. On the first build the list is
            // empty and this is -1.
            int keep = _printer.SelectedIndex;
            string chosen = Shell.App.Book.Settings.PrinterName;
            _printer.Items.Clear();
            // Index 0 is never a printer name; SavePrinter maps it to an empty PrinterName.
            _printer.Items.Add("Windows default printer");
            // If listing printers fails, only the default entry remains.
            try { for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++) _printer.Items.Add(PrinterSettings.InstalledPrinters[i]); }
            catch (Exception) { }
            // Choice order: the stored name if still listed, else the previous index, else 0. A
            // stored printer that is gone with previous index 3 in a 3-entry list gives 3, out of
            // range, so 0. If index 3 were still in range it could now be a different printer.
            int select = 0;
            if (chosen.Length > 0) select = _printer.Items.IndexOf(chosen);
            if (select < 0) select = keep;
            if (select < 0 || select >= _printer.Items.Count) select = 0;
            // After Clear the index is -1, so this assignment raises SelectedIndexChanged; once
            // Reload has attached the handler, each refresh runs SavePrinter, which saves and
            // shows a toast.
            _printer.SelectedIndex = select;   // a refresh keeps the choice
            ShowPrinterDetail();
        }

        /// <summary>What the chosen printer is, so "Windows default" always names a printer on screen.</summary>
        private void ShowPrinterDetail()
        {
            // During the first build FillPrinters runs before this label is created, so it returns
            // here.
            if (_printerDetail == null) return;
            string name = Shell.App.Book.Settings.PrinterName;
            try
            {
                using (PrintDocument doc = new PrintDocument())
                {
                    // A new PrintDocument starts on the Windows default printer; a stored name
                    // switches it.
                    if (name.Length > 0) doc.PrinterSettings.PrinterName = name;
                    if (name.Length == 0)
                    {
                        // The default name is empty when Windows has no default printer.
                        string dflt = doc.PrinterSettings.PrinterName;
                        _printerDetail.Text = dflt == null || dflt.Length == 0
                            ? "Windows has no default printer - choose one above." : "Windows default: " + dflt;
                        return;
                    }
                    // IsValid is false when Windows does not know the named printer.
                    _printerDetail.Text = doc.PrinterSettings.IsValid
                        ? name + (doc.PrinterSettings.IsDefaultPrinter ? "  -  the Windows default" : "  -  chosen for reports")
                        : name + "  -  Windows cannot reach this printer now.";
                }
            }
            catch (Exception) { _printerDetail.Text = name; }
        }

        /// <summary>Remembers the printer the moment the list moves.</summary>
        private void SavePrinter()
        {
            // Ignores changes while the list has no selection, such as while it is being cleared.
            if (_printer == null || _printer.SelectedIndex < 0) return;
            Settings s = Shell.App.Book.Settings;
            // Index 0 stores an empty name, which ShowPrinterDetail and PrintTestPage read as the
            // Windows default.
            s.PrinterName = _printer.SelectedIndex <= 0 ? "" : _printer.SelectedItem.ToString();
            Shell.App.Save();
            ShowPrinterDetail();
            Shell.Toast(s.PrinterName.Length == 0 ? "Reports will print on the Windows default printer."
                                                  : "Reports will print on " + s.PrinterName + ".");
        }

        /// <summary>Prints one test page through the chosen printer.</summary>
        private void PrintTestPage()
        {
            using (PrintDocument document = new PrintDocument())
            {
                string name = Shell.App.Book.Settings.PrinterName;
                // Targets the printer the same way ShowPrinterDetail does: the stored name, or the
                // default when it is empty.
                if (name.Length > 0) document.PrinterSettings.PrinterName = name;
                // Invalid when the named printer is unknown, or when there is no default to fall
                // back on.
                if (!document.PrinterSettings.IsValid)
                {
                    Msg.Warn("Windows has no printer it can use. Install one, then press Refresh list.");
                    return;
                }
                // Read back so the confirmation and the page show a real name even when the
                // default is used.
                string target = document.PrinterSettings.PrinterName;
                if (!Msg.Confirm("Send a test page to:\n\n" + target + "?")) return;

                document.DocumentName = "DorlaNor test page";
                document.PrintPage += delegate(object sender, PrintPageEventArgs e)
                {
                    Graphics g = e.Graphics;
                    // Text is placed from the top margin with fixed steps: 38 after the title, 26
                    // after the heading, 14 after the rule, then 21 per body line, so the six body
                    // lines take 126.
                    float y = e.MarginBounds.Top;
                    using (Font title = new Font(Sheets.Family, 18, FontStyle.Bold))
                    using (Font head = new Font(Sheets.Family, 11, FontStyle.Bold))
                    using (Font body = new Font(Sheets.Family, 10, FontStyle.Regular))
                    using (SolidBrush accent = new SolidBrush(Color.FromArgb(25, 68, 139)))
                    using (SolidBrush ink = new SolidBrush(Color.FromArgb(16, 24, 40)))
                    {
                        g.DrawString("DorlaNor", title, accent, e.MarginBounds.Left, y);
                        y += 38;
                        g.DrawString("Test page for the printer", head, ink, e.MarginBounds.Left, y);
                        y += 26;
                        using (Pen rule = new Pen(accent, 1.4f)) g.DrawLine(rule, e.MarginBounds.Left, y, e.MarginBounds.Right, y);
                        y += 14;
                        string[] lines = new string[] {
                            "Laboratory: " + Shell.App.Book.Profile.Name,
                            "Printer:    " + target,
                            "Default:    " + (document.PrinterSettings.IsDefaultPrinter ? "yes" : "no"),
                            "Sent:       " + DateTime.Now.ToString("dd MMM yyyy, HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                            "",
                            "If this sheet came out, reports will print on this printer."
                        };
                        for (int i = 0; i < lines.Length; i++)
                        {
                            g.DrawString(lines[i], body, ink, e.MarginBounds.Left, y);
                            y += 21;
                        }
                    }
                    // The test is a single sheet.
                    e.HasMorePages = false;
                };
                // The success message appears only if Print returns without throwing.
                try { document.Print(); Msg.Info("A test page was sent to " + target + "."); }
                catch (Exception x) { Msg.Warn("The printer did not take the page.\n\n" + x.Message); }
            }
        }

        private void ChooseFolder()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = "Where should the daily copies go?";
                // Cancelling leaves the folder setting and the labels as they were.
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                Shell.App.Book.Settings.BackupFolder = dialog.SelectedPath;
                Shell.App.Save();
                RefreshBackups();
            }
        }

        private void BackupNow()
        {
            try
            {
                // Store.BackupNow returns the path of the copy, which is then shown. If it throws,
                // the labels are not refreshed.
                string file = Shell.Store.BackupNow(Shell.App.Book);
                RefreshBackups();
                Msg.Info("A copy is now at:\n" + file);
            }
            catch (Exception e) { Msg.Warn("The copy could not be written: " + e.Message); }
        }

        private void Restore()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "DorlaNor backup (*.dat)|*.dat|All files (*.*)|*.*";
                // The dialog opens in the current backup folder.
                dialog.InitialDirectory = Shell.Store.BackupRoot(Shell.App.Book);
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                if (!Msg.Confirm("Replace everything now in the book with the contents of:\n\n" + dialog.FileName
                               + "\n\nA copy of the present book is written first, so this can be undone by restoring it.")) return;
                try
                {
                    // The present book is backed up first and in the same try, so if that copy
                    // fails no restore is attempted.
                    Shell.Store.BackupNow(Shell.App.Book);
                    Book restored = Shell.Store.Restore(dialog.FileName);
                    // The restored book replaces the one in memory before saving, so the save
                    // stores the restored records.
                    Shell.App.Book = restored;
                    Shell.App.Save();
                    Msg.Info("The book has been restored. Every screen now shows the restored records.");
                    Shell.ShowPage("dashboard");
                }
                catch (Exception e) { Msg.Warn("That file could not be restored: " + e.Message); }
            }
        }

        /// <summary>
        /// Any error is swallowed and nothing is reported.
        /// </summary>
        private static void OpenFolder(string path)
        {
            try
            {
                // Created first so the desktop opens the folder instead of failing. Any error is
                // ignored.
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                MainForm.Launch(path);
            }
            catch (Exception) { }
        }
    }
}
