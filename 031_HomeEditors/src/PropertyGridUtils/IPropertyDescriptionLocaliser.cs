namespace Home.Editors.PropertyGridUtils
{
    /// <summary>
    /// Unknown tokens fall back to the token itself, so callers can show the result directly.
    /// </summary>
    public interface IPropertyDescriptionLocaliser
    {
        /// <summary>
        /// Given an input token (a description or category localisation token)
        /// should return a localised version. If that token is not present then
        /// it must return the input token.
        /// </summary>
        /// <param name="token">The localisation token, which might actually just be the same as the input</param>
        string Localise(string token);
    }
}
