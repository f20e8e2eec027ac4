/*
 * Describes the Template module to the portal through IModule: its identifier 200, its label, an
 * empty SVG image and its navigation. ObtenirNavigation builds the menu from the user's roles. The
 * role equal to the identifier opens the dashboard and the four state lists, and any one of three
 * administration roles adds a single administration entry. No HTTP call is made, so the returned
 * task is already complete.
 */
using Authentification.Modeles;
using Module.Core;
using System.Net.Http;

namespace Module.Template;

/// <summary>
/// Module modèle : exemple sur lequel les modules du portail sont construits.
/// </summary>
public class Template : IModule
{
    /// <summary>
    /// Identifiant libre, aucun autre module ne l'utilise.
    /// </summary>
    private static int identifiant => 200;
    /// <summary>
    /// A user needs only one of these roles to get the administration entry, and this is tested
    /// independently of the module role.
    /// </summary>
    private static readonly string[] rolesAdministration = ["Administrateur", "SuperAdministrateur", "AdministrateurFonctionnel"];

    public int Identifiant => identifiant;
    public string ImageUrl => "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"></svg>";
    public string Libelle => "Template";

    /// <summary>
    /// Static access to the same identifier, for code that has no module instance.
    /// </summary>
    public static int ObtenirIdentifiant() => identifiant;

    /// <summary>
    /// Obtention menu fonctionnel et administration.
    /// </summary>
    public async Task<IEnumerable<ElementMenu>> ObtenirNavigation(HttpClient httpClient, Authentification.Modeles.Authentification authentification)
    {
        // Stays empty when the user has neither the module role nor an administration role.
        List<ElementMenu> resultat = new();

        // The module role is the identifier written as text, "200", the same string used in the
        // pages' Authorize attributes.
        if (authentification.Roles.Any(m => m == identifiant.ToString()))
            resultat.AddRange(new List<ElementMenu>
            {
                new ElementMenu { Libelle = "Tableau de bord", Url = "template/tableauDeBord", ImageUrl = "<path d=\"M3 13h8V3H3v10zm0 8h8v-6H3v6zm10 0h8V11h-8v10zm0-18v6h8V3h-8z\"/>" },
                new ElementMenu { Libelle = "Etat A", Url = "template/exemple/etatA", ImageUrl = MudBlazor.Icons.Material.Filled.LooksOne },
                new ElementMenu { Libelle = "Etat B", Url = "template/exemple/etatB", ImageUrl = MudBlazor.Icons.Material.Filled.LooksTwo },
                new ElementMenu { Libelle = "Etat C", Url = "template/exemple/etatC", ImageUrl = MudBlazor.Icons.Material.Filled.Looks3 },
                new ElementMenu { Libelle = "Etat D", Url = "template/exemple/etatD", ImageUrl = MudBlazor.Icons.Material.Filled.Looks4 }
            });

        // The method group is true as soon as one user role appears in rolesAdministration; an
        // empty Roles gives false.
        if (authentification.Roles.Any(rolesAdministration.Contains))
            resultat.Add(new ElementMenu { Libelle = "Exemple", Url = "template/administration/exemple", Menu = Menu.Administration, ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19.14 12.94c.04-.3.06-.61.06-.94 0-.32-.02-.64-.07-.94l2.03-1.58a.49.49 0 0 0 .12-.61l-1.92-3.32a.488.488 0 0 0-.59-.22l-2.39.96c-.5-.38-1.03-.7-1.62-.94l-.36-2.54a.484.484 0 0 0-.48-.41h-3.84c-.24 0-.43.17-.47.41l-.36 2.54c-.59.24-1.13.57-1.62.94l-2.39-.96c-.22-.08-.47 0-.59.22L2.74 8.87c-.12.21-.08.47.12.61l2.03 1.58c-.05.3-.09.63-.09.94s.02.64.07.94l-2.03 1.58a.49.49 0 0 0-.12.61l1.92 3.32c.12.22.37.29.59.22l2.39-.96c.5.38 1.03.7 1.62.94l.36 2.54c.05.24.24.41.48.41h3.84c.24 0 .44-.17.47-.41l.36-2.54c.59-.24 1.13-.56 1.62-.94l2.39.96c.22.08.47 0 .59-.22l1.92-3.32c.12-.22.07-.47-.12-.61l-2.01-1.58zM12 15.6c-1.98 0-3.6-1.62-3.6-3.6s1.62-3.6 3.6-3.6 3.6 1.62 3.6 3.6-1.62 3.6-3.6 3.6z\"/>" });

        // Nothing asynchronous happens here, so awaiting this completed task continues at once.
        await Task.CompletedTask;
        return resultat;
    }
}
