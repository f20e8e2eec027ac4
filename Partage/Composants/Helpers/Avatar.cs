using Microsoft.Extensions.Configuration;
using Partage.Helpers.Extensions;

namespace Partage.Composants.Helpers;

/// <summary>
/// Adresse de l'image d'un utilisateur (avatar), servie par le socle.
/// </summary>
public class Avatar
{
    private readonly IConfiguration configuration;

    public Avatar(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    public string ObtenirUrl(int identifiantUtilisateur, bool miniature) =>
        configuration.ObtenirUrlAbsolue($"api/utilisateurs/{identifiantUtilisateur}/avatar?miniature={miniature.ToString().ToLowerInvariant()}");
}
