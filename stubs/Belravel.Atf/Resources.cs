// Stand-in for the outside Belravel.Atf framework: ResourceUtil (images registered by name, in 16/24/32 pixel
// sizes, with blank placeholders where no art was registered) and the framework's image names (Resources).
// Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace Belravel.Atf
{
    public static class ResourceUtil
    {
        private static readonly Dictionary<string, Image> s_images = new Dictionary<string, Image>();

        public static void RegisterImage(string name, Image image)
        {
            s_images[name] = image;
        }

        /// <summary>Registers the images of a type's public static Image properties (or fields) under their names.</summary>
        public static void Register(Type type)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
            {
                if (typeof(Image).IsAssignableFrom(property.PropertyType) && property.GetIndexParameters().Length == 0)
                {
                    Image image = property.GetValue(null, null) as Image;
                    if (image != null)
                    {
                        RegisterImage(property.Name, image);
                    }
                }
            }
        }

        public static Image GetImage(string name)
        {
            return GetImage(name, 16);
        }

        public static Image GetImage16(string name)
        {
            return GetImage(name, 16);
        }

        public static Image GetImage24(string name)
        {
            return GetImage(name, 24);
        }

        public static Image GetImage32(string name)
        {
            return GetImage(name, 32);
        }

        private static Image GetImage(string name, int size)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string key = name + "." + size;
            Image image;
            if (s_images.TryGetValue(key, out image))
            {
                return image;
            }
            if (s_images.TryGetValue(name, out image))
            {
                image = new Bitmap(image, size, size);
            }
            else
            {
                // No art was registered under this name: a blank placeholder of the asked size.
                image = new Bitmap(size, size);
            }
            s_images[key] = image;
            return image;
        }
    }
}

namespace Belravel.Atf
{
    /// <summary>Names of the framework's own images, for ResourceUtil and command registration.</summary>
    public static class Resources
    {
        public const string SaveImage = "Belravel.Atf.Resources.SaveImage";
        public const string SaveAsImage = "Belravel.Atf.Resources.SaveAsImage";
        public const string SaveAllImage = "Belravel.Atf.Resources.SaveAllImage";
    }
}
