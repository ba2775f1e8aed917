// Part of the stand-in for the property-estimation program: the nodes of its results tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A results-tree node: a name, a value and ordered children.
    /// </summary>
    internal class HNode : IHNode
    {
        private readonly string m_strName;
        private readonly object m_objValue;
        private readonly List<HNode> m_lstChildren = new List<HNode>();

        /// <summary>
        /// Makes a node without children.
        /// </summary>
        public HNode(string strName, object objValue)
        {
            this.m_strName = strName;
            this.m_objValue = objValue;
        }

        /// <summary>
        /// See <see cref="IHNode.Elements"/>.
        /// </summary>
        public IHNodeCol Elements
        {
            get
            {
                return new HNodeCol(this.m_lstChildren);
            }
        }

        /// <summary>
        /// See <see cref="IHNode.get_Value"/>.
        /// </summary>
        public object get_Value(object force)
        {
            return this.m_objValue;
        }

        /// <summary>
        /// The child of that name (ignoring case), made empty first if there is none yet.
        /// </summary>
        public HNode GetOrAddChild(string strName)
        {
            HNode child = this.FindChild(strName);
            if (child == null)
            {
                child = new HNode(strName, null);
                this.m_lstChildren.Add(child);
            }
            return child;
        }

        /// <summary>
        /// Appends an unnamed child holding a value.
        /// </summary>
        public void AddElement(object objValue)
        {
            this.m_lstChildren.Add(new HNode(this.m_lstChildren.Count.ToString(CultureInfo.InvariantCulture), objValue));
        }

        /// <summary>
        /// Follows a path of child names separated by backslashes; null when a name is missing.
        /// </summary>
        public HNode FindPath(string strPath)
        {
            HNode node = this;
            foreach (string strName in strPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                node = node.FindChild(strName);
                if (node == null)
                {
                    return null;
                }
            }
            return node;
        }

        private HNode FindChild(string strName)
        {
            foreach (HNode child in this.m_lstChildren)
            {
                if (string.Compare(child.m_strName, strName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return child;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The children of a results-tree node.
    /// </summary>
    internal class HNodeCol : IHNodeCol
    {
        private readonly List<HNode> m_lstNodes;

        /// <summary>
        /// Wraps the children list of a node.
        /// </summary>
        public HNodeCol(List<HNode> lstNodes)
        {
            this.m_lstNodes = lstNodes;
        }

        /// <summary>
        /// See <see cref="IHNodeCol"/>.
        /// </summary>
        public IHNode this[object location, object location2, object location3, object location4, object location5]
        {
            get
            {
                return this.m_lstNodes[Convert.ToInt32(location, CultureInfo.InvariantCulture)];
            }
        }

        /// <summary>
        /// Enumerates the children in order.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.m_lstNodes.GetEnumerator();
        }
    }
}
