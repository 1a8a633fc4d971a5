/*
 * Plain data holder pairing two strings with a list that always starts empty, never null.
 */
using System;
using System.Collections.Generic;

namespace ExcelLocalisation
{
    class Item
    {
        public String UUID;
        public String Reference;
        public List<String> Values = new List<string>();
    }
}
