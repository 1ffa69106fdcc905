/*
 * Three values in Traps: Bottom 0, Top 1, Fill 2.
 */
namespace Traps
{
    public enum YAxis { Bottom, Top, Fill }
}
