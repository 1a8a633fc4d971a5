/*
 * Turns the task lists into one MEL script text. It first emits a global proc for each enabled
 * task, named BatchTask_<list index>_<task index>, then a DoTheBatch proc that calls them in list
 * order. Each task proc embeds its named asset list and pipeline list as string arrays and passes
 * them to ResolveRegexps and BatchFiles. SaveScriptToScriptPath writes the text to tempBatch.mel
 * under the project's script folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PipelineBatcher
{
    public class ScriptGenerator
    {
        public static void SaveScriptToScriptPath( Data data )
        {
            string scriptString = MakeScript( data );
            // Builds the path by plain concatenation, so ProjectRoot and MayaScriptPath must carry
            // their own trailing separators.
            string path = data.Settings.ProjectRoot + data.Settings.MayaScriptPath + "tempBatch.mel";
            FileInfo file = new FileInfo( path );
            FileStream fs = new FileStream( file.FullName, FileMode.Create );
            // Each char is written as its low 8 bits, one byte per character, with no encoding or
            // byte-order mark.
            for (int i = 0; i < scriptString.Length; i++)
            {
                fs.WriteByte( (byte)scriptString[ i ] );
            }
            fs.Flush();
            fs.Close();
        }

        public static string MakeScript( Data data )
        {
            string scriptString = "";

            int taskListId = 0;
            int taskId;
            foreach (TaskList taskList in data.TaskLists)
            {
                // taskId counts every task, enabled or not, so each id matches the task's
                // position. Example: in list 1 with tasks disabled, enabled, enabled, the procs
                // are BatchTask_1_1 and BatchTask_1_2.
                taskId = 0;
                foreach (Task task in taskList.List)
                {
                    if (task.Enabled)
                    {
                        scriptString += GetTaskScript( data, task, "BatchTask_" + taskListId + "_" + taskId ) + "\n";
                    }
                    taskId++;
                }
                taskListId++;
            }

            scriptString +=
                "global proc DoTheBatch()\n" +
                "{\n";

            // The second pass repeats exactly the same counting, so each call names a proc that
            // the first pass wrote.
            taskListId = 0;
            foreach (TaskList taskList in data.TaskLists)
            {
                taskId = 0;
                foreach (Task task in taskList.List)
                {
                    if (task.Enabled)
                    {
                        scriptString += 
                            "   BatchTask_" + taskListId + "_" + taskId + "();\n" ;
                    }
                    taskId++;
                }
                taskListId++;
            }
            scriptString += "}\n";

            return scriptString;
        }

        /// <summary>
        /// Emits a MEL string-array declaration, with items joined by comma and newline; an empty
        /// list gives just the braces. Null items become empty strings. Backslashes are doubled
        /// before quotes are escaped, so the added escapes are not doubled again. Example: C:\a"b
        /// becomes "C:\\a\"b".
        /// </summary>
        public static string MakeArrayCode( List<string> strings, string name )
        {
            string strLocal = "      ";
            string str = "   string $"+name+"[] = \n";
            str += "   {\n";
            int i = 0;
            foreach (string s in strings)
            {
                if (i > 0)
                {
                    str += ",\n";
                }
                str += strLocal + "\"" + ( s ?? "" ).Replace( "\\", "\\\\" ).Replace( "\"", "\\\"" ) + "\"";
                ++i;
            }
            str += "\n   };\n\n";
            return str;
        }

        /// <summary>
        /// Returns the first asset list whose Name equals the given name exactly, or null when none
        /// matches.
        /// </summary>
        public static AssetList GetNamedAssetList( Data data, string assetListName )
        {
            foreach (AssetList assets in data.AssetLists)
            {
                if (assets.Name.Equals( assetListName ))
                {
                    return assets;
                }
            }
            return null;
        }

        /// <summary>
        /// Does the same first-match, case-sensitive lookup over the pipeline lists.
        /// </summary>
        public static PipelineList GetNamedPipelineList( Data data, string pipelineListName )
        {
            foreach (PipelineList pipelines in data.PipelineLists)
            {
                if (pipelines.Name.Equals( pipelineListName ))
                {
                    return pipelines;
                }
            }
            return null;
        }

        /// <summary>
        /// A missing asset list or pipeline list gives empty arrays. The five asset arrays share one
        /// index per asset.
        /// </summary>
        public static string GetTaskScript( Data data, Task task, string id )
        {
            string strLocal = "";
            // A disabled task yields an empty string. MakeScript already skips disabled tasks, so
            // this matters only to other callers.
            if (task.Enabled)
            {
                strLocal += "global proc " + id + "()\n";
                strLocal += "{\n";
                AssetList assetList = GetNamedAssetList( data, task.CatalogueName );
                List<Asset> assets = assetList != null ? assetList.List : new List<Asset>();

                List<string> paths =  new List<string>();
                List<string> enables = new List<string>();
                List<string> recurses = new List<string>();
                List<string> comments = new List<string>();
                List<string> regexes = new List<string>();

                foreach (Asset asset in assets)
                {
                    // The stored search path is joined to ProjectRoot to give the full folder path
                    // written into the script.
                    paths.Add( data.Settings.ProjectRoot + asset.SearchPath );
                    enables.Add( asset.Enable ? "1" : "0" );
                    recurses.Add( asset.Recurse ? "1" : "0" );
                    // Comment and Regexp may be null; MakeArrayCode writes those as empty strings.
                    comments.Add( asset.Comment );
                    regexes.Add( asset.Regexp );
                }

                PipelineList pipelineList = GetNamedPipelineList( data, task.PipelineName );
                List<Pipeline> processes = pipelineList != null ? pipelineList.List : new List<Pipeline>();

                List<string> commands = new List<string>();
                foreach (Pipeline process in processes)
                {
                    if (process.Enable)
                    {
                        // Copies are queued back to back, so Repeat 3 puts the same command in
                        // three consecutive slots, in pipeline order.
                        for (int i = 0; i < process.Repeat; ++i)
                        {
                            commands.Add( process.DccCommand );
                        }
                    }
                }

                // Silent mode is switched on before the batch and off after it, around every call
                // in this proc.
                strLocal += "   SetToolsSilentMode(1);\n";
                strLocal += MakeArrayCode( paths, "searchPaths" );
                strLocal += MakeArrayCode( enables, "enables" );
                strLocal += MakeArrayCode( recurses, "recurses" );
                strLocal += MakeArrayCode( comments, "comments" );
                strLocal += MakeArrayCode( regexes, "regexes" );
                strLocal += MakeArrayCode( commands, "commands" );
                // ResolveRegexps, BatchFiles and SetToolsSilentMode are called by name and are not
                // emitted by this class, so they must be defined in the Maya session that runs the
                // script.
                strLocal += "   string $files[] = ResolveRegexps( $searchPaths, $enables, $recurses, $comments, $regexes );\n";
                strLocal += "   print( \"Num files = \" + size($files) + \"\\n\" );";
                strLocal += "\n\n   BatchFiles( $files, $commands );\n";
                strLocal += "\n\n   SetToolsSilentMode(0);\n";
                strLocal += "\n\n\n";

                strLocal += "}\n";
            }
            return strLocal;
        }
    }
}
