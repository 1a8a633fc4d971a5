// Stand-in for the outside Pridaren framework: the names of the DOM editors' images, as the image service and image lists know them. Written from this project's callers.
namespace Pridaren.Dom
{
    /// <summary>
    /// Image names; ImageService holds a blank image under each.
    /// </summary>
    public static class Resources
    {
        public const string DeleteItemImage = "DeleteItemImage";
        public const string DocumentAddImage = "DocumentAddImage";
        public const string DocumentCheckOutImage = "DocumentCheckOutImage";
        public const string DocumentLockImage = "DocumentLockImage";
        public const string DocumentWarningImage = "DocumentWarningImage";
        public const string LayerImage = "LayerImage";
        public const string LockIndicatorImage = "LockIndicatorImage";
        public const string PackageImage = "PackageImage";
        public const string ProjectNewImage = "ProjectNewImage";
        public const string ReferenceImage = "ReferenceImage";
        public const string ReferenceOverrideImage = "ReferenceOverrideImage";
        public const string SaveAllImage = "SaveAllImage";
        public const string SaveAsImage = "SaveAsImage";
        public const string SaveImage = "SaveImage";

        internal static readonly string[] All = new string[]
        {
            DeleteItemImage, DocumentAddImage, DocumentCheckOutImage, DocumentLockImage, DocumentWarningImage, LayerImage,
            LockIndicatorImage, PackageImage, ProjectNewImage, ReferenceImage, ReferenceOverrideImage, SaveAllImage, SaveAsImage, SaveImage
        };
    }
}
