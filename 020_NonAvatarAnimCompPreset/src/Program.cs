/*
 * The entry point parses the options and validates the input groups. It then builds one
 * CompressionData for each non-empty ';'-separated group, sorts them by group number and writes
 * the preset to the output path, replacing any existing file. Invalid input prints a message and
 * exits without writing anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Home.Core;

namespace NonAvatarAnimCompPreset
{
    class Program
    {
        static void Main(string[] args)
        {
            Config.SetInvariantCulture();

            // Check I/O Value Valid or not
            GetArgs getArgs = new GetArgs(args);
            if (!getArgs.IsValidInput(getArgs.In))
            {
                Console.WriteLine("Input arguments are not correct.");
                return;
            }

            // Create CompDataList
            List<CompressionData> compDataList = new List<CompressionData>();
            string[] groups = getArgs.In.Split(';');
            foreach (string group in groups)
            {
                if (group == "")
                    continue;
                compDataList.Add(CompressionData.CreateCompData(group));
            }
            // Sorting first makes both the toleranceSet and the jointSet entries appear in
            // ascending group order.
            compDataList.Sort(CompressionData.CompareByGroupNum);//Sort By GroupNumber

            // Create Preset
            if (File.Exists(getArgs.Out))
                File.Delete(getArgs.Out);
            CreateCompressionPreset.CreateCompPreset(compDataList, getArgs.Out);
        }
    }
}
