/*
 * Saves a form held in an iframe by calling the creerFormulaire script function with the dossier's
 * label and identifiers, reporting progress, success or failure through snackbar messages. The
 * script's return value decides the outcome: a value whose text parses as an integer is returned
 * as the new identifier, and anything else yields null and is shown in the error message.
 */
using Authentification.Modeles;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Partage.Helpers;
using System.Net.Http.Json;
using Microsoft.JSInterop;
using Module.Core;
using Module.Core.Modeles;
using Fluxor;
using Authentification.Store;
using MudBlazor;
using static Partage.Composants.IconBouton;
using Type = System.Type;
using Partage.Composants;
using Module.Formulaire.Modeles;

namespace Module.Formulaire.ClientApi
{
    public class FormulaireUtilisateur : ClientApiBase
    {
        /// <summary>
        /// Holds the authentication read from the state once, in the constructor, rather than
        /// following later state changes.
        /// </summary>
        private Authentification.Modeles.Authentification authentification { get; set; }

        public FormulaireUtilisateur(HttpClient httpClient,
            IState<AuthentificationState> authentificationState) : base(httpClient)
        {
            authentification = authentificationState.Value.Authentification;
        }

        public async Task<int?> Enregistrer(
            Dossier dossier,
            Modeles.ModeleFormulaire modele,
            string idIframe,
            IJSRuntime jSRuntime,
            ISnackbar snackbar,
            bool forcerExport = false)
        {
            // Only the snackbar wording depends on this flag; the script call is the same. With
            // TypeExport "ExportDefault" it stays false unless forcerExport is set, whatever the
            // configuration.
            bool estExporteAuto = forcerExport
           || (modele.TypeExportConfiguration != "{}" && modele.TypeExport != "ExportDefault");

            if (estExporteAuto)
            {
                snackbar.Add("Le formulaire est en cours d'enregistrement et sera exporté automatiquement ...", Severity.Info);
            }
            else
            {
                snackbar.Add("Le formulaire est en cours d'enregistrement...", Severity.Info);
            }

            var referentForm = await jSRuntime.InvokeAsync<object>(
                "creerFormulaire", idIframe, dossier.Libelle, dossier.Identifiant, dossier.IdentifiantReferent);

            // The script returns an untyped object, so success is judged on its string form: 42
            // gives 42, while an error text gives null.
            if (int.TryParse(referentForm.ToString(), out var result))
            {
                if (estExporteAuto)
                {
                    snackbar.Add("Le formulaire a été enregistré et exporté avec succès.", Severity.Success);
                }
                else
                {
                    snackbar.Add("Le formulaire a été enregistré avec succès.", Severity.Success);
                }

                return result;
            }

            if (estExporteAuto)
            {
                snackbar.Add($"Erreur lors de l'enregistrement ou de l'export : {referentForm}", Severity.Error);
            }
            else
            {
                snackbar.Add($"Erreur lors de l'enregistrement : {referentForm}", Severity.Error);
            }

            return null;
        }
    }
}
