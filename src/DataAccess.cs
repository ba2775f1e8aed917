/*
 * Defines two orderings for sorting: one for EstStructureGroupsData by its Method value, and one
 * for FunctionGridItem rows (method name, function name and an occurrence count) by method name
 * and then function name. Both put null entries before non-null ones and leave string comparison
 * to SortHelper.Compare.
 */
using BelneLia.BatchPlus.Utility;
using System.Collections.Generic;
using BelneLia.BatchPlus.Types;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Nulls sort first: two nulls are equal, and a null is less than any non-null item.
    /// </summary>
    public class MethodListComparer : IComparer<EstStructureGroupsData>
    {
        public int Compare(EstStructureGroupsData x, EstStructureGroupsData y)
        {
            // Casting to object forces a reference null check, so any == operator overloaded on
            // EstStructureGroupsData is bypassed.
            if ((object)x == null)
            {
                if ((object)y == null) return 0;
                return -1;
            }

            if ((object)y == null)
                return 1;
            return SortHelper.Compare(x.Method, y.Method);
        }
    }

    public class FunctionGridItem
    {
        private string strMethodName;
        private string strFunctionname;
        private int nOccr;

        public string MethodName
        {
            get { return strMethodName; }
            set { strMethodName = value; }
        }
        public string Functionname
        {
            get { return strFunctionname; }
            set { strFunctionname = value; }
        }
        public int Occr
        {
            get { return nOccr; }
            set { nOccr = value; }
        }

        public FunctionGridItem(string method, string functiongroup, int occr)
        {
            this.strMethodName = method;
            this.strFunctionname = functiongroup;
            this.nOccr = occr;
        }
        /// <summary>
        /// Starts with empty strings and a zero count rather than nulls, so the comparison never
        /// passes null names from this constructor to SortHelper.
        /// </summary>
        public FunctionGridItem()
        {
            this.strMethodName = "";
            this.strFunctionname = "";
            this.nOccr = 0;
        }

        /// <summary>
        /// Its signature matches Comparison&lt;FunctionGridItem&gt;, so it can be passed to
        /// List.Sort. Null handling mirrors MethodListComparer.
        /// </summary>
        public static int CompareFunctionGridItemByMethodName(FunctionGridItem fun1, FunctionGridItem fun2)
        {
            if (fun1 == null)
            {
                if (fun2 == null) return 0;
                return -1;
            }

            if (fun2 == null)
                return 1;
            int returnvalue = SortHelper.Compare(fun1.MethodName, fun2.MethodName);
            // Ties on method name fall back to the function name, so rows that share a method are
            // still ordered within that method.
            if (0 == returnvalue)
            {
                return SortHelper.Compare(fun1.Functionname, fun2.Functionname);
            }
            else
            {
                return returnvalue;
            }
        }

    }
}
