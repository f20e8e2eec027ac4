/*
 * Describes the Helios module to the host: a fixed identifier of 11, a label, an icon resource and
 * a navigation menu filtered by the signed-in user's roles. ObtenirNavigation checks the
 * authentication's role list against six exact role strings and appends one menu entry per match,
 * in a fixed order: dashboard, prepare, sign, approve, sent items, received items. A user holding
 * none of these roles gets an empty list. A private helper appends an administration entry to a
 * list it is given.
 */
using Authentification.Modeles;
using Module.Core;
using System.Net.Http;

namespace Module.Helios
{

    public class Helios : IModule
    {
        /// <summary>
        /// Identifiant du module
        /// </summary>
        private static int identifiant = 11;
        /// <summary>
        /// Static accessor so callers can read the identifier without an instance; the instance
        /// Identifiant property returns the same field.
        /// </summary>
        public static int ObtenirIdentifiant()
        {
            return identifiant;
        }

        public int Identifiant => identifiant;

        public string ImageUrl
        {
            get
            {
                // The module icon comes from resources, whereas each menu entry below carries its
                // SVG path markup inline in ImageUrl despite the property name.
                return Resources.IconeHelios;
            }
        }

        public string Libelle
        {
            get
            {
                return "iXHelios";
            }
        }

        /// <summary>
        /// Builds a fresh list on every call, so entries never accumulate across calls; the HTTP
        /// client is accepted but not consulted here.
        /// </summary>
        public async Task<IEnumerable<ElementMenu>> ObtenirNavigation(HttpClient httpClient, Authentification.Modeles.Authentification authentification)
        {
            List<ElementMenu> resultat = new List<ElementMenu>();
            // Each check is an exact, case-sensitive string comparison, and Any stops at the first
            // match, so a role listed twice still adds its entry only once. Every role string
            // begins with "11", written as a literal rather than read from the identifier field.
            if (authentification.Roles.Any(m => m == "11"))
            {
                // Tableau de bord
                resultat.Add(
                    new ElementMenu
                    {
                        Libelle = Resources.TableaudeBord,
                        Url = "helios/tableauDeBord",
                        ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 13h8V3H3v10zm0 8h8v-6H3v6zm10 0h8V11h-8v10zm0-18v6h8V3h-8z\"/>"
                    }
                );
            }
            // The checks are independent, so a user holding several roles gets several entries,
            // e.g. "11" plus "11-Général-Signer" yields the dashboard then the sign entry.
            if (authentification.Roles.Any(m => m == "11-Général-Créer"))
            {
                // Preparer
                resultat.Add(
                    new ElementMenu
                    {
                        Libelle = Resources.Preparer,
                        Url = "helios/preparer",
                        ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>"
                    }
                );
            }
            if (authentification.Roles.Any(m => m == "11-Général-Signer"))
            {
                // Signer
                resultat.Add(
                    new ElementMenu
                    {
                        Libelle = Resources.Signer,
                        Url = "helios/signer",
                        ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M18.41 5.8L17.2 4.59c-.78-.78-2.05-.78-2.83 0l-2.68 2.68L3 15.96V20h4.04l8.74-8.74 2.63-2.63c.79-.78.79-2.05 0-2.83zM6.21 18H5v-1.21l8.66-8.66 1.21 1.21L6.21 18zM11 20l4-4h6v4H11z\"/>"
                    }
                );
            }
            if (authentification.Roles.Any(m => m == "11-Général-Viser"))
            {
                // Viser
                resultat.Add(
                    new ElementMenu
                    {
                        Libelle = Resources.Viser,
                        Url = "helios/viser",
                        ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>"
                    }
                );
            }
            // This role name and the next contain a space and accented characters, which must
            // match the stored role text exactly for the entry to appear.
            if (authentification.Roles.Any(m => m == "11-Général-Visualiser Envoi"))
            {
                // Elements envoyés
                resultat.Add(
                    new ElementMenu
                    {
                        Libelle = Resources.ElementsEnvoyes,
                        Url = "helios/envoi",
                        ImageUrl = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 3H4.99c-1.11 0-1.98.9-1.98 2L3 19c0 1.1.88 2 1.99 2H19c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm0 12h-4c0 1.66-1.35 3-3 3s-3-1.34-3-3H4.99V5H19v10zM8 11h2v3h4v-3h2l-4-4-4 4z\"/>"
                    }
                );
            }
            if (authentification.Roles.Any(m => m == "11-Général-Visualiser Réception"))
            {
                // Elements recus
                resultat.Add(
                    new ElementMenu
                    {
                        Libelle = Resources.ElementsRecus,
                        Url = "helios/reception",
                        ImageUrl = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 3H4.99c-1.11 0-1.98.89-1.98 2L3 19c0 1.1.88 2 1.99 2H19c1.1 0 2-.9 2-2V5c0-1.11-.9-2-2-2zm0 12h-4c0 1.66-1.35 3-3 3s-3-1.34-3-3H4.99V5H19v10z\"/>"
                    }
                );
            }

            // Awaiting an already completed task keeps the async signature while the method
            // actually finishes synchronously.
            await Task.CompletedTask;
            return resultat;
        }

        /// <summary>
        /// Appends rather than replaces, so the caller's existing entries stay in front of the
        /// administration entry.
        /// </summary>
        private void AjouterNavigationAdministration(List<ElementMenu> resultat)
        {
            // Unlike the role-gated entries, this one is added without any role check and sets
            // Menu and RedirectionAdminV4 so the host can treat it as an administration redirect.
            resultat.Add(new ElementMenu
            {
                Libelle = "Administration",
                ImageUrl = @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M12 10c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm7-7H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.11 0 2-.9 2-2V5c0-1.1-.89-2-2-2zm-1.75 9c0 .23-.02.46-.05.68l1.48 1.16c.13.11.17.3.08.45l-1.4 2.42c-.09.15-.27.21-.43.15l-1.74-.7c-.36.28-.76.51-1.18.69l-.26 1.85c-.03.17-.18.3-.35.3h-2.8c-.17 0-.32-.13-.35-.29l-.26-1.85c-.43-.18-.82-.41-1.18-.69l-1.74.7c-.16.06-.34 0-.43-.15l-1.4-2.42c-.09-.15-.05-.34.08-.45l1.48-1.16c-.03-.23-.05-.46-.05-.69 0-.23.02-.46.05-.68l-1.48-1.16c-.13-.11-.17-.3-.08-.45l1.4-2.42c.09-.15.27-.21.43-.15l1.74.7c.36-.28.76-.51 1.18-.69l.26-1.85c.03-.17.18-.3.35-.3h2.8c.17 0 .32.13.35.29l.26 1.85c.43.18.82.41 1.18.69l1.74-.7c.16-.06.34 0 .43.15l1.4 2.42c.09.15.05.34-.08.45l-1.48 1.16c.03.23.05.46.05.69z""/>",
                Menu = Menu.Administration,
                Url = "administration/redirectionV4",
                RedirectionAdminV4 = true,
            });
        }
    }

}
