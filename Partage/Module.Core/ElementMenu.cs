namespace Module.Core;

/// <summary>
/// Menu dans lequel une entrée est affichée.
/// </summary>
public enum Menu
{
    Principal,
    Administration,
    Menu2
}

/// <summary>
/// Entrée du menu d'un module.
/// </summary>
public class ElementMenu
{
    public string Libelle { get; set; }
    public string Url { get; set; }

    /// <summary>
    /// Contenu SVG de l'icône.
    /// </summary>
    public string ImageUrl { get; set; }
    public Menu Menu { get; set; }
    public bool RedirectionAdminV4 { get; set; }
}
