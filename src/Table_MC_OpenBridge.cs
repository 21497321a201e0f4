/*
 * Empty subclass that reuses every base column under its own name.
 */
using UnityEngine;

namespace BrinoTia
{
    public class Table_MC_OpenBridge : Table_BaseMC
    {
    }
}
