/*
 * Holds one object type's rules as ParseXml reads them: its required, forbidden and defining
 * component names, which WhatAmI counts to recognise the type.
 */
using System;
using System.Collections.Generic;

namespace Home.Object
{
    public class CompositeType
    {
        private string m_name = null;
        public string Name { get { return m_name; } set { m_name = value; } }

        /// <summary>
        /// Each list starts null until it is assigned, as ParseXml does; WhatAmI and Validate would
        /// throw on a null list.
        /// </summary>
        private List<string> m_must = null;
        public List<string> Must { get { return m_must; } set {m_must = value;} }

        private List<string> m_cant = null;
        public List<string> Cant { get { return m_cant; } set { m_cant = value; } }

        private List<string> m_definingTypes = null;
        public List<string> DefiningTypes { get { return m_definingTypes; } set { m_definingTypes = value; } }


        public override string ToString()
        {
            return m_name;
        }
    }
}
