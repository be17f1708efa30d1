namespace DorlaNor {
    /// <summary>
    /// Brings the bundled test catalogue into the book while it has no tests or
    /// profiles, so a new install is not empty.
    /// </summary>
    public static class Library {
        /// <summary>
        /// Each part is checked on its own. Tests come first so that profile members can be found
        /// by name. The letterhead runs on every call but fills only blank fields.
        /// </summary>
        public static void Seed(Lab lab) {
            if (lab.Book.Tests.Count == 0) { int skipped; lab.ImportLibraryTests(out skipped); }
            if (lab.Book.Profiles.Count == 0) { int added, toppedUp; lab.ImportLibraryProfiles(out added, out toppedUp); }
            SeedLetterhead(lab);
        }

        /// <summary>A slogan, footer and disclaimer for the letterhead, each filled in only if it is empty.</summary>
        static void SeedLetterhead(Lab lab) {
            // Slogan, Footer and Disclaimer are trimmed without a null test, so they must not be
            // null.
            LabProfile profile = lab.Book.Profile;
            if (profile.Slogan.Trim().Length == 0) profile.Slogan = "Accuracy  •  Care  •  Trust";
            if (profile.Footer.Trim().Length == 0) profile.Footer = "Report generated on {date}";
            if (profile.Disclaimer.Trim().Length == 0)
                profile.Disclaimer = "Results are for the referring doctor's interpretation. Please correlate clinically.";
        }
    }
}
