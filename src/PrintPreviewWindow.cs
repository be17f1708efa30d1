using System;
namespace DorlaNor
{
    /// <summary>
    /// Shows the document as it will print, under a bar naming the printer. The window closes only
    /// once printing has gone through.
    /// </summary>
    public class PrintPreviewWindow : System.Windows.Forms.Form
    {
        readonly System.Drawing.Printing.PrintDocument _document;
        readonly System.Windows.Forms.PrintPreviewControl _view;
        readonly System.Windows.Forms.Button _print;

        public PrintPreviewWindow(System.Drawing.Printing.PrintDocument document, string title)
        {
            _document = document;
            Text = "Print  " + title;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            System.Drawing.Rectangle screen = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            // Capped at 1000 x 780 and kept 40 px inside the working area. For example, a 1366 x
            // 728 working area gives 1000 x 688.
            ClientSize = new System.Drawing.Size(Math.Min(1000, screen.Width - 40), Math.Min(780, screen.Height - 40));
            MinimumSize = new System.Drawing.Size(620, 480);
            BackColor = System.Drawing.Color.White;
            ShowInTaskbar = false;
            KeyPreview = true;

            System.Windows.Forms.Panel bar = new System.Windows.Forms.Panel();
            bar.Height = 84;
            bar.BackColor = System.Drawing.Color.FromArgb(242, 246, 251);
            // Draws a 1 px rule along the bar's bottom edge, which divides the bar from the
            // preview.
            bar.Paint += delegate(object sender, System.Windows.Forms.PaintEventArgs e) {
                using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(223, 227, 240)))
                    e.Graphics.DrawLine(pen, 0, bar.Height - 1, bar.Width, bar.Height - 1);
            };
            System.Windows.Forms.Label hint = new System.Windows.Forms.Label();
            // An invalid PrinterSettings means the printer name is not usable, so the hint says no
            // printer can be reached.
            hint.Text = document.PrinterSettings.IsValid
                ? "Printer: " + document.PrinterSettings.PrinterName
                : "Windows cannot reach a printer.";
            hint.AutoSize = false;
            hint.AutoEllipsis = true;
            hint.Height = 20;
            hint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            hint.Font = new System.Drawing.Font("Segoe UI", 8.5f);
            hint.ForeColor = System.Drawing.Color.FromArgb(90, 103, 128);
            hint.Location = new System.Drawing.Point(20, 32);
            bar.Controls.Add(hint);

            System.Windows.Forms.Button cancel = new System.Windows.Forms.Button();
            cancel.Text = "CANCEL";
            cancel.Size = new System.Drawing.Size(130, 48);
            cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cancel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(190, 199, 219);
            cancel.BackColor = System.Drawing.Color.White;
            cancel.ForeColor = System.Drawing.Color.FromArgb(16, 24, 40);
            cancel.Font = new System.Drawing.Font("Segoe UI", 9.5f, System.Drawing.FontStyle.Bold);
            cancel.Cursor = System.Windows.Forms.Cursors.Hand;
            cancel.Click += delegate { Close(); };
            bar.Controls.Add(cancel);

            _print = new System.Windows.Forms.Button();
            _print.Text = "PRINT";
            _print.Size = new System.Drawing.Size(200, 48);
            _print.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            _print.FlatAppearance.BorderSize = 0;
            _print.BackColor = System.Drawing.Color.FromArgb(25, 68, 139);
            _print.ForeColor = System.Drawing.Color.White;
            _print.Font = new System.Drawing.Font("Segoe UI", 11f, System.Drawing.FontStyle.Bold);
            _print.Cursor = System.Windows.Forms.Cursors.Hand;
            _print.Click += delegate { Print(); };
            bar.Controls.Add(_print);

            System.EventHandler layout = delegate {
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

            _view = new System.Windows.Forms.PrintPreviewControl();
            _view.Document = document;
            _view.UseAntiAlias = true;
            _view.BackColor = System.Drawing.Color.FromArgb(232, 236, 244);
            _view.Zoom = 1.0;

            Controls.Add(_view);
            Controls.Add(bar);

            System.EventHandler fit = delegate {
                bar.SetBounds(0, 0, ClientSize.Width, 84);
                // Bar and preview are placed by hand rather than docked. Max(40, …) keeps the
                // preview's height positive in a very short window.
                _view.SetBounds(0, 84, ClientSize.Width, Math.Max(40, ClientSize.Height - 84));
            };
            Resize += fit;
            fit(null, EventArgs.Empty);
            // KeyPreview lets the form see these keys even while a child control has focus.
            KeyDown += delegate(object sender, System.Windows.Forms.KeyEventArgs e) {
                if (e.KeyCode == System.Windows.Forms.Keys.Escape) Close();
                if (e.KeyCode == System.Windows.Forms.Keys.Return) Print();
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
                if (_document.PrintController.IsPreview) _document.PrintController = new System.Drawing.Printing.StandardPrintController();
                _document.Print();
                Close();
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("The printer answered: " + e.Message, "DorlaNor",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }
    }
}
