/*
 * NUnit assertion helpers for tests that compare lists of strings: arrays either position by
 * position or as unordered sets, optionally ignoring case, plus lists of paths pulled from
 * map-file lines by a regex, and path lists checked for containment. The map-file and unordered
 * checks all go through the four-argument CompareStringArray, which hands ordered checks to the
 * three-argument one. Each check reports failure by throwing from an Assert call, so the first
 * mismatch ends the test.
 */
using NUnit.Framework;

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

using Home.Core;

namespace Home.Testing
{
    /// <summary>
    /// This class contains methods to compare 2 arrays/strings/lists/etc in various ways
    /// </summary>
    public class Comparisons
    {
        /// <summary>
        /// Defaults to a case-insensitive, positional comparison.
        /// </summary>
        public static void CompareStringArray( string[] expected, string[] found ) { CompareStringArray( expected, found, false ); }

        public static void CompareStringArray( string[] expected, string[] found, bool caseSensitive )
        {
            // Lengths are asserted first, so the loop below can index expected by found's
            // positions without running past its end.
            Assert.AreEqual( expected.Length, found.Length );
            for ( int i = 0; i < found.Length; i++ )
            {
                if ( !caseSensitive )
                {
                    // Both sides are lowered before comparing, so "ABC" and "abc" count as equal
                    // here.
                    Assert.AreEqual( expected[i].ToLower(), found[i].ToLower() );
                }
                else
                {
                    Assert.AreEqual( expected[i], found[i] );
                }
            }
        }

        public static void CompareStringArray( string[] expected, string[] found, bool ordered, bool caseSensitive )
        {
            if ( ordered == true )
            {
                CompareStringArray( expected, found, caseSensitive );
            }
            else
            {
                // Both lists are printed before the length assertion, so the test log shows what
                // differed when it fails.
                if ( expected.Length != found.Length )
                {
                    Console.WriteLine( "Expected:" );
                    foreach ( string e in expected ) { Console.WriteLine( e ); }
                    Console.WriteLine( "Found:" );
                    foreach ( string f in found ) { Console.WriteLine( f ); }
                    Assert.AreEqual( expected.Length, found.Length );
                }
                int matches = 0;
                // Found entries are lowered once up front rather than on every lookup; in
                // case-sensitive mode the list is a plain copy of found.
                List<string> f_lower = new List<string>();
                if ( caseSensitive == false )
                {
                    foreach ( string f in found ) { f_lower.Add( f.ToLower() ); }
                }
                else
                {
                    f_lower.AddRange( found );
                }

                foreach ( string e in expected )
                {
                    string e_lower = e;
                    if ( caseSensitive == false ) { e_lower = e.ToLower(); }
                    // Matching is by membership only and found entries are not removed, so one
                    // found entry can match more than one expected entry; with equal lengths,
                    // {"a","a"} against {"a","b"} passes.
                    if ( f_lower.Contains( e_lower ) )
                    {
                        ++matches;
                    }
                    else
                    {
                        // When case is ignored, the message shows the lowered form of the expected
                        // entry.
                        Assert.Fail( String.Format( "{0} not found", e_lower ) );
                    }
                }
                Assert.AreEqual( expected.Length, matches );
            }
        }

        /// <summary>
        /// Builds the found list from the map file's lines and compares it against expected,
        /// unordered and case-insensitively.
        /// </summary>
        public static void CompareMapToList( string[] expected, string map )
        {
            List<string> found_list = new List<string>();
            using ( StreamReader mapFileMemberLines = new StreamReader( map ) )
            {
                string s = string.Empty;
                while ( ( s = mapFileMemberLines.ReadLine() ) != null )
                {
                    // Keeps lines made of two uppercase hex fields, a path and a bracketed
                    // percentage; for "00A0 1F40 lib/a.obj (12.5%)" the path is "lib/a.obj " with
                    // its trailing space. The percentage needs a digit, any one character and more
                    // digits, so "(12.5%)" and "(100%)" match but "(12%)" does not, unlike in
                    // CompareMapFiles.
                    Match m = Regex.Match( s, @"[0-9A-F]+ [0-9A-F]+ (?<path>.+)\(\d+.\d+%\)" );
                    if ( m.Success )
                        found_list.Add( m.Groups["path"].Value );
                }
            }
            CompareStringArray( expected, found_list.ToArray(), false, false );
        }

        /// <summary>
        /// Reads both map files with the same line pattern and compares their paths unordered and
        /// case-insensitively; the first argument names the expected file.
        /// </summary>
        public static void CompareMapFiles( string expected, string found )
        {
            List<string> found_list = new List<string>();
            List<string> expected_list = new List<string>();
            using ( StreamReader mapFileMemberLines = new StreamReader( found ) )
            {
                string s = string.Empty;
                while ( ( s = mapFileMemberLines.ReadLine() ) != null )
                {
                    // The fractional part is optional here, so both "(12%)" and "(12.5%)" lines
                    // are kept.
                    Match m = Regex.Match( s, @"[0-9A-F]+ [0-9A-F]+ (?<path>.+)\(\d+(.\d+)?%\)" );
                    if ( m.Success )
                        found_list.Add( m.Groups["path"].Value );
                }
            }
            using ( StreamReader mapFileMemberLines = new StreamReader( expected ) )
            {
                string s = string.Empty;
                while ( ( s = mapFileMemberLines.ReadLine() ) != null )
                {
                    Match m = Regex.Match( s, @"[0-9A-F]+ [0-9A-F]+ (?<path>.+)\(\d+(.\d+)?%\)" );
                    if ( m.Success )
                        expected_list.Add( m.Groups["path"].Value );
                }
            }
            CompareStringArray( expected_list.ToArray(), found_list.ToArray(), false, false );
        }

        /// <summary>
        /// Makes sure that the first list is a subset of the second list (all the files to the first pass are found in the second list)
        /// </summary>
        public static void ConfirmFileSubset( string[] subsetFiles, string[] supersetFiles )
        {
            // An empty subset list passes without any assertion being made.
            foreach ( string subsetFile in subsetFiles )
            {
                // Both sides go through PathUtils.GetComparablePath, so paths are matched in the
                // form it produces rather than as raw strings.
                string lhs = PathUtils.GetComparablePath( subsetFile );
                bool matched = false;
                foreach ( string supersetFile in supersetFiles )
                {
                    string rhs = PathUtils.GetComparablePath( supersetFile );
                    // The inner loop does not stop at the first match; the flag only records that
                    // one was seen.
                    if ( lhs == rhs ) { matched = true; }
                }
                Assert.IsTrue( matched, String.Format( "{0} not found", subsetFile ) );
            }
        }
    }
}
