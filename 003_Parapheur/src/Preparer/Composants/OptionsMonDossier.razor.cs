/*
 * Code-behind for a dossier options component that keeps Parapheur.DateLimite set and reports
 * every change through ActualiserDateLimite. On initialization a missing date becomes seven days
 * from today.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Preparer.Composants
{
    using Modeles = Module.Parapheur.Modeles;
    public partial class OptionsMonDossier
    {
        [Parameter] 
        public EventCallback<DateTime?> ActualiserDateLimite { get; set; }

        [Parameter]
        public Modeles.Parapheur Parapheur { get; set; }

        [Parameter]
        public EventCallback<Modeles.Parapheur> ParapheurChanged { get; set; }

        /// <summary>
        /// Accepts today or later, stores it and reports it; an earlier date is refused with a
        /// snackbar and replaced by today plus seven days.
        /// </summary>
        private async Task<bool> VerifDate(DateTime? dateEmise)
        {
            // A null date compares as false here, so it passes through, is stored as null and
            // returns true.
            if (dateEmise < DateTime.Today)
            {
                Snackbar.Add("Impossible d'initialiser la date limite inférieur a la date du jour", Severity.Error);
                // Example: today is the 10th and the 8th is chosen; DateLimite becomes the 17th
                // and the method returns false.
                Parapheur.DateLimite = DateTime.Today.AddDays(7);
                
                await ActualiserDateLimite.InvokeAsync(Parapheur.DateLimite);
                
                return false;
            }

            Parapheur.DateLimite = dateEmise;
            
            await ActualiserDateLimite.InvokeAsync(Parapheur.DateLimite);
            
            return true;
        }
    
        /// <summary>
        /// Stores the option flag and always reports today as the date, whether the option is
        /// turned on or off.
        /// </summary>
        private async Task ActualiserOptionDateLimite(bool valeur)
        {
            Parapheur.Configuration.DateLimite = valeur;
            await ActualiserDateLimite.InvokeAsync(DateTime.Today);
        }
        
        [Inject]
        private ISnackbar Snackbar { get; set; }
        
        /// <summary>
        /// Parapheur must be set before initialization, since its DateLimite is read here.
        /// </summary>
        protected override void OnInitialized()
        {
            if (Parapheur.DateLimite == null)
                Parapheur.DateLimite = DateTime.Today.AddDays(7);
            
            base.OnInitialized();
        }
        
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
    }
}
