using System.Collections.Generic;
using System.Xml.Serialization;
using Home.Scripting.Documentation.Data;

namespace Home.Scripting.Data
{
    /// <summary>The assembly data class.</summary>
    [XmlRoot("Assembly")]
    public class AssemblyData
    {
        /// <summary>
        /// Name of the assembly
        /// </summary>
        private string m_name;

        /// <summary>
        /// List of types within the assembly
        /// </summary>
        private List<TypeData> m_types;

        /// <summary>
        /// List of remarks about the assembly
        /// </summary>
        private List<RemarkData> m_remarks;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssemblyData"/> class. 
        /// </summary>
        public AssemblyData()
        {
            // Types starts as an empty list, while Remarks stays null until it is set.
            this.Types = new List<TypeData>();
        }

        /// <summary>Gets or sets Name. </summary>
        [XmlAttribute("Name")]
        public string Name
        {
            get
            {
                // Serialized as an XML attribute named Name on the Assembly root element.
                return this.m_name;
            }

            set
            {
                this.m_name = value;
            }
        }

        /// <summary>Gets or sets Types. </summary>
        [XmlArrayItem("Type")]
        public List<TypeData> Types
        {
            // Each TypeData item is written as a Type element inside the array.
            get
            {
                return this.m_types;
            }

            set
            {
                this.m_types = value;
            }
        }

        /// <summary>Gets or sets Remarks. </summary>
        [XmlArrayItem("Remark")]
        public List<RemarkData> Remarks
        {
            get
            {
                // May be null, since the constructor never initializes it.
                return this.m_remarks;
            }

            set
            {
                this.m_remarks = value;
            }
        }
    }
}
