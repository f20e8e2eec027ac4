/*
 * Defines a CSV export action that only sets its label and the shared CSV icon. Running it uses
 * BoutonAction's own Executer.
 */
using Microsoft.AspNetCore.Components;
using Module.Formulaire.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Formulaire.Composants.Actions;

public class ExportCsv : BoutonAction<Dossier>
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = null!;

    protected override void OnInitialized()
    {
        Libelle = "Export Csv";
        Icone = PartageResources.CsvFile;
        base.OnInitialized();
    }
}
