/*
 * A named, mutable list of Asset objects. Reading Construct produces a fresh empty instance, as
 * INameable requires.
 */
using System.Collections.Generic;


namespace PipelineBatcher
{
    public class AssetList : INameable<AssetList>
    {
        private string _name = "No name";
        private List<Asset> _assetList = new List<Asset>();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public List<Asset> List
        {
            get { return _assetList; }
            set { _assetList = value; }
        }

        /// <summary>
        /// Each read creates a new, separate AssetList rather than returning this one.
        /// </summary>
        public AssetList Construct
        {
            get { return new AssetList(); }
        }
    }
}
