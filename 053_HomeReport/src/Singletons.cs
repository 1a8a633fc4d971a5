namespace HomeReport
{
    /// <summary>
    /// Set from the command line: the DCC link from -dcc= and the file from -localisationfile=.
    /// </summary>
    public static class Singletons
    {
        public static global::DccComms.DccComms DccComms;
        public static string LocalisationFile;
    }
}
