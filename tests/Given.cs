using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

// The screens share one display and one quiet log, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorlaNor.Tests
{
    /// <summary>Books, reports and runs of the program that the tests start from.</summary>
    static class Given
    {
        public static string Folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dorlanor-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A book seeded from the catalogue, as the first start leaves it.</summary>
        public static Lab SeededLab()
        {
            Store store = new Store(Folder());
            Lab lab = new Lab(store.Load(), store);
            Library.Seed(lab);
            return lab;
        }

        /// <summary>A configured lab with one patient and an issued report of the given profile's tests.</summary>
        public static Report IssuedReport(Lab lab, string profile, params string[] results)
        {
            lab.Book.Profile.Name = "Sunrise Pathology";
            lab.Book.Profile.PathologistName = "Dr. Asha Rao";
            Patient patient = new Patient { Name = "Ram Kumar", Age = 41, Gender = Gender.Male, Mobile = "9000000001" };
            Assert.Equal("", lab.SavePatient(patient));
            Report report;
            Assert.Equal("", lab.CreateReport(patient, null, "Dr. Mehta", DateTime.Today, DateTime.Today, "Fasting sample",
                lab.LinesOfProfile(lab.ProfileByName(profile)), out report));
            Assert.Equal("", lab.SaveResults(report, new List<string>(results), null, true));
            return report;
        }

        /// <summary>Runs the built program as a user would, and returns what it printed.</summary>
        public static string Run(out int exit, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono");
            start.Arguments = "\"" + typeof(Program).Assembly.Location + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\""));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000), "the program did not end");
                exit = process.ExitCode;
                return output;
            }
        }

        /// <summary>The PDFs the CUPS-PDF stand-in printer wrote into ~/PDF since a moment, waiting up to a minute for one.</summary>
        public static string[] Printed(DateTime since)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");
            string[] found = new string[0];
            for (int wait = 0; wait < 120 && found.Length == 0; wait++)
            {
                if (Directory.Exists(folder)) found = Array.FindAll(Directory.GetFiles(folder, "*.pdf"), p => File.GetLastWriteTime(p) >= since);
                if (found.Length == 0) System.Threading.Thread.Sleep(500);
            }
            return found;
        }

        /// <summary>The main window over a book, shown as at a start.</summary>
        public static MainForm Shell(Lab lab)
        {
            MainForm shell = new MainForm(lab, lab.Store);
            shell.Show();
            Application.DoEvents();
            return shell;
        }

        /// <summary>Fills the dialog of this kind once the next click opens it.</summary>
        public static void Answer<T>(Action<T> fill) where T : Form
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    T dialog = open as T;
                    if (dialog == null || !dialog.Visible) continue;
                    timer.Stop();
                    timer.Dispose();
                    fill(dialog);
                    // A dialog the filling did not close would hold the test for ever.
                    if (dialog.Visible) dialog.Close();
                    return;
                }
            };
            timer.Start();
        }

        public static List<T> All<T>(Control root) where T : Control
        {
            List<T> found = new List<T>();
            foreach (Control child in root.Controls)
            {
                if (child is T) found.Add((T)child);
                found.AddRange(All<T>(child));
            }
            return found;
        }

        /// <summary>Types a result into a row's result cell through the grid's editor.</summary>
        public static void Type(DataGridView grid, int row, string text)
        {
            grid.CurrentCell = grid.Rows[row].Cells["result"];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
        }

        /// <summary>A double-click on a row's first cell, as the grid gets it: an editor that the
        /// first click opened takes the second one.</summary>
        public static void DoubleClick(DataGridView grid, int row)
        {
            System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(0, row, false);
            Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, cell.X + 4, cell.Y + 4, 0));
            Raise(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, cell.X + 4, cell.Y + 4, 0));
            if (!grid.IsCurrentCellInEditMode) Raise(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(0, row));
            Application.DoEvents();
        }

        static void Raise(DataGridView grid, string handler, EventArgs args)
        {
            typeof(DataGridView).GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null, new[] { args.GetType() }, null).Invoke(grid, new object[] { args });
        }

        /// <summary>Puts first on the PATH an xdg-open that only notes what it is asked to open, in the file returned.</summary>
        public static string Opener()
        {
            string bin = Folder(), asked = Path.Combine(bin, "asked.txt");
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + asked + "'\n");
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
            return asked;
        }

        /// <summary>What the noting xdg-open was asked to open, waiting up to ten seconds for it.</summary>
        public static string Opened(string asked)
        {
            for (int wait = 0; wait < 100 && !File.Exists(asked); wait++) System.Threading.Thread.Sleep(100);
            return File.ReadAllText(asked);
        }

        public static void Click(Control root, string caption)
        {
            Button button = All<Button>(root).Find(b => b.Visible && b.Text.Contains(caption));
            Assert.NotNull(button);
            button.PerformClick();
            Application.DoEvents();
        }
    }
}
