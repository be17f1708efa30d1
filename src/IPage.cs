/*
 * Contract for a page: a single parameterless Reload call with no result.
 */
namespace DorlaNor
{
    public interface IPage
    {
        void Reload();
    }
}
