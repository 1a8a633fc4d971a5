using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace AgeRating.Data
{
    /// <summary>
    /// Reads the age rating data file:
    /// &lt;age_rating_data&gt;
    ///   &lt;rating_system name display_name&gt; &lt;rating name display_name/&gt;... &lt;content_descriptor code name/&gt;... &lt;/rating_system&gt;
    ///   &lt;country code name&gt; &lt;rating_system name/&gt;... &lt;/country&gt;
    /// &lt;/age_rating_data&gt;
    /// </summary>
    public static class AgeRatingDataFile
    {
        /// <summary>
        /// A country naming a system the file does not define throws.
        /// </summary>
        public static void Read(Stream stream, Dictionary<string, RatingSystem> systems, List<Country> countries)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);

            // All rating systems are read before any country, so a country may name a system
            // defined later in the file.
            foreach (XmlElement systemNode in doc.DocumentElement.SelectNodes("rating_system"))
            {
                RatingSystem system = new RatingSystem(systemNode.GetAttribute("name"), systemNode.GetAttribute("display_name"));
                foreach (XmlElement ratingNode in systemNode.SelectNodes("rating"))
                {
                    system.Ratings.Add(new Rating(ratingNode.GetAttribute("name"), ratingNode.GetAttribute("display_name")));
                }
                foreach (XmlElement descriptorNode in systemNode.SelectNodes("content_descriptor"))
                {
                    system.ContentDescriptors.Add(descriptorNode.GetAttribute("name"));
                    // Maps the descriptor name to the code that items store. A repeated name keeps
                    // the last code but appears twice in ContentDescriptors.
                    system.DescriptorCodes[descriptorNode.GetAttribute("name")] = descriptorNode.GetAttribute("code");
                }
                // Add throws on a repeated system name, including one already in the dictionary
                // passed in.
                systems.Add(system.Name, system);
            }

            foreach (XmlElement countryNode in doc.DocumentElement.SelectNodes("country"))
            {
                Country country = new Country(countryNode.GetAttribute("code"), countryNode.GetAttribute("name"));
                foreach (XmlElement systemNode in countryNode.SelectNodes("rating_system"))
                {
                    // The indexer throws KeyNotFoundException for a name that is not in systems.
                    country.RatingSystems.Add(systems[systemNode.GetAttribute("name")]);
                }
                countries.Add(country);
            }
        }
    }
}
