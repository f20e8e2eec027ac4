/*
 * Defines an Excel export action that only sets its label and an inline SVG icon. It has no
 * Executer override, so running it uses BoutonAction's implementation.
 */
using Microsoft.AspNetCore.Components;
using Module.Formulaire.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Formulaire.Composants.Actions;

public class ExporterXlsx : BoutonAction<Dossier>
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = null!;

    protected override void OnInitialized()
    {
        Libelle = "Export Excel";
        Icone = "<path d=\"M13.92 2.4h-7.68c-1.060 0-1.92 0.86-1.92 1.92v0 15.36c0 1.060 0.86 1.92 1.92 1.92v0h11.52c1.060 0 1.92-0.86 1.92-1.92v0-11.52l-5.76-5.76zM15.648 19.68h-1.728l-1.92-3.264-1.92 3.264h-1.728l2.784-4.32-2.784-4.32h1.728l1.92 3.264 1.92-3.264h1.728l-2.784 4.32 2.784 4.32zM12.96 9.12v-5.28l5.28 5.28h-5.28z\"/>";
        // As in the other actions, the label and icon are assigned before base.OnInitialized runs.
        base.OnInitialized();
    }
}
