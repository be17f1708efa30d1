using System;
using System.IO;
using System.Windows.Forms;

namespace DorlaNor
{
    /// <summary>
    /// Messages and questions for the person at the desk, and the log. With Quiet set no dialog
    /// waits: each message goes to QuietLog instead, and a question is answered yes.
    /// </summary>
    public static class Msg
    {
        public static bool Quiet;
        public static string QuietLog;

        public static void Info(string text)
        {
            if (Quiet) { Note("info: " + text); return; }
            MessageBox.Show(text, "DorlaNor", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void Warn(string text)
        {
            if (Quiet) { Note("warning: " + text); return; }
            MessageBox.Show(text, "DorlaNor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>True for yes. Quiet answers yes, so the scripted step goes on.</summary>
        public static bool Confirm(string text)
        {
            if (Quiet) { Note("question: " + text + "\nanswered: yes"); return true; }
            return MessageBox.Show(text, "DorlaNor", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>A line for the log, which interrupts nobody. Without a log it is dropped.</summary>
        public static void Note(string line)
        {
            if (string.IsNullOrEmpty(QuietLog)) return;
            // A log that cannot be written never stops the work it describes.
            try { File.AppendAllText(QuietLog, line + Environment.NewLine); }
            catch (Exception) { }
        }
    }
}
