using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DorlaNor {
  // Every section page starts from here: a header band with the title,
  // subtitle and action buttons, then a scrolling body the child fills with
  // cards. PageBase also carries IPage.Reload for the shell.
  public class PageBase : UserControl, IPage {
    protected MainForm Shell;
    protected Panel Body;
    readonly Label _title;
    readonly Label _subtitle;
    readonly FlowLayoutPanel _actions;

    public PageBase(MainForm shell, string title, string subtitle) {
      Shell = shell;
      BackColor = Theme.Page;
      Dock = DockStyle.Fill;

      Panel head = new Panel();
      head.Dock = DockStyle.Top;
      head.Height = 78;
      head.BackColor = Theme.Surface;
      head.Paint += delegate(object sender, PaintEventArgs e) {
        // Drawn at Height - 1 so the border stays inside the header's bounds.
        using (Pen p = new Pen(Theme.Border))
          e.Graphics.DrawLine(p, 0, head.Height - 1, head.Width, head.Height - 1);
      };
      Controls.Add(head);

      _title = Theme.Label(title, Theme.Title, Theme.Text);
      _title.Location = new Point(26, 16);
      head.Controls.Add(_title);

      _subtitle = Theme.Label(subtitle, Theme.Small, Theme.Muted);
      _subtitle.Location = new Point(28, 46);
      head.Controls.Add(_subtitle);

      _actions = new FlowLayoutPanel();
      _actions.FlowDirection = FlowDirection.RightToLeft;
      _actions.WrapContents = false;
      _actions.AutoSize = true;
      _actions.BackColor = Color.Transparent;
      _actions.Location = new Point(600, 20);
      _actions.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      head.Controls.Add(_actions);

      Body = new Panel();
      Body.Dock = DockStyle.Fill;
      Body.AutoScroll = true;
      Body.BackColor = Theme.Page;
      Body.Padding = new Padding(26, 20, 26, 22);
      Controls.Add(Body);
      // Docking is laid out from the back of the z-order forward, so Body must be in front for the
      // top-docked header to claim its 78px before Body fills the rest; otherwise Body would fill
      // the whole control under the header.
      Body.BringToFront();

      // Anchor alone would keep the distance from the provisional x of 600; this pins the buttons
      // 26px from the header's right edge.
      head.Resize += delegate { _actions.Left = head.Width - _actions.Width - 26; };
    }

    public void SetTitle(string title, string subtitle) {
      _title.Text = title; _subtitle.Text = subtitle;
    }

    // Header buttons sit right of the title; later adds go further left.
    public void AddAction(Control control) {
      _actions.Controls.Add(control);
      // FlowDirection is right to left, so this margin lands as an 8px gap between neighbouring
      // buttons.
      control.Margin = new Padding(8, 0, 0, 0);
      // AutoSize widens the panel with each button, so its Left must be worked out again.
      _actions.Left = _actions.Parent.Width - _actions.Width - 26;
    }

    public virtual void Reload() { }

    protected Panel Card(string caption, int x, int y, int width, int height) {
      return Card(caption, x, y, width, height, false);
    }

    protected Panel Card(string caption, int x, int y, int width, int height, bool accent) {
      return Card(caption, x, y, width, height, Color.Empty, accent);
    }

    protected Panel Card(string caption, int x, int y, int width, int height, Color hue, bool accent) {
      Panel card = Theme.Card(hue, accent);
      card.Location = new Point(x, y);
      card.Size = new Size(width, height);
      Body.Controls.Add(card);
      // Caption must not be null; an empty caption adds no title label.
      if (caption.Length > 0) {
        Label c = Theme.Label(caption.ToUpperInvariant(), Theme.SmallBold, Theme.Royal);
        c.Location = new Point(18, 14);
        card.Controls.Add(c);
      }
      return card;
    }

    protected Label Field(string caption, Control parent, int x, int y, int width) {
      Label l = Theme.Label(caption, Theme.Small, Theme.Muted);
      l.AutoSize = false;
      l.Location = new Point(x, y);
      l.Width = width;
      l.Height = 18;
      parent.Controls.Add(l);
      return l;
    }

    // Quiet helper text in a fixed-size box.
    protected Label Note(string text, Control parent, int x, int y, int width, int height) {
      Label l = Theme.Label(text, Theme.Small, Theme.Muted);
      l.AutoSize = false;
      l.Location = new Point(x, y);
      l.Width = width;
      l.Height = height;
      parent.Controls.Add(l);
      return l;
    }

    // The toolbar search box, with a faint placeholder hint.
    protected PaddedBox SearchField(string hint) {
      PaddedBox box = new PaddedBox();
      // A null hint becomes an empty placeholder.
      box.Placeholder = hint ?? "";
      box.Location = new Point(18, 8);
      box.Width = 400;
      Body.Controls.Add(box);
      return box;
    }

    // A count that keeps its place at the right of the toolbar on every
    // resize: built once, laid out by PlaceSummary now and on every Body
    // resize after.
    protected Label SummaryLabel() {
      Label label = Theme.Label("", Theme.Small, Theme.Muted);
      label.AutoSize = false;
      label.Height = 24;
      label.Width = 280;
      label.TextAlign = ContentAlignment.MiddleRight;
      label.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      PlaceSummary(label);
      Body.Resize += delegate { PlaceSummary(label); };
      return label;
    }

    // Two soft radial glows painted directly on the page background: one
    // near the top right, one low on the left. They scale with Body's size.
    protected void Wash(Color near, Color far) {
      Body.Paint += delegate(object sender, PaintEventArgs e) {
        Graphics g = e.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        int w = Body.ClientSize.Width, h = Body.ClientSize.Height;
        // A Body narrower or shorter than 40px gets no glow.
        if (w < 40 || h < 40)
          return;
        // For a 1000x600 Body the first ellipse spans x 420 to 1370 and y -330 to 480, centred
        // near (895, 75); the second spans x -250 to 550 and y 270 to 840, centred near (150,
        // 555). Both run partly off the page.
        Glow(g, new RectangleF(w * 0.42f, -h * 0.55f, w * 0.95f, h * 1.35f), near, 26);
        Glow(g, new RectangleF(-w * 0.25f, h * 0.45f, w * 0.8f, h * 0.95f), far, 18);
      };
    }

    static void Glow(Graphics g, RectangleF box, Color colour, int alpha) {
      using (System.Drawing.Drawing2D.GraphicsPath path =
          new System.Drawing.Drawing2D.GraphicsPath()) {
        path.AddEllipse(box);
        using (System.Drawing.Drawing2D.PathGradientBrush brush =
            new System.Drawing.Drawing2D.PathGradientBrush(path)) {
          brush.CenterColor = Color.FromArgb(alpha, colour);
          // A single surround colour applies to the whole rim; using the same hue at zero alpha
          // makes the fade go clear rather than darken toward black.
          brush.SurroundColors = new Color[]{Color.FromArgb(0, colour)};
          brush.CenterPoint = new PointF(box.Left + box.Width / 2f,
              box.Top + box.Height / 2f);
          g.FillPath(brush, path);
        }
      }
    }

    // Search, filter, toggle and the count on one row. The search box takes
    // all the slack (never less than 180px); the right-hand controls keep
    // their own width. Measured against Body's client area minus its 26px
    // margins and re-laid out on every resize.
    protected void ArrangeToolbar(PaddedBox search, Control filter, Control toggle, Label summary) {
      EventHandler layout = delegate {
        int right = Body.ClientSize.Width - 52;  // both 26px margins
        int edge = right;
        // For a 1000px Body: right is 948, a 280px summary sits at 668, a 100px toggle at 552, a
        // 160px filter at 380, leaving the search box 350px. Gaps are 12, 16 and 12px.
        if (summary != null) { summary.Left = edge - summary.Width; summary.Top = 8; edge = summary.Left - 12; }
        if (toggle != null)  { toggle.Left = edge - toggle.Width; toggle.Top = 12; edge = toggle.Left - 16; }
        if (filter != null)  { filter.Left = edge - filter.Width; filter.Top = 8; edge = filter.Left - 12; }
        if (search != null) {
          int room = edge - 18;   // search starts just inside the card's 18px margin
          // The floor holds even when the controls to the right leave less room than this.
          if (room < 180) room = 180;
          search.Width = room;
        }
      };
      // Run once now so the row is placed before the first resize.
      layout(null, EventArgs.Empty);
      Body.Resize += layout;
    }

    // A control that should keep a fixed gap from the page's right edge while
    // the slack elsewhere moves to the left of it.
    protected void AnchorRight(Control control, int rightGap) {
      control.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      EventHandler layout = delegate
        { control.Left = Math.Max(430, Body.ClientSize.Width - 52 - rightGap - control.Width); };
      layout(null, EventArgs.Empty);
      Body.Resize += layout;
    }

    // Right edge of the page client area (Body width minus its 26px left and
    // right padding) so the count line tracks the same margins as the cards.
    void PlaceSummary(Label label) {
      // With a 1000px Body and a 280px label, Left is 668. The floor of 430 keeps the count clear
      // of the 400px search box at x 18, which ends at 418.
      label.Left = Math.Max(430, Body.ClientSize.Width - 52 - label.Width);
      label.Top = 8;
    }

    protected PaddedBox TextBox(string caption, Control parent, int x, int y, int width, string value) {
      // With an empty caption the box sits at y itself instead of 20px lower.
      if (caption.Length > 0) {
        Label l = Theme.Label(caption, Theme.Small, Theme.Muted);
        l.Location = new Point(x, y);
        parent.Controls.Add(l);
        y += 20;
      }
      PaddedBox box = new PaddedBox();
      box.Location = new Point(x, y);
      box.Width = width;
      box.Text = value ?? "";
      parent.Controls.Add(box);
      return box;
    }

    protected ComboBox Combo(string caption, Control parent, int x, int y, int width,
        string[] items, string selected) {
      if (caption.Length > 0) {
        Label l = Theme.Label(caption, Theme.Small, Theme.Muted);
        l.Location = new Point(x, y);
        parent.Controls.Add(l);
        y += 20;
      }
      ComboBox box = new PaddedCombo();
      box.Location = new Point(x, y);
      box.Width = width;
      if (items != null) box.Items.AddRange(items);
      // A value missing from the list falls back to the first item; an empty list leaves nothing
      // selected.
      if (selected != null) {
        int i = box.Items.IndexOf(selected);
        if (i >= 0) box.SelectedIndex = i;
        else if (box.Items.Count > 0) box.SelectedIndex = 0;
      } else if (box.Items.Count > 0) {
        box.SelectedIndex = 0;
      }
      parent.Controls.Add(box);
      return box;
    }

    protected CheckBox Check(string caption, Control parent, int x, int y, bool value) {
      CheckBox cb = new CheckBox();
      cb.Text = caption;
      cb.Font = Theme.Body;
      cb.ForeColor = Theme.Text;
      cb.AutoSize = true;
      cb.Checked = value;
      cb.Location = new Point(x, y);
      parent.Controls.Add(cb);
      return cb;
    }

    protected Label InfoLabel(string text, Control parent, int x, int y, Font font, Color colour) {
      Label l = Theme.Label(text, font, colour);
      l.Location = new Point(x, y);
      parent.Controls.Add(l);
      return l;
    }

    protected DataGridView Grid(Control parent, int x, int y, int width, int height) {
      DataGridView grid = new DataGridView();
      grid.Location = new Point(x, y);
      grid.Size = new Size(width, height);
      Theme.StyleGrid(grid);
      parent.Controls.Add(grid);
      return grid;
    }

    // How wide a column must be for its own title to fit on one line: the
    // header text width in the header font (or the grid's font) plus 18px
    // of cell padding.
    protected static int HeaderRoom(DataGridView grid, string header) {
      // The header font is used when set, otherwise the grid's own font.
      Font font = grid.ColumnHeadersDefaultCellStyle != null
          && grid.ColumnHeadersDefaultCellStyle.Font != null
          ? grid.ColumnHeadersDefaultCellStyle.Font : grid.Font;
      // Unlimited width with SingleLine measures the title unwrapped.
      return TextRenderer.MeasureText(
          header, font, new Size(int.MaxValue, 0), TextFormatFlags.SingleLine).Width + 18;
    }

    // A sample value, when given, raises the column's minimum width so that
    // such a value is not cut off on a narrow window.
    protected static void Column(DataGridView grid, string name, string header,
        int weight, bool right) {
      Column(grid, name, header, weight, right, null);
    }

    protected static void Column(DataGridView grid, string name, string header,
        int weight, bool right, string sample) {
      DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
      c.Name = name; c.HeaderText = header; c.FillWeight = weight;
      if (right) c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
      c.SortMode = DataGridViewColumnSortMode.NotSortable;   // page does its own ordering
      c.MinimumWidth = HeaderRoom(grid, header);
      // The sample is measured in the grid font with 22px of padding; the larger of this and the
      // header room wins.
      if (sample != null)
        c.MinimumWidth = Math.Max(c.MinimumWidth,
            TextRenderer.MeasureText(sample, grid.Font).Width + 22);
      grid.Columns.Add(c);
      Theme.FitColumns(grid);
    }
  }
}
