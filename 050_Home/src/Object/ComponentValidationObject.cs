namespace Home.Object
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Xml;

    using Home.Core;
    using Home.Core.Embedded;


    /// <summary>
    /// Validation object for checking Component Compatibility
    /// </summary>
    public class ComponentValidationObject
    {
        /// <summary>
        /// Contains information for testing component validity
        /// </summary>
        private static List<CompositeType> m_objects;

        #region Custom ValidateComponent exception messages
        private const string ms_cannotContain = "{0} object type cannot contain a {1} component";
        private const string ms_mustContain = "{0} object type must contain a {1} component";
        #endregion // Messages

        /// <summary>
        /// Deriving classes should use this to return any compilation errors from custom code
        /// </summary>
        public Notify SendNotification;

        /// <summary>
        /// Constructor
        /// </summary>
        public ComponentValidationObject()
        {
            XmlDocument doc = GetValidationData();

            ParseXml(doc);
        }

        #region Access Validation Data File
        private const string ms_validationData = "Home.Validation.Object.ComponentValidation.xml";
        internal XmlDocument GetValidationData()
        {
            string xmlData = EmbeddedHelper.ReadEmbeddedContents(Assembly.GetExecutingAssembly(), ms_validationData);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlData);

            return doc;
        }
        #endregion // Access Validation Data File

        /// <summary>
        /// Transforms Xml Data Resource File Into Store Internal Data Structures
        /// </summary>
        /// <param name="doc">The Xml Data Resource File.</param>
        internal void ParseXml(XmlDocument doc)
        {
            // Allocate Storage
            m_objects = new List<CompositeType>();

            // Get the xml root node object
            XmlNodeList xmlObjects = doc.SelectNodes("/objects/object");

            // Go through each xml object
            foreach (XmlNode xmlObject in xmlObjects)
            {
                CompositeType composite = new CompositeType();

                // Storethe name of this object
                composite.Name = xmlObject.Attributes["name"].Value;
                composite.Must = new List<string>();
                composite.Cant = new List<string>();
                composite.DefiningTypes = new List<string>();

                // Go through its child object (component, etc) ...
                XmlNodeList xmlObjectData = xmlObject.SelectNodes("component");
                foreach (XmlNode xmlObjectDataItem in xmlObjectData)
                {
                    // Any type value other than "must" is taken as "can't", including typos.
                    bool musthave = ((xmlObjectDataItem.Attributes["type"].Value.ToString() == "must")) ? true : false;
                    string componentName = xmlObjectDataItem.Attributes["name"].Value;
                    string defValue = xmlObjectDataItem.Attributes["def"] == null ? null : xmlObjectDataItem.Attributes["def"].Value;

                    if (!musthave)
                        composite.Cant.Add(componentName);
                    else
                        //...if it isnt a can't, its a must
                        composite.Must.Add(componentName);

                    //...if its a defining component
                    if (!string.IsNullOrEmpty(defValue))
                        composite.DefiningTypes.Add(componentName);
                }
				
                // Store the Child Dataset into its parent class
                m_objects.Add(composite);
            }
        }

        /// <summary>
        /// Provides a Validation (Usual Cant/Must Way) It infrastructurally happens like this,
        ///  first declare an 'Object Type' then decide what components must(cant) be present.
        ///  Once done, a 'Defining' method for identifying the type of object is needed, eg,
        ///  'if the [object] contains any defining or all defining contents'.
        /// </summary>
        /// <param name="components">Array of unique components assigned to an object.</param>
        /// <returns>The objects type</returns>
        public string Validate(string[] components)
        {
            // Determine the object from the components.
            CompositeType[] objectType = WhatAmI(components);

            // Validate for Errors based on what the object is stated as.
            Validate(objectType, components);


            // Create a string and return things for display back to the UI 
            string wai = string.Empty;
            for (int i = 0; i < objectType.Length; i++)
            {
                if (i > 0)
                    wai += ",";

                wai += objectType[i].Name;
            }
            return wai;
        }// end Validate

        /// <summary>
        /// Runs the components through a function which attempts to identify what kind of object the components make up.
        /// </summary>
        /// <param name="components">Components of an object stored as a string of array</param>
        /// <returns>The Compositions identified with this object, or an empty array if none were found</returns>
        public CompositeType[] WhatAmI(string[] components)
        {
            List<CompositeType> whatAmIList = new List<CompositeType>();

            // Go through objects to see if there's one which matches it
            foreach (CompositeType ct in m_objects)
            {
                // Get how many defining components were found for this object
                int definingTypeCount = 0;
                foreach (string component in components)
                {
                    if (ct.DefiningTypes.Contains(component))
                        definingTypeCount++;
                }

                // Does this composite type match what is being searched for?
                if (definingTypeCount >= ct.DefiningTypes.Count)
                {
                    whatAmIList.Add(ct);
                    // The first type that matches in XML order wins and the search stops, so the
                    // result holds at most one type and rule order matters.
                    return whatAmIList.ToArray();
                }
            }

            return whatAmIList.ToArray();
        }

        /// <summary>
        /// Verifiys an object based on what has been set in the validation data for each of its components.
        /// </summary>
        /// <param name="validateFor">An Array of Object Types to validate for</param>
        /// <param name="components">An Array of components which create the object</param>
        /// <returns>An Array of Error Messages, empty if no error was found</returns>
        internal string[] Validate(CompositeType[] validateFor, string[] components)
        {
            List<string> validateErrors = new List<string>();
            // The component list is only read below, never trimmed, so "unmatched" still holds
            // every component.
            List<string> unmatchedComponents = new List<string>(components); // Copy the array as a list
            
            // A null type array gives no errors. An empty one, from no match, also gives none.
            if (validateFor == null)
                return validateErrors.ToArray();

            foreach (CompositeType ct in validateFor)
            {
                // Validate the must haves, in the object
                foreach (string must in ct.Must)
                {
                    if (!unmatchedComponents.Contains(must))
                    {
                        string error = string.Format(ms_mustContain, ct.Name, must);
                        validateErrors.Add(error);
                        if (SendNotification != null)
                            SendNotification(error);
                    }
                }
         
                // Validate the can'ts, in the object
                foreach (string cant in ct.Cant)
                {
                    if (unmatchedComponents.Contains(cant))
                    {
                        string error = string.Format(ms_cannotContain, ct.Name, cant);
                        validateErrors.Add(error);
                        if (SendNotification != null)
                            SendNotification(error);
                    }
                }
            }

            return validateErrors.ToArray();
        }



        /// <summary>
        /// Runs any custom validations for the given object type.
        /// </summary>
        /// <param name="objectType">The type of Object to run the validations on.</param>
        public void Custom_Validations(string objectType)
        {
            switch (objectType)
            {
                case "Clothing":
                    {
                        Custom_Clothing_Validations();
                        break;
                    }
                case "ActiveMiniGame":
                    {
                        Custom_ActiveMiniGame_Validations();
                        break;
                    }
            }
        }

        /// <summary>
        /// Performs any custom Clothing Validations
        /// </summary>
        public void Custom_Clothing_Validations()
        {
        }

        /// <summary>
        /// Performs any custom minigame validations
        /// </summary>
        public void Custom_ActiveMiniGame_Validations()
        {
            if (SendNotification != null)
                SendNotification("");
        }

        /// <summary>
        /// Logs a message to the console.
        /// </summary>
        /// <param name="message"></param>
        internal static void Log(string message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Notification Delegate
        /// </summary>
        /// <param name="message">The execution event which used this notification</param>
        public delegate void Notify(string message);


    } // end class ComponentValidationObject
} // end namespace Home.Object
