/*
 * Describes the parapheur module to the portal through IModule and builds its menu from the user's
 * roles. Role "86", the identifier as text, gives the dashboard and delegations, plus four
 * administration pages when combined with an administration role. "86-Créer", "86-Viser" and
 * "86-Signer" each add their own page, and "86" or "Assistant" adds suivi and historique. For a
 * user with role 86, the method also fetches the organisation's options into the static
 * Configuration and VersionAllegee. Those statics therefore change only when navigation is built
 * for such a user.
 */
using Authentification.Modeles;
using Module.Core;
using Module.Parapheur.Modeles;
using System.Net.Http;

namespace Module.Parapheur;

/// <summary>
/// Module iXParapheur.
/// </summary>
public class Parapheur : IModule
{
    /// <summary>
    /// The same number is written out as "86" and "86-..." in the role checks below, so a change
    /// here has to be repeated there.
    /// </summary>
    private static int identifiant => 86;
    private static readonly string[] rolesAdministration = ["Administrateur", "SuperAdministrateur", "AdministrateurFonctionnel"];

    public int Identifiant => identifiant;
    public string ImageUrl => "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"></svg>";
    public string Libelle => "iXParapheur";

    /// <summary>
    /// Options de l'organisation pour le parapheur.
    /// </summary>
    public static OptionsParametres Configuration { get; set; } = new();

    /// <summary>
    /// Version allégée du parapheur (sans mots clés, services ni modèles de circuit), d'après les options de l'organisation.
    /// </summary>
    public static bool VersionAllegee { get; set; }

    public static int ObtenirIdentifiant() => identifiant;

    /// <summary>
    /// Obtention menu fonctionnel et administration.
    /// </summary>
    public async Task<IEnumerable<ElementMenu>> ObtenirNavigation(HttpClient httpClient, Authentification.Modeles.Authentification authentification)
    {
        List<ElementMenu> resultat = new();
        // The module role is tested once and reused by several entries below.
        bool module = authentification.Roles.Any(m => m == "86");

        if (module)
            resultat.Add(new ElementMenu { Libelle = Resources.TableaudeBord, Url = "parapheur/tableauDeBord", ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 13h8V3H3v10zm0 8h8v-6H3v6zm10 0h8V11h-8v10zm0-18v6h8V3h-8z\"/>" });
        if (authentification.Roles.Any(m => m == "86-Créer"))
            resultat.Add(new ElementMenu { Libelle = Resources.Preparer, Url = "parapheur/preparer", ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>" });
        if (authentification.Roles.Any(m => m == "86-Viser"))
            resultat.Add(new ElementMenu { Libelle = Resources.Viser, Url = "parapheur/viser", ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>" });
        if (authentification.Roles.Any(m => m == "86-Signer"))
            resultat.Add(new ElementMenu { Libelle = Resources.Signer, Url = "parapheur/signer", ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M18.41 5.8L17.2 4.59c-.78-.78-2.05-.78-2.83 0l-2.68 2.68L3 15.96V20h4.04l8.74-8.74 2.63-2.63c.79-.78.79-2.05 0-2.83zM6.21 18H5v-1.21l8.66-8.66 1.21 1.21L6.21 18zM11 20l4-4h6v4H11z\"/>" });
        // Assistant alone, without the module role, still gets suivi and historique.
        if (module || authentification.Roles.Any(m => m == "Assistant"))
        {
            resultat.Add(new ElementMenu { Libelle = Resources.Suivi, Url = "parapheur/suivi", ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M13 3c-4.97 0-9 4.03-9 9H1l3.89 3.89.07.14L9 12H6c0-3.87 3.13-7 7-7s7 3.13 7 7-3.13 7-7 7c-1.93 0-3.68-.79-4.94-2.06l-1.42 1.42C8.27 19.99 10.51 21 13 21c4.97 0 9-4.03 9-9s-4.03-9-9-9zm-1 5v5l4.28 2.54.72-1.21-3.5-2.08V8H12z\"/>" });
            resultat.Add(new ElementMenu { Libelle = Resources.Historique, Url = "parapheur/historique", ImageUrl = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 3H4.99c-1.11 0-1.98.9-1.98 2L3 19c0 1.1.88 2 1.99 2H19c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm0 12h-4c0 1.66-1.35 3-3 3s-3-1.34-3-3H4.99V5H19v10zM8 11h2v3h4v-3h2l-4-4-4 4z\"/>" });
        }
        if (module)
            resultat.Add(new ElementMenu { Libelle = Resources.MesDelegations, Url = "parapheur/mesDelegations", ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 11c1.66 0 2.99-1.34 2.99-3S17.66 5 16 5c-1.66 0-3 1.34-3 3s1.34 3 3 3zm-8 0c1.66 0 2.99-1.34 2.99-3S9.66 5 8 5C6.34 5 5 6.34 5 8s1.34 3 3 3zm0 2c-2.33 0-7 1.17-7 3.5V19h14v-2.5c0-2.33-4.67-3.5-7-3.5zm8 0c-.29 0-.62.02-.97.05 1.16.84 1.97 1.97 1.97 3.45V19h6v-2.5c0-2.33-4.67-3.5-7-3.5z\"/>" });

        // Administration du parapheur, pour les administrateurs.
        if (module && authentification.Roles.Any(rolesAdministration.Contains))
        {
            // Each tuple gives a label and a URL segment, so ("Circuits", "circuits"), for
            // example, leads to parapheur/administration/circuits; all four entries share the
            // administration menu and the settings icon.
            foreach ((string libelle, string page) in new[] { ("Circuits", "circuits"), ("Délégations", "delegations"), (Resources.Natures, "natures"), (Resources.Options, "options") })
                resultat.Add(new ElementMenu { Libelle = libelle, Url = $"parapheur/administration/{page}", Menu = Menu.Administration, ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19.14 12.94c.04-.3.06-.61.06-.94 0-.32-.02-.64-.07-.94l2.03-1.58a.49.49 0 0 0 .12-.61l-1.92-3.32a.488.488 0 0 0-.59-.22l-2.39.96c-.5-.38-1.03-.7-1.62-.94l-.36-2.54a.484.484 0 0 0-.48-.41h-3.84c-.24 0-.43.17-.47.41l-.36 2.54c-.59.24-1.13.57-1.62.94l-2.39-.96c-.22-.08-.47 0-.59.22L2.74 8.87c-.12.21-.08.47.12.61l2.03 1.58c-.05.3-.09.63-.09.94s.02.64.07.94l-2.03 1.58a.49.49 0 0 0-.12.61l1.92 3.32c.12.22.37.29.59.22l2.39-.96c.5.38 1.03.7 1.62.94l.36 2.54c.05.24.24.41.48.41h3.84c.24 0 .44-.17.47-.41l.36-2.54c.59-.24 1.13-.56 1.62-.94l2.39.96c.22.08.47 0 .59-.22l1.92-3.32c.12-.22.07-.47-.12-.61l-2.01-1.58zM12 15.6c-1.98 0-3.6-1.62-3.6-3.6s1.62-3.6 3.6-3.6 3.6 1.62 3.6 3.6-1.62 3.6-3.6 3.6z\"/>" });
        }

        // Options de l'organisation (motif de refus, intervention sur les dossiers...) lues par les actions du module ;
        // la version allégée est celle de l'organisation (option ModeLight, désactivée par défaut).
        if (module)
        {
            // A null reply is replaced by default options. The value is static, so every reader of
            // Parapheur.Configuration sees the result of the latest call.
            Configuration = await new ClientApi.Options(httpClient).ObtenirOptions(authentification.Organisation.Identifiant) ?? new();
            // Refreshed together with Configuration, and only for users with the module role; for
            // any other user, both keep their earlier values.
            VersionAllegee = Configuration.ModeLight;
        }
        return resultat;
    }
}
