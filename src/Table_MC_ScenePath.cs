/*
 * Another empty subclass carrying only the inherited base row columns.
 */
using UnityEngine;

namespace BrinoTia
{
    public class Table_MC_ScenePath : Table_BaseMC
    {
    }
}
