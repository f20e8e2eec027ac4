/*
 * Starts a courrier export by redirecting the current user, through the V4 component, to a page
 * that receives the selected dossier identifiers in its query string. Nothing is awaited or
 * returned, so callers get no result from the export itself.
 */
using Authentification.Modeles;
using Compatibilite;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Module.Parapheur.Modeles;
using System.Net.Http;

namespace Module.Parapheur.Exports.Courrier
{
    public class CourrierExportService
    {
        private readonly IState<AuthentificationState> authentificationState;
        private readonly IConfiguration configuration;
        private readonly HttpClient httpClient;
        private readonly NavigationManager navManager;
        private readonly V4 v4;

        public CourrierExportService(NavigationManager navManager, IConfiguration configuration, IState<AuthentificationState> authentificationState, 
                                     HttpClient httpClient, V4 v4)
        {
            this.navManager = navManager;
            this.configuration = configuration;
            this.authentificationState = authentificationState;
            this.httpClient = httpClient;
            this.v4 = v4;
        }

        public void ExporterCourrier(List<Modeles.Dossier> dossierSelectionnes)
        {
            // Identifiers are joined with commas and no spaces. For example, dossiers 12 and 15
            // give dossiers=12,15, and an empty list gives an empty dossiers value.
            IEnumerable<string> ids = dossierSelectionnes.Select(d => d.Identifiant.ToString());
            string idsString = string.Join(',', ids.ToArray());

            string urlPage = $"Page?idPlugin=86&nom=exportParapheurCourrier&etat=200&dossiers={idsString}&redirection=false&origin=v5";

            // The user name is read from the Fluxor authentication state at the moment of the
            // call.
            Utilisateur user = authentificationState.Value.Authentification.Utilisateur;
            v4.Redirection(user.NomUtilisateur, urlPage);
        }
    }
}
