/*
 * Shows one report as rendered page pictures and passes it on to a printer, a PDF file or a
 * WhatsApp chat. Reload looks the report up by number, builds a ReportSheet from it and fills a
 * top-down panel with one picture per rendered page. Print, Save PDF and both WhatsApp paths reuse
 * that same sheet, and each returns at once until a Reload has found a report. The WhatsApp paths
 * save the PDF to a fixed folder, put it on the clipboard and open the chat in the desktop app or
 * a browser. They then run a paste step under a progress dialog, and leave a banner asking for
 * CTRL + V when that step neither attaches nor sends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DorlaNor
{
    /// <summary>
    /// Shows a report the way it will print and offers the printer or a PDF.
    /// The preview and the PDF are drawn by the same ReportSheet, so what the
    /// reception sees is exactly what reaches the patient.
    /// </summary>
    public class ReportViewPage : PageBase
    {
        /// <summary>
        /// Report number handed in by the shell; when it is empty, Reload falls back to the most
        /// recent report.
        /// </summary>
        private readonly string _number;
        private FlowLayoutPanel _pages;
        private Report _report;
        /// <summary>
        /// Layout built on the last successful Reload and shared by the preview, printing and PDF
        /// saving; it stays null until a report has been found.
        /// </summary>
        private ReportSheet _sheet;
        private Label _caption;

        public ReportViewPage(MainForm shell, string number) : base(shell, "Report", "The sheet exactly as it will print") {
            _number = number;

            var print = Theme.PrimaryButton("Print");
            print.Click += delegate { Print(); };
            AddAction(print);

            var pdf = Theme.GhostButton("Save PDF");
            pdf.Click += delegate { SavePdf(); };
            AddAction(pdf);

            var edit = Theme.GhostButton("Edit results");
            edit.Click += delegate { EditResults(); };
            AddAction(edit);

            var wa = Theme.ColoredButton("WhatsApp", Color.FromArgb(37, 211, 102), Color.White);
            wa.Font = Theme.F(9.5f, FontStyle.Bold);
            wa.Click += delegate { SendWhatsApp(); };
            AddAction(wa);

            var waWeb = Theme.GhostButton("WhatsApp Web");
            waWeb.Click += delegate { SendWhatsAppWeb(); };
            AddAction(waWeb);

            // Holds the status line, and is later reused for the paste banner and the saved path.
            _caption = Theme.Label("", Theme.Small, Theme.Muted);
            Body.Controls.Add(_caption);

            _pages = new FlowLayoutPanel();
            _pages.AutoSize = true;
            _pages.FlowDirection = FlowDirection.TopDown;
            _pages.WrapContents = false;
            _pages.BackColor = Color.Transparent;
            Body.Controls.Add(_pages);
            _caption.Location = new Point(0, 0);
            // The caption sits at the top and the pages start 26 px below it.
            _pages.Location = new Point(0, 26);

            // Keep the preview centred, not pinned to the left edge.
            Body.Resize += delegate { CentrePages(); };
        }

        /// <summary>Keep the rendered pages horizontally centred in the body.</summary>
        private void CentrePages() {
            if (_pages == null) return;
            int available = Body.ClientSize.Width;
            // For example, a 1000 px body and an 800 px page column give a left edge of 100; a
            // column wider than the body gives a negative value, which is clamped to 0.
            int left = (available - _pages.Width) / 2;
            if (left < 0) left = 0;
            _pages.Left = left;
        }

        public override void Reload() {
            _report = Shell.App.Book.ReportByNumber(_number);
            // The fallback applies only when no number was given, so a number that is no longer in
            // the book still shows the missing-report message.
            if (_report == null && string.IsNullOrEmpty(_number)) {
                List<Report> recent = Shell.App.RecentReports(1);
                if (recent.Count > 0) _report = recent[0];
            }

            // DropPages disposes the old pictures and their bitmaps, because Controls.Clear on its
            // own only detaches controls and leaves them undisposed.
            DropPages();
            _pages.Controls.Clear();
            if (_report == null) {
                _caption.Text = "That report is not in the book any more.";
                return;
            }

            SetTitle("Report " + _report.Number,
                _report.PatientName + "  •  " + (_report.IsDraft ? "draft" : "issued") + "  •  " + _report.TestCount + " test(s)");
            _caption.Text = "Rendered at screen density. The PDF and the printer use the same layout.";

            // The content is built from the report together with the book's profile and settings,
            // and the sheet lays that content out into pages.
            ReportContent content = ReportContentFactory.Build(_report, Shell.App.Book.Profile, Shell.App.Book.Settings);
            _sheet = ReportSheet.Build(content, Shell.App.Book.Settings);

            // 96 dpi matches screen density; each bitmap belongs to its PictureBox until DropPages
            // disposes both of them.
            List<Bitmap> images = _sheet.RenderAll(96f);
            for (int p = 0; p < images.Count; p++) {
                var pic = new PictureBox();
                pic.Image = images[p];
                pic.Size = images[p].Size;
                pic.SizeMode = PictureBoxSizeMode.AutoSize;
                pic.Margin = new Padding(0, 0, 0, 16);
                pic.BackColor = Color.White;
                _pages.Controls.Add(pic);
            }
            // The panel sizes itself to its pages, so its width may have changed and it has to be
            // centred again.
            CentrePages();
        }

        /// <summary>Lets go of the rendered pages and their pictures.</summary>
        private void DropPages() {
            // Walks backwards because disposing a child control also removes it from the Controls
            // collection, which would shift the indexes of a forward walk.
            for (int p = _pages.Controls.Count - 1; p >= 0; p--) {
                var pic = (PictureBox)_pages.Controls[p];
                // The image reference is taken before the box is disposed, so the bitmap can still
                // be released afterwards.
                Image picture = pic.Image;
                pic.Dispose();
                picture.Dispose();
            }
        }

        protected override void Dispose(bool disposing) {
            // Runs only on an explicit dispose, not from the finalizer, since it touches other
            // managed controls.
            if (disposing) DropPages();
            base.Dispose(disposing);
        }

        private void Print() {
            if (_sheet == null || _report == null) return;

            // A blank printer name is passed as null, so the sheet prints to the Windows default
            // printer.
            string chosen = Shell.App.Book.Settings.PrinterName.Trim();
            string where = chosen.Length > 0 ? chosen : "the Windows default printer";
            try {
                // Carries the application's quiet setting over to the sheet before it prints.
                ReportSheet.QuietMode = Msg.Quiet;
                _sheet.PrintWithPreview(this, chosen.Length > 0 ? chosen : null);
                Shell.Toast("Printing to " + where + ".");
            } catch (Exception caught) {
                Msg.Warn("The printer answered: " + caught.Message);
            }
        }

        /// <summary>Open a link in the browser the reception actually uses.</summary>
        private static bool OpenUrl(string url) {
            // Tries the registered default browser first, then a fixed list of common browser
            // install paths, and finally the shell's own launcher; a start that fails moves on to
            // the next choice.
            string browser = BrowserFromRegistry();
            if (browser.Length > 0 && File.Exists(browser)) {
                try { Process.Start(browser, url); return true; }
                catch (Exception) { }
            }

            string pf = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string pf86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string[] known = new string[] {
                Path.Combine(local, @"Google\Chrome\Application\chrome.exe"),
                Path.Combine(pf,    @"Google\Chrome\Application\chrome.exe"),
                Path.Combine(pf86,  @"Google\Chrome\Application\chrome.exe"),
                Path.Combine(pf86,  @"Microsoft\Edge\Application\msedge.exe"),
                Path.Combine(pf,    @"Microsoft\Edge\Application\msedge.exe"),
                Path.Combine(pf86,  @"Mozilla Firefox\firefox.exe"),
                Path.Combine(pf,    @"Mozilla Firefox\firefox.exe"),
                Path.Combine(pf86,  @"BraveSoftware\Brave-Browser\Application\brave.exe"),
                Path.Combine(pf,    @"BraveSoftware\Brave-Browser\Application\brave.exe")
            };
            foreach (string k in known) {
                try {
                    if (!File.Exists(k)) continue;
                    Process.Start(k, url);
                    return true;
                } catch (Exception) { }
            }
            // Returns false only when this last launcher throws as well.
            try { MainForm.Launch(url); return true; }
            catch (Exception) { return false; }
        }

        private static string BrowserFromRegistry() {
            try {
                // The per-user ProgId for https links names the class whose open command starts
                // the default browser.
                using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\https\UserChoice")) {
                    object prog = key == null ? null : key.GetValue("ProgId");
                    if (prog == null) return "";
                    using (RegistryKey open = Registry.ClassesRoot.OpenSubKey(prog.ToString() + @"\shell\open\command")) {
                        object cmd = open == null ? null : open.GetValue(null);
                        if (cmd == null) return "";
                        string command = cmd.ToString().Trim();
                        // For a quoted command such as "C:\x\b.exe" --flag %1, the text between
                        // the first two quotes gives C:\x\b.exe; an empty pair of quotes falls
                        // through to the split on spaces below.
                        if (command.StartsWith("\"", StringComparison.Ordinal)) {
                            int q = command.IndexOf('"', 1);
                            if (q > 1) return Environment.ExpandEnvironmentVariables(command.Substring(1, q - 1));
                        }
                        // An unquoted command is cut at its first space, so the program path must
                        // not contain spaces; any exception along the way yields an empty string.
                        int cut = command.IndexOf(' ');
                        string path = cut > 0 ? command.Substring(0, cut) : command;
                        return Environment.ExpandEnvironmentVariables(path.Trim('"'));
                    }
                }
            } catch (Exception) { return ""; }
        }

        private void SendWhatsAppWeb() {
            if (_sheet == null || _report == null) return;

            // A null result means the save failed, and SaveReportPdf has already shown the
            // warning.
            string pdf = SaveReportPdf();
            if (pdf == null) return;

            // Put the report on the clipboard first so it can be pasted in as soon as WhatsApp Web has loaded.
            if (!CopyToClipboard(pdf)) {
                Msg.Warn("The report could not be put on the clipboard.\n\nThe PDF is saved here:\n" + pdf);
                return;
            }

            // A ten-digit number gets "91" put in front of it, making twelve digits; a number with
            // fewer than ten digits opens plain WhatsApp Web without a chat.
            string phone = Fmt.Digits(_report.PatientMobile);
            if (phone.Length == 10) phone = "91" + phone;
            string url = phone.Length >= 10
                ? "https://web.whatsapp.com/send?phone=" + phone + "&text=" + Uri.EscapeDataString(ChatText())
                : "https://web.whatsapp.com/";
            try {
                if (!OpenUrl(url)) {
                    Msg.Warn("WhatsApp Web could not be opened - no browser answered.\n\nThe PDF is here:\n" + pdf);
                    return;
                }
            } catch (Exception caught) {
                Msg.Warn("WhatsApp Web could not be opened: " + caught.Message + "\n\nThe PDF is here:\n" + pdf);
                return;
            }

            WhatsAppPaste.AttachResult result;
            // ShowDialog blocks until the paste step finishes, and Result is read before the
            // dialog is disposed; this path never asks for automatic sending.
            using (AttachProgress wait = new AttachProgress(delegate(Action<string> say) {
                return WhatsAppPaste.Put(pdf, false, say);
            })) {
                wait.ShowDialog(this);
                result = wait.Result;
            }

            // Sent counts the same as Attached here, since automatic sending is off.
            if (result == WhatsAppPaste.AttachResult.Sent || result == WhatsAppPaste.AttachResult.Attached) {
                ShowAttachBanner("Report added to the chat - press Send in WhatsApp Web.", pdf);
                Shell.Toast("Report added to the chat - press Send.");
                return;
            }

            ShowAttachBanner("Press CTRL + V to add the report.  In WhatsApp Web click the message box first, then press CTRL + V and Send.", pdf);
        }

        private string ChatText() {
            // A blank practice name leaves out the prefix and its dash.
            string brand = Shell.App.Book.Profile.Name.Trim();
            return (brand.Length > 0 ? brand + " - " : "") + "Report " + _report.Number + " for " +
                _report.PatientName + ". Report date " + Fmt.Date(_report.ReportDate, Shell.App.Book.Settings.DateFormat) + ".";
        }

        /// <summary>Write the report PDF to a fixed folder on the desktop.</summary>
        private string SaveReportPdf() {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "DorlaNor Reports");
            // If the desktop folder cannot be resolved, Path.Combine returns just "DorlaNor
            // Reports", which is no longer than the folder name itself, so the PDF goes under the
            // temp folder instead.
            if (dir.Trim().Length <= "DorlaNor Reports".Length) dir = Path.Combine(Path.GetTempPath(), "DorlaNor");
            string pdf = Path.Combine(dir, "Report-" + _report.Number + ".pdf");
            try {
                // A file left over from an earlier save is written over, so the name stays
                // Report-<number>.pdf.
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                _sheet.SavePdf(pdf);
                return pdf;
            } catch (Exception caught) {
                Msg.Warn("The PDF could not be written: " + caught.Message);
                return null;
            }
        }

        /// <summary>A short name for the default browser.</summary>
        private static string DefaultBrowserName() {
            string browser = BrowserFromRegistry();
            if (browser.Length == 0) {
                string pf86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                if (File.Exists(Path.Combine(pf86, @"Microsoft\Edge\Application\msedge.exe"))) return "edge";
                return "";
            }
            try {
                string name = Path.GetFileNameWithoutExtension(browser).ToLowerInvariant();
                if (name.IndexOf("firefox", StringComparison.Ordinal) >= 0) return "firefox";
                if (name.IndexOf("msedge", StringComparison.Ordinal) >= 0) return "edge";
                if (name.IndexOf("chrome", StringComparison.Ordinal) >= 0) return "chrome";
                if (name.IndexOf("brave", StringComparison.Ordinal) >= 0) return "brave";
                if (name.IndexOf("opera", StringComparison.Ordinal) >= 0) return "opera";
                return name;
            } catch (Exception) { return ""; }
        }

        /// <summary>Put plain text on the clipboard, trying again while it is locked.</summary>
        private static bool CopyTextToClipboard(string text) {
            for (int attempt = 0; attempt < 6; attempt++) {
                try {
                    Clipboard.SetText(text);
                    if (Clipboard.ContainsText() && Clipboard.GetText() == text) return true;
                } catch (Exception) { }
                System.Threading.Thread.Sleep(140);
            }
            return false;
        }

        private bool CopyToClipboard(string pdf) {
            Bitmap preview = null;
            // A first-page picture at 150 dpi goes along with the file; if it cannot be rendered,
            // only the file drop is offered.
            try { if (_sheet != null && _sheet.Pages.Count > 0) preview = _sheet.RenderPage(0, 150f); }
            catch (Exception) { }

            bool ok = false;
            // The clipboard is sometimes momentarily locked by another program, so try a few times.
            for (int attempt = 0; attempt < 6 && !ok; attempt++) {
                try {
                    var data = new DataObject();
                    data.SetData(DataFormats.FileDrop, true, new string[] { pdf });
                    if (preview != null) data.SetImage(preview);
                    // copy=true keeps the data on the clipboard after this process exits. Mono
                    // hands the picture out only when it is asked for, so it is not disposed.
                    Clipboard.SetDataObject(data, true);
                    // Success needs only one of the two formats to be present on the clipboard.
                    ok = Clipboard.ContainsFileDropList() || Clipboard.ContainsImage();
                } catch (Exception) { }
                if (!ok) System.Threading.Thread.Sleep(150);
            }
            return ok;
        }

        private void SendWhatsApp() {
            if (_sheet == null || _report == null) return;

            string phone = Fmt.Digits(_report.PatientMobile);
            // A number with fewer than ten digits stops here; unlike the Web path, this path does
            // not open WhatsApp without a chat.
            if (phone.Length < 10) {
                Msg.Warn("This patient has no mobile number on the report.\n\nAdd it on the patient record, then open the report again.");
                return;
            }
            if (phone.Length == 10) phone = "91" + phone;

            string pdf = SaveReportPdf();
            if (pdf == null) return;

            if (!CopyToClipboard(pdf)) {
                Msg.Warn("The report could not be put on the clipboard.\n\nThe PDF is saved here:\n" + pdf);
                return;
            }

            string brand = Shell.App.Book.Profile.Name.Trim();
            string text = (brand.Length > 0 ? brand + " - " : "") + "Report " + _report.Number + " for " +
                _report.PatientName + ". Report date " + Fmt.Date(_report.ReportDate, Shell.App.Book.Settings.DateFormat) + ".";
            // The same text is escaped once and reused in the app, Web and wa.me links.
            string textParam = Uri.EscapeDataString(text);

            // WhatsApp Desktop opens the right chat by number and with the text already typed.
            bool appChat = WhatsAppPaste.Installed();
            bool opened = false;

            // Any failure to start the whatsapp: link leaves opened false, so the browser routes
            // are tried next.
            if (appChat) {
                try { Process.Start("whatsapp://send?phone=" + phone + "&text=" + textParam); opened = true; }
                catch (Exception) { opened = false; }
            }
            if (!opened) {
                // WhatsApp Web opens the chat by the patient's number on the reception's machine.
                opened = OpenUrl("https://web.whatsapp.com/send?phone=" + phone + "&text=" + textParam);
                // The wa.me link is tried only if the web.whatsapp.com link could not be opened in
                // any browser.
                if (!opened) opened = OpenUrl("https://wa.me/" + phone + "?text=" + textParam);
                if (!opened) {
                    Msg.Warn("WhatsApp could not be opened - no browser answered.\n\nThe PDF is here:\n" + pdf);
                    return;
                }
                // Once a browser has opened the chat, the paste step must treat it as WhatsApp Web
                // and not as the desktop app.
                appChat = false;
            }

            // Paste the report into the chat, and send it too where the settings ask for that.
            bool autoSend = Shell.App.Book.Settings.WhatsAppAutoSend;
            string web = "https://web.whatsapp.com/send?phone=" + phone + "&text=" + textParam;
            using (AttachProgress wait = new AttachProgress(delegate(Action<string> say) {
                // With the app there is no switch action; in the browser the chat link is launched
                // again so that the paste step can bring the chat back to the front.
                Action switchTo = appChat ? null : (Action)(delegate {
                    // Without the app, bring the chat up again in the browser.
                    MainForm.Launch(web);
                });
                return WhatsAppPaste.Put(pdf, autoSend, say, switchTo, appChat);
            })) {
                wait.ShowDialog(this);
                // Sent is possible only when the auto-send setting is on; with Attached, the user
                // still presses Send.
                if (wait.Result == WhatsAppPaste.AttachResult.Sent) {
                    Shell.Toast("Report sent to " + _report.PatientName + " on WhatsApp.");
                    return;
                }
                if (wait.Result == WhatsAppPaste.AttachResult.Attached) {
                    Shell.Toast("Report attached in the WhatsApp chat - just press Send.");
                    return;
                }
            }

            // Reached when the paste step returns any result other than Sent or Attached.
            ShowAttachBanner("Press CTRL + V to add the report.  In WhatsApp Web click the message box first, then press CTRL + V and Send.", pdf);
        }

        /// <summary>Tell the reception the report is ready to paste in, so the caption does not stay hidden.</summary>
        private void ShowAttachBanner(string message, string pdf) {
            // Does nothing if the page has no caption to write on.
            if (_caption == null) return;
            _caption.Text = message;
            _caption.ForeColor = Theme.Amber;
            Shell.Toast("Press CTRL+V in the WhatsApp chat to attach the report.");

            // A one-shot timer: after 20 seconds it stops and disposes itself, and the caption
            // goes back to showing the saved path.
            var quiet = new Timer();
            quiet.Interval = 20000;
            quiet.Tick += delegate {
                quiet.Stop(); quiet.Dispose();
                // The page may have been closed during the 20 seconds, so a disposed caption is
                // left alone.
                if (_caption != null && !_caption.IsDisposed) {
                    _caption.Text = "Saved as " + pdf;
                    _caption.ForeColor = Theme.Muted;
                }
            };
            quiet.Start();
        }

        private void SavePdf() {
            if (_sheet == null || _report == null) return;

            using (var dialog = new SaveFileDialog()) {
                dialog.Filter = "PDF file (*.pdf)|*.pdf";
                dialog.FileName = "Report-" + _report.Number + ".pdf";
                // Cancelling the dialog writes nothing.
                if (dialog.ShowDialog(this) != DialogResult.OK) return;

                try {
                    _sheet.SavePdf(dialog.FileName);
                    Shell.Toast("Saved " + dialog.FileName);
                    // Opening the saved file is offered only after the write has succeeded.
                    if (Msg.Confirm("Saved to:\n" + dialog.FileName + "\n\nOpen it now?"))
                        MainForm.Launch(dialog.FileName);
                } catch (Exception caught) {
                    Msg.Warn("The PDF could not be written: " + caught.Message);
                }
            }
        }

        private void EditResults() {
            if (_report == null) return;
            // The results editor is shown first, and the report is handed to it only if the
            // current page really is a NewReportPage.
            Shell.ShowPage("newreport");
            var page = Shell.CurrentPageObject as NewReportPage;
            if (page != null) page.EditReport(_report);
        }

        private void Duplicate() {
            if (_report == null) return;
            Report copy;
            Shell.App.DuplicateReport(_report.Id, out copy);
            Shell.Toast("Copied to " + copy.Number + " as a draft.");
            Shell.OpenReport(copy.Number);
        }
    }
}
