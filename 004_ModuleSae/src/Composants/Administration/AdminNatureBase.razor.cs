using Microsoft.AspNetCore.Components;
using MudBlazor;
using Module.Sae.ClientApi;
using Module.Sae.Composants.Administration.Modeles;
using Module.Sae.Composants.Dialogs;
using Partage.Composants;
using Partage.Composants.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Blazor.Grids;

namespace Module.Sae.Composants.Administration
{
    public class AdminNatureBase<T> : ComponentBase where T : IDroitNature
    {
        protected List<T> droitsEnBase = new();
        protected bool chargement = false;
        protected SfGrid<T> defaultGrid;

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        [Inject]
        protected ClientApi.Administration AdminApi { get; set; }

        public virtual int IdentifiantModule { get; set; }

        [Inject]
        protected IDialogService DialogService { get; set; }

        [Inject]
        protected ISnackbar Snackbar { get; set; }

        public List<T> ListeDroitNatures { get; set; } = new();

        protected override async Task OnInitializedAsync()
        {
            await ChargerDroitNatures();
            await base.OnInitializedAsync();
        }

        protected async Task ChargerDroitNatures()
        {
            chargement = true;

            var natures = await ObtenirDroitsNatures();

            if (natures != null)
            {
                droitsEnBase.Clear();

                natures.ForEach(l =>
                {
                    if (EstDateParDefaut(l.DateRecherche))
                    {
                        l.DateRecherche = null;
                    }

                    droitsEnBase.Add((T)l.Clone());
                });

                ListeDroitNatures = natures;
            }
            else
            {
                Snackbar.Add("Impossible de charger les natures", Severity.Error);
            }

            chargement = false;

            StateHasChanged();
        }

        protected async Task<List<T>> ObtenirDroitsNatures()
            => await AdminApi.ObtenirDroitNatures<T>(IdentifiantModule);

        protected async Task ModifierDroitNatures(List<T> naturesModifiees)
            => await AdminApi.ModifierDroitsNatures(naturesModifiees, IdentifiantModule);

        public async Task Rechercher(string text) => await defaultGrid.SearchAsync(text);

        protected bool EstDateParDefaut(DateTime? date)
        {
            if (!date.HasValue)
            {
                return true;
            }

            var dateDefaut = new DateTime(1900, 1, 1);
            if (DateTime.Compare(date.GetValueOrDefault(dateDefaut), dateDefaut) == 0)
            {
                return true;
            }

            return false;
        }

        protected string GetLibelleBoutonPlanClassement(T droitNature)
            => !string.IsNullOrEmpty(droitNature.PlanClassementLabel)
                ? droitNature.PlanClassementLabel
                : "Non défini";

        protected bool NaturesModifieesValides(List<T> naturesModifies)
        {
            foreach (var nature in naturesModifies)
            {
                if (!nature.DateRecherche.HasValue)
                {
                    Snackbar.Add(string.Format(Resources.DateRechercheObligatoire, nature.Nature), Severity.Error);
                    return false;
                }

                if (string.IsNullOrEmpty(nature.PlanClassementId))
                {
                    Snackbar.Add(string.Format(Resources.PlanClassementObligatoire, nature.Nature), Severity.Error);
                    return false;
                }
            }

            return true;
        }

        public async Task Sauvegarder()
        {
            var naturesModifies = ListeDroitNatures
                .Where(l => !l.Equals(droitsEnBase.FirstOrDefault(lp => lp.NatureId == l.NatureId)))
                .ToList();

            if (naturesModifies.Any())
            {
                var parametres = new DialogParameters
                {
                    { "ContentText", Resources.DialogDateNatureAdminModifieContenu }
                };

                var dialog = await DialogService.Show<ConfirmationDialog>(Resources.DialogDateNatureAdminModifieTitre, parametres).Result;
                if (dialog.Canceled)
                {
                    Snackbar.Add("Modifications abandonnées", Severity.Success);
                    await ChargerDroitNatures();
                    return;
                }
            }

            if (!NaturesModifieesValides(naturesModifies)) return;

            try
            {
                await ModifierDroitNatures(naturesModifies);

                Snackbar.Add("Modifications sauvegardées", Severity.Success);

                await ChargerDroitNatures();
            }
            catch (Exception)
            {
                Snackbar.Add("La sauvegarde a échoué", Severity.Error);
            }
        }

        protected async Task OnClickPlanClassement(T droitNature)
        {
            var parametres = new DialogParameters
            {
                {"PlanClassementIdSelectionne", droitNature.PlanClassementId }
            };

            var dialog = DialogService.ShowAsync<PlanClassementListeDialog>("Plan de classement", parametres);

            var resultat = await (await dialog).Result;

            if (resultat.Canceled) return;

            if (resultat.Data is not PlanClassementItemDto planResultat) return;

            if (planResultat.ClassementId != droitNature.PlanClassementId)
            {
                droitNature.PlanClassementId = planResultat.ClassementId;
                droitNature.PlanClassementLabel = planResultat.Label;
                // Le clic vient d'une cellule de la grille : la page se redessine elle-même.
                StateHasChanged();
            }
        }
    }
}
