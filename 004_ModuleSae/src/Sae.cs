/*
 * Exposes module number 145 and builds its menus from the user's roles. Role "145" grants the
 * dashboard, and role "145-Suivi des dépôts" grants the deposit tracking page. Either "145" or an
 * administration role shows Natures in the administration menu, while Prestataires needs an
 * administration role. Entries are added in a fixed order and no remote call is made.
 */
using Authentification.Modeles;
using Module.Core;
using System.Net.Http;

namespace Module.Sae;

/// <summary>
/// Module iXSae : suivi des transferts vers le système d'archivage électronique.
/// </summary>
public class Sae : IModule
{
    /// <summary>
    /// This expression-bodied property is evaluated on each read and is shared by Identifiant and
    /// ObtenirIdentifiant.
    /// </summary>
    private static int identifiant => 145;
    /// <summary>
    /// Holding any one of these role names counts as administration, and the match is exact and
    /// case-sensitive.
    /// </summary>
    private static readonly string[] rolesAdministration = ["Administrateur", "SuperAdministrateur", "AdministrateurFonctionnel"];

    public int Identifiant => identifiant;
    public string ImageUrl => Resources.sae_icone;
    public string Libelle => "iXSae";

    public static int ObtenirIdentifiant() => identifiant;

    /// <summary>
    /// Obtention menu fonctionnel et administration.
    /// </summary>
    public async Task<IEnumerable<ElementMenu>> ObtenirNavigation(HttpClient httpClient, Authentification.Modeles.Authentification authentification)
    {
        List<ElementMenu> resultat = new();
        // Module access is the role named by the module number written as text.
        bool module = authentification.Roles.Any(m => m == "145");
        // The array's Contains serves as the predicate, so this is true as soon as one role is in
        // the list.
        bool administrateur = authentification.Roles.Any(rolesAdministration.Contains);

        // ImageUrl holds inline SVG path markup rather than a URL.
        if (module)
            resultat.Add(new ElementMenu { Libelle = "Tableau de bord", Url = "sae/tableauDeBord", ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 13h8V3H3v10zm0 8h8v-6H3v6zm10 0h8V11h-8v10zm0-18v6h8V3h-8z\"/>" });
        if (authentification.Roles.Any(m => m == "145-Suivi des dépôts"))
            resultat.Add(new ElementMenu { Libelle = "Suivi des dépôts", Url = "sae/suivi", ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20.54 5.23l-1.39-1.68C18.88 3.21 18.47 3 18 3H6c-.47 0-.88.21-1.16.55L3.46 5.23C3.17 5.57 3 6.02 3 6.5V19c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V6.5c0-.48-.17-.93-.46-1.27zM12 17.5L6.5 12H10v-2h4v2h3.5L12 17.5zM5.12 5l.81-1h12l.94 1H5.12z\"/>" });
        if (module || administrateur)
            resultat.Add(new ElementMenu { Libelle = "Natures", Url = "sae/administration/natures", Menu = Menu.Administration, ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 13h2v-2H3v2zm0 4h2v-2H3v2zm0-8h2V7H3v2zm4 4h14v-2H7v2zm0 4h14v-2H7v2zM7 7v2h14V7H7z\"/>" });
        if (administrateur)
            resultat.Add(new ElementMenu { Libelle = "Prestataires", Url = "sae/administration/prestataires", Menu = Menu.Administration, ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19.14 12.94c.04-.3.06-.61.06-.94 0-.32-.02-.64-.07-.94l2.03-1.58a.49.49 0 0 0 .12-.61l-1.92-3.32a.488.488 0 0 0-.59-.22l-2.39.96c-.5-.38-1.03-.7-1.62-.94l-.36-2.54a.484.484 0 0 0-.48-.41h-3.84c-.24 0-.43.17-.47.41l-.36 2.54c-.59.24-1.13.57-1.62.94l-2.39-.96c-.22-.08-.47 0-.59.22L2.74 8.87c-.12.21-.08.47.12.61l2.03 1.58c-.05.3-.09.63-.09.94s.02.64.07.94l-2.03 1.58a.49.49 0 0 0-.12.61l1.92 3.32c.12.22.37.29.59.22l2.39-.96c.5.38 1.03.7 1.62.94l.36 2.54c.05.24.24.41.48.41h3.84c.24 0 .44-.17.47-.41l.36-2.54c.59-.24 1.13-.56 1.62-.94l2.39.96c.22.08.47 0 .59-.22l1.92-3.32c.12-.22.07-.47-.12-.61l-2.01-1.58zM12 15.6c-1.98 0-3.6-1.62-3.6-3.6s1.62-3.6 3.6-3.6 3.6 1.62 3.6 3.6-1.62 3.6-3.6 3.6z\"/>" });

        // No asynchronous work happens here, and awaiting an already completed task only satisfies
        // the async signature.
        await Task.CompletedTask;
        // The result is empty when the user holds none of these roles.
        return resultat;
    }
}
