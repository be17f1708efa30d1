/*
 * Holds print and backup options. DateFormats lists the patterns offered for DateFormat, and
 * Fmt.Date falls back to dd MMM yyyy if a pattern is rejected.
 */
namespace DorlaNor
{
    public class Settings
    {
        public bool FirstRunDone;
        public bool ShowLogo = true;
        public bool ShowSignature = true;
        public bool ShowReferenceRange = true;
        public bool ShowMethod = true;
        public bool ShowRemarks = true;
        public string DateFormat = "dd MMM yyyy";
        public string BackupFolder = "";
        public string LastAutoBackup = "";
        public string PrinterName = "";
        public int PrintTopSpace = 38;
        public bool WhatsAppAutoSend = true;

        public static readonly string[] DateFormats =
        {
            "dd MMM yyyy", "dd/MM/yyyy", "dd-MM-yyyy", "MMM dd, yyyy", "yyyy-MM-dd"
        };
    }
}
