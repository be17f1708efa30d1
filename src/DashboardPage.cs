/*
 * Builds the dashboard page: a row of four stat cards showing counts from Shell.App, a "Getting
 * started" card whose buttons switch pages through Shell.ShowPage, and a grid of up to 30 recent
 * reports that opens a report on double-click. Reload clears Body and lays everything out again
 * from Body's current client width, stacking the three rows with fixed pixel offsets. StatCard
 * adds each card to _statCards and returns its height. Reload keeps the tallest of those heights,
 * and SetStatHeight then gives every listed card that height so the row lines up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;


namespace DorlaNor
{
    public class DashboardPage : PageBase
    {
        /// <summary>
        /// Used both as the stat cards' top offset in Body and as the left padding of labels and
        /// buttons inside cards.
        /// </summary>
        const int Edge = 18;
        /// <summary>
        /// StatCard adds every card it creates here, so SetStatHeight can resize the whole row once
        /// all four are built.
        /// </summary>
        readonly List<Panel> _statCards = new List<Panel>();

        /// <summary>
        /// The header actions are added once, here; Reload rebuilds only Body and does not add them
        /// again.
        /// </summary>
        public DashboardPage(MainForm shell)
            : base(shell, "Dashboard", "Your laboratory at a glance")
        {
            Button b = Theme.PrimaryButton("+  New report");
            b.Click += (s, e) => Shell.ShowPage("newreport");
            AddAction(b);
            Button pb = Theme.GhostButton("Patients");
            pb.Click += (s, e) => Shell.ShowPage("patients");
            AddAction(pb);
        }

        public override void Reload()
        {
            Body.Controls.Clear();
            SetTitle("Dashboard", "Your laboratory at a glance");
            Wash(Color.FromArgb(56, 189, 248), Color.FromArgb(52, 211, 153));

            // Subtracting 52 leaves a 26-pixel margin on each side, matching the x of 26 used for
            // the cards. Below 700 the layout keeps 700 and Body scrolls, through the
            // AutoScrollMinSize set at the end.
            int width = Body.ClientSize.Width - 52;
            if (width < 700) width = 700;
            // 48 is the three 16-pixel gaps between four cards. With a 1000-pixel Body, width is
            // 948 and cardW is 225; the fourth card starts at 26 + 241 × 3 = 749 and ends at 974,
            // leaving the right margin.
            int cardW = (width - 48) / 4;
            Color[] hue = { Color.FromArgb(37, 99, 235), Color.FromArgb(56, 189, 248),
                            Color.FromArgb(52, 211, 153), Color.FromArgb(25, 68, 139) };
            // sh ends as the tallest card's height, since a card with a note line is taller than
            // one without.
            int sh = StatCard(0, hue[0], "PATIENTS", Shell.App.Book.Patients.Count.ToString(CultureInfo.InvariantCulture), "", cardW, 26);
            sh = Math.Max(sh, StatCard(1, hue[1], "DOCTORS", Shell.App.Book.Doctors.Count.ToString(CultureInfo.InvariantCulture), "", cardW, 26));
            sh = Math.Max(sh, StatCard(2, hue[2], "TESTS ACTIVE", Shell.App.ActiveTests().ToString(CultureInfo.InvariantCulture), Shell.App.Book.Tests.Count.ToString(CultureInfo.InvariantCulture) + " in the master", cardW, 26));
            sh = Math.Max(sh, StatCard(3, hue[3], "REPORTS TODAY", Shell.App.ReportsOn(DateTime.Today).ToString(CultureInfo.InvariantCulture), Shell.App.DraftCount().ToString(CultureInfo.InvariantCulture) + " draft(s) waiting", cardW, 26));
            SetStatHeight(sh);

            int rowY = Edge + sh + 20;
            Panel start = Card("Getting started", 26, rowY, width, 150,
                Color.FromArgb(37, 99, 235), true);
            // The buttons are 176 wide on a 190-pixel pitch, which leaves 14-pixel gaps; the four
            // span 18 to 764 inside the card.
            int bx = Edge;
            string[] labels = { "Add a patient", "Add a doctor", "Test master", "Laboratory profile" };
            string[] pages = { "patients", "doctors", "tests", "lab" };
            Color[] fills = { Theme.Brand, Theme.Royal, Theme.Good, Theme.Cyan };
            Color[] fore = { Color.White, Color.White, Color.White, Theme.SidebarDeep };
            for (int i = 0; i < labels.Length; i++)
            {
                // Copied to a local inside the loop so that each click handler keeps its own page
                // key.
                string key = pages[i];
                Button b = Theme.ColoredButton(labels[i], fills[i], fore[i]);
                b.Location = new Point(bx, 54);
                b.Width = 176;
                b.Click += (s, e) => Shell.ShowPage(key);
                start.Controls.Add(b);
                bx += 190;
            }
            Label note = Theme.Label("The book is one file on this PC. Settings → Backup keeps a copy of it.",
                Theme.Small, Theme.Muted);
            note.Location = new Point(Edge, 108);
            start.Controls.Add(note);

            // 150 is the getting-started card's height, followed by a 16-pixel gap.
            int listTop = rowY + 150 + 16;
            List<Report> recent = Shell.App.RecentReports(30);
            // The list card fills the rest of Body above a 26-pixel bottom margin plus 4. If that
            // leaves less than 240, it stays 240 and Body scrolls.
            int listH = Body.ClientSize.Height - listTop - 26 - 4;
            if (listH < 240) listH = 240;
            Panel listCard = Card("Recent reports", 26, listTop, width, listH);
            // The grid sits 44 pixels down, under the card title, with Edge padding on both sides
            // (width minus 36) and 60 pixels taken from the card height.
            DataGridView grid = Grid(listCard, Edge, 44, width - 36, listH - 60);
            Column(grid, "number", "REPORT NO.", 100, false);
            Column(grid, "date", "DATE", 80, false);
            Column(grid, "patient", "PATIENT", 175, false);
            Column(grid, "doctor", "REFERRED BY", 155, false);
            Column(grid, "tests", "TESTS", 50, true);
            Column(grid, "status", "STATUS", 70, false);
            // With no reports the grid is hidden and a hint is shown in its place; the row loop
            // below then adds nothing.
            if (recent.Count == 0)
            {
                grid.Visible = false;
                Label empty = Theme.Label("No report has been made yet. Press “+ New report” to begin.",
                    Theme.Small, Theme.Muted);
                empty.Location = new Point(Edge, 58);
                listCard.Controls.Add(empty);
            }
            for (int i = 0; i < recent.Count; i++)
            {
                Report r = recent[i];
                // A blank or whitespace-only doctor name is shown as "Self".
                int rix = grid.Rows.Add(r.Number,
                    Fmt.Date(r.ReportDate, Shell.App.Book.Settings.DateFormat),
                    r.PatientName,
                    r.DoctorName.Trim().Length > 0 ? r.DoctorName : "Self",
                    r.TestCount.ToString(CultureInfo.InvariantCulture),
                    r.IsDraft ? "Draft" : "Issued");
                // The double-click handler opens the number kept in Tag, so it does not depend on
                // column order or on how the cells are displayed.
                grid.Rows[rix].Tag = r.Number;
                if (r.IsDraft) grid.Rows[rix].Cells["status"].Style.ForeColor = Theme.Amber;
            }
            grid.CellDoubleClick += (s, e) =>
            {
                // Header cells give a row index of -1 and are ignored; a row without a Tag opens
                // nothing.
                if (e.RowIndex < 0) return;
                object tag = grid.Rows[e.RowIndex].Tag;
                if (tag != null) Shell.OpenReport(tag.ToString());
            };
            // Covers the whole laid-out area, 26-pixel margins included, so the 700 and 240
            // minimums above turn into scrolling rather than clipping.
            Body.AutoScrollMinSize = new Size(width + 52, listTop + listH + 26);
        }

        /// <summary>
        /// Called after all four StatCard calls, so a card without a note grows to match one that
        /// has a note.
        /// </summary>
        private void SetStatHeight(int height)
        {
            for (int i = 0; i < _statCards.Count; i++) _statCards[i].Height = height;
        }

        /// <summary>
        /// The card's x is inset plus index card-widths-plus-gaps, using the same 16-pixel gap that
        /// Reload subtracted. The starting height of 96 is replaced by the measured height at the
        /// end.
        /// </summary>
        private int StatCard(int index, Color hue, string caption, string value, string note, int cardW, int inset)
        {
            int x = inset + (cardW + 16) * index;
            Panel card = Theme.Card(hue, true);
            card.Location = new Point(x, Edge);
            card.Size = new Size(cardW, 96);
            Body.Controls.Add(card);
            _statCards.Add(card);
            Label cap = Theme.Label(caption, Theme.SmallBold, hue);
            cap.Location = new Point(Edge, 14);
            card.Controls.Add(cap);
            Label num = Theme.Label(value, Theme.Huge, Theme.SidebarDeep);
            num.Location = new Point(16, cap.Bottom + 2);
            card.Controls.Add(num);
            int bottom = num.Bottom;
            if (note.Length > 0)
            {
                // The note gets the card width minus 34, but never less than 60. The loop lowers
                // the font by half a point until the note fits. A note still too wide at 7 points
                // leaves the loop with a 6.5-point font that is never measured, and AutoEllipsis
                // cuts whatever still overflows.
                int avail = Math.Max(60, cardW - 34);
                float size = 8.5f;
                Font f = Theme.Small;
                while (size > 6.5f)
                {
                    Size measured = TextRenderer.MeasureText(note, f);
                    if (measured.Width <= avail) break;
                    size -= 0.5f; f = Theme.F(size, FontStyle.Regular);
                }
                Label sub = Theme.Label(note, f, Theme.Muted);
                sub.AutoSize = false; sub.AutoEllipsis = true;
                sub.Location = new Point(Edge, num.Bottom + 3);
                sub.Size = new Size(avail, TextRenderer.MeasureText(note, f).Height + 3);
                card.Controls.Add(sub);
                bottom = sub.Bottom;
            }
            // Adds 12 pixels of padding below the lowest label; this is the height that Reload
            // compares across cards.
            card.Height = bottom + 12;
            return card.Height;
        }
    }
}
