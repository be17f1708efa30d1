/*
 * Holds the laboratory's built-in catalog as static data: a category list, an array of test
 * definitions and an array of profiles that bundle tests together. A profile refers to its tests
 * only by their exact Name strings, so Tests and Profiles are linked by spelling alone, and
 * renaming a test means editing every Members list that carries that name. Both arrays are filled
 * once, by the static constructor, from literals in this file. Nothing is read from outside, so
 * every run gets the same catalog. Each test entry holds one of three kinds of reference data:
 * numeric bounds, sex-specific range text, or a plain-text expected result.
 */
namespace DorlaNor
{
    /// <summary>
    /// Built-in test catalog and profiles.
    /// </summary>
    public static class Catalog
    {
        /// <summary>
        /// The eight test categories, in the same order as the category blocks in Tests. Every
        /// test's Category is one of these strings, spelt exactly, including "Serology &amp;
        /// Immunology" with its ampersand. Profiles use all eight as well; only the health packages
        /// add a ninth value, "Health Packages", which is not in this array. So anything that lists
        /// profiles only under these names will not show the packages. readonly fixes the array
        /// reference only; its slots can still be overwritten, and every reader of Catalog would
        /// see the change.
        /// </summary>
        public static readonly string[] Categories = new string[] {
            "Haematology", "Biochemistry", "Endocrinology", "Vitamins",
            "Serology & Immunology", "Urine", "Stool", "Microbiology"
        };

        /// <summary>
        /// Entries follow fixed encoding rules. HasLow and HasHigh are always set together, and
        /// where they are true, Low and High repeat the numbers in Reference (Total WBC Count:
        /// "4000 - 11000", Low 4000, High 11000). A bound of 0 can still be real: Basophils has Low
        /// 0 with HasLow true, so 0 is in range. Where MaleRange is filled, both flags are false,
        /// Low and High are 0, and Reference copies MaleRange (Haemoglobin: Reference "13.0 -
        /// 17.0", FemaleRange "12.0 - 15.0"). Text results such as Widal Test also have both flags
        /// false, with a phrase in Reference. ChildRange is empty in every entry.
        /// </summary>
        public static readonly CatalogTest[] Tests;
        /// <summary>
        /// Each profile lists its Members in its own order, not in the order of Tests. For example,
        /// Complete Blood Count starts with Haemoglobin, Total WBC Count, Total RBC Count, whereas
        /// Tests has RBC before WBC. A profile's Category is set by hand and is not taken from its
        /// members. Malaria Profile is in Haematology but holds Malaria Antigen Pf Pv from Serology
        /// &amp; Immunology, and Iron Studies is in Biochemistry but holds Serum Ferritin from
        /// Endocrinology. The same test can sit in many profiles; Haemoglobin appears in more than
        /// a dozen of them. SampleType and Notes are free text, and SampleType joins several
        /// samples with " + ".
        /// </summary>
        public static readonly CatalogProfile[] Profiles;

        /// <summary>
        /// The runtime runs this constructor once, before the first access to any Catalog member.
        /// The Categories initializer has already run by then. Tests is assigned before Profiles,
        /// but profiles hold only name strings, so building Profiles does not depend on Tests being
        /// ready. Because both fields are readonly, they can be assigned only here. If anything in
        /// this body throws, the runtime reports a TypeInitializationException, and every later use
        /// of Catalog fails the same way for the rest of the process.
        /// </summary>
        static Catalog()
        {
            // ShortName is not unique and is often empty. "RBC" is the ShortName of both Total RBC
            // Count and the urine Red Blood Cells entry, and MCV, MCH and several others leave it
            // blank. Group is set only on the 21 urine entries from Quantity to Sperms: six are
            // PHYSICAL, five CHEMICAL and ten MICROSCOPIC. The Urine Routine Examination profile
            // lists exactly those 21 in the same order, so the three groups come out as
            // consecutive runs. Decimals is set on every entry, including text-only ones; Specific
            // Gravity uses 3 so that bounds such as 1.005 keep all their digits.
            Tests = new CatalogTest[] {
            // ---------------- Haematology ----------------
            new CatalogTest { Name = "Haemoglobin", Category = "Haematology", ShortName = "Hb", Unit = "g/dL",
                Reference = "13.0 - 17.0", MaleRange = "13.0 - 17.0", FemaleRange = "12.0 - 15.0", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 1, Method = "Photometric / SLS", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Total RBC Count", Category = "Haematology", ShortName = "RBC", Unit = "mill/cu.mm",
                Reference = "4.5 - 5.5", MaleRange = "4.5 - 5.5", FemaleRange = "3.8 - 4.8", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Impedance", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Total WBC Count", Category = "Haematology", ShortName = "TC", Unit = "cells/cu.mm",
                Reference = "4000 - 11000", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 4000, High = 11000, HasLow = true, HasHigh = true, Decimals = 0, Method = "Impedance", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Differential Count - Neutrophils", Category = "Haematology", ShortName = "Neutrophils", Unit = "%",
                Reference = "40 - 75", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 40, High = 75, HasLow = true, HasHigh = true, Decimals = 0, Method = "Microscopy", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Differential Count - Lymphocytes", Category = "Haematology", ShortName = "Lymphocytes", Unit = "%",
                Reference = "20 - 45", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 20, High = 45, HasLow = true, HasHigh = true, Decimals = 0, Method = "Microscopy", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Differential Count - Eosinophils", Category = "Haematology", ShortName = "Eosinophils", Unit = "%",
                Reference = "1 - 6", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 1, High = 6, HasLow = true, HasHigh = true, Decimals = 0, Method = "Microscopy", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Differential Count - Monocytes", Category = "Haematology", ShortName = "Monocytes", Unit = "%",
                Reference = "2 - 10", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 2, High = 10, HasLow = true, HasHigh = true, Decimals = 0, Method = "Microscopy", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Differential Count - Basophils", Category = "Haematology", ShortName = "Basophils", Unit = "%",
                Reference = "0 - 1", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 1, HasLow = true, HasHigh = true, Decimals = 0, Method = "Microscopy", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Platelet Count", Category = "Haematology", ShortName = "Platelets", Unit = "cells/cu.mm",
                Reference = "150000 - 450000", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 150000, High = 450000, HasLow = true, HasHigh = true, Decimals = 0, Method = "Impedance", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Packed Cell Volume", Category = "Haematology", ShortName = "PCV", Unit = "%",
                Reference = "40 - 50", MaleRange = "40 - 50", FemaleRange = "36 - 46", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 1, Method = "Centrifugation", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "MCV", Category = "Haematology", ShortName = "", Unit = "fL",
                Reference = "80 - 100", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 80, High = 100, HasLow = true, HasHigh = true, Decimals = 1, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "MCH", Category = "Haematology", ShortName = "", Unit = "pg",
                Reference = "27 - 32", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 27, High = 32, HasLow = true, HasHigh = true, Decimals = 1, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "MCHC", Category = "Haematology", ShortName = "", Unit = "g/dL",
                Reference = "32 - 36", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 32, High = 36, HasLow = true, HasHigh = true, Decimals = 1, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "RDW", Category = "Haematology", ShortName = "", Unit = "%",
                Reference = "11.5 - 14.5", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 11.5, High = 14.5, HasLow = true, HasHigh = true, Decimals = 1, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "ESR", Category = "Haematology", ShortName = "ESR", Unit = "mm/hr",
                Reference = "0 - 15", MaleRange = "0 - 15", FemaleRange = "0 - 20", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Westergren", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Absolute Neutrophil Count", Category = "Haematology", ShortName = "ANC", Unit = "cells/cu.mm",
                Reference = "2000 - 7000", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 2000, High = 7000, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Absolute Lymphocyte Count", Category = "Haematology", ShortName = "ALC", Unit = "cells/cu.mm",
                Reference = "1000 - 3000", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 1000, High = 3000, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Absolute Eosinophil Count", Category = "Haematology", ShortName = "AEC", Unit = "cells/cu.mm",
                Reference = "20 - 500", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 20, High = 500, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Reticulocyte Count", Category = "Haematology", ShortName = "Retic", Unit = "%",
                Reference = "0.5 - 2.5", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0.5, High = 2.5, HasLow = true, HasHigh = true, Decimals = 1, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Prothrombin Time", Category = "Haematology", ShortName = "PT", Unit = "seconds",
                Reference = "11 - 13.5", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 11, High = 13.5, HasLow = true, HasHigh = true, Decimals = 1, Method = "Coagulometry", SampleType = "Citrate plasma" },
            new CatalogTest { Name = "INR", Category = "Haematology", ShortName = "INR", Unit = "ratio",
                Reference = "0.8 - 1.2", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0.8, High = 1.2, HasLow = true, HasHigh = true, Decimals = 2, Method = "", SampleType = "Citrate plasma" },
            new CatalogTest { Name = "Activated Partial Thromboplastin Time", Category = "Haematology", ShortName = "aPTT", Unit = "seconds",
                Reference = "25 - 35", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 25, High = 35, HasLow = true, HasHigh = true, Decimals = 1, Method = "", SampleType = "Citrate plasma" },
            new CatalogTest { Name = "Bleeding Time", Category = "Haematology", ShortName = "BT", Unit = "minutes",
                Reference = "2 - 7", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 2, High = 7, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "Whole blood" },
            new CatalogTest { Name = "Clotting Time", Category = "Haematology", ShortName = "CT", Unit = "minutes",
                Reference = "4 - 9", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 4, High = 9, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "Whole blood" },
            new CatalogTest { Name = "Blood Group and Rh Factor", Category = "Haematology", ShortName = "Blood Group", Unit = "",
                Reference = "Reported", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Slide agglutination", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Reticulocyte Preparation Smear", Category = "Haematology", ShortName = "", Unit = "",
                Reference = "Normocytic, normochromic", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Microscopy", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Peripheral Blood Smear", Category = "Haematology", ShortName = "PBS", Unit = "",
                Reference = "Normocytic, normochromic picture", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Malarial Parasite Smear", Category = "Haematology", ShortName = "MP", Unit = "",
                Reference = "Not detected", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Giemsa stain", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Sickling Test", Category = "Haematology", ShortName = "", Unit = "",
                Reference = "Negative", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Sodium metabisulphite", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "G6PD Screening", Category = "Haematology", ShortName = "G6PD", Unit = "",
                Reference = "Normal", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Fluorescent spot", SampleType = "EDTA whole blood" },

            // ---------------- Biochemistry ----------------
            new CatalogTest { Name = "Fasting Blood Sugar", Category = "Biochemistry", ShortName = "FBS", Unit = "mg/dL",
                Reference = "70 - 110", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 70, High = 110, HasLow = true, HasHigh = true, Decimals = 0, Method = "GOD-POD", SampleType = "Fluoride plasma" },
            new CatalogTest { Name = "Post Prandial Blood Sugar", Category = "Biochemistry", ShortName = "PPBS", Unit = "mg/dL",
                Reference = "70 - 140", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 70, High = 140, HasLow = true, HasHigh = true, Decimals = 0, Method = "GOD-POD", SampleType = "Fluoride plasma" },
            new CatalogTest { Name = "Random Blood Sugar", Category = "Biochemistry", ShortName = "RBS", Unit = "mg/dL",
                Reference = "70 - 140", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 70, High = 140, HasLow = true, HasHigh = true, Decimals = 0, Method = "GOD-POD", SampleType = "Fluoride plasma" },
            new CatalogTest { Name = "Glycated Haemoglobin", Category = "Biochemistry", ShortName = "HbA1c", Unit = "%",
                Reference = "4.0 - 5.7", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 4, High = 5.7, HasLow = true, HasHigh = true, Decimals = 1, Method = "HPLC", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Blood Urea", Category = "Biochemistry", ShortName = "", Unit = "mg/dL",
                Reference = "15 - 45", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 15, High = 45, HasLow = true, HasHigh = true, Decimals = 0, Method = "Urease", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Blood Urea Nitrogen", Category = "Biochemistry", ShortName = "BUN", Unit = "mg/dL",
                Reference = "7 - 20", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 7, High = 20, HasLow = true, HasHigh = true, Decimals = 0, Method = "Urease", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Creatinine", Category = "Biochemistry", ShortName = "", Unit = "mg/dL",
                Reference = "0.7 - 1.3", MaleRange = "0.7 - 1.3", FemaleRange = "0.6 - 1.1", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Jaffe / Enzymatic", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Uric Acid", Category = "Biochemistry", ShortName = "", Unit = "mg/dL",
                Reference = "3.5 - 7.2", MaleRange = "3.5 - 7.2", FemaleRange = "2.6 - 6.0", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 1, Method = "Uricase", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Total Protein", Category = "Biochemistry", ShortName = "", Unit = "g/dL",
                Reference = "6.0 - 8.3", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 6.0, High = 8.3, HasLow = true, HasHigh = true, Decimals = 1, Method = "Biuret", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Albumin", Category = "Biochemistry", ShortName = "", Unit = "g/dL",
                Reference = "3.5 - 5.2", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 3.5, High = 5.2, HasLow = true, HasHigh = true, Decimals = 1, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Globulin", Category = "Biochemistry", ShortName = "", Unit = "g/dL",
                Reference = "2.0 - 3.5", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 2.0, High = 3.5, HasLow = true, HasHigh = true, Decimals = 1, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Albumin Globulin Ratio", Category = "Biochemistry", ShortName = "A/G Ratio", Unit = "ratio",
                Reference = "1.0 - 2.1", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 1.0, High = 2.1, HasLow = true, HasHigh = true, Decimals = 1, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Total Bilirubin", Category = "Biochemistry", ShortName = "", Unit = "mg/dL",
                Reference = "0.3 - 1.2", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0.3, High = 1.2, HasLow = true, HasHigh = true, Decimals = 2, Method = "Diazo", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Direct Bilirubin", Category = "Biochemistry", ShortName = "", Unit = "mg/dL",
                Reference = "0.0 - 0.3", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0.3, HasLow = true, HasHigh = true, Decimals = 2, Method = "Diazo", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Indirect Bilirubin", Category = "Biochemistry", ShortName = "", Unit = "mg/dL",
                Reference = "0.2 - 0.9", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0.2, High = 0.9, HasLow = true, HasHigh = true, Decimals = 2, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "SGPT", Category = "Biochemistry", ShortName = "ALT", Unit = "IU/L",
                Reference = "0 - 45", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 45, HasLow = true, HasHigh = true, Decimals = 0, Method = "IFCC", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "SGOT", Category = "Biochemistry", ShortName = "AST", Unit = "IU/L",
                Reference = "0 - 40", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 40, HasLow = true, HasHigh = true, Decimals = 0, Method = "IFCC", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Alkaline Phosphatase", Category = "Biochemistry", ShortName = "ALP", Unit = "IU/L",
                Reference = "40 - 130", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 40, High = 130, HasLow = true, HasHigh = true, Decimals = 0, Method = "IFCC", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Gamma GT", Category = "Biochemistry", ShortName = "GGT", Unit = "IU/L",
                Reference = "10 - 55", MaleRange = "10 - 55", FemaleRange = "7 - 35", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Total Cholesterol", Category = "Biochemistry", ShortName = "", Unit = "mg/dL",
                Reference = "125 - 200", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 125, High = 200, HasLow = true, HasHigh = true, Decimals = 0, Method = "CHOD-PAP", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "HDL Cholesterol", Category = "Biochemistry", ShortName = "HDL", Unit = "mg/dL",
                Reference = "40 - 60", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 40, High = 60, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "LDL Cholesterol", Category = "Biochemistry", ShortName = "LDL", Unit = "mg/dL",
                Reference = "50 - 100", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 50, High = 100, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Non HDL Cholesterol", Category = "Biochemistry", ShortName = "Non HDL", Unit = "mg/dL",
                Reference = "0 - 130", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 130, HasLow = true, HasHigh = true, Decimals = 0, Method = "Calculated", SampleType = "Serum" },
            new CatalogTest { Name = "Total Cholesterol / HDL Ratio", Category = "Biochemistry", ShortName = "TC/HDL", Unit = "Ratio",
                Reference = "0 - 5.0", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 5, HasLow = true, HasHigh = true, Decimals = 2, Method = "Calculated", SampleType = "Serum" },
            new CatalogTest { Name = "LDL / HDL Ratio", Category = "Biochemistry", ShortName = "LDL/HDL", Unit = "Ratio",
                Reference = "0 - 3.5", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 3.5, HasLow = true, HasHigh = true, Decimals = 2, Method = "Calculated", SampleType = "Serum" },
            new CatalogTest { Name = "Estimated GFR (eGFR)", Category = "Biochemistry", ShortName = "eGFR", Unit = "mL/min/1.73 sq.m",
                Reference = "90 - 120", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 90, High = 120, HasLow = true, HasHigh = true, Decimals = 0, Method = "Calculated (CKD-EPI)", SampleType = "Serum" },
            new CatalogTest { Name = "VLDL Cholesterol", Category = "Biochemistry", ShortName = "VLDL", Unit = "mg/dL",
                Reference = "10 - 30", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 10, High = 30, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Triglycerides", Category = "Biochemistry", ShortName = "TG", Unit = "mg/dL",
                Reference = "50 - 150", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 50, High = 150, HasLow = true, HasHigh = true, Decimals = 0, Method = "GPO-PAP", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Sodium", Category = "Biochemistry", ShortName = "Na+", Unit = "mmol/L",
                Reference = "135 - 145", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 135, High = 145, HasLow = true, HasHigh = true, Decimals = 0, Method = "ISE", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Potassium", Category = "Biochemistry", ShortName = "K+", Unit = "mmol/L",
                Reference = "3.5 - 5.1", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 3.5, High = 5.1, HasLow = true, HasHigh = true, Decimals = 1, Method = "ISE", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Chloride", Category = "Biochemistry", ShortName = "Cl-", Unit = "mmol/L",
                Reference = "98 - 107", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 98, High = 107, HasLow = true, HasHigh = true, Decimals = 0, Method = "ISE", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Calcium", Category = "Biochemistry", ShortName = "", Unit = "mg/dL",
                Reference = "8.5 - 10.5", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 8.5, High = 10.5, HasLow = true, HasHigh = true, Decimals = 1, Method = "Arsenazo III", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Phosphorus", Category = "Biochemistry", ShortName = "", Unit = "mg/dL",
                Reference = "2.5 - 4.5", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 2.5, High = 4.5, HasLow = true, HasHigh = true, Decimals = 1, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Magnesium", Category = "Biochemistry", ShortName = "", Unit = "mg/dL",
                Reference = "1.7 - 2.2", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 1.7, High = 2.2, HasLow = true, HasHigh = true, Decimals = 1, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Amylase", Category = "Biochemistry", ShortName = "", Unit = "IU/L",
                Reference = "25 - 125", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 25, High = 125, HasLow = true, HasHigh = true, Decimals = 0, Method = "CNPG3", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Lipase", Category = "Biochemistry", ShortName = "", Unit = "IU/L",
                Reference = "10 - 140", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 10, High = 140, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Creatine Phosphokinase", Category = "Biochemistry", ShortName = "CPK", Unit = "IU/L",
                Reference = "38 - 174", MaleRange = "38 - 174", FemaleRange = "26 - 140", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Creatine Kinase MB", Category = "Biochemistry", ShortName = "CPK-MB", Unit = "IU/L",
                Reference = "0 - 25", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 25, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Lactate Dehydrogenase", Category = "Biochemistry", ShortName = "LDH", Unit = "IU/L",
                Reference = "140 - 280", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 140, High = 280, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Iron", Category = "Biochemistry", ShortName = "", Unit = "µg/dL",
                Reference = "60 - 170", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 60, High = 170, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Total Iron Binding Capacity", Category = "Biochemistry", ShortName = "TIBC", Unit = "µg/dL",
                Reference = "240 - 450", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 240, High = 450, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Transferrin Saturation", Category = "Biochemistry", ShortName = "", Unit = "%",
                Reference = "20 - 50", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 20, High = 50, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },

            // ---------------- Endocrinology ----------------
            new CatalogTest { Name = "Thyroid Stimulating Hormone", Category = "Endocrinology", ShortName = "TSH", Unit = "µIU/mL",
                Reference = "0.4 - 4.0", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0.4, High = 4.0, HasLow = true, HasHigh = true, Decimals = 2, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Total Triiodothyronine", Category = "Endocrinology", ShortName = "Total T3", Unit = "ng/dL",
                Reference = "80 - 200", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 80, High = 200, HasLow = true, HasHigh = true, Decimals = 0, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Total Thyroxine", Category = "Endocrinology", ShortName = "Total T4", Unit = "µg/dL",
                Reference = "4.5 - 12.5", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 4.5, High = 12.5, HasLow = true, HasHigh = true, Decimals = 1, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Free Triiodothyronine", Category = "Endocrinology", ShortName = "Free T3", Unit = "pg/mL",
                Reference = "2.3 - 4.2", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 2.3, High = 4.2, HasLow = true, HasHigh = true, Decimals = 2, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Free Thyroxine", Category = "Endocrinology", ShortName = "Free T4", Unit = "ng/dL",
                Reference = "0.8 - 1.8", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0.8, High = 1.8, HasLow = true, HasHigh = true, Decimals = 2, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Prolactin", Category = "Endocrinology", ShortName = "PRL", Unit = "ng/mL",
                Reference = "2.5 - 17.0", MaleRange = "2.5 - 17.0", FemaleRange = "2.0 - 29.0", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Follicle Stimulating Hormone", Category = "Endocrinology", ShortName = "FSH", Unit = "mIU/mL",
                Reference = "1.5 - 12.4", MaleRange = "1.5 - 12.4", FemaleRange = "3.5 - 12.5", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Luteinizing Hormone", Category = "Endocrinology", ShortName = "LH", Unit = "mIU/mL",
                Reference = "1.7 - 8.6", MaleRange = "1.7 - 8.6", FemaleRange = "2.4 - 12.6", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Testosterone Total", Category = "Endocrinology", ShortName = "", Unit = "ng/dL",
                Reference = "249 - 836", MaleRange = "249 - 836", FemaleRange = "8 - 60", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Cortisol Morning Sample", Category = "Endocrinology", ShortName = "", Unit = "µg/dL",
                Reference = "6.2 - 19.4", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 6.2, High = 19.4, HasLow = true, HasHigh = true, Decimals = 2, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Insulin Fasting", Category = "Endocrinology", ShortName = "", Unit = "µIU/mL",
                Reference = "2.6 - 24.9", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 2.6, High = 24.9, HasLow = true, HasHigh = true, Decimals = 2, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Beta HCG", Category = "Endocrinology", ShortName = "bHCG", Unit = "mIU/mL",
                Reference = "0 - 5", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 5, HasLow = true, HasHigh = true, Decimals = 2, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Ferritin", Category = "Endocrinology", ShortName = "", Unit = "ng/mL",
                Reference = "30 - 400", MaleRange = "30 - 400", FemaleRange = "13 - 150", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 1, Method = "CLIA", SampleType = "EDTA whole blood" },

            // ---------------- Vitamins ----------------
            new CatalogTest { Name = "Vitamin D 25 Hydroxy", Category = "Vitamins", ShortName = "Vitamin D", Unit = "ng/mL",
                Reference = "30 - 100", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 30, High = 100, HasLow = true, HasHigh = true, Decimals = 1, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Vitamin B12", Category = "Vitamins", ShortName = "B12", Unit = "pg/mL",
                Reference = "211 - 911", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 211, High = 911, HasLow = true, HasHigh = true, Decimals = 0, Method = "CLIA", SampleType = "EDTA whole blood" },

            // ---------------- Serology & Immunology ----------------
            new CatalogTest { Name = "Widal Test", Category = "Serology & Immunology", ShortName = "", Unit = "titre",
                Reference = "Less than 1:80 in all", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Slide agglutination", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Dengue NS1 Antigen", Category = "Serology & Immunology", ShortName = "NS1", Unit = "",
                Reference = "Negative", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Rapid immunochromatography", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Dengue IgM Antibody", Category = "Serology & Immunology", ShortName = "", Unit = "",
                Reference = "Negative", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "ELISA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Dengue IgG Antibody", Category = "Serology & Immunology", ShortName = "", Unit = "",
                Reference = "Negative", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "ELISA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Malaria Antigen Pf Pv", Category = "Serology & Immunology", ShortName = "", Unit = "",
                Reference = "Negative", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Rapid immunochromatography", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Typhoid IgM", Category = "Serology & Immunology", ShortName = "Typhi Dot", Unit = "",
                Reference = "Negative", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Rapid immunochromatography", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Chikungunya IgM Antibody", Category = "Serology & Immunology", ShortName = "", Unit = "",
                Reference = "Negative", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "ELISA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Hepatitis B Surface Antigen", Category = "Serology & Immunology", ShortName = "HBsAg", Unit = "",
                Reference = "Non reactive", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "ELISA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Anti Hepatitis C Virus", Category = "Serology & Immunology", ShortName = "Anti HCV", Unit = "",
                Reference = "Non reactive", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "ELISA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "HIV I and II Antibodies", Category = "Serology & Immunology", ShortName = "HIV", Unit = "",
                Reference = "Non reactive", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Rapid / ELISA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "VDRL", Category = "Serology & Immunology", ShortName = "VDRL", Unit = "",
                Reference = "Non reactive", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Flocculation", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Rheumatoid Factor", Category = "Serology & Immunology", ShortName = "RA Factor", Unit = "IU/mL",
                Reference = "0 - 20", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 20, HasLow = true, HasHigh = true, Decimals = 1, Method = "Turbidimetry", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "C Reactive Protein", Category = "Serology & Immunology", ShortName = "CRP", Unit = "mg/L",
                Reference = "0 - 6", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 6, HasLow = true, HasHigh = true, Decimals = 2, Method = "Turbidimetry", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Anti Streptolysin O", Category = "Serology & Immunology", ShortName = "ASO", Unit = "IU/mL",
                Reference = "0 - 200", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 200, HasLow = true, HasHigh = true, Decimals = 0, Method = "Turbidimetry", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Antinuclear Antibody", Category = "Serology & Immunology", ShortName = "ANA", Unit = "",
                Reference = "Negative", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "IFA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Anti Cyclic Citrullinated Peptide", Category = "Serology & Immunology", ShortName = "Anti CCP", Unit = "U/mL",
                Reference = "0 - 17", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 17, HasLow = true, HasHigh = true, Decimals = 1, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Serum Total IgE", Category = "Serology & Immunology", ShortName = "IgE", Unit = "IU/mL",
                Reference = "0 - 100", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 100, HasLow = true, HasHigh = true, Decimals = 1, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Immunoglobulin G", Category = "Serology & Immunology", ShortName = "IgG", Unit = "mg/dL",
                Reference = "700 - 1600", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 700, High = 1600, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Immunoglobulin A", Category = "Serology & Immunology", ShortName = "IgA", Unit = "mg/dL",
                Reference = "70 - 400", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 70, High = 400, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Immunoglobulin M", Category = "Serology & Immunology", ShortName = "IgM", Unit = "mg/dL",
                Reference = "40 - 230", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 40, High = 230, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Procalcitonin", Category = "Serology & Immunology", ShortName = "PCT", Unit = "ng/mL",
                Reference = "0 - 0.5", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0.5, HasLow = true, HasHigh = true, Decimals = 2, Method = "CLIA", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "D Dimer", Category = "Serology & Immunology", ShortName = "", Unit = "ng/mL",
                Reference = "0 - 500", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 500, HasLow = true, HasHigh = true, Decimals = 0, Method = "Turbidimetry", SampleType = "Citrate plasma" },
            new CatalogTest { Name = "Direct Coombs Test", Category = "Serology & Immunology", ShortName = "DCT", Unit = "",
                Reference = "Negative", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Column agglutination", SampleType = "EDTA whole blood" },

            // ---------------- Urine ----------------
            new CatalogTest { Name = "Urine Routine and Microscopy", Category = "Urine", ShortName = "", Unit = "",
                Reference = "Pale yellow, clear; Albumin: Nil; Sugar: Nil; Pus cells: 0 - 2/hpf", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Dipstick / Microscopy", SampleType = "Random urine" },
            new CatalogTest { Name = "Urine Sugar Qualitative", Category = "Urine", ShortName = "", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Benedict", SampleType = "Random urine" },
            new CatalogTest { Name = "Urine Protein Qualitative", Category = "Urine", ShortName = "", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Heat and acetic acid", SampleType = "Random urine" },
            new CatalogTest { Name = "Urine Ketone Bodies", Category = "Urine", ShortName = "", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Dipstick", SampleType = "Random urine" },
            new CatalogTest { Name = "Urine Bilirubin", Category = "Urine", ShortName = "", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Dipstick", SampleType = "Random urine" },
            new CatalogTest { Name = "Urine Culture and Sensitivity", Category = "Urine", ShortName = "", Unit = "",
                Reference = "No growth after 48 hours", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Culture", SampleType = "Midstream urine" },
            new CatalogTest { Name = "Twenty Four Hour Urine Protein", Category = "Urine", ShortName = "", Unit = "mg/24 hr",
                Reference = "0 - 150", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 150, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "24 hour urine" },
            new CatalogTest { Name = "Urine Pregnancy Test", Category = "Urine", ShortName = "UPT", Unit = "",
                Reference = "Negative", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Immunochromatography", SampleType = "Random urine" },
            new CatalogTest { Name = "Urine Microalbumin", Category = "Urine", ShortName = "Microalbumin", Unit = "mg/L",
                Reference = "0 - 30", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 30, HasLow = true, HasHigh = true, Decimals = 1, Method = "Immunoturbidimetry", SampleType = "Random urine" },
            new CatalogTest { Name = "Urine Microalbumin / Creatinine Ratio", Category = "Urine", ShortName = "ACR", Unit = "mg/g",
                Reference = "0 - 30", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 30, HasLow = true, HasHigh = true, Decimals = 1, Method = "Calculated", SampleType = "Random urine" },
            new CatalogTest { Name = "Quantity", Category = "Urine", ShortName = "", Unit = "ml", Reference = "",
                MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Measured volume", Group = "PHYSICAL", SampleType = "Random urine" },
            new CatalogTest { Name = "Colour", Category = "Urine", ShortName = "", Unit = "", Reference = "Pale yellow",
                MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Physical examination", Group = "PHYSICAL", SampleType = "Random urine" },
            new CatalogTest { Name = "Odour", Category = "Urine", ShortName = "", Unit = "", Reference = "Aromatic",
                MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Physical examination", Group = "PHYSICAL", SampleType = "Random urine" },
            new CatalogTest { Name = "Clarity", Category = "Urine", ShortName = "", Unit = "", Reference = "Clear",
                MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Physical examination", Group = "PHYSICAL", SampleType = "Random urine" },
            new CatalogTest { Name = "Reaction", Category = "Urine", ShortName = "", Unit = "", Reference = "Acidic",
                MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "pH paper / Dipstick", Group = "PHYSICAL", SampleType = "Random urine" },
            new CatalogTest { Name = "Specific Gravity", Category = "Urine", ShortName = "Sp. Gr.", Unit = "",
                Reference = "1.005 - 1.030", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 1.005, High = 1.030, HasLow = true, HasHigh = true, Decimals = 3, Method = "Urinometer / Dipstick", Group = "PHYSICAL", SampleType = "Random urine" },
            new CatalogTest { Name = "Albumin", Category = "Urine", ShortName = "Albumin", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Heat and acetic acid / Dipstick", Group = "CHEMICAL", SampleType = "Random urine" },
            new CatalogTest { Name = "Sugar", Category = "Urine", ShortName = "Sugar", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Benedict / Dipstick", Group = "CHEMICAL", SampleType = "Random urine" },
            new CatalogTest { Name = "Acetone", Category = "Urine", ShortName = "Acetone", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Rothera / Dipstick", Group = "CHEMICAL", SampleType = "Random urine" },
            new CatalogTest { Name = "Bile Salt", Category = "Urine", ShortName = "Bile Salt", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Hay's test", Group = "CHEMICAL", SampleType = "Random urine" },
            new CatalogTest { Name = "Bile Pigments", Category = "Urine", ShortName = "Bile Pigments", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Fouchet / Dipstick", Group = "CHEMICAL", SampleType = "Random urine" },
            new CatalogTest { Name = "Pus Cells (W.B.C.)", Category = "Urine", ShortName = "Pus Cells", Unit = "/h.p.f.",
                Reference = "0 - 5", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 5, HasLow = true, HasHigh = true, Decimals = 0, Method = "Microscopy", Group = "MICROSCOPIC", SampleType = "Random urine" },
            new CatalogTest { Name = "Red Blood Cells", Category = "Urine", ShortName = "RBC", Unit = "/h.p.f.",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Microscopy", Group = "MICROSCOPIC", SampleType = "Random urine" },
            new CatalogTest { Name = "Casts", Category = "Urine", ShortName = "Casts", Unit = "/h.p.f.",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Microscopy", Group = "MICROSCOPIC", SampleType = "Random urine" },
            new CatalogTest { Name = "Crystals", Category = "Urine", ShortName = "Crystals", Unit = "/h.p.f.",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Microscopy", Group = "MICROSCOPIC", SampleType = "Random urine" },
            new CatalogTest { Name = "Amorphous Deposits", Category = "Urine", ShortName = "Amorphous", Unit = "/h.p.f.",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Microscopy", Group = "MICROSCOPIC", SampleType = "Random urine" },
            new CatalogTest { Name = "Epithelial Cells", Category = "Urine", ShortName = "Epithelial Cells", Unit = "/h.p.f.",
                Reference = "0 - 5", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 5, HasLow = true, HasHigh = true, Decimals = 0, Method = "Microscopy", Group = "MICROSCOPIC", SampleType = "Random urine" },
            new CatalogTest { Name = "Bacteria", Category = "Urine", ShortName = "Bacteria", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Microscopy", Group = "MICROSCOPIC", SampleType = "Random urine" },
            new CatalogTest { Name = "Yeast Cells", Category = "Urine", ShortName = "Yeast Cells", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Microscopy", Group = "MICROSCOPIC", SampleType = "Random urine" },
            new CatalogTest { Name = "Protozoa", Category = "Urine", ShortName = "Protozoa", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Microscopy", Group = "MICROSCOPIC", SampleType = "Random urine" },
            new CatalogTest { Name = "Sperms", Category = "Urine", ShortName = "Sperms", Unit = "",
                Reference = "Absent", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 0, Method = "Microscopy", Group = "MICROSCOPIC", SampleType = "Random urine" },

            // ---------------- Stool ----------------
            new CatalogTest { Name = "Stool Routine and Microscopy", Category = "Stool", ShortName = "", Unit = "",
                Reference = "No ova or cysts seen", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Saline and iodine mount", SampleType = "Stool" },
            new CatalogTest { Name = "Stool Occult Blood", Category = "Stool", ShortName = "", Unit = "",
                Reference = "Negative", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Benzidine", SampleType = "Stool" },
            new CatalogTest { Name = "Stool Culture and Sensitivity", Category = "Stool", ShortName = "", Unit = "",
                Reference = "No enteric pathogen isolated", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Culture", SampleType = "Stool" },

            // ---------------- Microbiology ----------------
            new CatalogTest { Name = "Blood Culture and Sensitivity", Category = "Microbiology", ShortName = "", Unit = "",
                Reference = "No growth after 48 hours", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Culture", SampleType = "Blood culture bottle" },
            new CatalogTest { Name = "Sputum Culture and Sensitivity", Category = "Microbiology", ShortName = "", Unit = "",
                Reference = "No growth", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Culture", SampleType = "Sputum" },
            new CatalogTest { Name = "Acid Fast Bacilli Smear", Category = "Microbiology", ShortName = "AFB", Unit = "",
                Reference = "Negative for AFB", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Ziehl Neelsen stain", SampleType = "Sputum" },
            new CatalogTest { Name = "Gram Stain", Category = "Microbiology", ShortName = "", Unit = "",
                Reference = "No organisms seen", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Gram stain", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "KOH Mount for Fungus", Category = "Microbiology", ShortName = "KOH", Unit = "",
                Reference = "Negative", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 0, HasLow = false, HasHigh = false, Decimals = 2, Method = "Potassium hydroxide mount", SampleType = "EDTA whole blood" },
            new CatalogTest { Name = "Mantoux Test", Category = "Microbiology", ShortName = "", Unit = "mm",
                Reference = "0 - 10", MaleRange = "", FemaleRange = "", ChildRange = "",
                Low = 0, High = 10, HasLow = true, HasHigh = true, Decimals = 0, Method = "", SampleType = "Intradermal" }
            };

            // ---------------- Profiles ----------------
            Profiles = new CatalogProfile[] {
            // Biochemistry profiles
            new CatalogProfile { Name = "Blood Sugar Fasting and PP", Category = "Biochemistry", PrintName = "BLOOD SUGAR (FASTING & PP)", SampleType = "Fluoride Plasma", Notes = "12 hour fasting for the fasting sample; 2 hours after meals for PP",
                Members = new System.Collections.Generic.List<string> { "Fasting Blood Sugar","Post Prandial Blood Sugar" } },

            new CatalogProfile { Name = "Blood Sugar Profile (F, PP, R)", Category = "Biochemistry", PrintName = "BLOOD SUGAR PROFILE (F, PP, R)", SampleType = "Fluoride Plasma", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Fasting Blood Sugar","Post Prandial Blood Sugar","Random Blood Sugar" } },

            new CatalogProfile { Name = "Diabetes Profile", Category = "Biochemistry", PrintName = "DIABETES PROFILE", SampleType = "Fluoride Plasma + Urine", Notes = "Fasting sample; carries the urine screen that goes with it",
                Members = new System.Collections.Generic.List<string> { "Fasting Blood Sugar","Post Prandial Blood Sugar","Glycated Haemoglobin","Serum Creatinine","Estimated GFR (eGFR)","Urine Sugar Qualitative","Urine Protein Qualitative","Urine Microalbumin","Urine Microalbumin / Creatinine Ratio" } },

            new CatalogProfile { Name = "Diabetes Monitoring Profile", Category = "Biochemistry", PrintName = "DIABETES MONITORING PROFILE", SampleType = "Whole Blood", Notes = "For a patient already on treatment",
                Members = new System.Collections.Generic.List<string> { "Glycated Haemoglobin","Fasting Blood Sugar","Post Prandial Blood Sugar" } },

            new CatalogProfile { Name = "Pre-Diabetes Profile", Category = "Biochemistry", PrintName = "PRE-DIABETES PROFILE", SampleType = "Fluoride Plasma", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Fasting Blood Sugar","Glycated Haemoglobin","Insulin Fasting" } },

            new CatalogProfile { Name = "Lipid Profile", Category = "Biochemistry", PrintName = "LIPID PROFILE", SampleType = "Serum", Notes = "12 to 14 hour fasting",
                Members = new System.Collections.Generic.List<string> { "Total Cholesterol","Triglycerides","HDL Cholesterol","LDL Cholesterol","VLDL Cholesterol","Non HDL Cholesterol","Total Cholesterol / HDL Ratio","LDL / HDL Ratio" } },

            new CatalogProfile { Name = "Metabolic Syndrome Profile", Category = "Biochemistry", PrintName = "METABOLIC SYNDROME PROFILE", SampleType = "Fluoride Plasma + Serum", Notes = "Fasting",
                Members = new System.Collections.Generic.List<string> { "Fasting Blood Sugar","Post Prandial Blood Sugar","Glycated Haemoglobin","Total Cholesterol","Triglycerides","HDL Cholesterol","LDL Cholesterol","Non HDL Cholesterol","Total Cholesterol / HDL Ratio","Uric Acid" } },

            new CatalogProfile { Name = "Liver Function Test", Category = "Biochemistry", PrintName = "LIVER FUNCTION TEST (LFT)", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Total Bilirubin","Direct Bilirubin","Indirect Bilirubin","SGPT","SGOT","Alkaline Phosphatase","Total Protein","Serum Albumin","Serum Globulin","Albumin Globulin Ratio" } },

            new CatalogProfile { Name = "Liver Function Test Extended", Category = "Biochemistry", PrintName = "LIVER FUNCTION TEST (LFT) - EXTENDED", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Total Bilirubin","Direct Bilirubin","Indirect Bilirubin","SGPT","SGOT","Alkaline Phosphatase","Total Protein","Serum Albumin","Serum Globulin","Albumin Globulin Ratio","Gamma GT" } },

            new CatalogProfile { Name = "Kidney Function Test", Category = "Biochemistry", PrintName = "KIDNEY FUNCTION TEST (KFT)", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Blood Urea","Serum Creatinine","Uric Acid","Serum Sodium","Serum Potassium","Serum Chloride","Estimated GFR (eGFR)" } },

            new CatalogProfile { Name = "Renal Function Test", Category = "Biochemistry", PrintName = "RENAL FUNCTION TEST (RFT)", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Blood Urea","Blood Urea Nitrogen","Serum Creatinine","Uric Acid","Serum Calcium","Serum Phosphorus","Estimated GFR (eGFR)" } },

            new CatalogProfile { Name = "Serum Electrolytes", Category = "Biochemistry", PrintName = "SERUM ELECTROLYTES", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Serum Sodium","Serum Potassium","Serum Chloride" } },

            new CatalogProfile { Name = "Bone Health Profile", Category = "Biochemistry", PrintName = "BONE HEALTH PROFILE", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Serum Calcium","Serum Phosphorus","Alkaline Phosphatase","Vitamin D 25 Hydroxy" } },

            new CatalogProfile { Name = "Iron Studies", Category = "Biochemistry", PrintName = "IRON STUDIES", SampleType = "Serum", Notes = "Morning sample preferred",
                Members = new System.Collections.Generic.List<string> { "Serum Iron","Total Iron Binding Capacity","Transferrin Saturation","Serum Ferritin" } },

            new CatalogProfile { Name = "Pancreatic Profile", Category = "Biochemistry", PrintName = "PANCREATIC PROFILE", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Serum Amylase","Serum Lipase","Serum Calcium" } },

            new CatalogProfile { Name = "Cardiac Profile", Category = "Biochemistry", PrintName = "CARDIAC PROFILE", SampleType = "Serum", Notes = "Fasting for the lipid part",
                Members = new System.Collections.Generic.List<string> { "Total Cholesterol","Triglycerides","HDL Cholesterol","LDL Cholesterol","VLDL Cholesterol","Non HDL Cholesterol","Total Cholesterol / HDL Ratio","LDL / HDL Ratio","Creatine Phosphokinase","Creatine Kinase MB","Lactate Dehydrogenase" } },

            new CatalogProfile { Name = "Cardiac Risk Profile", Category = "Biochemistry", PrintName = "CARDIAC RISK PROFILE", SampleType = "Serum", Notes = "Fasting",
                Members = new System.Collections.Generic.List<string> { "Total Cholesterol","HDL Cholesterol","LDL Cholesterol","Triglycerides","Non HDL Cholesterol","Total Cholesterol / HDL Ratio","C Reactive Protein","D Dimer" } },

            // Haematology profiles
            new CatalogProfile { Name = "Complete Blood Count", Category = "Haematology", PrintName = "COMPLETE BLOOD COUNT (CBC)", SampleType = "EDTA Whole Blood", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Haemoglobin","Total WBC Count","Total RBC Count","Platelet Count","Packed Cell Volume","MCV","MCH","MCHC","RDW","Differential Count - Neutrophils","Differential Count - Lymphocytes","Differential Count - Eosinophils","Differential Count - Monocytes","Differential Count - Basophils" } },

            new CatalogProfile { Name = "Anaemia Profile", Category = "Haematology", PrintName = "ANAEMIA PROFILE", SampleType = "Whole Blood + Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Haemoglobin","Total RBC Count","Packed Cell Volume","MCV","MCH","MCHC","Reticulocyte Count","Serum Ferritin","Serum Iron","Total Iron Binding Capacity" } },

            new CatalogProfile { Name = "Haemolytic Anaemia Profile", Category = "Haematology", PrintName = "HAEMOLYTIC ANAEMIA PROFILE", SampleType = "EDTA Whole Blood", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Haemoglobin","Reticulocyte Count","Peripheral Blood Smear","Sickling Test","G6PD Screening" } },

            new CatalogProfile { Name = "Coagulation Profile", Category = "Haematology", PrintName = "COAGULATION PROFILE (PT / INR / APTT)", SampleType = "Citrate Plasma", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Prothrombin Time","INR","Activated Partial Thromboplastin Time" } },

            new CatalogProfile { Name = "Bleeding and Clotting Time", Category = "Haematology", PrintName = "BLEEDING & CLOTTING TIME", SampleType = "Whole Blood", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Bleeding Time","Clotting Time" } },

            new CatalogProfile { Name = "Thrombosis Profile", Category = "Haematology", PrintName = "THROMBOSIS PROFILE", SampleType = "Citrate Plasma", Notes = "",
                Members = new System.Collections.Generic.List<string> { "D Dimer","Prothrombin Time","INR","Activated Partial Thromboplastin Time","Platelet Count" } },

            new CatalogProfile { Name = "Malaria Profile", Category = "Haematology", PrintName = "MALARIA PROFILE", SampleType = "Whole Blood", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Malarial Parasite Smear","Malaria Antigen Pf Pv","Haemoglobin","Platelet Count","Total WBC Count" } },

            // Endocrinology profiles
            new CatalogProfile { Name = "Thyroid Profile", Category = "Endocrinology", PrintName = "THYROID PROFILE (T3, T4, TSH)", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Total Triiodothyronine","Total Thyroxine","Thyroid Stimulating Hormone" } },

            new CatalogProfile { Name = "Thyroid Profile (Free)", Category = "Endocrinology", PrintName = "THYROID PROFILE (FT3, FT4, TSH)", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Free Triiodothyronine","Free Thyroxine","Thyroid Stimulating Hormone" } },

            new CatalogProfile { Name = "Thyroid Profile Total and Free", Category = "Endocrinology", PrintName = "THYROID PROFILE (TOTAL + FREE)", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Thyroid Stimulating Hormone","Total Triiodothyronine","Total Thyroxine","Free Triiodothyronine","Free Thyroxine" } },

            new CatalogProfile { Name = "Fertility Hormone Profile", Category = "Endocrinology", PrintName = "FERTILITY HORMONE PROFILE", SampleType = "Serum", Notes = "Day 2 or 3 of the cycle for a baseline",
                Members = new System.Collections.Generic.List<string> { "Follicle Stimulating Hormone","Luteinizing Hormone","Prolactin","Thyroid Stimulating Hormone" } },

            new CatalogProfile { Name = "Male Fertility Profile", Category = "Endocrinology", PrintName = "MALE FERTILITY PROFILE", SampleType = "Serum", Notes = "Morning sample",
                Members = new System.Collections.Generic.List<string> { "Follicle Stimulating Hormone","Luteinizing Hormone","Prolactin","Testosterone Total" } },

            new CatalogProfile { Name = "PCOS Profile", Category = "Endocrinology", PrintName = "PCOS PROFILE", SampleType = "Serum", Notes = "Fasting; day 2 or 3 of the cycle",
                Members = new System.Collections.Generic.List<string> { "Follicle Stimulating Hormone","Luteinizing Hormone","Prolactin","Testosterone Total","Thyroid Stimulating Hormone","Insulin Fasting" } },

            new CatalogProfile { Name = "Menopause Profile", Category = "Endocrinology", PrintName = "MENOPAUSE PROFILE", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Follicle Stimulating Hormone","Luteinizing Hormone","Prolactin","Thyroid Stimulating Hormone","Serum Calcium","Vitamin D 25 Hydroxy","Total Cholesterol" } },

            new CatalogProfile { Name = "Pregnancy Profile", Category = "Endocrinology", PrintName = "PREGNANCY PROFILE (ANTENATAL)", SampleType = "Serum + Whole Blood + Urine", Notes = "The antenatal panel asked for in the first trimester",
                Members = new System.Collections.Generic.List<string> { "Beta HCG","Haemoglobin","Blood Group and Rh Factor","HIV I and II Antibodies","Hepatitis B Surface Antigen","VDRL","Urine Routine and Microscopy","Random Blood Sugar" } },

            new CatalogProfile { Name = "Pregnancy Test Profile", Category = "Endocrinology", PrintName = "PREGNANCY TEST PROFILE", SampleType = "Serum + Urine", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Beta HCG","Urine Pregnancy Test" } },

            // Serology profiles
            new CatalogProfile { Name = "Fever Profile", Category = "Serology & Immunology", PrintName = "FEVER PROFILE", SampleType = "Serum", Notes = "The fever panel for Indian conditions",
                Members = new System.Collections.Generic.List<string> { "Widal Test","Typhoid IgM","Malaria Antigen Pf Pv","Dengue NS1 Antigen","Dengue IgM Antibody","Chikungunya IgM Antibody","C Reactive Protein" } },

            new CatalogProfile { Name = "Dengue Profile", Category = "Serology & Immunology", PrintName = "DENGUE PROFILE", SampleType = "Serum + Whole Blood", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Dengue NS1 Antigen","Dengue IgM Antibody","Dengue IgG Antibody","Haemoglobin","Platelet Count","Packed Cell Volume" } },

            new CatalogProfile { Name = "Typhoid Profile", Category = "Serology & Immunology", PrintName = "TYPHOID PROFILE", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Widal Test","Typhoid IgM","Total WBC Count","C Reactive Protein" } },

            new CatalogProfile { Name = "Viral Marker Profile", Category = "Serology & Immunology", PrintName = "VIRAL MARKER PROFILE", SampleType = "Serum", Notes = "Pre-operative and pre-employment screening",
                Members = new System.Collections.Generic.List<string> { "Hepatitis B Surface Antigen","Anti Hepatitis C Virus","HIV I and II Antibodies","VDRL" } },

            new CatalogProfile { Name = "Hepatitis Profile", Category = "Serology & Immunology", PrintName = "HEPATITIS PROFILE", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Hepatitis B Surface Antigen","Anti Hepatitis C Virus","SGPT","SGOT","Total Bilirubin","Serum Albumin" } },

            new CatalogProfile { Name = "Arthritis Profile", Category = "Serology & Immunology", PrintName = "ARTHRITIS PROFILE", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Rheumatoid Factor","Anti Cyclic Citrullinated Peptide","Uric Acid","C Reactive Protein","Antinuclear Antibody" } },

            new CatalogProfile { Name = "Autoimmune Profile", Category = "Serology & Immunology", PrintName = "AUTOIMMUNE PROFILE", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Antinuclear Antibody","Anti Cyclic Citrullinated Peptide","Rheumatoid Factor","Direct Coombs Test" } },

            new CatalogProfile { Name = "Rheumatic Fever Profile", Category = "Serology & Immunology", PrintName = "RHEUMATIC FEVER PROFILE", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Anti Streptolysin O","C Reactive Protein","Rheumatoid Factor","ESR" } },

            new CatalogProfile { Name = "Allergy Profile", Category = "Serology & Immunology", PrintName = "ALLERGY PROFILE", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Serum Total IgE","Differential Count - Eosinophils","Absolute Eosinophil Count" } },

            new CatalogProfile { Name = "Immunoglobulin Profile", Category = "Serology & Immunology", PrintName = "IMMUNOGLOBULIN PROFILE", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Immunoglobulin G","Immunoglobulin A","Immunoglobulin M" } },

            new CatalogProfile { Name = "Sepsis Profile", Category = "Serology & Immunology", PrintName = "SEPSIS PROFILE", SampleType = "Serum + Whole Blood", Notes = "",
                Members = new System.Collections.Generic.List<string> { "C Reactive Protein","Procalcitonin","Total WBC Count","Blood Culture and Sensitivity" } },

            // Urine profiles
            new CatalogProfile { Name = "Urine Routine Examination", Category = "Urine", PrintName = "URINE ROUTINE EXAMINATION", SampleType = "Random urine (midstream)", Notes = "First morning midstream sample, 10 - 15 ml: physical, chemical and microscopic examination",
                Members = new System.Collections.Generic.List<string> { "Quantity","Colour","Odour","Clarity","Reaction","Specific Gravity","Albumin","Sugar","Acetone","Bile Salt","Bile Pigments","Pus Cells (W.B.C.)","Red Blood Cells","Casts","Crystals","Amorphous Deposits","Epithelial Cells","Bacteria","Yeast Cells","Protozoa","Sperms" } },

            new CatalogProfile { Name = "Urine Routine Profile", Category = "Urine", PrintName = "URINE ROUTINE PROFILE", SampleType = "Urine", Notes = "Midstream sample",
                Members = new System.Collections.Generic.List<string> { "Urine Routine and Microscopy","Urine Sugar Qualitative","Urine Protein Qualitative","Urine Ketone Bodies","Urine Bilirubin" } },

            new CatalogProfile { Name = "Diabetic Urine Profile", Category = "Urine", PrintName = "DIABETIC URINE PROFILE", SampleType = "Urine", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Urine Sugar Qualitative","Urine Protein Qualitative","Urine Ketone Bodies","Twenty Four Hour Urine Protein","Urine Microalbumin","Urine Microalbumin / Creatinine Ratio" } },

            new CatalogProfile { Name = "Urine Culture Profile", Category = "Urine", PrintName = "URINE CULTURE PROFILE", SampleType = "Urine", Notes = "Midstream sample before antibiotics",
                Members = new System.Collections.Generic.List<string> { "Urine Culture and Sensitivity","Urine Routine and Microscopy" } },

            // Stool / microbiology profiles
            new CatalogProfile { Name = "Stool Routine Profile", Category = "Stool", PrintName = "STOOL ROUTINE PROFILE", SampleType = "Stool", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Stool Routine and Microscopy","Stool Occult Blood" } },

            new CatalogProfile { Name = "Chronic Diarrhoea Profile", Category = "Stool", PrintName = "CHRONIC DIARRHOEA PROFILE", SampleType = "Stool + Whole Blood", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Stool Routine and Microscopy","Stool Culture and Sensitivity","Stool Occult Blood","Total WBC Count" } },

            new CatalogProfile { Name = "Tuberculosis Profile", Category = "Microbiology", PrintName = "TUBERCULOSIS PROFILE", SampleType = "Sputum + Whole Blood", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Acid Fast Bacilli Smear","Mantoux Test","Sputum Culture and Sensitivity","ESR","Haemoglobin" } },

            new CatalogProfile { Name = "Culture and Sensitivity Panel", Category = "Microbiology", PrintName = "CULTURE & SENSITIVITY PANEL", SampleType = "Various", Notes = "Order only the site that is suspected",
                Members = new System.Collections.Generic.List<string> { "Urine Culture and Sensitivity","Blood Culture and Sensitivity","Stool Culture and Sensitivity","Sputum Culture and Sensitivity" } },

            new CatalogProfile { Name = "Fungal Infection Profile", Category = "Microbiology", PrintName = "FUNGAL INFECTION PROFILE", SampleType = "Clinical Sample", Notes = "",
                Members = new System.Collections.Generic.List<string> { "KOH Mount for Fungus","Gram Stain" } },

            new CatalogProfile { Name = "Vitamin Profile", Category = "Vitamins", PrintName = "VITAMIN PROFILE", SampleType = "Serum", Notes = "",
                Members = new System.Collections.Generic.List<string> { "Vitamin D 25 Hydroxy","Vitamin B12" } },

            // Health checkup packages
            new CatalogProfile { Name = "Basic Health Checkup", Category = "Health Packages", PrintName = "BASIC HEALTH CHECKUP", SampleType = "Whole Blood + Serum + Urine", Notes = "Fasting",
                Members = new System.Collections.Generic.List<string> { "Haemoglobin","Fasting Blood Sugar","Serum Creatinine","Total Cholesterol","Urine Routine and Microscopy","ESR" } },

            new CatalogProfile { Name = "Master Health Checkup", Category = "Health Packages", PrintName = "MASTER HEALTH CHECKUP", SampleType = "Whole Blood + Serum + Urine", Notes = "Fasting",
                Members = new System.Collections.Generic.List<string> { "Haemoglobin","Total WBC Count","Total RBC Count","Platelet Count","Packed Cell Volume","MCV","MCH","MCHC","RDW","Differential Count - Neutrophils","Differential Count - Lymphocytes","Differential Count - Eosinophils","Differential Count - Monocytes","Differential Count - Basophils","Fasting Blood Sugar","Post Prandial Blood Sugar","Glycated Haemoglobin","Total Cholesterol","Triglycerides","HDL Cholesterol","LDL Cholesterol","VLDL Cholesterol","Non HDL Cholesterol","Total Cholesterol / HDL Ratio","LDL / HDL Ratio","Total Bilirubin","Direct Bilirubin","Indirect Bilirubin","SGPT","SGOT","Alkaline Phosphatase","Total Protein","Serum Albumin","Serum Globulin","Albumin Globulin Ratio","Blood Urea","Serum Creatinine","Uric Acid","Serum Sodium","Serum Potassium","Serum Chloride","Thyroid Stimulating Hormone","ESR","Urine Routine and Microscopy","Urine Sugar Qualitative","Urine Protein Qualitative","Urine Ketone Bodies","Urine Bilirubin" } },

            new CatalogProfile { Name = "Executive Health Checkup", Category = "Health Packages", PrintName = "EXECUTIVE HEALTH CHECKUP", SampleType = "Whole Blood + Serum + Urine", Notes = "Fasting",
                Members = new System.Collections.Generic.List<string> { "Haemoglobin","Total WBC Count","Total RBC Count","Platelet Count","Packed Cell Volume","MCV","MCH","MCHC","RDW","Differential Count - Neutrophils","Differential Count - Lymphocytes","Differential Count - Eosinophils","Differential Count - Monocytes","Differential Count - Basophils","Fasting Blood Sugar","Glycated Haemoglobin","Total Cholesterol","Triglycerides","HDL Cholesterol","LDL Cholesterol","VLDL Cholesterol","Non HDL Cholesterol","Total Cholesterol / HDL Ratio","LDL / HDL Ratio","Total Bilirubin","Direct Bilirubin","Indirect Bilirubin","SGPT","SGOT","Alkaline Phosphatase","Total Protein","Serum Albumin","Serum Globulin","Albumin Globulin Ratio","Blood Urea","Serum Creatinine","Uric Acid","Serum Sodium","Serum Potassium","Serum Chloride","Thyroid Stimulating Hormone","Serum Ferritin","Vitamin D 25 Hydroxy","Vitamin B12","Urine Routine and Microscopy","Urine Sugar Qualitative","Urine Protein Qualitative","Urine Ketone Bodies","Urine Bilirubin" } },

            new CatalogProfile { Name = "Senior Citizen Health Checkup", Category = "Health Packages", PrintName = "SENIOR CITIZEN HEALTH CHECKUP", SampleType = "Whole Blood + Serum + Urine", Notes = "Fasting",
                Members = new System.Collections.Generic.List<string> { "Haemoglobin","Total WBC Count","Total RBC Count","Platelet Count","Packed Cell Volume","MCV","MCH","MCHC","RDW","Differential Count - Neutrophils","Differential Count - Lymphocytes","Differential Count - Eosinophils","Differential Count - Monocytes","Differential Count - Basophils","Fasting Blood Sugar","Post Prandial Blood Sugar","Glycated Haemoglobin","Total Cholesterol","Triglycerides","HDL Cholesterol","LDL Cholesterol","VLDL Cholesterol","Non HDL Cholesterol","Total Cholesterol / HDL Ratio","LDL / HDL Ratio","Total Bilirubin","Direct Bilirubin","Indirect Bilirubin","SGPT","SGOT","Alkaline Phosphatase","Total Protein","Serum Albumin","Serum Globulin","Albumin Globulin Ratio","Blood Urea","Serum Creatinine","Uric Acid","Serum Sodium","Serum Potassium","Serum Chloride","Thyroid Stimulating Hormone","Serum Calcium","Vitamin D 25 Hydroxy","Vitamin B12","ESR","Urine Routine and Microscopy","Urine Sugar Qualitative","Urine Protein Qualitative","Urine Ketone Bodies","Urine Bilirubin" } },

            new CatalogProfile { Name = "Women's Health Checkup", Category = "Health Packages", PrintName = "WOMEN'S HEALTH CHECKUP", SampleType = "Whole Blood + Serum + Urine", Notes = "Fasting",
                Members = new System.Collections.Generic.List<string> { "Haemoglobin","Total WBC Count","Platelet Count","Fasting Blood Sugar","Glycated Haemoglobin","Total Cholesterol","Triglycerides","HDL Cholesterol","LDL Cholesterol","VLDL Cholesterol","Non HDL Cholesterol","Total Cholesterol / HDL Ratio","LDL / HDL Ratio","Thyroid Stimulating Hormone","Serum Calcium","Vitamin D 25 Hydroxy","Vitamin B12","Serum Iron","Total Iron Binding Capacity","Transferrin Saturation","Serum Ferritin","Urine Routine and Microscopy","Urine Sugar Qualitative","Urine Protein Qualitative","Urine Ketone Bodies","Urine Bilirubin" } },

            new CatalogProfile { Name = "Diabetic Health Checkup", Category = "Health Packages", PrintName = "DIABETIC HEALTH CHECKUP", SampleType = "Whole Blood + Serum + Urine", Notes = "Fasting",
                Members = new System.Collections.Generic.List<string> { "Fasting Blood Sugar","Post Prandial Blood Sugar","Glycated Haemoglobin","Serum Creatinine","Estimated GFR (eGFR)","Total Cholesterol","Triglycerides","HDL Cholesterol","LDL Cholesterol","Non HDL Cholesterol","Total Cholesterol / HDL Ratio","Thyroid Stimulating Hormone","Urine Protein Qualitative","Urine Microalbumin","Urine Microalbumin / Creatinine Ratio","Urine Routine and Microscopy" } },

            new CatalogProfile { Name = "Cardiac Health Checkup", Category = "Health Packages", PrintName = "CARDIAC HEALTH CHECKUP", SampleType = "Serum", Notes = "Fasting",
                Members = new System.Collections.Generic.List<string> { "Total Cholesterol","Triglycerides","HDL Cholesterol","LDL Cholesterol","VLDL Cholesterol","Non HDL Cholesterol","Total Cholesterol / HDL Ratio","LDL / HDL Ratio","Creatine Phosphokinase","Creatine Kinase MB","Lactate Dehydrogenase","Glycated Haemoglobin","Fasting Blood Sugar","C Reactive Protein","D Dimer","ESR" } },

            new CatalogProfile { Name = "Pre-Employment Health Checkup", Category = "Health Packages", PrintName = "PRE-EMPLOYMENT HEALTH CHECKUP", SampleType = "Whole Blood + Serum + Urine", Notes = "Fasting",
                Members = new System.Collections.Generic.List<string> { "Haemoglobin","Fasting Blood Sugar","Blood Group and Rh Factor","Prothrombin Time","INR","Hepatitis B Surface Antigen","Anti Hepatitis C Virus","HIV I and II Antibodies","VDRL","Urine Routine and Microscopy" } },

            new CatalogProfile { Name = "Pre-Surgical Health Checkup", Category = "Health Packages", PrintName = "PRE-SURGICAL HEALTH CHECKUP", SampleType = "Whole Blood + Serum + Urine", Notes = "Fasting",
                Members = new System.Collections.Generic.List<string> { "Haemoglobin","Total WBC Count","Platelet Count","Bleeding Time","Clotting Time","Prothrombin Time","INR","Activated Partial Thromboplastin Time","Fasting Blood Sugar","Serum Creatinine","Blood Group and Rh Factor","Hepatitis B Surface Antigen","Anti Hepatitis C Virus","HIV I and II Antibodies","VDRL","Urine Routine and Microscopy" } }
            };
        }
    }
}
