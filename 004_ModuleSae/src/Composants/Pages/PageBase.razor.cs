/*
 * Builds the Sae dossier page on top of the shared generic page. OnInitializedAsync sets the
 * table-mode storage key and the module id, then builds the toolbar and table fragments before the
 * base initialisation runs. Each fragment cascades this page as a fixed value and captures its
 * child into a field. ChargerDossiers relies on those fields: it copies the advanced search and
 * applies any dashboard date range. It then queries the Suivi client, clears the grid filters and
 * stores the results, and it re-initialises the list when not in table mode.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Newtonsoft.Json;
using Module.Sae.ClientApi;
using Module.Sae.Composants.Commun;
using Module.Sae.Composants.Dialogs;
using Module.Sae.Composants.Tableaux;
using Module.Sae.Modeles;
using Partage.Composants.Helpers;
using Partage.Composants.Modeles;
using Partage.Helpers.Modeles;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Module.Sae.Composants.Pages
{
    public class PageBase : Partage.Composants.PageBase<Dossier>
    {
        public BarreOutils BarreOutils;

        [Inject]
        private Suivi ClientSuivi { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        public override int Etat => (int)EtatEnum;

        [Parameter]
        public EtatPage EtatEnum { get; set; }

        [Inject]
        public ISyncLocalStorageService LocalStorage { get; set; }

        [Inject]
        public Profil ClientProfil { get; set; }
        
        [Inject]
        public ISnackbar Snackbar { get; set; }

        public override async Task ChargerDossiers()
        {
            // This call is outside the try, so an exception here propagates and OnChargerDossiers
            // is not called.
            BarreOutilsBase.OnDebounceIntervalElapsed();

            try
            {
                // The loading flag is rendered before the await so the indicator shows while the
                // search runs.
                Chargement = true;

                StateHasChanged();

                // Pour la recherche avancee
                var recherche = ConvertDynamicRecherche() as Recherche;
                // One date is enough to switch to a custom range. An unparseable string leaves
                // that bound unchanged while the code and state are still overridden.
                if (!string.IsNullOrEmpty(DateDebut) || !string.IsNullOrEmpty(DateFin))
                {
                    recherche.DateCreation.Code = CodeDate.Personnalisee;
                    // Depuis le tableau de bord : tous les états, le tableau filtre sur celui demandé.
                    recherche.Etat = EtatDossier.Tous;

                    if (!string.IsNullOrEmpty(DateDebut) && DateTime.TryParse(DateDebut, out var dateDebut))
                        recherche.DateCreation.DateDebut = dateDebut;

                    if (!string.IsNullOrEmpty(DateFin) && DateTime.TryParse(DateFin, out var dateFin))
                        recherche.DateCreation.DateFin = dateFin.AddDays(1).AddSeconds(-1);
                }

                Dossiers = await ClientSuivi.Rechercher(recherche);

                // A null result means the search failed: the error snackbar is shown and the
                // finally block still runs.
                if (Dossiers == null)
                {
                    Snackbar.Add("La recherche a échoué", Severity.Error);
                    return;
                }

                // Grid filters are cleared before the new results are kept.
                await TableauDossiers.DefaultGrid.ClearFilteringAsync();

                tousLesDossiers = Dossiers;

                if (!ModeTableau)
                {
                    try
                    {
                        // Any exception from list initialisation is discarded so it does not reach
                        // the outer catch.
                        await ListeBase.ListeDossiers.Liste.Initialiser();
                        StateHasChanged();
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                // Runs after success, a null result, or a caught exception.
                OnChargerDossiers();
            }
        }

        /// <summary>
        /// The JSON round trip builds a new Recherche, so ChargerDossiers changes the copy and not
        /// RechercheAvanceeBase.
        /// </summary>
        public override IRecherche ConvertDynamicRecherche()
            => JsonConvert.DeserializeObject<Recherche>(JsonConvert.SerializeObject(RechercheAvanceeBase));

        protected override async Task OnInitializedAsync()
        {
            Chargement = true;

            // Only the Suivi state gets a storage key for the table mode; other states use an
            // empty string.
            cleModeTableau = EtatEnum == EtatPage.Suivi ? "SaeSuiviTableau" : string.Empty;

            IdModule = Sae.ObtenirIdentifiant();

            // Both fragments exist before the base initialisation, which may render or load.
            ComposantBarreOutils = RenderBarreOutils();
            ComposantTableau = RenderTableau();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Shows the module's RechercheAvancee dialog with the shared resource title and returns
        /// its awaited result.
        /// </summary>
        public override async Task<DialogResult> OuvrirDialogRechercheAvanceeModule(string titre,
                                                                                    DialogParameters parametres,
                                                                                    DialogOptions options)
            => await DialogService.Show<Composants.Dialogs.RechercheAvancee>(Partage.Composants.PartageResources.RechercheAvancee,
                                                                             parametres,
                                                                             options).Result;

        /// <summary>
        /// Passes the numeric Etat, which is the cast of EtatEnum.
        /// </summary>
        public override async Task GestionProfilsPredefinis()
            => await ClientProfil.GestionProfilsPredefinis(Etat);

        public OptionsListeDossiers ObtenirOptions(EtatPage etat) => new();

        private RenderFragment RenderBarreOutils()
        {
            return builder =>
            {
                builder.OpenComponent<CascadingValue<PageBase>>(0);

                builder.AddComponentParameter(1, nameof(CascadingValue<PageBase>.Value), this);

                builder.AddComponentParameter(2, nameof(CascadingValue<PageBase>.IsFixed), true);

                builder.AddComponentParameter(3, nameof(CascadingValue<PageBase>.ChildContent), (RenderFragment)(builder2 =>
                {
                    builder2.OpenComponent<BarreOutils>(4);

                    builder2.AddComponentParameter(5, nameof(BarreOutils.Etat), EtatEnum);

                    builder2.AddComponentParameter(6, nameof(BarreOutils.Dossiers), Dossiers);

                    // The callback is bound to this page, so a toolbar update to Dossiers also
                    // re-renders the page.
                    builder2.AddComponentParameter(7, nameof(BarreOutils.DossiersChanged), EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));

                    builder2.AddComponentReferenceCapture(8, __value => { BarreOutils = (BarreOutils)__value; });

                    builder2.CloseComponent();
                }));

                builder.CloseComponent();
            };
        }

        private RenderFragment RenderTableau()
        {
            return builder =>
            {
                builder.OpenComponent<CascadingValue<PageBase>>(0);

                builder.AddComponentParameter(1, nameof(CascadingValue<PageBase>.Value), this);

                builder.AddComponentParameter(2, nameof(CascadingValue<PageBase>.IsFixed), true);

                builder.AddComponentParameter(3, nameof(CascadingValue<PageBase>.ChildContent), (RenderFragment)(builder2 =>
                {
                    builder2.OpenComponent<TableauDossiers<Dossier>>(4);

                    // Forwards the clicked dossier to AfficherMessage.
                    builder2.AddComponentParameter(5, nameof(TableauDossiers<Dossier>.MessageClick), EventCallback.Factory.Create<Dossier>(this, async (Dossier d) => await AfficherMessage(d) ));

                    // ChargerDossiers later uses this captured table to clear its grid filters.
                    builder2.AddComponentReferenceCapture(6, __value => { TableauDossiers = (TableauDossiers<Dossier>)__value; });

                    builder2.CloseComponent();
                }));

                builder.CloseComponent();
            };
        }
    }
}
