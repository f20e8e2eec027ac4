using Microsoft.AspNetCore.Components;
using Module.Actes.Modeles;
using MudBlazor;

namespace Module.Actes.Composants.Interfaces;

/// <summary>
/// Classe <see cref="IDialogCreerOuVisualisation"/>
/// </summary>
public interface IDialogCreerOuVisualisation
{
    /// <summary>
    /// Blazor fills this from the enclosing MudBlazor dialog's cascading value, not from the
    /// caller's parameters, so it stays unset outside a dialog.
    /// </summary>
    [CascadingParameter] MudDialogInstance MudDialog { get; set; }

    /// <summary>
    /// Liste des dossiers
    /// </summary>
    [Parameter] public List<Dossier> Dossiers { get; set; }

    /// <summary>
    /// Dossier courant
    /// </summary>
    [Parameter] public Dossier DossierCourant { get; set; }

    /// <summary>
    /// Page en 100% de taille ?
    /// </summary>
    [Parameter] public bool FullScreen { set; get; }

    /// <summary>
    /// Classe du dialogue
    /// </summary>
    [Parameter] public string DialogClassName { get; set; }
}
