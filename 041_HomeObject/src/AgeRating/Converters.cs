/*
 * Moves age-rating entries between the "legal" list of object header components and an
 * IAgeRatingData model, in both directions. Reading turns each ObjectBag in the list into an
 * AgeRatingDataItem matched on country and rating system. With several headers, reading keeps only
 * entries present in every header and reduces properties that differ between them to null. Writing
 * removes bags whose items disappeared, finds or creates one bag per item, and copies across only
 * non-null values, so mixed values survive a round trip. Each item's Owners list ties it to its
 * bags and drives both matching and the common-value checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Home.Object.AgeRating
{
    public class Converters
    {
        /// <summary>
        /// Reads every entry of one header. Entries sharing a country and rating system collapse
        /// into one item, and later entries overwrite that item's values.
        /// </summary>
        public static void ObjectHeaderToAgeRatingData( ObjectComponent header, global::AgeRating.IAgeRatingData data )
        {
            ObjectList list = (ObjectList)header.GetData( "legal" );
            foreach ( object listItem in list )
            {
                global::AgeRating.AgeRatingDataItem ageRatingItem = GetOrCreateAgeRatingItem( listItem, data );

                // Initialise runs after GetOrCreate because it reads ageRatingItem.Owners to
                // decide which values are common.
                InitialiseAgeRatingDataItem( listItem, ageRatingItem );
            }
        }

        /// <summary>
        /// With several headers, only entries of the first header that every header also holds are
        /// exposed. Example: with three headers, a "GB" entry found in only two gives a match count
        /// of 2, not 3, so that rating is left out.
        /// </summary>
        public static void ObjectHeaderToAgeRatingData( List<ObjectComponent> headers, global::AgeRating.IAgeRatingData ageRatingData )
        {
            // An empty list returns without touching the data, and a single header skips the
            // cross-header matching.
            if ( headers.Count <= 0 )
            {
                return;
            }
            if ( headers.Count == 1 )
            {
                ObjectHeaderToAgeRatingData( headers[0], ageRatingData );
                return;
            }

            ObjectComponent header0 = headers[0];
            ObjectList header0AgeRatingList = header0.GetData( "legal" ) as ObjectList;

            foreach ( object item in header0AgeRatingList )
            {
                List<object> objectsWithAgeRating = GetObjectsWithAgeRating( item, headers );
                if ( objectsWithAgeRating.Count == headers.Count )
                {
                    global::AgeRating.AgeRatingDataItem ageRatingDataItem = GetOrCreateAgeRatingItem( item, ageRatingData );
                    // Owners is set before initialising so each property is compared across all
                    // headers' matching bags; any difference nulls that property.
                    ageRatingDataItem.Owners = objectsWithAgeRating;

                    InitialiseAgeRatingDataItem( item, ageRatingDataItem );
                }
            }
        }

        /// <summary>
        /// A null list gives null, which SetAgeRatingProperty then skips, leaving content_type
        /// unchanged. Example: ["violence","language"] with "," gives "violence,language".
        /// </summary>
        public static string StringListToDelimitedString( List<string> sz, string delimiter )
        {
            if ( sz == null )
            {
                return null;
            }
            return string.Join( delimiter, sz.ToArray() );
        }
        /// <summary>
        /// Empty entries are dropped, so "a,,b" gives ["a","b"] and an empty string gives an empty
        /// list.
        /// </summary>
        public static List<string> DelimitedStringToStringList( string s, string delimiter )
        {
            string[] split = s.Split( new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries );
            List<string> list = new List<string>();
            list.AddRange( split );
            return list;
        }

        /// <summary>
        /// Stale bags are removed first, so the lookups below only see bags still in the list.
        /// </summary>
        public static void AgeRatingDataToObjectHeader( global::AgeRating.IAgeRatingData newAgeRatingData, global::AgeRating.IAgeRatingData oldAgeRatingData, ObjectComponent header )
        {
            IObjectDef objectDef = header.Parent as IObjectDef;
            ObjectList list = (ObjectList)header.GetData( "legal" );

            RemoveOldAgeRatingData( newAgeRatingData, oldAgeRatingData, list );

            foreach ( global::AgeRating.AgeRatingDataItem item in newAgeRatingData.AgeRatingData )
            {
                // Looks first through the item's Owners, then falls back to a country and
                // rating-system search of the list.
                ObjectBag objectBag = GetExistingHeaderData( item, list );
                if ( objectBag == null )
                {
                    objectBag = objectDef.AddObjectBag( "age_rating", list );

                    // Recording the new bag in Owners lets later writes find it again through the
                    // Owners path.
                    if ( !item.Owners.Contains( objectBag ) )
                    {
                        item.Owners.Add( objectBag );
                    }
                }

                SetAgeRatingData( objectBag, item.CountryCode, item );
            }
        }

        /// <summary>
        /// Unlike the item-based write, this finds the bag only by country and rating system,
        /// ignoring Owners. It appends a new "age_rating" bag when none matches.
        /// </summary>
        public static void UpdateAgeRating( string countryCode, global::AgeRating.AgeRatingDataItem ratingItem, ObjectComponent header )
        {
            IObjectDef objectDef = header.Parent as IObjectDef;
            ObjectList list = (ObjectList)header.GetData( "legal" );

            ObjectBag objectBag = GetExistingHeaderData( countryCode, ratingItem.RatingSystem, list );
            if ( objectBag == null )
            {
                objectBag = objectDef.AddObjectBag( "age_rating", list );
            }
            SetAgeRatingData( objectBag, countryCode, ratingItem );
        }
        /// <summary>
        /// Locates the bag by country and rating system, takes it out of the list and stores the
        /// list back on the header with SetValue.
        /// </summary>
        public static void RemoveAgeRating( string countryCode, global::AgeRating.AgeRatingDataItem ratingItem, ObjectComponent header )
        {
            var objDef = header.Parent as IObjectDef;
            var list = ( ObjectList )header.GetData( "legal" );

            var obj = GetExistingHeaderData( countryCode, ratingItem.RatingSystem, list );
            list.Remove( obj );
            header.SetValue( "legal", list, true );
        }
        /// <summary>
        /// Clears the header's "legal" list in place.
        /// </summary>
        public static void RemoveAllAgeRatings( ObjectComponent header )
        {
            var objDef = header.Parent as IObjectDef;
            var list = ( ObjectList )header.GetData( "legal" );
            list.Clear();
        }
        /// <summary>
        /// Default items get an empty country, which the readers treat as the default entry.
        /// Strings are written only when non-null and ints only when they have a value, so
        /// properties nulled for differing across headers keep each bag's own value.
        /// </summary>
        private static void SetAgeRatingData( ObjectBag ageRatingObjectBag, string countryCode, global::AgeRating.AgeRatingDataItem ratingItem )
        {
            if ( ratingItem.Default )
            {
                ageRatingObjectBag["country"] = "";
            }
            else
            {
                ageRatingObjectBag["country"] = countryCode;
            }
            SetAgeRatingProperty( "rating_system", ratingItem.RatingSystem, ageRatingObjectBag );

            SetAgeRatingProperty( "rating", ratingItem.Rating, ageRatingObjectBag );
            SetAgeRatingProperty( "minimum_age", ratingItem.MinimumAge, ageRatingObjectBag );
            SetAgeRatingProperty( "parental_control_level", ratingItem.ParentalControlLevel, ageRatingObjectBag );
            SetAgeRatingProperty( "additional_data", ratingItem.AdditionalData, ageRatingObjectBag );
            SetAgeRatingProperty( "content_type", StringListToDelimitedString( ratingItem.ContentDescriptors, m_kContentDescriptorDelimiter ), ageRatingObjectBag );
        }
        /// <summary>
        /// The same delimiter joins descriptors on write and splits them on read; changing it would
        /// stop existing content_type values from splitting correctly.
        /// </summary>
        static string m_kContentDescriptorDelimiter = ",";
        /// <summary>
        /// An old item whose Owners is matched, compared with ==, by no new item has all its bags
        /// removed from the list. Matched items keep theirs.
        /// </summary>
        private static void RemoveOldAgeRatingData( global::AgeRating.IAgeRatingData newData, global::AgeRating.IAgeRatingData oldData, ObjectList list )
        {
            foreach ( global::AgeRating.AgeRatingDataItem item in oldData.AgeRatingData )
            {
                bool match = false;
                foreach ( global::AgeRating.AgeRatingDataItem newItem in newData.AgeRatingData )
                {
                    if ( newItem.Owners == item.Owners )
                    {
                        match = true;
                        break;
                    }
                }
                if ( !match )
                {
                    foreach ( ObjectBag bag in item.Owners )
                    {
                        if ( list.Contains( bag ) )
                        {
                            list.Remove( bag );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Owners are checked first, so a bag already tied to the item is reused even if the item's
        /// country or rating system has since changed; SetAgeRatingData then overwrites them.
        /// </summary>
        private static ObjectBag GetExistingHeaderData( global::AgeRating.AgeRatingDataItem item, ObjectList list )
        {
            ObjectBag foundBag = null;
            foreach ( ObjectBag bag in item.Owners )
            {
                if ( list.Contains( bag ) )
                {
                    foundBag = bag;
                    break;
                }
            }
            if ( foundBag == null )
            {
                foundBag = GetExistingHeaderData( item.CountryCode, item.RatingSystem, list );
            }
            return foundBag;
        }

        /// <summary>
        /// An empty or null countryCode matches only a bag with an empty country and an equal
        /// rating system. Any other code matches the first bag with that country, whatever its
        /// rating system. Example: ("", "PEGI") skips an empty-country "ESRB" bag and takes an
        /// empty-country "PEGI" one, while ("DE", "USK") takes the first "DE" bag.
        /// </summary>
        private static ObjectBag GetExistingHeaderData( string countryCode, string ratingSystem, ObjectList list )
        {
            ObjectBag foundBag = null;
            foreach ( ObjectBag listItem in list )
            {
                if ( ( string.IsNullOrEmpty( countryCode ) ) && ( listItem["country"].ToString() == string.Empty ) )
                {
                    if ( ratingSystem == listItem["rating_system"].ToString() )
                    {
                        foundBag = listItem;
                        break;
                    }
                    else
                    {
                        // Without this continue, the country test below would match an empty
                        // country with a different rating system.
                        continue;
                    }
                }
                if ( countryCode == listItem["country"].ToString() )
                {
                    foundBag = listItem;
                    break;
                }
            }
            return foundBag;
        }
        /// <summary>
        /// Null leaves the existing property in the bag untouched; the int? overload below does the
        /// same for a missing value.
        /// </summary>
        private static void SetAgeRatingProperty( string propertyName, string newValue, ObjectBag bag )
        {
            if ( newValue != null )
            {
                bag[propertyName] = newValue;
            }
        }
        private static void SetAgeRatingProperty( string propertyName, int? newValue, ObjectBag bag )
        {
            if ( newValue.HasValue )
            {
                bag[propertyName] = newValue;
            }
        }

        /// <summary>
        /// For each header, takes the first entry with the same country as the source bag. A
        /// non-empty country must also match the rating system, while empty-country default entries
        /// match on country alone. The source header's own entry is counted too, so a full match
        /// has one bag per header.
        /// </summary>
        private static List<object> GetObjectsWithAgeRating( object ageRatingItem, List<ObjectComponent> headers )
        {
            List<object> objectsWithRating = new List<object>();
            ObjectBag srcObject = ageRatingItem as ObjectBag;

            foreach ( ObjectComponent header in headers )
            {
                ObjectList ageRatingList = (ObjectList)header.GetData( "legal" );
                foreach ( object ageRatingObject in ageRatingList )
                {
                    ObjectBag checkObject = ageRatingObject as ObjectBag;
                    if ( srcObject["country"].ToString() == checkObject["country"].ToString() )
                    {
                        if ( srcObject["country"].ToString() == string.Empty )
                        {
                            objectsWithRating.Add( ageRatingObject );
                            break;
                        }
                        else
                        {
                            if ( srcObject["rating_system"].ToString() == checkObject["rating_system"].ToString() )
                            {
                                objectsWithRating.Add( ageRatingObject );
                                break;
                            }
                        }
                    }
                }
            }
            return objectsWithRating;
        }
        /// <summary>
        /// True when there are no owners or only one; otherwise the property's text must equal that
        /// of every owner. Example: owners with minimum_age "12", "12" and "16" give false.
        /// </summary>
        private static bool IsAgeRatingPropertyCommon( ObjectBag objectBag, string propertyName, List<object> ageRatingObjects )
        {
            if ( ageRatingObjects == null || ageRatingObjects.Count == 1 )
            {
                return true;
            }
            foreach ( ObjectBag bag in ageRatingObjects )
            {
                if ( objectBag[propertyName].ToString() != bag[propertyName].ToString() )
                {
                    return false;
                }
            }
            return true;

        }
        /// <summary>
        /// Items are keyed only by country and rating system. A new item's CountryCode and
        /// RatingSystem are filled in afterwards by InitialiseAgeRatingDataItem, and only new items
        /// get listItem added to Owners.
        /// </summary>
        private static global::AgeRating.AgeRatingDataItem GetOrCreateAgeRatingItem( object listItem, global::AgeRating.IAgeRatingData data )
        {
            ObjectBag bag = listItem as ObjectBag;
            global::AgeRating.AgeRatingDataItem foundItem = null;
            foreach ( global::AgeRating.AgeRatingDataItem item in data.AgeRatingData )
            {
                if ( ( ( item.CountryCode == bag["country"].ToString() )
                            && ( item.RatingSystem == bag["rating_system"].ToString() ) ) )
                {
                    foundItem = item;
                    break;
                }
            }
            if ( foundItem == null )
            {
                foundItem = new global::AgeRating.AgeRatingDataItem();
                foundItem.Owners.Add( listItem );


                data.AgeRatingData.Add( foundItem );
            }


            return foundItem;
        }

        private static void InitialiseAgeRatingDataItem( object listItem, global::AgeRating.AgeRatingDataItem ageRatingItem )
        {
            ObjectBag bag = listItem as ObjectBag;

            // A null or empty country marks the default entry, which is stored with an empty
            // CountryCode.
            if ( bag["country"] == null || bag["country"].ToString() == string.Empty )
            {
                ageRatingItem.Default = true;
                ageRatingItem.CountryCode = string.Empty;
            }
            else
            {
                ageRatingItem.Default = false;
                ageRatingItem.CountryCode = bag["country"].ToString();
            }

            ageRatingItem.RatingSystem = SetAgeRatingProperty( "rating_system", bag, ageRatingItem );
            ageRatingItem.Rating = SetAgeRatingProperty( "rating", bag, ageRatingItem );
            int minAge;
            // Failed parsing gives null, so differing or blank ages leave the stored value untouched.
            ageRatingItem.MinimumAge = Int32.TryParse( SetAgeRatingProperty( "minimum_age", bag, ageRatingItem ), out minAge ) ? minAge : (int?)null;
            ageRatingItem.AdditionalData = SetAgeRatingProperty( "additional_data", bag, ageRatingItem );
            int ptl;
            ageRatingItem.ParentalControlLevel = Int32.TryParse( SetAgeRatingProperty( "parental_control_level", bag, ageRatingItem ), out ptl ) ? ptl : (int?)null;

            // Descriptors that differ between owners become null, so nothing is written back for
            // content_type.
            if ( IsAgeRatingPropertyCommon( bag, "content_type", ageRatingItem.Owners ) )
            {
                ageRatingItem.ContentDescriptors = DelimitedStringToStringList( bag["content_type"].ToString(), m_kContentDescriptorDelimiter );
            }
            else
            {
                ageRatingItem.ContentDescriptors = null;
            }
        }
        /// <summary>
        /// Reads rather than writes: returns the bag's value as text, or null when the owners
        /// disagree on it.
        /// </summary>
        private static string SetAgeRatingProperty( string propertyName, ObjectBag objectBag, global::AgeRating.AgeRatingDataItem ageRatingItem )
        {
            string value = objectBag[propertyName].ToString();
            if ( IsAgeRatingPropertyCommon( objectBag, propertyName, ageRatingItem.Owners ) )
            {
                return value;
            }
            else
            {
                return null;
            }
        }
    }
}
