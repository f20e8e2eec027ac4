/*
 * Closes the dossier viewing dialog, but first, when the shown page is a Visualisation whose
 * stamping component reports stamped dossiers, asks the hosting page to reload its dossiers.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.Composants.Visualisation;
using Module.Actes.Modeles;
using Partage.Composants.Dialog;
using Partage.Composants.Helpers;

namespace Module.Actes.Composants.Dialogs;

public partial class DialogVisualisation : DialogVisualisation<Dossier>
{
  [Parameter] public bool EstMenuElementsRecus { get; set; } = false;

  [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;

  public override void Close(object result = null)
  {
    if (PageVisualisation is Visualisation.Visualisation pageVisualisation)
    {
      // A missing stamping component counts as nothing stamped, so no reload happens.
      if (pageVisualisation.ComposantTamponner?.IsDossiersTamponnes ?? false)
      {
        Page?.ChargerDossiers();
      }
    }
    base.Close();
  }
}
