/*
 * Adds nothing to the base row; only its type name differs.
 */
using UnityEngine;

namespace BrinoTia
{
    public class Table_MC_MountainTraffic : Table_BaseMC
    {
    }
}
