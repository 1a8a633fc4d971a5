using Pridaren.Editors.Services;
using Home.ObjectEditor.Properties;

namespace Home.ObjectEditor
{
    /// <summary>
    /// Represents a class for Images in the ObjectEditor
    /// </summary>
    public class Images
    {
        /// <summary>
        /// Gets the SourceControlAdd Image name used in the Image Services.
        /// </summary>
        public static string SourceControlAdd
        {
            get
            {
                // Each name here is the key passed to RegisterImage in Init; renaming a value
                // changes the key every other plugin must request.
                return "SourceControlAdd";
            }
        }

        /// <summary>
        /// Gets the SourceControlCheckOut Image name used in the Image Services.
        /// </summary>
        public static string SourceControlCheckOut
        {
            get
            {
                return "SourceControlCheckOut";
            }
        }

        /// <summary>
        /// Gets the SourceControlCheckIn Image name used in the Image Services.
        /// </summary>
        public static string SourceControlCheckIn
        {
            get
            {
                return "SourceControlCheckIn";
            }
        }

        /// <summary>
        /// Gets the SourceControlLock Image name used in the Image Services.
        /// </summary>
        public static string SourceControlLock
        {
            get
            {
                return "SourceControlLock";
            }
        }

        /// <summary>
        /// Gets the SourceControlRefresh Image name used in the Image Services.
        /// </summary>
        public static string SourceControlRefresh
        {
            get
            {
                return "SourceControlRefresh";
            }
        }

        /// <summary>
        /// Gets the SourceControlRevert Image name used in the Image Services.
        /// </summary>
        public static string SourceControlRevert
        {
            get
            {
                return "SourceControlRevert";
            }
        }

        /// <summary>
        /// Gets the sourceControlWarning Image name used in the Image Services.
        /// </summary>
        public static string SourceControlWarning
        {
            get
            {
                return "SourceControlWarning";
            }
        }

        /// <summary>
        /// Gets the ImportLocalisation Image name used in the Image Services.
        /// </summary>
        public static string ImportLocalisation
        {
            get
            {
                return "ImportLocalisation";
            }
        }

        /// <summary>
        /// Gets the ImportAllLocalisation Image name used in the Image Services.
        /// </summary>
        public static string ImportAllLocalisation
        {
            get
            {
                return "ImportAllLocalisation";
            }
        }

        /// <summary>
        /// Gets the EditRepertoires Image name used in the Image Services.
        /// </summary>
        public static string EditRepertoires
        {
            get
            {
                return "EditRepertoires";
            }
        }

        /// <summary>
        /// Gets the PreviewOnPs3 Image name used in the Image Services.
        /// </summary>
        public static string PreviewOnPs3
        {
            get
            {
                return "PreviewOnPs3";
            }
        }

        /// <summary>
        /// Gets the ValidateOnPs3 Image name used in the Image Services.
        /// </summary>
        public static string ValidateOnPs3
        {
            get
            {
                return "ValidateOnPs3";
            }
        }

        /// <summary>
        /// Initialisation for the Images class
        /// </summary>
        /// <param name="iis">Image service used to register images with other plugins</param>
        public static void Init(IImageService iis)
        {
            // Must run before any plugin asks the image service for these names; each key is
            // paired with the resource registered beside it.
            iis.RegisterImage(SourceControlAdd, Resources.SourceControlAdd);
            iis.RegisterImage(SourceControlCheckOut, Resources.SourceControlCheckOut);
            iis.RegisterImage(SourceControlCheckIn, Resources.SourceControlCheckIn);
            iis.RegisterImage(SourceControlRefresh, Resources.SourceControlRefresh);
            iis.RegisterImage(SourceControlRevert, Resources.SourceControlRevert);
            iis.RegisterImage(SourceControlLock, Resources.SourceControlLock);
            iis.RegisterImage(SourceControlWarning, Resources.SourceControlWarning);
            // The two localisation images come from 32x32 resources whose names differ from their
            // keys.
            iis.RegisterImage(ImportLocalisation, Resources.localisation_icon_32x32);
            iis.RegisterImage(ImportAllLocalisation, Resources.localisation_icon_multiple_32x32);
            // The EditRepertoires key maps to the singular EditRepertoire resource.
            iis.RegisterImage(EditRepertoires, Resources.EditRepertoire);
            iis.RegisterImage(PreviewOnPs3, Resources.PreviewOnPs3);
            iis.RegisterImage(ValidateOnPs3, Resources.ValidateOnPs3);
        }
    }
}
