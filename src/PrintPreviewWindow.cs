using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace DorlaNor
{
    /// <summary>
    /// Shows the document as it will print, under a bar naming the printer. The window closes only
    /// once printing has gone through.
    /// </summary>
    public class PrintPreviewWindow : Form
    {
        readonly PrintDocument _document;
        readonly PrintPreviewControl _view;
        readonly Button _print;

        public PrintPreviewWindow(PrintDocument document, string title)
        {
            _document = document;
            Text = "Print  " + title;
            StartPosition = FormStartPosition.CenterParent;
            Rectangle screen = Screen.PrimaryScreen.WorkingArea;
            // Capped at 1000 x 780 and kept 40 px inside the working area. For example, a 1366 x
            // 728 working area gives 1000 x 688.
            ClientSize = new Size(Math.Min(1000, screen.Width - 40), Math.Min(780, screen.Height - 40));
            MinimumSize = new Size(620, 480);
            BackColor = Color.White;
            ShowInTaskbar = false;
            KeyPreview = true;

            Panel bar = new Panel();
            bar.Height = 84;
            bar.BackColor = Color.FromArgb(242, 246, 251);
            // Draws a 1 px rule along the bar's bottom edge, which divides the bar from the
            // preview.
            bar.Paint += delegate(object sender, PaintEventArgs e) {
                using (Pen pen = new Pen(Color.FromArgb(223, 227, 240)))
                    e.Graphics.DrawLine(pen, 0, bar.Height - 1, bar.Width, bar.Height - 1);
            };
            Label hint = new Label();
            // An invalid PrinterSettings means the printer name is not usable, so the hint says no
            // printer can be reached.
            hint.Text = document.PrinterSettings.IsValid
                ? "Printer: " + document.PrinterSettings.PrinterName
                : "Windows cannot reach a printer.";
            hint.AutoSize = false;
            hint.AutoEllipsis = true;
            hint.Height = 20;
            hint.TextAlign = ContentAlignment.MiddleLeft;
            hint.Font = new Font("Segoe UI", 8.5f);
            hint.ForeColor = Color.FromArgb(90, 103, 128);
            hint.Location = new Point(20, 32);
            bar.Controls.Add(hint);

            Button cancel = new Button();
            cancel.Text = "CANCEL";
            cancel.Size = new Size(130, 48);
            cancel.FlatStyle = FlatStyle.Flat;
            cancel.FlatAppearance.BorderColor = Color.FromArgb(190, 199, 219);
            cancel.BackColor = Color.White;
            cancel.ForeColor = Color.FromArgb(16, 24, 40);
            cancel.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
            cancel.Cursor = Cursors.Hand;
            cancel.Click += delegate { Close(); };
            bar.Controls.Add(cancel);

            _print = new Button();
            _print.Text = "PRINT";
            _print.Size = new Size(200, 48);
            _print.FlatStyle = FlatStyle.Flat;
            _print.FlatAppearance.BorderSize = 0;
            _print.BackColor = Color.FromArgb(25, 68, 139);
            _print.ForeColor = Color.White;
            _print.Font = new Font("Segoe UI", 11f, FontStyle.Bold);
            _print.Cursor = Cursors.Hand;
            _print.Click += delegate { Print(); };
            bar.Controls.Add(_print);

            EventHandler layout = delegate {
                // Buttons sit against the right edge, and Max(20, …) keeps them from sliding past
                // the left margin. At a 620 px bar, print starts at 400, cancel at 260, and the
                // hint is 226 px wide.
                _print.Left = Math.Max(20, bar.ClientSize.Width - _print.Width - 20);
                _print.Top = 18;
                cancel.Left = Math.Max(20, _print.Left - cancel.Width - 10);
                cancel.Top = 18;
                hint.Width = Math.Max(60, cancel.Left - hint.Left - 14);
            };
            bar.Resize += layout;
            // Run once now, because the bar may not raise Resize before it is first shown.
            layout(null, EventArgs.Empty);

            _view = new PrintPreviewControl();
            _view.Document = document;
            _view.UseAntiAlias = true;
            _view.BackColor = Color.FromArgb(232, 236, 244);
            _view.Zoom = 1.0;

            Controls.Add(_view);
            Controls.Add(bar);

            EventHandler fit = delegate {
                bar.SetBounds(0, 0, ClientSize.Width, 84);
                // Bar and preview are placed by hand rather than docked. Max(40, …) keeps the
                // preview's height positive in a very short window.
                _view.SetBounds(0, 84, ClientSize.Width, Math.Max(40, ClientSize.Height - 84));
            };
            Resize += fit;
            fit(null, EventArgs.Empty);
            // KeyPreview lets the form see these keys even while a child control has focus.
            KeyDown += delegate(object sender, KeyEventArgs e) {
                if (e.KeyCode == Keys.Escape) Close();
                if (e.KeyCode == Keys.Return) Print();
            };
            AcceptButton = _print;
        }

        void Print()
        {
            // Close runs only if Print returns without throwing. On an exception the window stays
            // open so printing can be tried again.
            try
            {
                // Mono's preview leaves its own controller on the document, which would only
                // draw the pages again, so the printer's is put back first.
                if (_document.PrintController.IsPreview) _document.PrintController = new StandardPrintController();
                _document.Print();
                Close();
            }
            catch (Exception e)
            {
                MessageBox.Show("The printer answered: " + e.Message, "DorlaNor",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
