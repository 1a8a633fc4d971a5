using System;
using System.Collections.Generic;

namespace Home.Scripting.Validation
{
    // Checks that the parsed items carry their required attributes
    public class DocumentationValidator
    {
        public DocumentationValidator()
        {
            m_validationList = new List<IValidatable>();
            m_tempResults = new List<string>();
        }

        //These will get written to tempResults in RunTest
        public List<string>TempResults { get { return m_tempResults; } set { m_tempResults = value; } }

        //runs through the list of stuff to test
        public void RunTests()
        {
            foreach (IValidatable validatable in m_validationList)
            {
                RunTest(validatable);
            }
        }

        //Make sure every type required by validatable and validatable type exists
        private void RunTest(IValidatable validatable)
        {
            // parsers have a RequiredTypes and a ProvidedTypes and this checks them across
            foreach (Type requiredType in validatable.RequiredTypes)
            {
                // A required type that is present but marked false adds a bare "problem" entry
                // with no type name.
                if (validatable.ProvidedTypes.ContainsKey(requiredType) == true)
                {
                    if (validatable.ProvidedTypes[requiredType] == false)
                    {
                        TempResults.Add("problem");
                    }
                }
                else
                {
                    // For example "Required attribute LanvalioAuthorAttribute not found in type
                    // Widget".
                    string result = string.Format("Required attribute {0} not found in {1}", requiredType.Name,validatable.Identifier);
                    TempResults.Add(result);
                }
            }
        }
        
        public void Add(IValidatable validatable)
        {
            m_validationList.Add(validatable);
        }

        private List<IValidatable>m_validationList;
        private List<string> m_tempResults;
    }
}
