using Home.Scripting.Attributes;

namespace LanvalioApi.Core.Maths
{
    /// <summary>
    /// Provides helper functions for performing various mathematical conversions such as converting radian values to degrees.
    /// </summary>
    [LanvalioClassDoc("Converters", "Provides helper functions for performing various mathematical conversions such as converting radian values to degrees.")]
    [LANVALIOLibrary("Math")]
    [LanvalioVersion("1.60")]
    [LanvalioAuthor("author_one@devteam.example")]
    [LanvalioExample("Examples/converters_example.py")]
    [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
    [LanvalioTest("Tests/math_converters_tests.py")]
    public static class Converters
    {
        /// <summary>
        /// Degrees per radian: 360 / (2 * pi), about 57.2958. For example, pi radians times this
        /// gives 180 degrees.
        /// </summary>
        private static double m_radToDeg = 360.0 / (2 * 3.141592653589793238);

        /// <summary>
        /// Converts the passed in radians value to degrees
        /// </summary>
        /// <param name="radians">The radians value to convert to degrees</param>
        /// <returns>The radians value converted to degrees</returns>
        [LanvalioVersion("1.60")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("RadToDeg", "Converts the passed in radians value to degrees")]
        [return: LanvalioReturnValueDoc("double", "The radians value converted to degrees")]
        [LanvalioAuthor("author_one@devteam.example")]
        public static double RadToDeg(
            [LanvalioParameterDoc("radians", "The radians value to convert to degrees")] double radians)
        {         
            // Example: 1.5707963 radians times about 57.2958 gives about 90 degrees.
            return radians * m_radToDeg;
        }
       

        /// <summary>
        /// Converts the passed in degrees value to radians
        /// </summary>
        /// <param name="degrees">The degrees value to convert to radians</param>
        /// <returns>The degrees value converted to radians</returns>
        [LanvalioVersion("1.60")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("DegToRad", "Converts the passed in degrees value to radians")]
        [return: LanvalioReturnValueDoc("double", "The degrees value converted to radians")]
        [LanvalioAuthor("author_one@devteam.example")]
        public static double DegToRad(
            [LanvalioParameterDoc("degrees", "The degrees value to convert to radians")] double degrees)
        {
            // Dividing by the same factor inverts RadToDeg. For example, 180 / 57.2958 gives about
            // 3.14159.
            return (degrees / m_radToDeg);
        }
    }
}
