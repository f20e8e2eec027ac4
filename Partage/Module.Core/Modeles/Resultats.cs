namespace Module.Core.Modeles;

/// <summary>
/// Code d'erreur d'une réponse de l'API (RetourApi.ErrorCode) : Erreur = refus fonctionnel dont le message s'affiche.
/// </summary>
public enum Resultats
{
    Succes = 0,
    Erreur = 1
}
