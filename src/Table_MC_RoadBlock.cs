/*
 * Declares no members, so it holds just the base row columns.
 */
using UnityEngine;

namespace BrinoTia
{
    public class Table_MC_RoadBlock : Table_BaseMC
    {
    }
}
