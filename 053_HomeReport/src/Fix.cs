using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using DccComms;

namespace HomeReport
{
    /// <summary>
    /// The fixes the DCC offers for a log entry, as &lt;Fixes&gt;&lt;Fix name="" command="" arg=""/&gt;&lt;/Fixes&gt;.
    /// </summary>
    public class Fix
    {
        /// <summary>
        /// Asks the DCC (HomeGetFixes) for the fixes of the entry's aliases. Null without a DCC
        /// link; a failed call throws DccCommsException.
        /// </summary>
        public static string GetFixesXml(string aliases)
        {
            if (Singletons.DccComms == null)
            {
                return null;
            }
            try
            {
                return Singletons.DccComms.Call("HomeGetFixes", aliases) as string;
            }
            catch (Exception e)
            {
                throw new DccCommsException("Could not get the fixes from the DCC application.\n" + e.Message, e);
            }
        }

        public static List<DccMenuItem> GetMenuItems(string fixesXml)
        {
            List<DccMenuItem> items = new List<DccMenuItem>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(fixesXml);
            foreach (XmlElement fix in doc.SelectNodes("/Fixes/Fix"))
            {
                items.Add(new DccMenuItem(fix.GetAttribute("name"), fix.GetAttribute("command"), fix.GetAttribute("arg")));
            }
            return items;
        }
    }

    /// <summary>
    /// A menu item that sends its command, with its argument if it has one, to the DCC.
    /// </summary>
    public class DccMenuItem : MenuItem
    {
        private string m_command;
        private string m_arg;

        public DccMenuItem(string text, string command, string arg) : base(text)
        {
            m_command = command;
            m_arg = arg;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (string.IsNullOrEmpty(m_arg))
                Singletons.DccComms.CallAsync(m_command);
            else
                Singletons.DccComms.CallAsync(m_command, m_arg);
        }
    }
}
