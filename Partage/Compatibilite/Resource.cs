namespace Compatibilite;

/// <summary>
/// Icônes des modules de l'ancienne version, montrées quand le module n'est pas chargé (icônes manquantes : vides).
/// </summary>
public static class Resource
{
    public static string ico_iXActes_couleur => "<path d=\"\"/>";
    public static string ico_iXCourrier_couleur => "<path d=\"\"/>";
    public static string ico_iXHelios_couleur => "<path d=\"\"/>";
}
