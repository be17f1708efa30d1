/*
 * Entry point: reads name=value switches, then runs one mode and returns an exit code. The
 * messaging probe runs before any data is loaded; otherwise the store is opened, seeded when empty
 * and merged with the built-in library. Then library import, report export or the main window
 * follows, and each mode returns once it is done. Report export writes files without opening the
 * main window, while the window path hands the remaining switches to MainForm as pending work.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace DorlaNor
{
    public static class Program
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        static extern int SetCurrentProcessExplicitAppUserModelID(string appId);

        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // A failure to set the process's shell identity is ignored, so start-up continues.
            try { SetCurrentProcessExplicitAppUserModelID("Zalrerex.LabDesk.Desktop"); } catch { }

            // Default book folder under the user's local application data; --data replaces it.
            string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DorlaNor");
            string page = "";
            string shot = "";
            string reportNumber = "";
            string pdfPath = "";
            string pngPath = "";
            string dumpPath = "";
            string clickName = "";
            string patientText = "";
            string patientAge = "";
            string patientMobile = "";
            string rowsArg = "";
            string clickRow = "";
            string keysArg = "";
            string sizeArg = "";
            string previewShotPath = "";
            bool importTestLibrary = false;
            bool probeWhatsApp = false;
            bool quiet = false;
            // Arguments are read left to right: a repeated switch keeps its last value, unknown
            // ones are ignored, and --wahave, --version and --help return at once, so switches
            // after them are never read.
            foreach (string raw in args)
            {
                // Each Substring offset equals its prefix length; only --data has surrounding
                // quotes stripped.
                if (raw.StartsWith("--data=", StringComparison.OrdinalIgnoreCase)) dataFolder = raw.Substring(7).Trim('"');
                else if (raw.StartsWith("--page=", StringComparison.OrdinalIgnoreCase)) page = raw.Substring(7);
                else if (raw.StartsWith("--shot=", StringComparison.OrdinalIgnoreCase)) shot = raw.Substring(7);
                else if (raw.StartsWith("--report=", StringComparison.OrdinalIgnoreCase)) reportNumber = raw.Substring(9);
                else if (raw.StartsWith("--pdf=", StringComparison.OrdinalIgnoreCase)) pdfPath = raw.Substring(6);
                else if (raw.StartsWith("--png=", StringComparison.OrdinalIgnoreCase)) pngPath = raw.Substring(6);
                else if (raw.StartsWith("--dump=", StringComparison.OrdinalIgnoreCase)) dumpPath = raw.Substring(7);
                else if (raw.StartsWith("--click=", StringComparison.OrdinalIgnoreCase)) clickName = raw.Substring(8);
                else if (raw.StartsWith("--patient=", StringComparison.OrdinalIgnoreCase)) patientText = raw.Substring(10);
                else if (raw.StartsWith("--age=", StringComparison.OrdinalIgnoreCase)) patientAge = raw.Substring(6);
                else if (raw.StartsWith("--mobile=", StringComparison.OrdinalIgnoreCase)) patientMobile = raw.Substring(9);
                else if (raw.StartsWith("--rows=", StringComparison.OrdinalIgnoreCase)) rowsArg = raw.Substring(7);
                else if (raw.StartsWith("--clickrow=", StringComparison.OrdinalIgnoreCase)) clickRow = raw.Substring(11);
                else if (raw.StartsWith("--keys=", StringComparison.OrdinalIgnoreCase)) keysArg = raw.Substring(7);
                else if (raw.StartsWith("--size=", StringComparison.OrdinalIgnoreCase)) sizeArg = raw.Substring(7);
                else if (raw.StartsWith("--previewshot=", StringComparison.OrdinalIgnoreCase)) previewShotPath = raw.Substring(14);
                else if (raw == "--importlibrary") importTestLibrary = true;
                else if (raw == "--waprobe") probeWhatsApp = true;
                else if (raw == "--wahave") { Console.WriteLine("whatsapp installed: " + WhatsAppPaste.Installed()); return 0; }
                else if (raw == "--quiet") quiet = true;
                else if (raw == "--version") { Console.WriteLine("DorlaNor " + AppInfo.Version); return 0; }
                else if (raw == "--help" || raw == "/?") { Console.WriteLine(Help()); return 0; }
            }

            // Runs before the store is opened: sends the --pdf file through the probe, prints each
            // progress line, then any log written during the run.
            if (probeWhatsApp)
            {
                Msg.QuietLog = Path.Combine(Path.GetTempPath(), "dorlanor-quiet.log");
                // The old log is removed so the printout covers only this run.
                try { File.Delete(Msg.QuietLog); } catch { }
                Console.WriteLine("whatsapp probe: " + WhatsAppPaste.Put(pdfPath, false,
                    delegate(string line) { Console.WriteLine("say: " + line); }));
                if (File.Exists(Msg.QuietLog)) Console.WriteLine(File.ReadAllText(Msg.QuietLog));
                return 0;
            }

            Store store = new Store(dataFolder);
            Book book = store.Load();
            Lab lab = new Lab(book, store);
            // Seeding happens when tests or profiles are missing or the lab profile has a blank
            // name.
            if (book.Tests.Count == 0 || book.Profiles.Count == 0 || book.Profile.Name.Trim().Length == 0)
                Library.Seed(lab);
            // Re-read so every later step uses the lab's book after any seeding.
            book = lab.Book;
            // Merge on every normal start; with --importlibrary it is left to the block below, so
            // it runs only once.
            if (!importTestLibrary)
            {
                try
                {
                    int added;
                    int topped;
                    int tests = lab.ImportLibraryTests(out added);
                    // added is reused, so from here it holds the profile count, not the test one.
                    lab.ImportLibraryProfiles(out added, out topped);
                    // A note is written only when something was added or topped up; a failing
                    // merge is noted and start-up goes on.
                    if (tests > 0 || added > 0 || topped > 0) Msg.Note("library: " + tests + " test(s), " + added + " profile(s) added, " + topped + " topped up");
                }
                catch (Exception ex) { Msg.Note("library merge skipped: " + ex.Message); }
            }

            if (importTestLibrary)
            {
                // a maintenance mode must not leave a window behind
                int added;
                int topped;
                int tests = lab.ImportLibraryTests(out added);
                lab.ImportLibraryProfiles(out added, out topped);
                Console.WriteLine("library: " + tests + " test(s) added, " + added + " profile(s) added, " + topped + " profile(s) topped up");
                Console.WriteLine("book now: " + book.Tests.Count + " tests, " + book.Profiles.Count + " profiles");
                return 0;
            }

            // Export needs a report number and at least one output; --report on its own falls
            // through and opens the window.
            if (reportNumber.Length > 0 && (pdfPath.Length > 0 || pngPath.Length > 0 || dumpPath.Length > 0 || previewShotPath.Length > 0))
            {
                Report report = book.ReportByNumber(reportNumber);
                // Exit code 2 tells a script the number was not found.
                if (report == null) { Console.WriteLine("No such report: " + reportNumber); return 2; }
                ReportContent content = ReportContentFactory.Build(report, book.Profile, book.Settings);
                ReportSheet sheet = ReportSheet.Build(content, book.Settings);
                // The preview picture takes precedence and returns before any PDF, PNG or dump is
                // written.
                if (previewShotPath.Length > 0)
                {
                    // The print preview is a Form, so it is shown at the top left
                    // and drawn to a picture as it stands on screen.
                    ReportSheet paper = sheet.ForPaper();
                    using (PrintPreviewWindow preview = new PrintPreviewWindow(paper.MakeDocument(null), content.DocumentName))
                    {
                        preview.StartPosition = FormStartPosition.Manual;
                        preview.Location = new Point(0, 0);
                        preview.Show();
                        // The pause between two DoEvents calls lets the window lay out and paint
                        // before it is captured.
                        Application.DoEvents();
                        Thread.Sleep(400);
                        Application.DoEvents();
                        using (Bitmap shotBitmap = new Bitmap(preview.Width, preview.Height))
                        {
                            MainForm.DrawWhole(preview, shotBitmap);
                            shotBitmap.Save(previewShotPath, ImageFormat.Png);
                        }
                        preview.Close();
                    }
                    Console.WriteLine("preview " + previewShotPath);
                    return 0;
                }
                if (pdfPath.Length > 0)
                {
                    // PDF, PNG and dump can all be asked for in one call; each is written in turn.
                    sheet.SavePdf(pdfPath);
                    Console.WriteLine("pdf " + pdfPath + " (" + sheet.PageCount + " page(s), " + new FileInfo(pdfPath).Length + " bytes)");
                }
                if (pngPath.Length > 0)
                {
                    // One bitmap per page at 96 dpi.
                    List<Bitmap> frames = sheet.RenderAll(96f);
                    for (int i = 0; i < frames.Count; i++)
                    {
                        // A single page keeps the given path; with more pages, out.png becomes
                        // out-1.png, out-2.png and so on.
                        string name = frames.Count == 1 ? pngPath : pngPath.Replace(".png", "-" + (i + 1) + ".png");
                        frames[i].Save(name, ImageFormat.Png);
                        Console.WriteLine("png " + name);
                    }
                }
                if (dumpPath.Length > 0)
                {
                    StringBuilder text = new StringBuilder();
                    text.AppendLine("report " + report.Number + "  patient " + report.PatientName);
                    text.AppendLine("columns: " + ColumnTitles(content));
                    for (int i = 0; i < content.Rows.Count; i++)
                    {
                        ReportRow row = content.Rows[i];
                        // Panel headers start with "== ", other rows with three spaces, and cells
                        // are joined with " | ".
                        text.AppendLine((row.IsPanelHeader ? "== " : "   ") + string.Join(" | ", row.Cells));
                    }
                    // UTF-8 without a byte order mark.
                    File.WriteAllText(dumpPath, text.ToString(), new UTF8Encoding(false));
                    Console.WriteLine("dump " + dumpPath);
                }
                return 0;
            }

            // A walk through the screens presses buttons with `--click`, and any dialog
            // that is waiting turns the run into a hang instead of a screenshot.
            // --quiet answers every dialog and keeps going, and says in the log what it
            // had decided.
            if (quiet)
            {
                Msg.Quiet = true;
                Msg.QuietLog = Path.Combine(Path.GetTempPath(), "dorlanor-quiet.log");
                // The old log is removed so it holds only this run's answers.
                try { File.Delete(Msg.QuietLog); } catch { }
            }

            MainForm form = new MainForm(lab, store);
            form.PendingPage = page;
            form.PendingReportNumber = reportNumber;
            form.PendingShotPath = shot;
            form.PendingClick = clickName;
            form.PendingPatientText = patientText;
            form.PendingPatientAge = patientAge;
            form.PendingPatientMobile = patientMobile;
            form.PendingRows = rowsArg;
            form.PendingClickRow = clickRow;
            form.PendingKeys = keysArg;
            if (sizeArg.Length > 0)
            {
                // For example 1280x800 gives a 1280 by 800 client area; anything that is not two
                // integers is ignored.
                string[] dims = sizeArg.Split('x', 'X');
                int w, h;
                if (dims.Length == 2 && int.TryParse(dims[0], out w) && int.TryParse(dims[1], out h))
                {
                    // The minimum is set before the client size is applied.
                    form.MinimumSize = new Size(600, 480);
                    form.ClientSize = new Size(w, h);
                }
            }
            // Blocks until the main window closes; the window path always exits with 0.
            Application.Run(form);
            return 0;
        }

        /// <summary>
        /// Column titles in column order, joined with " | ", for the dump's header line.
        /// </summary>
        static string ColumnTitles(ReportContent content)
        {
            List<string> titles = new List<string>();
            for (int i = 0; i < content.Columns.Count; i++) titles.Add(content.Columns[i].Title);
            return string.Join(" | ", titles.ToArray());
        }

        /// <summary>
        /// Usage text printed for --help or /?, headed by the program's version.
        /// </summary>
        static string Help()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("DorlaNor " + AppInfo.Version);
            text.AppendLine();
            text.AppendLine("  DorlaNor.exe                      open the program");
            text.AppendLine("  --data=<folder>                        work on another book (a folder, not a file)");
            text.AppendLine("  --page=<name> --shot=<file.png>        open a screen and draw it to a file");
            text.AppendLine("        dashboard | newreport | reports | patients | doctors |");
            text.AppendLine("        tests | profiles | lab | settings");
            text.AppendLine("  --report=<LR-...> --pdf=<file.pdf>     write one report as a PDF");
            text.AppendLine("  --report=<LR-...> --png=<file.png>     draw one report as a picture");
            text.AppendLine("  --report=<LR-...> --dump=<file.txt>    print the rows of one report as text");
            text.AppendLine("  --click=\"Save as draft\"                press a button by its caption (with --shot)");
            text.AppendLine("  --patient=\"Ram\"                        type a name into the New report patient box");
            text.AppendLine("  --age=41                               age for a walk-in patient typed with --patient");
            text.AppendLine("  --mobile=9000000001                    mobile for a walk-in patient typed with --patient");
            text.AppendLine("  --rows=0,1,2                           select grid rows before --click acts");
            text.AppendLine("  --clickrow=0                           click a grid row as the mouse would");
            text.AppendLine("  --keys=~~                              press Tab twice at the page's first grid");
            text.AppendLine("  --quiet                                answer every dialog, log it, and keep going");
            return text.ToString();
        }
    }
}
