// Remplaçant PROVISOIRE de Module.Facture.Reception.Actions.ExporterParapheur
// (Modules/Facture/Module.Facture/Reception/Actions/ExporterParapheur.cs), tant que les classes de 003_Parapheur
// qu'il appelle (ClientApi Natures, Dossier, Recherche ; Modeles.Dossier ; Preparer.DialogCreer) restent exclues.
// Il ne rend rien : la barre d'outils et les boutons de la visualisation, qui le nomment, compilent sans lui.
// À supprimer, avec ses lignes du bloc Remove du csproj, dès que iXParapheur compile.
using Microsoft.AspNetCore.Components.Rendering;
using Module.Facture.Modeles;
using Partage.Composants;

namespace Module.Facture.Reception.Actions
{
    public class ExporterParapheur : BoutonAction<Dossier>
    {
        public override async Task<bool> Executer() => await Task.FromResult(false);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }
}
