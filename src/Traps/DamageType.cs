/*
 * Four kinds of trap damage, Physical as 0 through Chemical as 3.
 */
namespace Traps
{
    public enum DamageType { Physical, Thermal, Electrical, Chemical }
}
