/*
 * Builds strings of random characters with codes from 0 to 254; the parameterless overload picks a
 * length from 0 to 29 and passes it to the sized overload.
 */
using System;

namespace TestUtils
{
    public class Fuzzing
    {
        public static string RandomString()
        {
            Random rand = new Random();
            rand.Next( 30 );
            return RandomString( rand.Next( 30 ) );
        }
        /// <summary>
        /// A length of zero or less gives an empty string, since the loop never runs.
        /// </summary>
        public static string RandomString( int length )
        {
            string randomStr = "";
            Random rand = new Random();

            for ( int i = 0; i < length; i++ )
            {
                randomStr += (char)rand.Next( 255 );
            }

            return randomStr;
        }
    }
}
