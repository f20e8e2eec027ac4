using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants;

namespace Module.Parapheur.Composants.Actions
{
    /// <summary>
    /// Bouton « Exporter » de la barre d'outils (dossiers suivis et clôturés) : un menu qui réunit les exports des
    /// dossiers sélectionnés vers iXActes, iXCourrier, iXHelios et l'archive du dossier.
    /// </summary>
    public class Exporter : BoutonAction<Modeles.Dossier>, IDisposable
    {
        private MudMenu menu;

        protected override void OnInitialized()
        {
            Libelle = PartageResources.Exporter;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 9h-4V3H9v6H5l7 7 7-7zM5 18v2h14v-2H5z\"/>";
            // Le dialogue d'un export ferme le menu (les exports en bouton ne le ferment pas d'eux-mêmes)
            DialogServiceAction.DialogInstanceAddedAsync += FermerMenu;
            base.OnInitialized();
        }

        private Task FermerMenu(IDialogReference dialogue) => menu == null ? Task.CompletedTask : InvokeAsync(menu.CloseMenuAsync);

        public void Dispose() => DialogServiceAction.DialogInstanceAddedAsync -= FermerMenu;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudMenu>(0);
            if (IsIcon)
            {
                builder.AddComponentParameter(1, "Icon", Icone);
            }
            else
            {
                builder.AddComponentParameter(2, "StartIcon", Icone);
                builder.AddComponentParameter(3, "Label", Libelle);
            }
            if (Affichage.HasFlag(ModeAffichage.Menu) || Affichage.HasFlag(ModeAffichage.MenuItem))
            {
                // Parmi les entrées d'un menu d'actions : une ligne de même allure qu'elles
                builder.AddComponentParameter(5, "Class", "justify-start");
                builder.AddComponentParameter(6, "Style", "text-transform: none");
            }
            builder.AddComponentParameter(7, "Color", Color);
            builder.AddComponentParameter(8, "Disabled", EstDesactive());
            builder.AddComponentParameter(9, "AriaLabel", Libelle);
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(menu =>
            {
                AjouterExport<Exports.Acte.Exporter>(menu, 11);
                AjouterExport<Exports.Courrier.Exporter>(menu, 12);
                AjouterExport<Exports.Helios.Exporter>(menu, 13);
                AjouterExport<Exports.Dossier.Exporter>(menu, 14);
            }));
            builder.AddComponentReferenceCapture(15, reference => menu = (MudMenu)reference);
            builder.CloseComponent();
        }

        /// <summary>
        /// Un export, sur les dossiers de la barre d'outils ; sa fin est celle de l'action.
        /// </summary>
        private void AjouterExport<TExport>(RenderTreeBuilder builder, int sequence) where TExport : BoutonAction<Modeles.Dossier>
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TExport>(0);
            builder.AddComponentParameter(1, "Dossiers", Dossiers);
            builder.AddComponentParameter(2, "DossiersChanged", DossiersChanged);
            builder.AddComponentParameter(3, "OnActionTermine", OnActionTermine);
            builder.AddComponentParameter(4, "OnActualiserDossier", OnActualiserDossier);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
