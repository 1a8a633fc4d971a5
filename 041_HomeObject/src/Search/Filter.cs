/*
 * Search filters decide, one object at a time, whether an ObjectInfo matches a single criterion.
 * Each subclass passes its constructor text through ResolveSearchExpression, which turns a leading
 * "!" into an Exclude action. Allow then tests the stripped text against one part of the
 * ObjectInfo.
 */
using System;
using System.Collections.Generic;

namespace Home.Object.Search
{
    /// <summary>
    /// Filter used to refine the search results
    /// </summary>
    public abstract class SearchFilter
    {
        public enum MatchAction
        {
            Include,
            Exclude
        }

        /// <summary>
        /// Defaults to Include, the enum's first value, unless the expression given to
        /// ResolveSearchExpression began with "!".
        /// </summary>
        private MatchAction m_actionOnMatch;

        public MatchAction ActionOnMatch
        {
            get { return m_actionOnMatch; }
            set { m_actionOnMatch = value; }
        }

        /// <summary>
        /// Reports only whether the object matches; none of the Allow overrides here look at
        /// ActionOnMatch.
        /// </summary>
        public abstract bool Allow(ObjectInfo info);

        /// <summary>
        /// Resolve the search expression
        /// </summary>
        /// <param name="searchExpression"></param>
        /// <returns></returns>
        protected string ResolveSearchExpression(string searchExpression)
        {
            string search = searchExpression;
            // Only one leading "!" is removed: "!size" gives "size" with Exclude, while "!!size"
            // gives "!size". A null expression throws here, and once Exclude is set this method
            // never sets Include again.
            if (searchExpression.StartsWith("!"))
            {
                this.ActionOnMatch = MatchAction.Exclude;
                search = searchExpression.Remove(0, 1);
            }

            return search;
        }

        /// <summary>
        /// Get the string value of this filter
        /// </summary>
        public abstract string Value
        {
            get;
        }

    }

    public class MetadataSearchFilter : SearchFilter
    {
        private string m_metadataName;

        public MetadataSearchFilter(string name)
        {
            this.m_metadataName = ResolveSearchExpression(name);
        }

        public override bool Allow(ObjectInfo info)
        {
            // Matches when the named metadata entry exists, whatever its value, using the exact
            // case-sensitive name comparison in ObjectInfo.GetMetadataItem.
            if (info.GetMetadataItem(this.m_metadataName) != null)
                return true;

            return false;
        }

        public override string ToString()
        {
            return this.m_metadataName;
        }

        public override string Value
        {
            get { return this.m_metadataName; }
        }
    }

    public class NameFilter : SearchFilter
    {
        private string m_text = "";

        public NameFilter(string text)
        {
            this.m_text = ResolveSearchExpression(text);
        }

        public override bool Allow(ObjectInfo info)
        {
            // Case-insensitive substring test against Name, which may be the localized name; an
            // empty text matches every object.
            if (info.Name.ToLower().Contains(this.m_text.ToLower()))
                return true;

            return false;
        }

        public override string Value
        {
            get { return this.m_text; }
        }
    }

    public class UuidFilter : SearchFilter
    {
        private string m_text = "";

        public UuidFilter(string text)
        {
            this.m_text = ResolveSearchExpression(text);
        }

        public override bool Allow(ObjectInfo info)
        {
            // Same substring test on the text form of the Uuid, so a partial id, such as its first
            // few characters, still matches.
            if (info.Uuid.ToString().ToLower().Contains(this.m_text.ToLower()))
                return true;

            return false;
        }

        public override string Value
        {
            get { return this.m_text; }
        }
    }

    public class ResourceFilter : SearchFilter
    {
        private string m_text = "";

        public ResourceFilter(string text)
        {
            this.m_text = ResolveSearchExpression(text);
        }

        public override bool Allow(ObjectInfo info)
        {
            // Returns false for every object, whatever the text.
            return false;
        }

        public override string Value
        {
            get { return this.m_text; }
        }
    }
}
