/*
 * Exposes an invoicing module through IModule with a fixed numeric identifier, an icon resource, a
 * label and a per-user navigation menu. The menu depends only on the user's role strings. Each
 * role is built by prefixing the identifier, and an entry appears only when a role matches
 * exactly. The identifier sits in a static field, so ObtenirIdentifiant can read it without an
 * instance.
 */
using Authentification.Modeles;
using System.Net.Http.Json;
using Partage.Helpers;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Net.Http;
using Module.Core;

namespace Module.Facture
{
    public class Facture : IModule
    {
        /// <summary>
        /// Both Identifiant and ObtenirIdentifiant read this static field, so changing it changes
        /// every role string the menu checks.
        /// </summary>
        private static int identifiant = 125;

        public int Identifiant => identifiant;

        public string ImageUrl => Resources.IconeFacture;

        public string Libelle => "iXFacture";

        /// <summary>
        /// Builds entries in a fixed order: dashboard, prepare, sent, received, history. It returns
        /// an empty list when no role matches. Matching is exact and case-sensitive; with
        /// identifier 125, the sent check looks for "125-Général-Consulter envoyées".
        /// </summary>
        public async Task<IEnumerable<ElementMenu>> ObtenirNavigation(HttpClient httpClient, Authentification.Modeles.Authentification authentification)
        {
            List<ElementMenu> resultat = new List<ElementMenu>();

            // A and B are computed once because each is reused twice: once for the dashboard and
            // once for its own list entry.
            bool A = authentification.Roles.Any(m => m == $"{Identifiant}-Général-Consulter envoyées");
            bool B = authentification.Roles.Any(m => m == $"{Identifiant}-Général-Consulter reçues");

            // The dashboard appears when the user can consult either sent or received invoices.
            if (A || B)
            {
                resultat.Add(new ElementMenu
                {
                    Libelle = "Tableau de bord",
                    Url = "facture/tableaudebord",
                    ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 13h8V3H3v10zm0 8h8v-6H3v6zm10 0h8V11h-8v10zm0-18v6h8V3h-8z\"/>",
                });
            }

            if (authentification.Roles.Any(m => m == $"{Identifiant}-Préparer"))
            {
                resultat.Add(new ElementMenu
                {
                    Libelle = "Préparer",
                    Url = "facture/preparer",
                    ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>",
                });
            }

            if (A)
            {
                resultat.Add(new ElementMenu
                {
                    Libelle = "Factures envoyées",
                    Url = "facture/envoyees",
                    ImageUrl = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 3H4.99c-1.11 0-1.98.9-1.98 2L3 19c0 1.1.88 2 1.99 2H19c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm0 12h-4c0 1.66-1.35 3-3 3s-3-1.34-3-3H4.99V5H19v10zM8 11h2v3h4v-3h2l-4-4-4 4z\"/>",
                });
            }

            if (B)
            {
                resultat.Add(new ElementMenu
                {
                    Libelle = "Factures reçues",
                    Url = "facture/recues",
                    ImageUrl = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 3H4.99c-1.11 0-1.98.89-1.98 2L3 19c0 1.1.88 2 1.99 2H19c1.1 0 2-.9 2-2V5c0-1.11-.9-2-2-2zm0 12h-4c0 1.66-1.35 3-3 3s-3-1.34-3-3H4.99V5H19v10z\"/>",
                });
            }

            // History needs a role equal to the bare identifier, such as "125", with no suffix.
            if (authentification.Roles.Any(m => m == $"{Identifiant}"))
            {
                resultat.Add(new ElementMenu
                {
                    Libelle = "Historique",
                    Url = "facture/historique",
                    ImageUrl = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M14.5 14.2l2.9 1.7-.8 1.3L13 15v-5h1.5v4.2zM22 14c0 4.41-3.59 8-8 8-2.02 0-3.86-.76-5.27-2H4c-1.15 0-2-.85-2-2V9c0-1.12.89-1.96 2-2v-.5C4 4.01 6.01 2 8.5 2c2.34 0 4.24 1.79 4.46 4.08.34-.05.69-.08 1.04-.08 4.41 0 8 3.59 8 8zM6 7h5v-.74C10.88 4.99 9.8 4 8.5 4 7.12 4 6 5.12 6 6.5V7zm14 7c0-3.31-2.69-6-6-6s-6 2.69-6 6 2.69 6 6 6 6-2.69 6-6z\"/>",
                });
            }

            // Nothing else is awaited, so this keeps the async method consistent with its
            // Task-returning signature.
            await Task.CompletedTask;

            return resultat;
        }

        #region Obtenir navigation

        /// <summary>
        /// Adds one administration entry to Menu.Menu2 with RedirectionAdminV4 set. It has no role
        /// check of its own, so the caller decides when the entry applies.
        /// </summary>
        private void AjouterNavigationAdministration(List<ElementMenu> resultat)
        {
            resultat.Add(new ElementMenu
            {
                Libelle = "Administration",
                ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 10c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm7-7H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.11 0 2-.9 2-2V5c0-1.1-.89-2-2-2zm-1.75 9c0 .23-.02.46-.05.68l1.48 1.16c.13.11.17.3.08.45l-1.4 2.42c-.09.15-.27.21-.43.15l-1.74-.7c-.36.28-.76.51-1.18.69l-.26 1.85c-.03.17-.18.3-.35.3h-2.8c-.17 0-.32-.13-.35-.29l-.26-1.85c-.43-.18-.82-.41-1.18-.69l-1.74.7c-.16.06-.34 0-.43-.15l-1.4-2.42c-.09-.15-.05-.34.08-.45l1.48-1.16c-.03-.23-.05-.46-.05-.69 0-.23.02-.46.05-.68l-1.48-1.16c-.13-.11-.17-.3-.08-.45l1.4-2.42c.09-.15.27-.21.43-.15l1.74.7c.36-.28.76-.51 1.18-.69l.26-1.85c.03-.17.18-.3.35-.3h2.8c.17 0 .32.13.35.29l.26 1.85c.43.18.82.41 1.18.69l1.74-.7c.16-.06.34 0 .43.15l1.4 2.42c.09.15.05.34-.08.45l-1.48 1.16c.03.23.05.46.05.69z\"/>",
                Menu = Menu.Menu2,
                Url = "administration/redirectionV4",
                RedirectionAdminV4 = true
            });
        }

        #endregion

        /// <summary>
        /// Returns the same value as Identifiant but needs no module instance.
        /// </summary>
        public static int ObtenirIdentifiant()
        {
            return identifiant;
        }
    }
}
