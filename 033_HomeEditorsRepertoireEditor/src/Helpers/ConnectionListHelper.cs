/*
 * Scans a connection list to pick connections by module, pin and direction, and tests for links to
 * modules of a given adapted type. It also orders connections by the vertical position of one end
 * and marks which pins of a module are connected. The output side of a connection is the module
 * and pin it leaves from, and the input side is the ones it enters. Each query builds a new list
 * and leaves the given list untouched. An empty list yields an empty list, null or false. Only
 * ArePinsConnected writes, and only into the map it is given.
 */
using System.Collections.Generic;
using Belravel.Atf.Adaptation;

namespace Home.Editors.RepertoireEditor.Helpers
{
    public static class ConnectionListHelper
    {
        /// <summary>
        /// Matches the pin at either end without checking the module, so it returns every
        /// connection that uses that pin object.
        /// </summary>
        public static IList<Connection> GetConnectionsFor(ElementType.Pin pin, IList<Connection> connections)
        {
            IList<Connection> list = new List<Connection>();
            foreach (Connection connection in connections)
            {
                if (connection.InputPin == pin || connection.OutputPin == pin)
                    list.Add(connection);
            }
            return list;
        }

        /// <summary>
        /// The scan does not stop at a match. With several connections from the same pin, the last
        /// one in list order is returned, and null when none match.
        /// </summary>
        public static Connection GetOutBoundConnectionFor(this Module module, ElementType.Pin pin, IList<Connection> connections)
        {
            Connection c = null;
            foreach (Connection connection in connections)
            {
                if (connection.OutputModule == module && connection.OutputPin == pin)
                {
                    c = connection;
                }
            }
            return c;
        }
        /// <summary>
        /// Works like the outbound lookup, but on the input side: the last match wins, and the
        /// result is null when none match.
        /// </summary>
        public static Connection GetInBoundConnectionFor(Module module, ElementType.Pin pin, IList<Connection> connections)
        {
            Connection c = null;
            foreach (Connection connection in connections)
            {
                if (connection.InputModule == module && connection.InputPin == pin)
                {
                    c = connection;
                }
            }
            return c;
        }

        /// <summary>
        /// Keeps the connections that leave the module and whose receiving module adapts to T
        /// through Is&lt;T&gt;.
        /// </summary>
        public static IList<Connection> GetOutBoundConnectionsOfTypeFor<T>(Module module, IList<Connection> connections) where T : class
        {
            IList<Connection> list = new List<Connection>();
            foreach (Connection connection in connections)
            {
                if (connection.OutputModule == module && connection.InputModule.Is<T>())
                    list.Add(connection);
            }
            return list;
        }

        public static IList<Connection> GetOutBoundConnectionsFor(this Module module, IList<Connection> connections)
        {
            IList<Connection> list = new List<Connection>();
            foreach (Connection connection in connections)
            {
                if (connection.OutputModule == module)
                    list.Add(connection);
            }
            return list;
        }

        /// <summary>
        /// Unlike GetOutBoundConnectionFor, this returns every match for the pin, in list order.
        /// </summary>
        public static IList<Connection> GetOutBoundConnectionsFor(this Module module, ElementType.Pin pin, IList<Connection> connections)
        {
            IList<Connection> list = new List<Connection>();
            foreach (Connection connection in connections)
            {
                if (connection.OutputModule == module && connection.OutputPin == pin)
                    list.Add(connection);
            }
            return list;
        }

        public static IList<Connection> GetInBoundConnectionsFor(Module module, ElementType.Pin pin, IList<Connection> connections)
        {
            IList<Connection> list = new List<Connection>();
            foreach (Connection connection in connections)
            {
                if (connection.InputModule == module && connection.InputPin == pin)
                    list.Add(connection);
            }
            return list;
        }

        public static IList<Connection> GetInBoundConnectionsFor(Module module, IList<Connection> connections)
        {
            IList<Connection> list = new List<Connection>();
            foreach (Connection connection in connections)
            {
                if (connection.InputModule == module)
                    list.Add(connection);
            }
            return list;
        }

        /// <summary>
        /// Groups connections by the Y of their input module's bounds, sorts the distinct Y values
        /// in ascending order and joins the groups, so ties keep their input order. For input
        /// modules at Y 40, 10 and 40, the result is the second connection, then the first, then
        /// the third.
        /// </summary>
        public static IList<Connection> SortByInBoundModuleVerticalPosition(IList<Connection> connections)
        {
            Dictionary<int, List<Connection>> dict = new Dictionary<int, List<Connection>>();

            foreach (Connection connection in connections)
            {
                int pos = connection.InputModule.Bounds.Location.Y;
                if (!dict.ContainsKey(pos)) dict[pos] = new List<Connection>();
                dict[pos].Add(connection);
            }

            List<int> keys = new List<int>(dict.Keys);
            keys.Sort();

            List<Connection> sortedConnections = new List<Connection>();

            foreach(int pos in keys)
            {
                sortedConnections.AddRange(dict[pos]);
            }

            return sortedConnections;
        }

        /// <summary>
        /// Uses the same grouping as the input-side sort, keyed on the output module's Y.
        /// </summary>
        public static IList<Connection> SortByOutBoundModuleVerticalPosition(IList<Connection> connections)
        {
            Dictionary<int, List<Connection>> dict = new Dictionary<int, List<Connection>>();

            foreach (Connection connection in connections)
            {
                int pos = connection.OutputModule.Bounds.Location.Y;
                if (!dict.ContainsKey(pos)) dict[pos] = new List<Connection>();
                dict[pos].Add(connection);
            }

            List<int> keys = new List<int>(dict.Keys);
            keys.Sort();

            List<Connection> sortedConnections = new List<Connection>();

            foreach (int pos in keys)
            {
                sortedConnections.AddRange(dict[pos]);
            }

            return sortedConnections;
        }


        /// <summary>
        /// Stops at the first connection that touches the module at either end.
        /// </summary>
        public static bool ContainsConnectionWithModule(Module module, IList<Connection> connections)
        {
            foreach (Connection connection in connections)
            {
                if (connection.InputModule == module || connection.OutputModule == module)
                    return true;
            }
            return false;
        }

        public static IList<Connection> GetConnectionsWithModule(Module module, IList<Connection> connections)
        {
            IList<Connection> list = new List<Connection>();
            foreach (Connection connection in connections)
            {
                if (connection.InputModule == module || connection.OutputModule == module)
                    list.Add(connection);
            }
            return list;
        }

        /// <summary>
        /// Returns true as soon as one connection joins the module to a module that adapts to T,
        /// whichever end each one sits on.
        /// </summary>
        public static bool IsModuleConnectedWithType<T>(Module module, IList<Connection> connections) where T : class
        {
            foreach (Connection connection in connections)
            {
                if (connection.InputModule == module && connection.OutputModule.Is<T>())
                    return true;
                else if (connection.OutputModule == module && connection.InputModule.Is<T>())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only sets to true the pins that are already keys in the map. It never adds keys or
        /// resets entries, so the caller fills the map beforehand and reads it back afterwards. A
        /// connection from the module to itself can mark both of its pins.
        /// </summary>
        public static void ArePinsConnected(Module module, IList<Connection> connections, Dictionary<ElementType.Pin, bool> pinConnectionMap)
        {
            IList<Connection> connects = GetConnectionsWithModule(module, connections);
            foreach (Connection connection in connects)
            {
                if (connection.InputModule == module && pinConnectionMap.ContainsKey(connection.InputPin))
                    pinConnectionMap[connection.InputPin] = true;
                if (connection.OutputModule == module && pinConnectionMap.ContainsKey(connection.OutputPin))
                    pinConnectionMap[connection.OutputPin] = true;
            }
        }
    }
}
