/*
 * Enumerates bag kinds, with None fixed at zero so the default value means no bag.
 */
using GTA;

namespace WeaponWeightPickups
{
    public enum BagType
    {
        None = 0,
        Backpack,
        Duffel
    }
}
