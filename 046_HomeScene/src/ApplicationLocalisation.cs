using Home.Core;

/// <summary>
/// The scene model's shared phrase table. The scene types load their phrases into it
/// (Properties.Resources.localisation) before they look any up.
/// </summary>
public static class ApplicationLocalisation
{
    private static Home.Localisation.Localisation m_localisation;

    public static Home.Localisation.Localisation Localisation
    {
        get
        {
            if (m_localisation == null)
            {
                m_localisation = new Home.Localisation.Localisation();
                m_localisation.CurrentLanguage = Config.Instance.CurrentCulture.Name;
            }
            return m_localisation;
        }
    }
}
