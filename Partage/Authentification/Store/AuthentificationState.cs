using Fluxor;

namespace Authentification.Store;

/// <summary>
/// État Fluxor de l'authentification : l'utilisateur connecté, ou un état vide.
/// </summary>
[FeatureState]
public record AuthentificationState
{
    public AuthentificationState()
    {
    }

    public AuthentificationState(Modeles.Authentification authentification)
    {
        Authentification = authentification;
    }

    public Modeles.Authentification Authentification { get; init; } = new();

    /// <summary>L'utilisateur a-t-il un rôle du module iXFormulaire (identifiant 128) ?</summary>
    public bool PossedeFormulaire() => Authentification.Roles?.Any(r => r == "128" || r.StartsWith("128-")) ?? false;
}

public record ConnexionAction(Modeles.Authentification Authentification);

public record DeconnexionAction;

public static class AuthentificationReducers
{
    [ReducerMethod]
    public static AuthentificationState Connecter(AuthentificationState etat, ConnexionAction action) => new(action.Authentification);

    [ReducerMethod(typeof(DeconnexionAction))]
    public static AuthentificationState Deconnecter(AuthentificationState etat) => new();
}
