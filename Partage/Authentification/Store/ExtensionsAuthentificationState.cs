namespace Authentification.Store;

/// <summary>
/// Questions posées à l'état d'authentification par les modules.
/// </summary>
public static class ExtensionsAuthentificationState
{
    /// <summary>L'utilisateur a un droit sur iXFormulaire (module 128) : il peut joindre des annexes issues d'un formulaire.</summary>
    public static bool PossedeFormulaire(this AuthentificationState etat) =>
        etat?.Authentification?.Roles?.Any(r => r.StartsWith("128-")) == true;
}
