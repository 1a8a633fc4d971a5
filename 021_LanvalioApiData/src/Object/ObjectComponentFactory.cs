/*
 * Chooses the ObjectComponent subclass for a definition component from its type string, using a
 * table of creation delegates filled once in the static constructor. Types not in the table fall
 * back to the base ObjectComponent.
 */
using System;
using System.Collections.Generic;
using Home.Scripting.Attributes;

using LanvalioApi.Data.Object.Components;

namespace LanvalioApi.Data.Object
{
    #region ObjectComponentFactory

    internal static class ObjectComponentFactory
    {
        private delegate ObjectComponent CreationDelegate( Home.Object.ObjectComponent component, HomeObject objectDef );
        private static Dictionary<string, CreationDelegate> m_creationDelegates;

        /// <summary>
        /// The table is filled once before first use; supporting another component subclass means
        /// adding an entry here with its exact type string.
        /// </summary>
        static ObjectComponentFactory()
        {
            m_creationDelegates = new Dictionary<string, CreationDelegate>();
            m_creationDelegates.Add( "clothing", CreateClothing );
            m_creationDelegates.Add( "game_launch", CreateGameLaunch );
            m_creationDelegates.Add( "furniture", CreateFurniture );
            m_creationDelegates.Add( "header", CreateHeader );
        }

        /// <summary>
        /// Lookup is exact and case-sensitive: furniture yields a FurnitureComponent, while
        /// Furniture yields the base ObjectComponent. Every path returns a new wrapper tied to the
        /// given HomeObject.
        /// </summary>
        internal static ObjectComponent CreateComponent( string type, Home.Object.ObjectComponent component, HomeObject objectDef )
        {
            if ( m_creationDelegates.ContainsKey( type ) )
            {
                return m_creationDelegates[ type ].Invoke( component, objectDef );
            }

            return new ObjectComponent( component, objectDef );
        }

        private static ObjectComponent CreateGameLaunch( Home.Object.ObjectComponent component, HomeObject objectDef )
        {
            return new GameLaunchComponent( component, objectDef );
        }

        private static ObjectComponent CreateClothing( Home.Object.ObjectComponent component, HomeObject objectDef )
        {
            return new ClothingComponent( component, objectDef );
        }

        private static ObjectComponent CreateFurniture( Home.Object.ObjectComponent component, HomeObject objectDef )
        {
            return new FurnitureComponent( component, objectDef );
        }

        private static ObjectComponent CreateHeader( Home.Object.ObjectComponent component, HomeObject objectDef )
        {
            return new HeaderComponent( component, objectDef );
        }
    };

    #endregion
}
