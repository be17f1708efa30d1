/*
 * Keeps the whole Book in one tab-separated UTF-8 text file, reads it back, and makes dated copies
 * of it. Save writes one tagged line per record through Row and Escape. LoadFrom splits each line
 * on tabs and passes it to Read, whose S, I, N, B and D readers turn a missing or malformed field
 * into empty, zero, false or DateTime.MinValue. PM and RS lines are written straight after their
 * owner line because Read attaches them to an owner it has already read. Load, DailyBackup,
 * BackupNow and Restore all work through the file at FilePath, and each Save keeps the previous
 * version beside it as a .bak copy.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace DorlaNor
{
    /// <summary>
    /// Keeps the whole laboratory in one file of plain text, one line for each item.
    /// </summary>
    public class Store
    {
        public const string FileName = "dorlanor.dat";
        /// <summary>
        /// The folder that holds the data file, and the default backup folder when the settings
        /// name none.
        /// </summary>
        public string Folder;

        public Store(string folder)
        {
            Folder = folder;
            // The folder is created here so that Save can write its .tmp file beside FilePath
            // without checking first.
            if (!Directory.Exists(Folder)) Directory.CreateDirectory(Folder);
        }

        /// <summary>The full path of the file this desk keeps.</summary>
        public string FilePath
        {
            get { return Path.Combine(Folder, FileName); }
        }

        /// <summary>
        /// Opens the file that keeps the desk, and puts the copy kept by the last save there
        /// when that file has gone astray.
        /// </summary>
        public Book Load()
        {
            // The .bak copy is the file as it stood before the last save. If copying it fails, the
            // book is read from the .bak copy itself, so it is never taken for an empty one.
            if (!File.Exists(FilePath) && File.Exists(FilePath + ".bak"))
            {
                try { File.Copy(FilePath + ".bak", FilePath, true); }
                catch (Exception) { return LoadFrom(FilePath + ".bak"); }
            }
            // With neither the file nor a .bak present, as on a first run, an empty Book is
            // returned.
            if (!File.Exists(FilePath)) return new Book();
            return LoadFrom(FilePath);
        }

        /// <summary>Reads a book from any file, for instance one chosen to restore.</summary>
        public Book LoadFrom(string path)
        {
            Book book = new Book();
            if (!File.Exists(path)) return book;

            // ReadAllLines ends a line at LF as well as at CR LF, so Escape must keep raw CR and
            // LF out of every field.
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                // This skips blank lines and the "# " header that Save writes at the top of the
                // file.
                if (raw.Length == 0 || raw[0] == '#') continue;
                string[] f = raw.Split('\t');
                // A line holding only a tag carries no values and is skipped.
                if (f.Length < 2) continue;
                try
                {
                    // f[0] is the tag, so every reader in Read counts field 1 as the first value.
                    // A tag that matches no case is ignored.
                    Read(book, f[0], f);
                }
                catch (Exception)
                {
                    // A line that will not read is left out and the rest is kept.
                }
            }
            return book;
        }

        /// <summary>
        /// Each field is read by its position, so the index used for a field here must match its
        /// place in the argument list of the Row call for the same tag in Save.
        /// </summary>
        private static void Read(Book book, string tag, string[] f)
        {
            switch (tag)
            {
                case "LP": // the laboratory
                    LabProfile lp = book.Profile;
                    lp.Name = S(f, 1); lp.Address = S(f, 2); lp.City = S(f, 3); lp.State = S(f, 4);
                    lp.Pin = S(f, 5); lp.Country = S(f, 6); lp.Mobile = S(f, 7); lp.Telephone = S(f, 8);
                    lp.Email = S(f, 9); lp.Website = S(f, 10); lp.TaxNumber = S(f, 11); lp.RegNo = S(f, 12);
                    lp.Licence = S(f, 13); lp.Nabl = S(f, 14); lp.OwnerName = S(f, 15); lp.OwnerDegree = S(f, 16);
                    lp.PathologistName = S(f, 17); lp.PathologistQualification = S(f, 18);
                    lp.PathologistRegNo = S(f, 19); lp.LogoPath = S(f, 20); lp.SignaturePath = S(f, 21);
                    lp.Footer = S(f, 22); lp.Disclaimer = S(f, 23); lp.Slogan = S(f, 24);
                    break;
                case "ST": // settings
                    Settings st = book.Settings;
                    st.ShowLogo = B(f, 1); st.ShowSignature = B(f, 2); st.ShowReferenceRange = B(f, 3);
                    st.ShowMethod = B(f, 4); st.ShowRemarks = B(f, 5); st.DateFormat = S(f, 6);
                    st.BackupFolder = S(f, 7); st.LastAutoBackup = S(f, 8); st.FirstRunDone = B(f, 9);
                    // Fields 10 and 11 are read only when present, so a shorter ST line leaves
                    // PrinterName and PrintTopSpace as the Settings object already holds them.
                    if (f.Length > 10) st.PrinterName = S(f, 10);
                    // The value is clamped to 0..120, so 250 reads as 120 and -5 reads as 0.
                    if (f.Length > 11) st.PrintTopSpace = Math.Max(0, Math.Min(120, I(f, 11)));
                    // An ST line with no field 12 turns WhatsAppAutoSend on, whereas a missing
                    // flag read through B would be false.
                    st.WhatsAppAutoSend = f.Length > 12 ? B(f, 12) : true;
                    break;
                case "CT":
                    TestCategory ct = new TestCategory();
                    ct.Id = I(f, 1); ct.Name = S(f, 2); ct.SortOrder = I(f, 3);
                    book.Categories.Add(ct);
                    break;
                case "DR":
                    Doctor dr = new Doctor();
                    dr.Id = I(f, 1); dr.Code = S(f, 2); dr.Name = S(f, 3); dr.Qualification = S(f, 4);
                    dr.Specialization = S(f, 5); dr.RegNo = S(f, 6); dr.Clinic = S(f, 7);
                    dr.Mobile = S(f, 8); dr.Address = S(f, 9); dr.Notes = S(f, 10);
                    dr.CreatedAt = D(f, 11);
                    book.Doctors.Add(dr);
                    break;
                case "PT":
                    Patient pt = new Patient();
                    pt.Id = I(f, 1); pt.Code = S(f, 2); pt.Name = S(f, 3); pt.Age = I(f, 4);
                    // The stored number is cast straight to Gender, and a missing or unreadable
                    // field gives the enum's 0 value.
                    pt.DateOfBirth = S(f, 5); pt.Gender = (Gender)I(f, 6); pt.Mobile = S(f, 7);
                    pt.Email = S(f, 8); pt.Address = S(f, 9); pt.DoctorId = I(f, 10);
                    pt.Notes = S(f, 11); pt.CreatedAt = D(f, 12);
                    book.Patients.Add(pt);
                    break;
                case "TS":
                    LabTest ts = new LabTest();
                    ts.Id = I(f, 1); ts.Code = S(f, 2); ts.Name = S(f, 3); ts.ShortName = S(f, 4);
                    ts.CategoryId = I(f, 5); ts.Unit = S(f, 6); ts.ReferenceRange = S(f, 7);
                    ts.MaleRange = S(f, 8); ts.FemaleRange = S(f, 9); ts.ChildRange = S(f, 10);
                    ts.Low = N(f, 11); ts.High = N(f, 12); ts.HasLow = B(f, 13); ts.HasHigh = B(f, 14);
                    ts.Decimals = I(f, 15); ts.Method = S(f, 16); ts.SampleType = S(f, 17);
                    ts.ReportOrder = I(f, 18); ts.DefaultRemarks = S(f, 19); ts.Active = B(f, 20);
                    ts.CreatedAt = D(f, 21); ts.Group = S(f, 22);
                    book.Tests.Add(ts);
                    break;
                case "PF":
                    TestProfile profile = new TestProfile();
                    profile.Id = I(f, 1); profile.Name = S(f, 2); profile.PrintName = S(f, 3);
                    profile.CategoryId = I(f, 4); profile.SampleType = S(f, 5); profile.Notes = S(f, 6);
                    profile.ReportOrder = I(f, 7); profile.Active = B(f, 8); profile.Bundled = B(f, 9);
                    profile.CreatedAt = D(f, 10);
                    book.Profiles.Add(profile);
                    break;
                case "PM": // a test that belongs to a profile
                {
                    int profileId = I(f, 1);
                    // The owning profile must already be in the book. Save makes sure of this by
                    // writing each profile's PM lines right after its PF line. A PM line whose
                    // profile id is not found is dropped.
                    TestProfile owner = book.ProfileOf(profileId);
                    if (owner == null) break;
                    ProfileMember member = new ProfileMember();
                    member.TestId = I(f, 2);
                    member.Position = I(f, 3);
                    owner.Members.Add(member);
                    break;
                }
                case "RP":
                    Report report = new Report();
                    report.Id = I(f, 1); report.Number = S(f, 2); report.PatientId = I(f, 3);
                    report.DoctorId = I(f, 4); report.PatientName = S(f, 5); report.PatientCode = S(f, 6);
                    report.PatientAge = I(f, 7); report.PatientGender = (Gender)I(f, 8);
                    report.PatientMobile = S(f, 9); report.DoctorName = S(f, 10);
                    report.DoctorQualification = S(f, 11); report.DoctorRegNo = S(f, 12);
                    report.CollectionDate = D(f, 13); report.ReportDate = D(f, 14);
                    report.Status = (ReportStatus)I(f, 15); report.Remarks = S(f, 16);
                    report.DuplicatedFrom = S(f, 17); report.CreatedAt = D(f, 18);
                    report.UpdatedAt = D(f, 19);
                    book.Reports.Add(report);
                    break;
                case "RS":
                {
                    int reportId = I(f, 1);
                    // As with PM, the report must already be in the book. Save writes RS lines
                    // directly after their RP line, and any orphan RS line is dropped.
                    Report owner = book.ReportOf(reportId);
                    if (owner == null) break;
                    ReportResult row = new ReportResult();
                    row.TestId = I(f, 2); row.TestName = S(f, 3); row.ShortName = S(f, 4);
                    row.CategoryName = S(f, 5); row.ProfileName = S(f, 6); row.Result = S(f, 7);
                    row.Unit = S(f, 8); row.ReferenceRange = S(f, 9); row.Method = S(f, 10);
                    row.Remarks = S(f, 11); row.Flag = (ResultFlag)I(f, 12); row.ReportOrder = I(f, 13);
                    row.Group = S(f, 14);
                    owner.Results.Add(row);
                    break;
                }
            }
        }

        // ------------------------------------------------------------------
        // Reading one value out of a line.

        private static string S(string[] f, int index)
        {
            // A missing trailing field reads as an empty string, so an older, shorter line still
            // loads.
            return index < f.Length ? Unescape(f[index]) : "";
        }

        private static int I(string[] f, int index)
        {
            int value;
            // A missing or non-numeric field gives 0. The invariant culture keeps "-12" readable
            // whatever the machine's regional settings are.
            return index < f.Length && int.TryParse(f[index], NumberStyles.Integer,
                CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static double N(string[] f, int index)
        {
            double value;
            // The invariant culture means "3.5" reads as three and a half even on a machine that
            // uses a comma as its decimal separator.
            return index < f.Length && double.TryParse(f[index], NumberStyles.Float,
                CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static bool B(string[] f, int index)
        {
            // Only the exact text "1" counts as true, so "0", "true" and a missing field are all
            // false.
            return index < f.Length && f[index] == "1";
        }

        private static DateTime D(string[] f, int index)
        {
            DateTime value;
            // The format matches the one T writes. The empty string T writes for an unset date
            // fails to parse and comes back as DateTime.MinValue.
            return index < f.Length && DateTime.TryParseExact(f[index], "yyyy-MM-dd HH:mm:ss",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : DateTime.MinValue;
        }

        // ------------------------------------------------------------------
        // Saving the whole book.

        public void Save(Book book)
        {
            // The builder starts with 64 KiB of room and grows as the book needs.
            StringBuilder text = new StringBuilder(64 * 1024);
            // Every header line starts with "# " so that LoadFrom skips it.
            for (int i = 0; i < Head.Length; i++) text.Append("# ").Append(Head[i]).Append("\r\n");

            LabProfile lp = book.Profile;
            // The order of these arguments fixes each field's index. A new field belongs at the
            // end here and in Read, so that older, shorter lines still load with the default.
            Row(text, "LP", lp.Name, lp.Address, lp.City, lp.State, lp.Pin, lp.Country, lp.Mobile,
                lp.Telephone, lp.Email, lp.Website, lp.TaxNumber, lp.RegNo, lp.Licence, lp.Nabl,
                lp.OwnerName, lp.OwnerDegree, lp.PathologistName, lp.PathologistQualification,
                lp.PathologistRegNo, lp.LogoPath, lp.SignaturePath, lp.Footer, lp.Disclaimer, lp.Slogan);

            Settings st = book.Settings;
            // The order here matches the ST indices in Read, including the optional fields 10 to
            // 12 at the end.
            Row(text, "ST", Bit(st.ShowLogo), Bit(st.ShowSignature), Bit(st.ShowReferenceRange),
                Bit(st.ShowMethod), Bit(st.ShowRemarks), st.DateFormat, st.BackupFolder,
                st.LastAutoBackup, Bit(st.FirstRunDone), st.PrinterName,
                st.PrintTopSpace.ToString(CultureInfo.InvariantCulture), Bit(st.WhatsAppAutoSend));

            for (int i = 0; i < book.Categories.Count; i++)
            {
                TestCategory c = book.Categories[i];
                Row(text, "CT", I(c.Id), c.Name, I(c.SortOrder));
            }

            for (int i = 0; i < book.Doctors.Count; i++)
            {
                Doctor d = book.Doctors[i];
                Row(text, "DR", I(d.Id), d.Code, d.Name, d.Qualification, d.Specialization,
                    d.RegNo, d.Clinic, d.Mobile, d.Address, d.Notes, T(d.CreatedAt));
            }

            for (int i = 0; i < book.Patients.Count; i++)
            {
                Patient p = book.Patients[i];
                Row(text, "PT", I(p.Id), p.Code, p.Name, I(p.Age), p.DateOfBirth, I((int)p.Gender),
                    p.Mobile, p.Email, p.Address, I(p.DoctorId), p.Notes, T(p.CreatedAt));
            }

            for (int i = 0; i < book.Tests.Count; i++)
            {
                LabTest t = book.Tests[i];
                Row(text, "TS", I(t.Id), t.Code, t.Name, t.ShortName, I(t.CategoryId), t.Unit,
                    t.ReferenceRange, t.MaleRange, t.FemaleRange, t.ChildRange, N(t.Low), N(t.High),
                    Bit(t.HasLow), Bit(t.HasHigh), I(t.Decimals), t.Method, t.SampleType,
                    I(t.ReportOrder), t.DefaultRemarks, Bit(t.Active), T(t.CreatedAt), t.Group);
            }

            for (int i = 0; i < book.Profiles.Count; i++)
            {
                TestProfile profile = book.Profiles[i];
                Row(text, "PF", I(profile.Id), profile.Name, profile.PrintName, I(profile.CategoryId),
                    profile.SampleType, profile.Notes, I(profile.ReportOrder), Bit(profile.Active),
                    Bit(profile.Bundled), T(profile.CreatedAt));
                // Each member is written right after its profile, which is the order the PM case
                // in Read relies on.
                for (int j = 0; j < profile.Members.Count; j++)
                    Row(text, "PM", I(profile.Id), I(profile.Members[j].TestId), I(profile.Members[j].Position));
            }

            for (int i = 0; i < book.Reports.Count; i++)
            {
                Report r = book.Reports[i];
                Row(text, "RP", I(r.Id), r.Number, I(r.PatientId), I(r.DoctorId), r.PatientName,
                    r.PatientCode, I(r.PatientAge), I((int)r.PatientGender), r.PatientMobile,
                    r.DoctorName, r.DoctorQualification, r.DoctorRegNo, T(r.CollectionDate),
                    T(r.ReportDate), I((int)r.Status), r.Remarks, r.DuplicatedFrom, T(r.CreatedAt),
                    T(r.UpdatedAt));
                // Each result follows its report line for the same reason that PM lines follow
                // their profile.
                for (int j = 0; j < r.Results.Count; j++)
                {
                    ReportResult x = r.Results[j];
                    Row(text, "RS", I(r.Id), I(x.TestId), x.TestName, x.ShortName, x.CategoryName,
                        x.ProfileName, x.Result, x.Unit, x.ReferenceRange, x.Method, x.Remarks,
                        I((int)x.Flag), I(x.ReportOrder), x.Group);
                }
            }

            // Write it beside itself and only then put it in place, so a mains cut between
            // the two leaves either the old file or the new one and never neither.
            string temp = FilePath + ".tmp";
            // The text is written without a byte order mark.
            File.WriteAllText(temp, text.ToString(), new UTF8Encoding(false));
            if (File.Exists(FilePath))
            {
                string kept = FilePath + ".bak";
                // Any older .bak is deleted first. File.Replace then moves the current file to
                // .bak and puts the .tmp file in its place.
                if (File.Exists(kept)) File.Delete(kept);
                File.Replace(temp, FilePath, kept);
            }
            else
            {
                // On the first save there is nothing to replace, so the temporary file is simply
                // renamed.
                File.Move(temp, FilePath);
            }
        }

        /// <summary>
        /// These lines are written as "# " comments above the records, and LoadFrom never reads
        /// them back.
        /// </summary>
        private static readonly string[] Head = new string[]
        {
            "DorlaNor",
            "data file",
            "version 1",
            "One line per record, tab separated. Keep a copy of this file to keep the laboratory safe."
        };

        /// <summary>
        /// Writes the tag, then a tab and the escaped value for each field, and ends the line with
        /// CR LF, so a null field becomes an empty column.
        /// </summary>
        private static void Row(StringBuilder text, string tag, params string[] fields)
        {
            text.Append(tag);
            for (int i = 0; i < fields.Length; i++) text.Append('\t').Append(Escape(fields[i]));
            text.Append("\r\n");
        }

        private static string I(int value) { return value.ToString(CultureInfo.InvariantCulture); }
        /// <summary>
        /// Writes up to four decimals and drops trailing zeros. For example, 3.14159 becomes
        /// "3.1416", 5.0 becomes "5" and 0.00001 becomes "0".
        /// </summary>
        private static string N(double value) { return value.ToString("0.####", CultureInfo.InvariantCulture); }
        /// <summary>
        /// These are the only two values that B reads back, and only "1" counts as true.
        /// </summary>
        private static string Bit(bool value) { return value ? "1" : "0"; }

        private static string T(DateTime value)
        {
            // MinValue and years before 1900 are written as an empty field, which D reads back as
            // MinValue.
            if (value == DateTime.MinValue || value.Year < 1900) return "";
            return value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Backslash is doubled before anything else, tab becomes \t and LF becomes \n, while CR is
        /// dropped, so "a&lt;TAB&gt;b" is stored as "a\tb" and CR LF becomes \n. Null and empty
        /// both give "".
        /// </summary>
        public static string Escape(string value)
        {
            if (string.IsNullOrEmpty(value)) return "";
            StringBuilder text = new StringBuilder(value.Length + 8);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\\') text.Append("\\\\");
                else if (c == '\t') text.Append("\\t");
                else if (c == '\n') text.Append("\\n");
                else if (c == '\r') { }
                else text.Append(c);
            }
            return text.ToString();
        }

        public static string Unescape(string value)
        {
            // Text without a backslash is returned as it stands, and null becomes "".
            if (string.IsNullOrEmpty(value) || value.IndexOf('\\') < 0) return value ?? "";
            StringBuilder text = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                // Only \t, \n and \\ are decoded. Any other backslash, including a lone one at the
                // end, is kept as written.
                if (c == '\\' && i + 1 < value.Length)
                {
                    char next = value[i + 1];
                    if (next == 't') { text.Append('\t'); i++; continue; }
                    if (next == 'n') { text.Append('\n'); i++; continue; }
                    if (next == '\\') { text.Append('\\'); i++; continue; }
                }
                text.Append(c);
            }
            return text.ToString();
        }

        /// <summary>Where the laboratory keeps its dated copies.</summary>
        public string BackupRoot(Book book)
        {
            // A blank BackupFolder setting falls back to a "backup" folder inside Folder.
            string chosen = book.Settings.BackupFolder.Trim();
            return chosen.Length > 0 ? chosen : Path.Combine(Folder, "backup");
        }

        /// <summary>Writes one copy of the day, if today has not had one yet.</summary>
        public string DailyBackup(Book book)
        {
            string root = BackupRoot(book);
            if (!Directory.Exists(root)) Directory.CreateDirectory(root);

            // The day is formatted with the invariant culture, so the file name looks the same
            // whatever the regional settings are.
            string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            string path = Path.Combine(root, "lab-" + today + ".dat");
            // Only the first call of a day writes a copy. It saves the book first, so the copy
            // holds the current state rather than the last save.
            if (!File.Exists(path))
            {
                Save(book);
                // With overwrite off, the day's copy is never replaced once written.
                File.Copy(FilePath, path, false);
            }

            // The time is set after Save, so it is held in memory and reaches the disk only at the
            // next Save. It is updated even when the day's copy already existed.
            book.Settings.LastAutoBackup = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // Copies made by BackupNow also match lab-*.dat, so they count toward these 30.
            Trim(root, 30);
            return path;
        }

        /// <summary>Keeps the newest copies, as many as asked, and forgets the rest.</summary>
        private static void Trim(string folder, int keep)
        {
            // A failure while listing or deleting is swallowed, so the backup that has just been
            // made is still reported as done.
            try
            {
                string[] files = Directory.GetFiles(folder, "lab-*.dat");
                if (files.Length <= keep) return;
                // The names start with a year-month-day stamp, so a name sort is oldest first. On
                // the same day, the daily "lab-<day>.dat" sorts before that day's timed copies
                // because '.' sorts before '_'.
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                // With 33 files and keep 30, the loop deletes the three files that sort first.
                for (int i = 0; i < files.Length - keep; i++) File.Delete(files[i]);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>A copy at this moment, in the backup folder.</summary>
        public string BackupNow(Book book)
        {
            string root = BackupRoot(book);
            if (!Directory.Exists(root)) Directory.CreateDirectory(root);
            Save(book);
            // The time down to the second makes each manual copy a separate file, and overwrite
            // lets a second call within the same second replace it.
            string path = Path.Combine(root, "lab-" + DateTime.Now.ToString("yyyy-MM-dd_HHmmss", CultureInfo.InvariantCulture) + ".dat");
            File.Copy(FilePath, path, true);
            return path;
        }

        /// <summary>Puts a copy back in place of what is on the desk.</summary>
        public Book Restore(string path)
        {
            // A missing file is reported here, because LoadFrom would quietly return an empty book
            // for it.
            if (!File.Exists(path)) throw new FileNotFoundException("That file is not there any more.", path);
            Book book = LoadFrom(path);
            // A book with no categories, tests, reports or patients is refused, so a file of
            // another kind cannot replace the current one. Only these four lists are checked.
            if (book.Categories.Count == 0 && book.Tests.Count == 0 && book.Reports.Count == 0 && book.Patients.Count == 0)
                throw new InvalidOperationException("That file does not hold a DorlaNor book.");
            // Save writes the restored book over the current file, and the file that stood there
            // before moves to .bak.
            Save(book);
            return book;
        }
    }
}
