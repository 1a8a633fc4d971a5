namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// A range between two strings, written like the other ranges as two "element" children.
    /// </summary>
    public class StringRangeValue : RangedValueType<string>
    {
        public StringRangeValue()
            : base("string:range")
        {
        }

        public override string ToString()
        {
            return string.Format("{0},{1}", m_min, m_max);
        }

        /// <summary>
        /// Any token count other than exactly 2 leaves Min and Max unchanged.
        /// </summary>
        public override void Initialise(string value)
        {
            string[] tokens = value.Split(',');
            if (tokens.Length == 2)
            {
                m_min = tokens[0];
                m_max = tokens[1];
            }
        }
    }
}
