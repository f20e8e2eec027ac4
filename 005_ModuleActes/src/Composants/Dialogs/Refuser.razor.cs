/*
 * Dialog for entering a refusal reason. Each text change stores the reason in motif and sets
 * verificationText only while it is empty. The length colour turns to Error past LongueurMax
 * characters. Valider closes the dialog with the reason as an Ok result, while Cancel dismisses it
 * without one.
 */
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Actes.Composants.Dialogs;

public partial class Refuser
{
  [Inject] private HttpClient HttpClient { get; set; } = default!;

  [Inject] private IJSRuntime JsRuntime { get; set; } = default!;

  [Inject] private ISessionStorageService SessionStorage { get; set; } = default!;

  [Inject] private ISnackbar Snackbar { get; set; } = default!;

  [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;

  [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = default!;

  private string motif = string.Empty;
  private const int LongueurMax = 200;
  private void Cancel()
  {
    MudDialog.Cancel();
  }

  private bool verificationText = true;

  private Color CouleurLongueur()
  {
    if (string.IsNullOrEmpty(motif))
    {
      return Color.Default;
    }
    // With LongueurMax at 200, a 201-character reason gives Error and a 200-character one stays
    // Default.
    return motif.Length > LongueurMax ? Color.Error : Color.Default;
  }

  private void Valider()
  {
    MudDialog.Close(DialogResult.Ok(motif));
  }

  private void VerifierTexte(string value)
  {
    motif = value;
    // Set for every keystroke, so the flag follows the current text.
    verificationText = string.IsNullOrEmpty(motif);
  }
}
