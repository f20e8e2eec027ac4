/*
 * Helios page for one dossier state. It builds the Recherche criteria from the advanced search and
 * the date filters, then loads the dossiers through ClientRecherche. The result feeds either the
 * table view or the list view, depending on ModeTableau. Opening a dossier shows
 * DialogVisualisation with the dossiers the active view displays, and the page refreshes once the
 * dialog closes. OnInitialized maps the state to the cleModeTableau key before running the base
 * initialization.
 */
using Authentification.Store;
using Blazored.SessionStorage;
using Fluxor;
using Module.Helios.Composants.Dialogs;
using Module.Helios.Composants.Commun;
using Module.Helios.Composants.Pages;
using Module.Helios.Composants.Tableaux;
using Module.Helios.Modeles;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.Tableau;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using Partage.Helpers.Services;

namespace Module.Helios.Composants.Pages
{
    public partial class PageBase : Partage.Composants.PageBase<Dossier>
    {
        [Parameter] public string Nature { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public EtatDossier EtatEnum { get; set; }
        [Parameter] public int EtatEnfant { get; set; }
        [Parameter] public EventCallback<string> RechercheChanged { get; set; }

        public override int Etat => (int)EtatEnum;

        [Inject]
        ClientApi.Profil ClientProfil { get; set; }
        [Inject]
        ClientApi.Recherche ClientRecherche { get; set; }
        [Inject]
        IState<AuthentificationState> AuthentificationState { get; set; }
        [Inject]
        HttpClient HttpClient { get; set; }
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        public void ActualiserDossier()
        {
            // Replaces Dossiers with a new list holding the same items, so children receive a
            // different reference when StateHasChanged re-renders.
            Dossiers = new(Dossiers);
            StateHasChanged();
        }

        public override async Task AfficherMessage(Dossier dossier)
        {
            if (dossier == null)
                return;

            var options = new DialogOptions { MaxWidth = MaxWidth.ExtraSmall, BackdropClick = false };
            // The mobile options replace the desktop ones entirely, so neither the ExtraSmall
            // width nor BackdropClick = false applies there.
            if (Ui.EstMobile())
                options = new DialogOptions { FullScreen = true };

            var parametres = new DialogParameters();
            // Every loaded dossier is cleared first, so only the opened one stays flagged
            // Selectionne.
            Dossiers.ForEach(d => { d.Selectionne = false; });
            dossier.Selectionne = true;
            List<Dossier> dossiersAffiches;
            // The dialog gets what the active view (table or list) currently displays, not the
            // whole Dossiers list.
            if (ModeTableau)
                dossiersAffiches = await TableauDossiers.ObtenirDossiersAffiches();
            else
                dossiersAffiches = ListeBase.ListeDossiers.Liste.ObtenirDossiersAffiches();
            parametres.Add(nameof(DialogVisualisation.Dossiers), dossiersAffiches);
            parametres.Add(nameof(DialogVisualisation.DossierCourant), dossier);
            parametres.Add(nameof(DialogVisualisation.Etat), this.EtatEnum);
            parametres.Add(nameof(DialogVisualisation.Page), this);
            parametres.Add(nameof(DialogVisualisation.Titre), dossier.Libelle);
            var dialog = DialogService.Show<DialogVisualisation>(string.Empty, parametres, options);
            // Waits for the dialog to close, whatever its result, then refreshes the page with
            // Actualiser(true).
            var result = await dialog.Result;
            await this.Actualiser(true);
        }

        public override async Task ChargerDossiers()
        {
            try
            {
                // The Tous state loads nothing here, but the finally block still calls
                // OnChargerDossiers(true).
                if (EtatEnum == EtatDossier.Tous)
                    return;

                Chargement = true;
                StateHasChanged();

                // A positive EtatEnfant overrides the state sent with the request. For example,
                // EtatEnfant 3 queries (EtatDossier)3 while EtatEnum stays unchanged.
                var etat = EtatEnfant > 0 ? (EtatDossier)EtatEnfant : this.EtatEnum;
                // The JSON round trip yields a separate Recherche instance, so the date changes
                // below leave RechercheAvanceeBase untouched.
                string json = JsonConvert.SerializeObject(RechercheAvanceeBase);
                var recherche = JsonConvert.DeserializeObject<Recherche>(json);

                var rechercheDate = false;
                if (!string.IsNullOrEmpty(DateDebut) || !string.IsNullOrEmpty(DateFin))
                {
                    rechercheDate = true;
                    // Any typed date switches the creation-date filter to the custom code. An
                    // unparsable value leaves that bound as it was in the copied criteria.
                    recherche.DateCreation.Code = Partage.Composants.Modeles.CodeDate.Personnalisee;
                    if (!string.IsNullOrEmpty(DateDebut) && DateTime.TryParse(DateDebut, out DateTime _dateDebut))
                        recherche.DateCreation.DateDebut = _dateDebut;

                    if (!string.IsNullOrEmpty(DateFin) && DateTime.TryParse(DateFin, out DateTime _dateFin))
                        recherche.DateCreation.DateFin = _dateFin.AddDays(1).AddSeconds(-1);
                }

                NatureSuivi = this.Nature;
                await GestionNavigationDepuisTableauDeBord(recherche, rechercheDate);
                Dossiers = await ClientRecherche.ChargerRecherche(etat, recherche, SessionStorage);
                tousLesDossiers = Dossiers;

                if (!ModeTableau)
                {
                    try
                    {
                        await ListeBase.ListeDossiers.Liste.Initialiser();
                        StateHasChanged();
                    }
                    catch (Exception)
                    {
                        // A failing list initialization ends the load without logging; the finally
                        // block still runs.
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Other failures are only written to the console. If the request itself threw,
                // Dossiers keeps its previous value.
                Console.WriteLine(ex);
            }
            finally
            {
                // Runs on every exit path, including the early return for Tous and caught
                // exceptions.
                OnChargerDossiers(true);
            }
        }

        protected override void OnInitialized()
        {
            IdModule = Helios.ObtenirIdentifiant();
            ComposantBarreOutils = RenderBarreOutils();
            ComposantTableau = RenderTableau();
            ComposantListe = RenderListe();

            // States with no listed key, such as Tous, get an empty key.
            cleModeTableau = EtatEnum switch
            {
                EtatDossier.Recu => "heliosRecuTableau",
                EtatDossier.Viser => "heliosViserTableau",
                EtatDossier.Signer => "heliosSignerTableau",
                EtatDossier.Envoye => "heliosEnvoyeTableau",
                EtatDossier.Preparer => "heliosPreparerTableau",
                _ => string.Empty
            };

            base.OnInitialized();
        }

        /// <summary>
        /// Méthode permettant d'ouvrir la boite de dialogue de recherche avancée
        /// </summary>
        public override async Task<DialogResult> OuvrirDialogRechercheAvanceeModule(string titre, DialogParameters parametres, DialogOptions options)
        {
            return await DialogService.Show<RechercheAvancee>(PartageResources.RechercheAvancee, parametres, options).Result;
        }

        public override IRecherche ConvertDynamicRecherche()
        {
            // Same JSON round trip as in ChargerDossiers, returning an independent Recherche copy.
            var json = JsonConvert.SerializeObject(RechercheAvanceeBase);
            return JsonConvert.DeserializeObject<Recherche>(json);
        }

        public override async Task GestionProfilsPredefinis()
        {
            await ClientProfil.GestionProfilsPredefinis(Etat);
        }

        public OptionsListeDossiers ObtenirOptions(EtatDossier etat)
        {
            var options = new OptionsListeDossiers();

            // Preparer, Viser and Signer lists have Etat switched off; all other states keep the
            // default from OptionsListeDossiers.
            if (etat == EtatDossier.Preparer || etat == EtatDossier.Viser || etat == EtatDossier.Signer)
                options.Etat = false;

            return options;
        }
    }
}
