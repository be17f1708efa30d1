/*
 * Turns a Report, a LabProfile and Settings into a ReportContent of plain strings, images and row
 * lists, which a separate layout step draws. Build fills the header from the profile and two info
 * columns from the report. It then builds the results grid: results are sorted by ReportOrder,
 * blank ones are dropped, and the rest are grouped into panels by profile name or category. Each
 * panel is put in section order, and panel and group header rows go ahead of the test rows. The
 * column list and each row's cell list depend on the same two settings, so a test row has one cell
 * per column.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace DorlaNor
{
    /// <summary>
    /// One column of the results grid.
    /// </summary>
    public class ReportColumn
    {
        public string Title = "";
        /// <summary>
        /// Build gives the five columns weights 0.27, 0.12, 0.13, 0.20 and 0.19; with only the
        /// three fixed columns they sum to 0.52.
        /// </summary>
        public float Weight;
        public TextAlign Align;

        public ReportColumn() { }

        public ReportColumn(string title, float weight, TextAlign align)
        {
            Title = title;
            Weight = weight;
            Align = align;
        }
    }

    /// <summary>One person's block in the signature bay.</summary>
    public class SignatureBlock
    {
        /// <summary>
        /// Build sets this only when ShowSignature is on and LoadImage succeeded.
        /// </summary>
        public Image Image;   // the signed mark, may be null
        public string Name = "";
        public string Qualification = "";
        public string RegNo = "";
        public string Caption = "SIGNATORY";
    }

    /// <summary>
    /// Everything the report layout describes, already resolved into words.
    /// Nothing in here knows how to draw itself.
    /// </summary>
    public class ReportContent
    {
        public string Title = "LABORATORY REPORT";
        public string DocumentName = "Report";          // shown in the print dialog
        public string Subtitle = "";                    // duplicate notice

        public bool HasHeader = true;
        public Image Logo;
        public string LabName = "";
        public string[] LabAddress = new string[0];     // one entry per line
        public string Tagline = "";
        public string Qualification = "";
        public string OwnerName = "";
        public string Mobile = "";
        public string Email = "";
        public string Website = "";

        public List<InfoRow> LeftInfo = new List<InfoRow>();
        public List<InfoRow> RightInfo = new List<InfoRow>();

        public List<ReportColumn> Columns = new List<ReportColumn>();
        public List<ReportRow> Rows = new List<ReportRow>();

        public string Remarks = "";
        public string RemarksHeading = "REMARKS";

        /// <summary>
        /// Stays null when ShowSignature is off and the profile has no pathologist name.
        /// </summary>
        public SignatureBlock Signature;

        public string FooterText = "";
        public string Disclaimer = "";

        public string ContinuationTitle = "";           // page carries on from page 1
        public string PageLabelFormat = "Page {0} of {1}";
    }

    public static class ReportContentFactory
    {
        public static ReportContent Build(Report report, LabProfile profile, Settings settings)
        {
            ReportContent c = new ReportContent();

            c.Title = "LABORATORY REPORT";
            c.DocumentName = "Report " + report.Number;
            // The check trims DuplicatedFrom, but the notice uses it untrimmed; an all-space value
            // gives an empty Subtitle.
            c.Subtitle = report.DuplicatedFrom.Trim().Length > 0 ? "Duplicate of report " + report.DuplicatedFrom : "";
            c.RemarksHeading = "REMARKS";
            c.PageLabelFormat = "Page {0} of {1}";
            c.ContinuationTitle = "CONTINUED  •  " + report.Number + "  •  " + report.PatientName;

            // The lab fields below are filled even when HasHeader is false.
            c.HasHeader = profile.IsConfigured;
            c.LabName = profile.Name.Trim();
            c.LabAddress = profile.AddressLines().ToArray();
            c.Tagline = profile.SloganOrDefault();
            c.Qualification = profile.OwnerDegree.Trim();
            c.OwnerName = profile.OwnerName.Trim();
            // With Mobile "98" and Telephone blank this gives "98"; with both set, "98 / 22".
            c.Mobile = Join(" / ", profile.Mobile, profile.Telephone);
            c.Email = profile.Email.Trim();
            c.Website = profile.Website.Trim();
            if (settings.ShowLogo)
            {
                // Logo stays null unless ShowLogo is on; the embedded fallback may also return
                // null.
                c.Logo = LoadImage(profile.LogoPath);
                if (c.Logo == null) c.Logo = DefaultLogo();
            }

            //  patient block
            c.LeftInfo.Add(new InfoRow("PATIENT NAME", report.PatientName));
            c.LeftInfo.Add(new InfoRow("PATIENT ID", report.PatientCode));
            c.LeftInfo.Add(new InfoRow("AGE / GENDER", Fmt.AgeGender(report.PatientAge, report.PatientGender)));
            c.LeftInfo.Add(new InfoRow("MOBILE", report.PatientMobile));

            string referrer = Join(", ", report.DoctorName, report.DoctorQualification);
            // When both doctor fields are blank or whitespace, the referrer prints as "Self".
            if (referrer.Length == 0) referrer = "Self";

            c.RightInfo.Add(new InfoRow("REPORT NO.", report.Number));
            c.RightInfo.Add(new InfoRow("REFERRED BY", referrer));
            c.RightInfo.Add(new InfoRow("COLLECTION DATE", Fmt.Date(report.CollectionDate, settings.DateFormat)));
            c.RightInfo.Add(new InfoRow("REPORT DATE", Fmt.Date(report.ReportDate, settings.DateFormat)));

            //  results grid
            c.Columns.Add(new ReportColumn("TEST", 0.27f, TextAlign.Start));
            c.Columns.Add(new ReportColumn("RESULT", 0.12f, TextAlign.Center));
            c.Columns.Add(new ReportColumn("UNIT", 0.13f, TextAlign.Center));
            // These two optional columns must stay in step with the optional cells added for each
            // test row.
            if (settings.ShowReferenceRange) c.Columns.Add(new ReportColumn("REFERENCE RANGE", 0.20f, TextAlign.Center));
            if (settings.ShowMethod) c.Columns.Add(new ReportColumn("METHOD", 0.19f, TextAlign.Start));

            // Sorting a copy leaves report.Results in its own order. List.Sort is not stable, so
            // results that share a ReportOrder keep no fixed order among themselves.
            List<ReportResult> results = new List<ReportResult>(report.Results);
            results.Sort(
                delegate(ReportResult a, ReportResult b) { return a.ReportOrder.CompareTo(b.ReportOrder); });

            List<ReportResult> visible = new List<ReportResult>();
            for (int i = 0; i < results.Count; i++)
                if (results[i].HasValue) visible.Add(results[i]);   // tests left blank are omitted entirely

            //  panel bars are printed when there is more than one panel or any panel is named.
            List<string> panelOrder = new List<string>();
            // panelOrder keeps panels in order of first appearance. byPanel is keyed by the
            // squashed lower-case key. panelName holds, at the same index, the display name from
            // the first result seen.
            Dictionary<string, List<ReportResult>> byPanel = new Dictionary<string, List<ReportResult>>();
            List<string> panelName = new List<string>();
            bool anyNamedPanel = false;

            for (int i = 0; i < visible.Count; i++)
            {
                ReportResult r = visible[i];
                if (r.ProfileName.Trim().Length > 0) anyNamedPanel = true;

                // The profile name wins over the category. For example, "Lipid  Profile" and
                // "lipid profile" share the key "lipid profile", and the bar shows the spelling
                // that came first.
                string key = r.ProfileName.Trim().Length > 0 ? r.ProfileName.Trim() : r.CategoryName.Trim();
                string bar = Squash(key).ToLowerInvariant();

                if (!byPanel.ContainsKey(bar))
                {
                    byPanel[bar] = new List<ReportResult>();
                    panelOrder.Add(bar);
                    panelName.Add(Tidy(key));
                }
                byPanel[bar].Add(r);
            }

            // A single panel keyed only by category prints no bar; two categories, or any profile
            // name, turn bars on for every panel.
            bool panelBars = panelOrder.Count > 1 || anyNamedPanel;

            for (int p = 0; p < panelOrder.Count; p++)
            {
                string bar = panelOrder[p];
                string headline = panelName[p];

                // A panel whose key is blank never gets a bar, even when bars are on.
                if (panelBars && headline.Length > 0)
                {
                    ReportRow panelRow = new ReportRow();
                    panelRow.IsPanelHeader = true;
                    panelRow.Cells = new string[] { headline.ToUpperInvariant() };
                    c.Rows.Add(panelRow);
                }

                // currentGroup is declared inside the panel loop, so each panel starts without a
                // group and repeats its first group header.
                List<ReportResult> inPanel = SectionOrder(byPanel[bar]);
                string currentGroup = "";
                for (int i = 0; i < inPanel.Count; i++)
                {
                    ReportResult r = inPanel[i];

                    // A header is inserted only when the squashed group differs case-insensitively
                    // from the last one. Ungrouped rows leave currentGroup unchanged.
                    if (Squash(r.Group).Length > 0 &&
                        !string.Equals(Squash(r.Group), currentGroup, StringComparison.OrdinalIgnoreCase))
                    {
                        currentGroup = Squash(r.Group);
                        ReportRow group = new ReportRow();
                        group.IsGroupHeader = true;
                        group.Cells = new string[] { currentGroup.ToUpperInvariant() };
                        c.Rows.Add(group);
                    }

                    List<string> cells = new List<string>();
                    cells.Add(r.TestName);
                    cells.Add(r.Result);
                    cells.Add(r.Unit);
                    if (settings.ShowReferenceRange) cells.Add(r.ReferenceRange);
                    if (settings.ShowMethod) cells.Add(r.Method);

                    ReportRow row = new ReportRow();
                    row.Cells = cells.ToArray();
                    row.Flag = r.Flag;
                    // Index 1 is the RESULT cell. Any flag other than None prints the value in
                    // bold.
                    if (r.Flag != ResultFlag.None) row.BoldCells.Add(1);   // bold the value

                    // Per-test remarks and the report remarks below are both controlled by
                    // ShowRemarks.
                    if (settings.ShowRemarks && r.Remarks.Trim().Length > 0)
                        row.Notes.Add(r.Remarks.Trim());

                    c.Rows.Add(row);
                }
            }

            c.Remarks = settings.ShowRemarks ? report.Remarks.Trim() : "";

            //  signature
            if (settings.ShowSignature || profile.PathologistName.Trim().Length > 0)
            {
                SignatureBlock block = new SignatureBlock();
                if (settings.ShowSignature) block.Image = LoadImage(profile.SignaturePath);
                block.Name = profile.PathologistName.Trim();
                block.Qualification = profile.PathologistQualification.Trim();
                block.RegNo = profile.PathologistRegNo.Trim();
                block.Caption = "SIGNATORY";
                c.Signature = block;
            }

            // Every "{date}" in the footer becomes the report date, formatted like the date rows.
            c.FooterText = profile.Footer.Trim().Replace("{date}", Fmt.Date(report.ReportDate, settings.DateFormat));
            c.Disclaimer = profile.Disclaimer.Trim();

            return c;
        }

        //  ----------------------------------------------------------------

        /// <summary>
        /// Sort the results inside one panel so it prints Physical, then
        /// Chemical, then Microscopic, then any other group, then the
        /// ungrouped tests; within a section by test id.
        /// A panel with no groups at all keeps its order.
        /// </summary>
        private static List<ReportResult> SectionOrder(List<ReportResult> rows)
        {
            bool any = false;
            for (int i = 0; i < rows.Count; i++)
                if (Squash(rows[i].Group).Length > 0) { any = true; break; }
            // With no group anywhere, the caller gets the same list instance back, still in
            // ReportOrder.
            if (!any) return rows;

            List<ReportResult> sorted = new List<ReportResult>(rows);
            sorted.Sort(delegate(ReportResult a, ReportResult b)
            {
                // Rank comes first and TestId breaks ties, so ReportOrder no longer applies inside
                // a grouped panel.
                int byGroup = SectionRank(a).CompareTo(SectionRank(b));
                if (byGroup != 0) return byGroup;
                return a.TestId.CompareTo(b.TestId);
            });
            return sorted;
        }

        private static int SectionRank(ReportResult row)
        {
            // For example, " microscopic " ranks 2, "Culture" ranks 3 and a blank group ranks 90.
            string g = Squash(row.Group).ToUpperInvariant();
            if (g == "PHYSICAL") return 0;
            if (g == "CHEMICAL") return 1;
            if (g == "MICROSCOPIC") return 2;
            if (g.Length == 0) return 90;
            return 3;     // a custom group: after the three, before the ungrouped
        }

        //  ----------------------------------------------------------------

        private static string Squash(string text)
        {
            string s = (text ?? "").Trim();
            while (s.IndexOf("  ") >= 0) s = s.Replace("  ", " ");
            return s;
        }

        /// <summary>
        /// Currently identical to Squash.
        /// </summary>
        private static string Tidy(string text) { return Squash(text); }

        private static string Join(string glue, string a, string b)
        {
            string x = (a ?? "").Trim();
            string y = (b ?? "").Trim();
            // Null parts count as empty, and the glue is used only when both trimmed parts have
            // text.
            if (x.Length > 0 && y.Length > 0) return x + glue + y;
            return x + y;
        }

        //  ----------------------------------------------------------------

        public static Image DefaultLogo()
        {
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                string[] names = asm.GetManifestResourceNames();
                for (int i = 0; i < names.Length; i++)
                {
                    // The first manifest resource whose name contains "logo" in any case is used.
                    if (names[i].IndexOf("logo", StringComparison.OrdinalIgnoreCase) < 0) continue;

                    using (System.IO.Stream s = asm.GetManifestResourceStream(names[i]))
                    {
                        if (s == null) continue;
                        // The copy is a Bitmap independent of the resource stream, so the stream
                        // can be disposed. An exception from any candidate ends the whole search
                        // with null.
                        using (Image png = Image.FromStream(s)) return new Bitmap(png);
                    }
                }
            }
            catch (Exception) { }
            return null;
        }

        public static Image LoadImage(string path)
        {
            try
            {
                // A missing path, an unreadable file or an invalid image all give null, never an
                // exception.
                if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path)) return null;

                // Copying into a new Bitmap lets the file stream close once the method returns.
                using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                using (Image img = Image.FromStream(fs))
                    return new Bitmap(img);
            }
            catch (Exception) { return null; }
        }
    }
}
