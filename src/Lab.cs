/*
 * Lab wraps an in-memory Book and the Store that persists it, and runs every lab operation on the
 * Book's lists: patients, doctors, tests, categories, profiles and reports. Most operations check
 * their input first and return "" on success or a message for the user, and only then change the
 * Book and call Save, so a refused request leaves nothing written. Ids are one more than the
 * largest in their list, and codes and report numbers are one more than the highest number found
 * after their prefix. Reports copy patient, doctor and test details at creation, so later edits to
 * those records do not reach them. ApplyLines changes a report without saving, so its caller must
 * save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DorlaNor {
    public class Lab {
        /// <summary>
        /// Every query and change here reads or edits this Book's lists directly, so changes made
        /// elsewhere to the same Book are seen at once.
        /// </summary>
        public Book Book;
        public Store Store;

        public Lab(Book book, Store store) { Book = book; Store = store; }

        /// <summary>
        /// Writes the whole Book through Store. The mutating methods below call this as their last
        /// step, after their checks pass.
        /// </summary>
        public void Save() { Store.Save(Book); }

        // ---------------------------------------------------------------- codes

        string NextCode(string prefix, List<string> usedCodes) {
            // Finds the highest integer after the prefix among codes that start with it, ignoring
            // case, and returns one more, padded to four digits. Example: with prefix P, the codes
            // P0007, p0012, X0099 and PABC give a max of 12, so the result is P0013. An empty list
            // gives P0001, and past 9999 the padding just widens, to P10000.
            int max = 0;
            for (int i = 0; i < usedCodes.Count; i++) {
                // Null codes become empty, so StartsWith never runs on null.
                string c = usedCodes[i] ?? "";
                if (!c.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) continue;
                int n;
                // A suffix that is not an integer is skipped. A negative one such as P-5 parses
                // but never beats the starting max of 0.
                if (int.TryParse(c.Substring(prefix.Length), NumberStyles.Integer,
                    CultureInfo.InvariantCulture, out n) && n > max) max = n;
            }
            return prefix + (max + 1).ToString("0000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each code helper collects every existing code in its list, hand-typed ones included, so
        /// a manual P0050 makes the next generated code P0051.
        /// </summary>
        public string NextPatientCode() {
            List<string> used = new List<string>();
            for (int i = 0; i < Book.Patients.Count; i++) used.Add(Book.Patients[i].Code);
            return NextCode("P", used);
        }

        public string NextDoctorCode() {
            List<string> used = new List<string>();
            for (int i = 0; i < Book.Doctors.Count; i++) used.Add(Book.Doctors[i].Code);
            return NextCode("D", used);
        }

        public string NextTestCode() {
            List<string> used = new List<string>();
            for (int i = 0; i < Book.Tests.Count; i++) used.Add(Book.Tests[i].Code);
            return NextCode("T", used);
        }

        /// <summary>
        /// Numbering restarts for each report date and ignores the time of day. If two reports on
        /// that date already end in -0001 and -0002, the next ends in -0003. The first report on a
        /// new date gets -0001.
        /// </summary>
        public string NextReportNumber(DateTime date) {
            // Invariant culture keeps the date digits and separators the same whatever the
            // machine's locale.
            string prefix = "LR-" + date.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "-";
            int max = 0;
            for (int i = 0; i < Book.Reports.Count; i++) {
                string n = Book.Reports[i].Number ?? "";
                if (!n.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) continue;
                int x;
                if (int.TryParse(n.Substring(prefix.Length), NumberStyles.Integer,
                    CultureInfo.InvariantCulture, out x) && x > max) max = x;
            }
            return prefix + (max + 1).ToString("0000", CultureInfo.InvariantCulture);
        }

        // ---------------------------------------------------------------- lookups

        public TestCategory EnsureCategory(string name) {
            // Returns null for a blank name. Otherwise it returns the first category whose name
            // equals the trimmed input, ignoring case, or else appends a new one. It does not
            // save; the callers here save afterwards.
            string clean = (name ?? "").Trim();
            if (clean.Length == 0) return null;
            for (int i = 0; i < Book.Categories.Count; i++) {
                if (string.Equals(Book.Categories[i].Name, clean, StringComparison.OrdinalIgnoreCase))
                    return Book.Categories[i];
            }
            TestCategory c = new TestCategory();
            c.Id = NextCategoryId();
            c.Name = clean;
            // With 3 categories in the list, the new one gets sort order 4.
            c.SortOrder = Book.Categories.Count + 1;
            Book.Categories.Add(c);
            return c;
        }

        /// <summary>
        /// Each Next...Id returns one more than the largest id in its list, or 1 when the list is
        /// empty. Example: ids 1, 2 and 5 give 6; after 5 is deleted, the next id is 3.
        /// </summary>
        public int NextCategoryId() {
            int max = 0;
            for (int i = 0; i < Book.Categories.Count; i++)
                if (Book.Categories[i].Id > max) max = Book.Categories[i].Id;
            return max + 1;
        }

        public int NextTestId() {
            int max = 0;
            for (int i = 0; i < Book.Tests.Count; i++)
                if (Book.Tests[i].Id > max) max = Book.Tests[i].Id;
            return max + 1;
        }

        public int NextProfileId() {
            int max = 0;
            for (int i = 0; i < Book.Profiles.Count; i++)
                if (Book.Profiles[i].Id > max) max = Book.Profiles[i].Id;
            return max + 1;
        }

        public int NextPatientId() {
            int max = 0;
            for (int i = 0; i < Book.Patients.Count; i++)
                if (Book.Patients[i].Id > max) max = Book.Patients[i].Id;
            return max + 1;
        }

        public int NextDoctorId() {
            int max = 0;
            for (int i = 0; i < Book.Doctors.Count; i++)
                if (Book.Doctors[i].Id > max) max = Book.Doctors[i].Id;
            return max + 1;
        }

        public int NextReportId() {
            int max = 0;
            for (int i = 0; i < Book.Reports.Count; i++)
                if (Book.Reports[i].Id > max) max = Book.Reports[i].Id;
            return max + 1;
        }

        // ---------------------------------------------------------------- patients & doctors

        public string SavePatient(Patient patient) {
            // Mobile and Code are read without a null check, so they must be non-null strings. The
            // name is trimmed on the passed object even when a later check refuses the save.
            if (patient == null) return "There is nothing to save.";
            patient.Name = (patient.Name ?? "").Trim();
            if (patient.Name.Length == 0) return "A patient needs a name.";
            // A non-empty mobile shorter than 6 characters after trimming is refused, and that
            // includes a mobile made only of spaces.
            if (patient.Mobile.Length > 0 && patient.Mobile.Trim().Length < 6)
                return "The mobile number looks too short. Leave it empty if you do not have it.";
            // Id 0 marks a new patient. It gets the next id, a generated code only if none was
            // typed, and the current time if CreatedAt is before 1900, as an unset DateTime (year
            // 1) is.
            if (patient.Id == 0) {
                patient.Id = NextPatientId();
                if (patient.Code.Trim().Length == 0) patient.Code = NextPatientCode();
                if (patient.CreatedAt.Year < 1900) patient.CreatedAt = DateTime.Now;
                Book.Patients.Add(patient);
            } else {
                // A non-zero id missing from the Book is added as it stands. A found one is left
                // alone, so edits persist only if the passed object is the instance already in the
                // list.
                Patient existing = Book.PatientOf(patient.Id);
                if (existing == null) { Book.Patients.Add(patient); }
            }
            Save();
            return "";
        }

        public string SaveDoctor(Doctor doctor) {
            if (doctor == null) return "There is nothing to save.";
            doctor.Name = (doctor.Name ?? "").Trim();
            if (doctor.Name.Length == 0) return "A doctor needs a name.";
            // Unlike SavePatient, there is no mobile check here, and a non-zero id not in the Book
            // is never added.
            if (doctor.Id == 0) {
                doctor.Id = NextDoctorId();
                if (doctor.Code.Trim().Length == 0) doctor.Code = NextDoctorCode();
                if (doctor.CreatedAt.Year < 1900) doctor.CreatedAt = DateTime.Now;
                Book.Doctors.Add(doctor);
            }
            Save();
            return "";
        }

        /// <summary>
        /// Counts reports linked by id; DeletePatient removes exactly these reports.
        /// </summary>
        public int ReportsOfPatient(int patientId) {
            int n = 0;
            for (int i = 0; i < Book.Reports.Count; i++) if (Book.Reports[i].PatientId == patientId) n++;
            return n;
        }

        /// <summary>
        /// Counts reports linked by id; DeleteDoctor unlinks these reports rather than removing
        /// them.
        /// </summary>
        public int ReportsOfDoctor(int doctorId) {
            int n = 0;
            for (int i = 0; i < Book.Reports.Count; i++) if (Book.Reports[i].DoctorId == doctorId) n++;
            return n;
        }

        // ---------------------------------------------------------------- grouping & removal

        public int TestsUsingCategory(int categoryId) {
            int n = 0;
            for (int i = 0; i < Book.Tests.Count; i++) if (Book.Tests[i].CategoryId == categoryId) n++;
            return n;
        }

        /// <summary>
        /// Counts reports, not result lines, because of the break: a report that lists the test
        /// twice counts once.
        /// </summary>
        public int ReportsUsingTest(int testId) {
            int n = 0;
            for (int r = 0; r < Book.Reports.Count; r++) {
                Report report = Book.Reports[r];
                for (int i = 0; i < report.Results.Count; i++) {
                    if (report.Results[i].TestId == testId) { n++; break; }
                }
            }
            return n;
        }

        /// <summary>
        /// Counts profiles, not members; a profile that holds the test twice counts once.
        /// </summary>
        public int ProfilesUsingTest(int testId) {
            int n = 0;
            for (int p = 0; p < Book.Profiles.Count; p++) {
                TestProfile profile = Book.Profiles[p];
                for (int i = 0; i < profile.Members.Count; i++) {
                    if (profile.Members[i].TestId == testId) { n++; break; }
                }
            }
            return n;
        }

        public string DeletePatient(int patientId) {
            Patient p = Book.PatientOf(patientId);
            if (p == null) return "That patient is no longer in the list.";
            // Walks backwards so that RemoveAt does not shift entries still to be visited. Every
            // report of the patient is deleted along with the patient.
            for (int i = Book.Reports.Count - 1; i >= 0; i--)
                if (Book.Reports[i].PatientId == patientId) Book.Reports.RemoveAt(i);
            Book.Patients.Remove(p);
            Save();
            return "";
        }

        public string DeleteDoctor(int doctorId) {
            Doctor d = Book.DoctorOf(doctorId);
            if (d == null) return "That doctor is no longer in the list.";
            // Reports keep the doctor's name as typed; only the link is cut.
            for (int i = 0; i < Book.Reports.Count; i++)
                if (Book.Reports[i].DoctorId == doctorId) Book.Reports[i].DoctorId = 0;
            // Patients referring to this doctor are unlinked the same way. Id 0 is the no-doctor
            // value, as CreateReport also sets when no doctor is picked.
            for (int i = 0; i < Book.Patients.Count; i++)
                if (Book.Patients[i].DoctorId == doctorId) Book.Patients[i].DoctorId = 0;
            Book.Doctors.Remove(d);
            Save();
            return "";
        }

        public string DeleteTest(int testId) {
            LabTest t = Book.TestOf(testId);
            if (t == null) return "That test is no longer in the list.";
            // Any report holding the test refuses the delete, so report results never point at a
            // test that is gone.
            int reports = ReportsUsingTest(testId);
            if (reports > 0) {
                return t.Name + " is on " + reports.ToString(CultureInfo.InvariantCulture) +
                    " report(s). Deactivate it instead, so the old reports still read correctly.";
            }
            // Strips the test from every profile before removing it. The remaining members keep
            // their old Position values, so gaps can appear.
            for (int p = 0; p < Book.Profiles.Count; p++) {
                TestProfile profile = Book.Profiles[p];
                for (int i = profile.Members.Count - 1; i >= 0; i--)
                    if (profile.Members[i].TestId == testId) profile.Members.RemoveAt(i);
            }
            Book.Tests.Remove(t);
            Save();
            return "";
        }

        public string DeleteCategory(int categoryId) {
            TestCategory c = Book.CategoryOf(categoryId);
            if (c == null) return "That category is no longer in the list.";
            // A category is refused while any test uses it; reports are unaffected because they
            // store only the category name as text.
            int used = TestsUsingCategory(categoryId);
            if (used > 0) {
                return c.Name + " still holds " + used.ToString(CultureInfo.InvariantCulture) +
                    " test(s). Move or delete those first.";
            }
            Book.Categories.Remove(c);
            Save();
            return "";
        }

        public string DeleteProfile(int profileId) {
            // No usage check is made, because reports keep the profile name as text rather than a
            // link.
            TestProfile p = Book.ProfileOf(profileId);
            if (p == null) return "That profile is no longer in the list.";
            Book.Profiles.Remove(p);
            Save();
            return "";
        }

        // ---------------------------------------------------------------- profiles

        public string SaveProfile(TestProfile profile, List<int> memberTestIds) {
            if (profile == null) return "There is nothing to save.";
            profile.Name = (profile.Name ?? "").Trim();
            if (profile.Name.Length == 0) return "A profile needs a name.";
            // The name must be unique among the other profiles, ignoring case. Skipping the
            // profile's own id lets a rename change only the casing.
            for (int i = 0; i < Book.Profiles.Count; i++) {
                TestProfile t = Book.Profiles[i];
                if (t.Id == profile.Id) continue;
                if (string.Equals(t.Name, profile.Name, StringComparison.OrdinalIgnoreCase))
                    return "There is already a profile called " + t.Name + ".";
            }
            if (memberTestIds == null || memberTestIds.Count == 0)
                return "Add at least one test to the profile.";

            // Members are rebuilt only after every check passes, so a refused save leaves the old
            // members intact. Positions follow list order from 0, duplicates are kept, and the ids
            // are not checked against Book.Tests.
            profile.Members.Clear();
            for (int i = 0; i < memberTestIds.Count; i++) {
                ProfileMember m = new ProfileMember();
                m.TestId = memberTestIds[i];
                m.Position = i;
                profile.Members.Add(m);
            }
            // As with doctors, a non-zero id not in the Book is not added.
            if (profile.Id == 0) {
                profile.Id = NextProfileId();
                if (profile.CreatedAt.Year < 1900) profile.CreatedAt = DateTime.Now;
                Book.Profiles.Add(profile);
            }
            Save();
            return "";
        }

        /// <summary>
        /// Passing null for the filter imports every catalogue test.
        /// </summary>
        public int ImportLibraryTests(out int skipped) { return ImportLibraryTests(null, out skipped); }
        public int ImportLibraryTests(List<string> only, out int skipped) {
            // Copies each catalogue test whose name is not already a test, comparing trimmed names
            // and ignoring case. A catalogue name listed in only counts only if it matches
            // exactly, including case. The Book is saved once at the end, even when nothing was
            // added.
            int added = 0; skipped = 0;
            for (int i = 0; i < Catalog.Tests.Length; i++) {
                CatalogTest c = Catalog.Tests[i];
                if (only != null && !only.Contains(c.Name)) continue;
                LabTest existing = TestByName(c.Name);
                if (existing != null) { skipped++; continue; }
                LabTest t = new LabTest();
                // Each new test is added before the next pass of the loop, so NextTestId and
                // NextTestCode see it and give consecutive ids and codes.
                t.Id = NextTestId(); t.Code = NextTestCode();
                TestCategory cat = EnsureCategory(c.Category);
                t.CategoryId = cat == null ? 0 : cat.Id;
                t.Name = c.Name; t.ShortName = c.ShortName; t.Unit = c.Unit;
                t.ReferenceRange = c.Reference;
                t.MaleRange = c.MaleRange; t.FemaleRange = c.FemaleRange; t.ChildRange = c.ChildRange;
                t.Low = c.Low; t.High = c.High; t.HasLow = c.HasLow; t.HasHigh = c.HasHigh;
                t.Decimals = c.Decimals; t.Method = c.Method; t.SampleType = c.SampleType;
                // ReportOrder counts from 0 on every call, following catalogue order.
                t.Group = c.Group; t.ReportOrder = added; t.Active = true;
                Book.Tests.Add(t);
                added++;
            }
            Save();
            return added;
        }

        public LabTest TestByName(string name) {
            // Book test names are trimmed and must not be null.
            string want = (name ?? "").Trim();
            for (int i = 0; i < Book.Tests.Count; i++)
                if (string.Equals(Book.Tests[i].Name.Trim(), want, StringComparison.OrdinalIgnoreCase))
                    return Book.Tests[i];
            return null;
        }

        /// <summary>
        /// Adds the bundled profiles that are not already here, and tops up the
        /// existing ones with any bundled test they lack. Nothing is removed.
        /// </summary>
        public void ImportLibraryProfiles(out int added, out int toppedUp) {
            // Profile members are found by test name, and a name with no matching test is skipped
            // without notice. That is why Library.Seed imports the tests before the profiles.
            added = 0; toppedUp = 0;
            for (int i = 0; i < Catalog.Profiles.Length; i++) {
                CatalogProfile lib = Catalog.Profiles[i];
                TestProfile existing = ProfileByName(lib.Name);
                if (existing == null) {
                    TestProfile p = new TestProfile();
                    p.Id = NextProfileId();
                    p.Name = lib.Name; p.PrintName = lib.PrintName;
                    TestCategory cat = EnsureCategory(lib.Category);
                    p.CategoryId = cat == null ? 0 : cat.Id;
                    p.SampleType = lib.SampleType; p.Notes = lib.Notes;
                    // The count before the add makes a new profile's order its 0-based place at
                    // the end of the list.
                    p.ReportOrder = Book.Profiles.Count; p.Active = true;
                    p.Bundled = true;
                    p.CreatedAt = DateTime.Now;
                    for (int j = 0; j < lib.Members.Count; j++) {
                        LabTest t = TestByName(lib.Members[j]);
                        if (t == null) continue;
                        ProfileMember m = new ProfileMember();
                        // The position is the current member count, so members run 0, 1, 2 in
                        // catalogue order with no gaps left by skipped names.
                        m.TestId = t.Id; m.Position = p.Members.Count;
                        p.Members.Add(m);
                    }
                    Book.Profiles.Add(p);
                    added++;
                    continue;
                }
                // An existing profile only gains the bundled tests it lacks, appended at the end.
                // Its name, order and other members are left as they are, and toppedUp counts the
                // profiles that gained at least one test.
                bool grew = false;
                for (int j = 0; j < lib.Members.Count; j++) {
                    LabTest t = TestByName(lib.Members[j]);
                    if (t == null || ProfileHasTest(existing, t.Id)) continue;
                    ProfileMember m = new ProfileMember();
                    m.TestId = t.Id; m.Position = existing.Members.Count;
                    existing.Members.Add(m);
                    grew = true;
                }
                if (grew) toppedUp++;
            }
            Save();
        }

        public bool ProfileHasTest(TestProfile profile, int testId) {
            for (int i = 0; i < profile.Members.Count; i++)
                if (profile.Members[i].TestId == testId) return true;
            return false;
        }

        public TestProfile ProfileByName(string name) {
            string want = (name ?? "").Trim();
            for (int i = 0; i < Book.Profiles.Count; i++)
                if (string.Equals(Book.Profiles[i].Name.Trim(), want, StringComparison.OrdinalIgnoreCase))
                    return Book.Profiles[i];
            return null;
        }

        // ---------------------------------------------------------------- reports

        /// <summary>
        /// Builds a draft report. The name, age and sex are copied onto the report,
        /// so a report printed two years from now is unchanged however the patient
        /// record has changed since.
        /// </summary>
        public string CreateReport(Patient patient, Doctor doctor, string typedDoctor,
            DateTime collection, DateTime reportDate, string remarks, List<OrderLine> lines,
            out Report created) {
            created = null;
            if (patient == null) return "Pick the patient first.";
            // Age and mobile are demanded only for an unsaved patient (id 0) with a name, and
            // Fmt.Digits of the mobile must be at least 10 characters long. The patient is not
            // saved here, so such a report carries PatientId 0.
            if (patient.Id == 0 && patient.Name.Trim().Length > 0) {
                if (patient.Age < 0) return "Age is needed for a new patient.";
                if (Fmt.Digits(patient.Mobile).Length < 10)
                    return "A mobile number is needed for a new patient.";
            }
            if (lines == null || lines.Count == 0) return "Add at least one test to the report.";

            Report report = new Report();
            report.Id = NextReportId();
            // The number comes from the report date, not the collection date.
            report.Number = NextReportNumber(reportDate);

            report.PatientId = patient.Id;
            report.PatientName = patient.Name;
            report.PatientCode = patient.Code;
            report.PatientAge = patient.Age;
            report.PatientGender = patient.Gender;
            report.PatientMobile = patient.Mobile;

            // A doctor picked from the list wins. Otherwise the typed name is stored with no link
            // and a blank qualification and registration number.
            report.DoctorId = doctor == null ? 0 : doctor.Id;
            report.DoctorName = doctor != null ? doctor.Name : (typedDoctor ?? "").Trim();
            report.DoctorQualification = doctor != null ? doctor.Qualification : "";
            report.DoctorRegNo = doctor != null ? doctor.RegNo : "";

            report.CollectionDate = collection;
            report.ReportDate = reportDate;
            report.Remarks = (remarks ?? "").Trim();
            report.Status = ReportStatus.Draft;
            report.CreatedAt = DateTime.Now;
            report.UpdatedAt = DateTime.Now;

            for (int i = 0; i < lines.Count; i++) {
                OrderLine line = lines[i];
                LabTest test = Book.TestOf(line.TestId);
                if (test == null) continue;                  // taken out of the list since
                ReportResult r = new ReportResult();
                r.TestId = test.Id;
                r.TestName = test.Name;
                r.ShortName = test.ShortName;
                r.CategoryName = Book.CategoryNameOf(test.CategoryId);
                r.ProfileName = line.ProfileName ?? "";
                r.Unit = test.Unit;
                // The range text that RangeFor gives for the patient's gender is copied, so later
                // edits in Test Master do not change this report.
                r.ReferenceRange = test.RangeFor(patient.Gender);
                r.Method = test.Method;
                r.Group = test.Group;
                r.Remarks = test.DefaultRemarks;
                string presumed = DefaultResultOf(test);
                if (presumed.Length > 0) r.Result = presumed;
                // Order follows the lines given, after tests that no longer exist have been
                // dropped.
                r.ReportOrder = report.Results.Count;
                report.Results.Add(r);
            }
            // The report is added and saved only if at least one test survives. Otherwise nothing
            // is stored and created stays null.
            if (report.Results.Count == 0)
                return "None of the chosen tests is still in Test Master.";

            Book.Reports.Add(report);
            Save();
            created = report;
            return "";
        }

        /// <summary>
        /// Replaces the test list of a draft with the one given, keeping any result
        /// already typed for a test that stays. Used when a test is added or removed.
        /// </summary>
        public void ApplyLines(Report report, List<OrderLine> lines, Gender gender) {
            // Matches results by TestId, reusing the first one found. A kept result keeps its
            // typed value, flag and range, and its profile name changes only when the line
            // supplies one. Results whose test is not in the lines are dropped. A test id listed
            // twice reuses the same result object in both places.
            if (report == null || lines == null) return;

            List<ReportResult> fresh = new List<ReportResult>();
            for (int i = 0; i < lines.Count; i++) {
                int testId = lines[i].TestId;

                ReportResult existing = null;
                for (int j = 0; j < report.Results.Count; j++)
                    if (report.Results[j].TestId == testId) { existing = report.Results[j]; break; }

                if (existing != null) {
                    if (!string.IsNullOrEmpty(lines[i].ProfileName)) existing.ProfileName = lines[i].ProfileName;
                    fresh.Add(existing);
                    continue;
                }
                LabTest test = Book.TestOf(testId);
                if (test == null) continue;
                ReportResult r = new ReportResult();
                r.TestId = test.Id;
                r.TestName = test.Name;
                r.ShortName = test.ShortName;
                r.CategoryName = Book.CategoryNameOf(test.CategoryId);
                r.ProfileName = lines[i].ProfileName ?? "";
                r.Unit = test.Unit;
                // The range comes from the gender passed in, not from the report's stored
                // PatientGender.
                r.ReferenceRange = test.RangeFor(gender);
                r.Method = test.Method;
                r.Group = test.Group;
                r.Remarks = test.DefaultRemarks;
                string presumed = DefaultResultOf(test);
                if (presumed.Length > 0) r.Result = presumed;
                fresh.Add(r);
            }
            // The report prints in the order given, as a new report does.
            for (int i = 0; i < fresh.Count; i++) fresh[i].ReportOrder = i;
            report.Results = fresh;
        }

        /// <summary>
        /// A result a qualitative test can be said to have by default, judged from
        /// its own reference text. Returns "" when the test has no such convention.
        /// </summary>
        public static string DefaultResultOf(LabTest test) {
            // Only a reference that is exactly Absent after trimming, ignoring case, gives a
            // default; for example, "Absent / Nil" gives "".
            if (test == null) return "";
            string reference = (test.ReferenceRange ?? "").Trim();
            return string.Equals(reference, "Absent", StringComparison.OrdinalIgnoreCase)
                ? "Absent" : "";
        }

        /// <summary>
        /// Writes the results back to the report and decides the flag of each by
        /// comparing the typed value with the test's own limits, so a number the
        /// doctor has typed is never contradicted by a flag that was set weeks ago.
        /// </summary>
        public string SaveResults(Report report, List<string> values, List<string> remarks, bool complete) {
            if (report == null) return "There is no report to save.";
            // Values and remarks match results by position, so they must follow the report's
            // current order. Extra values are ignored, and results past the end of the list keep
            // their old value and flag.
            if (values != null) {
                for (int i = 0; i < report.Results.Count && i < values.Count; i++) {
                    ReportResult r = report.Results[i];
                    string typed = (values[i] ?? "").Trim();
                    r.Result = typed;
                    if (remarks != null && i < remarks.Count) r.Remarks = (remarks[i] ?? "").Trim();

                    // The flag is always recomputed from the typed text. If the test has been
                    // deleted, no limits are passed.
                    LabTest test = Book.TestOf(r.TestId);
                    if (test != null) r.Flag = ResultFlags.Compute(typed, test.Low, test.High, test.HasLow, test.HasHigh);
                    else r.Flag = ResultFlags.Compute(typed, 0, 0, false, false);
                }
            }
            // The values are already written before this check. If nothing is filled in, the
            // message is returned without saving, so those edits stay in memory only.
            if (complete) {
                int filled = report.FilledCount;
                if (filled == 0) return "Nothing has been filled in yet, so there is nothing to issue.";
                report.Status = ReportStatus.Completed;
            }
            report.UpdatedAt = DateTime.Now;
            Save();
            return "";
        }

        public string DeleteReport(int reportId) {
            Report r = Book.ReportOf(reportId);
            if (r == null) return "That report is no longer in the list.";
            Book.Reports.Remove(r);
            Save();
            return "";
        }

        public string DuplicateReport(int reportId, out Report copy) {
            copy = null;
            Report source = Book.ReportOf(reportId);
            if (source == null) return "That report is no longer in the list.";

            // The copy gets a fresh id and a number for today, and today's collection and report
            // dates. The patient and doctor details come from the source report, not from the
            // current records.
            Report c = new Report();
            c.Id = NextReportId();
            c.Number = NextReportNumber(DateTime.Today);
            c.PatientId = source.PatientId; c.DoctorId = source.DoctorId;
            c.PatientName = source.PatientName; c.PatientCode = source.PatientCode;
            c.PatientAge = source.PatientAge; c.PatientGender = source.PatientGender;
            c.PatientMobile = source.PatientMobile;
            c.DoctorName = source.DoctorName; c.DoctorQualification = source.DoctorQualification;
            c.DoctorRegNo = source.DoctorRegNo;
            c.CollectionDate = DateTime.Today;
            c.ReportDate = DateTime.Today;
            c.Status = ReportStatus.Draft;
            c.DuplicatedFrom = source.Number;
            c.CreatedAt = DateTime.Now; c.UpdatedAt = DateTime.Now;
            // Results are copied without their typed value or flag, so the copy starts empty. The
            // report-level remarks are not copied.
            for (int i = 0; i < source.Results.Count; i++) {
                ReportResult r = source.Results[i];
                ReportResult nr = new ReportResult();
                nr.TestId = r.TestId; nr.TestName = r.TestName; nr.ShortName = r.ShortName;
                nr.CategoryName = r.CategoryName; nr.ProfileName = r.ProfileName;
                nr.Unit = r.Unit; nr.ReferenceRange = r.ReferenceRange;
                nr.Method = r.Method; nr.Group = r.Group; nr.Remarks = r.Remarks;
                nr.ReportOrder = r.ReportOrder;
                c.Results.Add(nr);
            }
            Book.Reports.Add(c);
            Save();
            copy = c;
            return "";
        }

        // ---------------------------------------------------------------- order lines used by the screens

        public List<OrderLine> LinesOfProfile(TestProfile profile) {
            // Members are read in list order, not sorted by Position, and tests that no longer
            // exist are skipped. Every line is labelled with the profile's Heading.
            List<OrderLine> lines = new List<OrderLine>();
            if (profile == null) return lines;
            for (int i = 0; i < profile.Members.Count; i++) {
                LabTest t = Book.TestOf(profile.Members[i].TestId);
                if (t == null) continue;
                OrderLine line = new OrderLine();
                line.TestId = t.Id;
                line.ProfileName = profile.Heading;
                lines.Add(line);
            }
            return lines;
        }

        // ---------------------------------------------------------------- counts for the home screen

        public int ReportsOn(DateTime day) {
            int n = 0;
            for (int i = 0; i < Book.Reports.Count; i++)
                if (Book.Reports[i].ReportDate.Date == day.Date) n++;
            return n;
        }

        public int DraftCount() {
            int n = 0;
            for (int i = 0; i < Book.Reports.Count; i++)
                if (Book.Reports[i].IsDraft) n++;
            return n;
        }

        public int ActiveTests() {
            int n = 0;
            for (int i = 0; i < Book.Tests.Count; i++)
                if (Book.Tests[i].Active) n++;
            return n;
        }

        public List<Report> RecentReports(int limit) {
            // Sorts a copy, so the Book's order is untouched; the newest report date comes first.
            // List.Sort is not stable, so reports sharing a date may come out in any order. A
            // negative limit makes RemoveRange throw.
            List<Report> all = new List<Report>(Book.Reports);
            all.Sort(delegate(Report a, Report b) { return b.ReportDate.CompareTo(a.ReportDate); });
            if (all.Count > limit) all.RemoveRange(limit, all.Count - limit);
            return all;
        }
    }

    /// <summary>One test to go on a report, with the profile it came from.</summary>
    public class OrderLine {
        public int TestId;
        /// <summary>
        /// Starts empty, though CreateReport still guards against null.
        /// </summary>
        public string ProfileName = "";
    }
}
