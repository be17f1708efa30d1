using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DorlaNor
{
    /// <summary>
    /// The look of every screen: colours, fonts, and the labels, buttons, cards and grids the
    /// pages and dialogs place.
    /// </summary>
    public static class Theme
    {
        public static readonly Color Page = Color.FromArgb(244, 246, 251);
        public static readonly Color Surface = Color.White;
        public static readonly Color Border = Color.FromArgb(223, 227, 240);
        public static readonly Color Text = Palette.Text;
        public static readonly Color Muted = Palette.Muted;
        public static readonly Color Brand = Palette.Navy;
        public static readonly Color Royal = Palette.Royal;
        public static readonly Color Cyan = Palette.Cyan;
        public static readonly Color Pale = Palette.Pale;
        public static readonly Color PaleSoft = Palette.PaleSoft;
        public static readonly Color Amber = Color.FromArgb(217, 119, 6);
        public static readonly Color Danger = Color.FromArgb(220, 38, 38);
        public static readonly Color Good = Color.FromArgb(5, 150, 105);
        public static readonly Color SidebarDeep = Color.FromArgb(14, 28, 54);

        public static readonly Font Body = F(9.5f, FontStyle.Regular);
        public static readonly Font BodyBold = F(9.5f, FontStyle.Bold);
        public static readonly Font Small = F(8.5f, FontStyle.Regular);
        public static readonly Font SmallBold = F(8.5f, FontStyle.Bold);
        public static readonly Font Title = F(16f, FontStyle.Bold);
        public static readonly Font SectionTitle = F(13f, FontStyle.Bold);
        public static readonly Font Huge = F(22f, FontStyle.Bold);

        public static Font F(float points, FontStyle style)
        {
            return new Font("Segoe UI", points, style, GraphicsUnit.Point);
        }

        public static Label Label(string text, Font font, Color colour)
        {
            Label label = new Label();
            label.Text = text;
            label.Font = font;
            label.ForeColor = colour;
            label.BackColor = Color.Transparent;
            label.AutoSize = true;
            return label;
        }

        public static Button PrimaryButton(string text) { return ColoredButton(text, Brand, Color.White); }
        public static Button GhostButton(string text) { return Framed(text, Text); }
        public static Button DangerButton(string text) { return Framed(text, Danger); }

        public static Button ColoredButton(string text, Color fill, Color fore)
        {
            Button button = new Button();
            button.Text = text;
            button.Font = BodyBold;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.BackColor = fill;
            button.ForeColor = fore;
            button.Cursor = Cursors.Hand;
            // Wide enough for the caption with room either side; callers may widen it.
            button.Size = new Size(TextRenderer.MeasureText(text, button.Font).Width + 32, 34);
            return button;
        }

        static Button Framed(string text, Color fore)
        {
            Button button = ColoredButton(text, Surface, fore);
            // The smaller face and a narrow margin keep a caption such as "Choose signature…"
            // within the 130 px the pages leave before the next button.
            button.Font = Small;
            button.Width = Math.Max(88, TextRenderer.MeasureText(text, Small).Width + 12);
            button.FlatAppearance.BorderSize = 1;
            button.FlatAppearance.BorderColor = Border;
            return button;
        }

        public static Panel Card() { return Card(Color.Empty, false); }

        /// <summary>A white panel with a hairline edge; an accent card has a band of its hue on top.</summary>
        public static Panel Card(Color hue, bool accent)
        {
            Panel card = new Panel();
            card.BackColor = Surface;
            Color band = hue.IsEmpty ? Brand : hue;
            card.Paint += delegate(object sender, PaintEventArgs e)
            {
                using (Pen pen = new Pen(Border))
                    e.Graphics.DrawRectangle(pen, 0, 0, card.Width - 1, card.Height - 1);
                if (accent)
                    using (SolidBrush brush = new SolidBrush(band))
                        e.Graphics.FillRectangle(brush, 0, 0, card.Width, 4);
            };
            card.Resize += delegate { card.Invalidate(); };
            return card;
        }

        public static void StyleGrid(DataGridView grid)
        {
            grid.BackgroundColor = Surface;
            grid.BorderStyle = BorderStyle.None;
            grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            grid.GridColor = Border;
            grid.RowHeadersVisible = false;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Lists are edited through their dialogs; the results grid opens its cells itself.
            // Mono still opens an editor on a click in the current cell, so a list refuses it.
            grid.EditMode = DataGridViewEditMode.EditProgrammatically;
            grid.CellBeginEdit += delegate(object sender, DataGridViewCellCancelEventArgs e) { e.Cancel = grid.EditMode == DataGridViewEditMode.EditProgrammatically; };
            grid.EnableHeadersVisualStyles = false;
            grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersHeight = 34;
            grid.ColumnHeadersDefaultCellStyle.Font = SmallBold;
            grid.ColumnHeadersDefaultCellStyle.BackColor = PaleSoft;
            grid.ColumnHeadersDefaultCellStyle.ForeColor = Muted;
            grid.ColumnHeadersDefaultCellStyle.SelectionBackColor = PaleSoft;
            grid.DefaultCellStyle.Font = Body;
            grid.DefaultCellStyle.ForeColor = Text;
            grid.DefaultCellStyle.SelectionBackColor = Pale;
            grid.DefaultCellStyle.SelectionForeColor = Text;
            grid.RowTemplate.Height = 30;
            grid.Font = Body;
        }

        /// <summary>
        /// Shares the grid's width among its columns by FillWeight, never below a column's
        /// MinimumWidth; the grid keeps doing so as it is resized.
        /// </summary>
        public static void FitColumns(DataGridView grid)
        {
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }

        /// <summary>The navigation rail, painted top to bottom in the gradient MainForm.RailTint samples.</summary>
        public class RailPanel : Panel
        {
            public RailPanel()
            {
                DoubleBuffered = true;
                ResizeRedraw = true;
            }

            protected override void OnPaintBackground(PaintEventArgs e)
            {
                Rectangle area = new Rectangle(0, 0, Math.Max(1, Width), Math.Max(1, Height));
                using (LinearGradientBrush brush = new LinearGradientBrush(area,
                    Color.FromArgb(14, 28, 54), Color.FromArgb(20, 51, 95), LinearGradientMode.Vertical))
                    e.Graphics.FillRectangle(brush, area);
            }
        }

        /// <summary>One entry of the rail; the page shown is marked with a bar at its left edge.</summary>
        public class NavPill : Button
        {
            bool _active;

            public NavPill()
            {
                FlatStyle = FlatStyle.Flat;
                FlatAppearance.BorderSize = 0;
                TextAlign = ContentAlignment.MiddleLeft;
                Padding = new Padding(22, 0, 0, 0);
                Cursor = Cursors.Hand;
            }

            public void SetActive(bool active)
            {
                _active = active;
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                if (!_active) return;
                using (SolidBrush brush = new SolidBrush(Cyan))
                    e.Graphics.FillRectangle(brush, 0, 6, 4, Height - 12);
            }
        }
    }

    /// <summary>The text box of the pages and dialogs, with a faint hint while it is empty.</summary>
    public class PaddedBox : TextBox
    {
        readonly Label _hint;

        public PaddedBox()
        {
            Font = Theme.Body;
            BorderStyle = BorderStyle.FixedSingle;
            _hint = Theme.Label("", Theme.Body, Theme.Muted);
            _hint.BackColor = Theme.Surface;
            _hint.Location = new Point(2, 1);
            _hint.Cursor = Cursors.IBeam;
            _hint.Click += delegate { Focus(); };
            Controls.Add(_hint);
        }

        public string Placeholder
        {
            get { return _hint.Text; }
            set { _hint.Text = value; ShowHint(); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            ShowHint();
            base.OnTextChanged(e);
        }

        void ShowHint() { _hint.Visible = Text.Length == 0 && _hint.Text.Length > 0; }
    }

    /// <summary>The drop-down of the pages and dialogs.</summary>
    public class PaddedCombo : ComboBox
    {
        public PaddedCombo()
        {
            // Pick-only: every caller reads the chosen item, never typed text.
            DropDownStyle = ComboBoxStyle.DropDownList;
            Font = Theme.Body;
        }
    }
}
