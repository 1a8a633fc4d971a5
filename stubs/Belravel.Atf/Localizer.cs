// Stand-in for the outside Belravel.Atf framework: Localizer, which gives the text for the user's language;
// this stand-in has only the one language the code is written in. Written from this project's callers.
namespace Belravel.Atf
{
    public static class Localizer
    {
        public static string Localize(string text)
        {
            return text;
        }

        public static string Localize(string text, string context)
        {
            return text;
        }
    }
}
