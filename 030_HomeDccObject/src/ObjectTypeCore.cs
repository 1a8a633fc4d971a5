/*
 * Maps a profile id to an object type, ignoring case: 'prop' gives Furniture, 'char' gives
 * Clothing, and anything else gives Header.
 */
using System;

namespace Home.Dcc.Object
{
    public class ObjectTypeCore
    {
        public static ObjectType GetFromProfileId(string profileId)
        {
            switch (profileId.ToLower())
            {
                case "prop": return ObjectType.Furniture;
                case "char": return ObjectType.Clothing;
            }

            return ObjectType.Header;
        }
    }
}
