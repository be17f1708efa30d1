/*
 * Small named value sets for the program. None of them assigns explicit numbers, so members count
 * from zero in declared order, and the first member (None, Near, Text, Draft, Start) is each
 * type's default.
 */
namespace DorlaNor
{
    public enum Gender
    {
        None,
        Male,
        Female,
        Other
    }

    public enum InkAlign
    {
        Near,
        Centre,
        Far
    }

    public enum OpKind
    {
        Text,
        Rule,
        Band,
        Picture,
        Polygon,
        Ellipse
    }

    public enum ReportStatus
    {
        Draft,
        Completed
    }

    public enum ResultFlag
    {
        None,
        High,
        Low,
        Abnormal
    }

    public enum TextAlign
    {
        Start,
        Center,
        End
    }
}
