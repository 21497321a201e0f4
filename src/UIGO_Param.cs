/*
 * Component that only holds an inspector-editable array of strings.
 */
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_Param : MonoBehaviour
    {
        public string[] ParamArray;

    }
}
