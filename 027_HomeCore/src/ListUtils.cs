using System.Collections;

namespace Home.Core
{
    public static class ListUtils
    {
        /// <summary>
        /// True when both lists are null, or hold equal items in the same order.
        /// </summary>
        public static bool CompareList(IList list1, IList list2)
        {
            if (list1 == null || list2 == null)
            {
                return list1 == list2;
            }
            if (list1.Count != list2.Count)
            {
                return false;
            }
            for (int i = 0; i < list1.Count; i++)
            {
                if (!Equals(list1[i], list2[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
