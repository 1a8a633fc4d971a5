/*
 * The error ArgParser.Run throws; its message names the argument.
 */
using System;

namespace Home.Core.Args
{
    public class ArgParserException : Exception
    {
        public ArgParserException(string message)
            : base(message)
        {
        }
    }
}
